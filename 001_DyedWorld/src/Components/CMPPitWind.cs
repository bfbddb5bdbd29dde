/*
 * Pushes the player along negative Y while the player's X lies strictly within 20 units either
 * side of this entity's X; the player's Y is not checked. The force is multiplied by the frame's
 * elapsed seconds, so at 0.016 s it is (0, -800).
 */
namespace DyedWorld.Components
{
    using Microsoft.Xna.Framework;

    using EasyConfig;
    using Xen;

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

            // An entity at X 100 affects a player with X between 80 and 120, both ends excluded.
            float left = position.X - 20;
            float right = position.X + 20;

            // Find the player and check if they are above us (within certain bounds)
            IEntity player = EntityManager.Instance().GetEntityByName("Player");

            // The player is looked up by name on every update; if none exists nothing happens.
            if (player != null)
            {
                CMPPosition playerPositionComponent = player.GetComponentByType(ComponentType.CMPPosition) as CMPPosition;
                Vector3 playerPosition = playerPositionComponent.GetPosition();

                if (playerPosition.X < right && playerPosition.X > left)
                {
                    //The player is within our bounds.
                    CMPPhys playerPhys = player.GetComponentByType(ComponentType.CMPPhys) as CMPPhys;
                    playerPhys.GetBody().ApplyForce(new Vector2(0, -50000f * state.DeltaTimeSeconds));
                }
            }
        }
    }
}
