/*
 * Minimal component that reads an optional integer m_Test2 setting in Init, keeping 0 when it is
 * absent, and subscribes its entity under its own type.
 */
using DyedWorld.Systems;

namespace DyedWorld.Components
{
    class CMPTest2 : IComponent
    {
        public CMPTest2(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPTest2;
            loadOrder = (int)ComponentLoadOrder.CMPTest2;
        }

        private int m_Test2;

        public override void Init()
        {
            if (null != Sets && Sets.Settings.ContainsKey("m_Test2"))
            {
                m_Test2 = Sets.Settings["m_Test2"].GetValueAsInt();
            }

            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }
    }
}
