/*
 * Component with two int fields that are not read here; the constructor records its component type
 * and load order for the base class, while Init, Update and CleanUp do no work.
 */
using Microsoft.Xna.Framework;
using DyedWorld.Systems;
using Xen;
using Xen.Ex;



namespace DyedWorld.Components
{
    class CMPCheckpoint : IComponent
    {
        int paintedEntities;
        int totalEntities;
        public CMPCheckpoint(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPCheckpoint;
            loadOrder = (int)ComponentLoadOrder.CMPCheckpoint;
        }
        public override void Init()
        {
        }
        public override void Update(UpdateState state)
        {
        }
        public override void CleanUp()
        {
        }
    }
}
