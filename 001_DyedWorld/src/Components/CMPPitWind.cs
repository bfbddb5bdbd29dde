namespace DyedWorld.Components
{
    using Microsoft.Xna.Framework;

    using EasyConfig;
    using Xen;

    /// <summary>
    /// Updraft component. Each update it pushes the player upward while the player's X lies within
    /// 20 units either side of this entity's X.
    /// </summary>
    class CMPPitWind : IComponent
    {
        public CMPPitWind(int c_id, int p_id, SettingsGroup cfg) : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPPitWind;
            loadOrder = (int)ComponentLoadOrder.CMPPitWind;
        }

        public override void Init()
        {
            EntityManager.Instance().SubscribeEntity(m_ParentID, ComponentType.CMPPitWind);
        }

        public override void CleanUp()
        {
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, ComponentType.CMPPitWind);
        }

        public override void Update(UpdateState state)
        {
            CMPPosition positionComponent = parent.GetComponentByType(ComponentType.CMPPosition) as CMPPosition;

            Vector3 position = positionComponent.GetPosition();

            // The window is measured on X only, so the player is lifted at any height inside it.
            // Example: at X = 100 the window is the open range 80 to 120.
            float top = position.X - 20;
            float bottom = position.X + 20;

            // Find the player and check if they are above us (within certain bounds)
            IEntity pgm = EntityManager.Instance().GetEntityByName("Player");

            if (pgm != null)
            {
                CMPPosition positionPGM = pgm.GetComponentByType(ComponentType.CMPPosition) as CMPPosition;
                Vector3 positionpgm = positionPGM.GetPosition();

                if (positionpgm.X < bottom && positionpgm.X > top)
                {
                    //The player is within our bounds.
                    CMPPhys damp = pgm.GetComponentByType(ComponentType.CMPPhys) as CMPPhys;
                    // Negative Y is the upward direction here. The force is scaled by frame time,
                    // so at 60 fps each frame applies about -833.
                    damp.GetBody().ApplyForce(new Vector2(0, -50000f * state.DeltaTimeSeconds));
                }
            }
        }
    }
}
