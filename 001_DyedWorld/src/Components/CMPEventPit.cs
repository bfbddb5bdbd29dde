/*
 * Teleports or removes physics objects that touch the parent entity's trigger area, depending on
 * the other geometry's collision category. Init reads Recurring, StartTriggered and TargetPosition
 * from the component's settings. It then subscribes the parent entity and installs OnCollision on
 * the parent's CMPTrigger, so the trigger's contacts flow into OnCollision. Serialize writes the
 * same three keys back, so a saved group reloads to the same state.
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
using System.ComponentModel;

namespace DyedWorld.Components
{
    class CMPEventPit : CMPEvent
    {
        /// <summary>
        /// Starts at 0, so the first Update looks up the entity named "Player" and caches its ID;
        /// any value below 1 repeats the lookup.
        /// </summary>
        int m_TargetID;
        /// <summary>
        /// Where a category-2 body is placed on contact; stays at the origin when no TargetPosition
        /// setting exists.
        /// </summary>
        Vector2 m_TargetPos;

        public CMPEventPit(int c_id, int p_id, SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPEventPit;

            loadOrder = (int)ComponentLoadOrder.CMPEventPit;
        }

        public override void Init()
        {
            m_Triggered = false;
            m_Recurring = false;
            m_TargetPos = new Vector2(0, 0);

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
                        // Expects at least two floats, X then Y; extra entries are ignored, and
                        // fewer would make val[1] throw.
                        case "TargetPosition":
                            {
                                float[] val = s.GetValueAsFloatArray();
                                m_TargetPos.X = val[0];
                                m_TargetPos.Y = val[1];
                            }
                            break;
                    }
                }
            }
            // Subscription happens even if the parent has no CMPTrigger, in which case no
            // collision delegate is installed.
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
            {
                IEntity ent = EntityManager.Instance().GetEntityByID(m_ParentID);
                {
                    IComponent trig = ent.GetComponentByType(ComponentType.CMPTrigger);
                    if (trig != null)
                    {
                        
                        ((CMPTrigger)trig).SetCollisionDelegate(OnCollision);
                    }
                }
            }
        }

        public override void CleanUp()
        {
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void Update(UpdateState state)
        {
            if (m_TargetID < 1)
            {
                // The result of GetEntityByName is dereferenced directly, so an entity named
                // "Player" must exist by the first Update.
                m_TargetID=(EntityManager.Instance().GetEntityByName("Player").GetEntityID());
            }
            IEntity ent = EntityManager.Instance().GetEntityByID(m_ParentID);
            IComponent trig = ent.GetComponentByType(ComponentType.CMPTrigger);
            
            // A non-recurring pit stops polling once m_Triggered is true; a recurring one polls
            // every frame regardless.
            if (m_Recurring ||!m_Triggered)
                if(trig!=null)
                    ((CMPTrigger)trig).GetTriggered();


        }

        /// <summary>
        /// Returns true for every category, including ones not listed, so the contact is kept.
        /// </summary>
        public bool OnCollision(Geom g1, Geom g2, ContactList clist)
        {
            switch (g2.CollisionCategories)
            {
                case CollisionCategory.Cat2:
                    g2.Body.Position = m_TargetPos;
                    break;

                // Categories 8 and 9 carry a FluidParticle in Tag; the particle is flagged
                // inactive and its body disabled rather than destroyed.
                case CollisionCategory.Cat8:

                    (g2.Tag as FluidParticle).m_Active = false;
                    (g2.Tag as FluidParticle).m_Body.Enabled = false;
                    break;

                case CollisionCategory.Cat9:

                    (g2.Tag as FluidParticle).m_Active = false;
                    (g2.Tag as FluidParticle).m_Body.Enabled = false;
                    break;

                case CollisionCategory.Cat10:
                    // Here Tag holds a component ID: that component's parent entity is sent a
                    // destroy message addressed to all its components, using the gameplay system's
                    // current update state.
                    EntityManager.Instance().SendMessageToEntity(new ComponentMessage(ComponentType.CMPAll, MessageType.MSG_Destroy), ComponentManager.Instance().GetComponentByID((int)g2.Tag).GetParentID(), Systems.GamePlaySys.Instance().updateState);
                    break;
            }
            return true;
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

        [Browsable(false)]
        public Vector2 TargetPosition
        {
            get
            {
                return m_TargetPos;
            }
            set
            {
                m_TargetPos = value;
            }
        }
        #endregion

        /// <summary>
        /// Writes the keys Init reads, with the target as a two-element array, e.g. a target of (3,
        /// -2) is stored as [3, -2].
        /// </summary>
        public override void Serialize(SettingsGroup sets)
        {
            sets.AddSetting("Recurring", m_Recurring);
            sets.AddSetting("StartTriggered", m_Triggered);
            float[] val = { m_TargetPos.X, m_TargetPos.Y};

            sets.AddSetting("TargetPosition", val);
        }
    }
}
