/*
 * A component that reads an optional integer setting "m_Test" during Init and subscribes its
 * parent entity under CMPTest.
 */
using DyedWorld.Systems;
using Xen;

namespace DyedWorld
{
    namespace Components
    {
        class CMPTest : IComponent
        {
            int m_Test;

            public CMPTest(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
                : base(c_id, p_id, cfg)
            {
                m_ComponentType = ComponentType.CMPTest;
                loadOrder = (int)ComponentLoadOrder.CMPTest;
            }

            public override void Init()
            {
                if (Sets != null)
                {
                    // If the group or the key is missing, m_Test keeps its default of 0.
                    if (Sets.Settings.ContainsKey("m_Test"))
                    {
                        m_Test = Sets.Settings["m_Test"].GetValueAsInt();
                    }
                }
                EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
            }
        }
    }
}
