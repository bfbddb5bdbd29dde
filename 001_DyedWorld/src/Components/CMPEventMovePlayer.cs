/*
 * Pushes a player-category body sideways when it touches the owning entity's trigger geometry.
 * Init reads Recurring and StartTriggered, enables the CMPTrigger body and routes its collisions
 * to OnCollision, then subscribes the entity; CleanUp removes that subscription. Update is empty,
 * so all work happens in the collision callback. The callback sets the other body's horizontal
 * velocity to 30 or -30 by side, but only while the owner's physics body sits below Y 18 and is
 * enabled.
 */
using Xen;
using Xen.Graphics;
using Xen.Camera;
using Xen.Ex.Graphics;
using EasyConfig;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using DyedWorld.Systems;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;

namespace DyedWorld.Components
{
    class CMPEventMovePlayer:CMPEvent
    {
        public CMPEventMovePlayer(int c_id, int p_id, SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPEventMovePlayer;
            loadOrder = (int)ComponentLoadOrder.CMPEventMovePlayer;
        }
        public override void Init()
        {
            // These are the defaults when the settings lack the keys: not triggered, and
            // recurring.
            m_Triggered = false;
            m_Recurring = true;            

            if (Sets != null)
            {
                foreach (Setting set in Sets.Settings.Values)
                {
                    switch (set.Name)
                    {
                        case "Recurring":
                                m_Recurring = set.GetValueAsBool();
                            break;
                        case "StartTriggered":
                                m_Triggered = set.GetValueAsBool();
                            break;
                    }
                }
            }
            IEntity parentE = EntityManager.Instance().GetEntityByID(m_ParentID);
            IComponent c = parentE.GetComponentByType(DyedWorld.Components.ComponentType.CMPTrigger);
            if (c != null)
            {
                CMPTrigger t = (CMPTrigger)c;
                // Without a CMPTrigger on the entity, the callback is never hooked up and this
                // component has no effect.
                t.GetBody().Enabled = true;
                t.SetCollisionDelegate(new CollisionEventHandler(OnCollision));
            }
            //nothing needed, component just detects collision
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);

        }
        public override void CleanUp()
        {
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }
        public override void Update(UpdateState state)
        {
        }
        /// <summary>
        /// Every path returns false; only a Cat2 geometry arriving as g2 is acted on.
        /// </summary>
        public bool OnCollision(Geom g1,Geom g2,ContactList clist)
        {
            bool collided = true;
            
            if (g2.CollisionCategories == FarseerGames.FarseerPhysics.CollisionCategory.Cat2)
            {
                //collided with "player", move him
                IEntity parentE = EntityManager.Instance().GetEntityByID(m_ParentID);
                IComponent phys = parentE.GetComponentByType(DyedWorld.Components.ComponentType.CMPPhys);

                // Both tests read the owner entity's physics component, not the player's body; the
                // owner's Y must be under 18.
                if (((CMPPhys)phys).GetPosition().Y < 18 && ((CMPPhys)phys).GetBody().Enabled)
                {
                    //player is in river and this box is still enabled
                    if (g2.Body.Position.X > g1.Body.Position.X)
                    {
                        // This pushes the player away from the box centre. For example, a player
                        // at X 12 against a box at X 10 gets +30, and a player at X 8 gets -30.
                        // Equal X falls to -30, and vertical velocity is left alone.
                        g2.Body.LinearVelocity.X = 30f;
                    }
                    else
                    {
                        g2.Body.LinearVelocity.X = -30f;
                    }
                }
                collided = false;
            }
            else
                collided = false;

            return collided;
        }
        public override bool Recurring
        {
            get { return m_Recurring; }

            set { m_Recurring = value; }
        }
        public override bool StartTriggered
        {
            get { return m_Triggered; }
            set { m_Triggered = value; }
        }
        /// <summary>
        /// Writes the two keys that Init reads back.
        /// </summary>
        public override void Serialize(SettingsGroup sets)
        {
            sets.AddSetting("Recurring", m_Recurring);
            sets.AddSetting("StartTriggered", m_Triggered);
        }
    }
}
