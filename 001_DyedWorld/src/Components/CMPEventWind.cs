/*
 * Turns the parent entity's trigger into a pass-through zone that caps the horizontal speed of
 * category-2 bodies inside it. Init reads Recurring (default true), StartTriggered and WindDir
 * from settings. It enables the trigger's physics body, routes its contacts to OnCollision and
 * subscribes the parent entity. Serialize writes the same three keys back, and Update does
 * nothing, so all behaviour happens in OnCollision.
 */
using Xen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using EasyConfig;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;


namespace DyedWorld.Components
{
    class CMPEventWind : CMPEvent
    {
        
        /// <summary>
        /// Read from WindDir and written back by Serialize; stays zero when the setting is absent.
        /// </summary>
        private Vector2 m_WindDir;

        public CMPEventWind(int c_id, int p_id, SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPEventWind;

            loadOrder = (int)ComponentLoadOrder.CMPEventWind;
        }

        public override void Init()
        {
            m_Triggered = false;
            m_Recurring = true;

            if (Sets != null)
            {
                foreach (Setting s in Sets.Settings.Values)
                {
                    switch (s.Name)
                    {
                        case "Recurring":
                            m_Recurring = s.GetValueAsBool();
                            break;
                        case "StartTriggered":
                            m_Triggered = s.GetValueAsBool();
                            break;
                        case "WindDir":
                            {
                                float[] val = s.GetValueAsFloatArray();
                                m_WindDir.X = val[0];
                                m_WindDir.Y = val[1];
                            }
                            break;
                    }
                }
            }

            {
                // The returned entity is used without a null check, so the parent must exist when
                // Init runs.
                IEntity ent = EntityManager.Instance().GetEntityByID(m_ParentID);
                {
                    IComponent trig = ent.GetComponentByType(ComponentType.CMPTrigger);
                    if (trig != null)
                    {
                        ((CMPTrigger)trig).GetBody().Enabled = true;

                        ((CMPTrigger)trig).SetCollisionDelegate(OnCollision);
                    }

                    // Runs whether or not a trigger was found.
                    EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
                }
            }
        }

        public override void CleanUp()
        {
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void Update(UpdateState state)
        {
            

        }

        /// <summary>
        /// Every path returns false, which tells Farseer to skip the contact response, so objects
        /// pass through the zone instead of colliding with it.
        /// </summary>
        public bool OnCollision(Geom g1, Geom g2, ContactList clist)
        {
            bool collided = true; 

            CollisionCategory category = g2.CollisionCategories;

            switch (category)
            {
                case CollisionCategory.Cat2:
                    // Clamps X velocity to [-30, 30] on each contact: 45 becomes 30, -50 becomes
                    // -30 and 12 is kept. Y velocity is untouched.
                    if (g2.Body.LinearVelocity.X>30.0f)
                        g2.Body.LinearVelocity.X = 30.0f;
                    if (g2.Body.LinearVelocity.X < -30.0f)
                        g2.Body.LinearVelocity.X = -30.0f;

                    collided = false;
                    
                    break;
                default:
                    collided = false;
                    break;
            }

            return collided;
        }

        #region Properties
        public override bool Recurring
        {
            get
            {
                return m_Recurring;
            }
            set
            {
                m_Recurring = value;
            }
        }

        public override bool StartTriggered
        {
            get
            {
                return m_Triggered;
            }
            set
            {
                m_Triggered = value;
            }
        }


        #endregion

        /// <summary>
        /// Mirrors the keys Init reads so the group round-trips; WindDir is stored as [X, Y].
        /// </summary>
        public override void Serialize(SettingsGroup sets)
        {
            sets.AddSetting("Recurring", m_Recurring);
            sets.AddSetting("StartTriggered", m_Triggered);

            float[] val = { m_WindDir.X, m_WindDir.Y };

            sets.AddSetting("WindDir", val);
        }
    }
}
