/*
 * Drives a leaf whose physics body sleeps until the parent's paint trigger fires and is then
 * tossed with a random push and spin. Init reads the settings, disables the parent's CMPPhys body,
 * registers OnCollision on it and records its mass. Update does the one-time toss, then on each
 * active frame restores that mass and applies the GravityMod force. OnCollision nudges the leaf
 * upward on contact with certain categories. The component is subscribed under its own type and
 * under CMPGameState, and CleanUp removes both subscriptions.
 */
using System;
using System.Timers;
using Xen;
using Xen.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xen.Camera;
using Xen.Input;
using Xen.Graphics.State;
using Xen.Graphics.ShaderSystem;
using Xen.Ex;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics.Content;
using Xen.Ex.Camera;
using Xen.Ex.Material;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;
using DyedWorld.Components;
using DyedWorld.Systems;


namespace DyedWorld.Components
{
    class CMPGameStateLeaf : CMPGameStatePhysObject
    {
        public CMPGameStateLeaf(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPGameStateLeaf;
            loadOrder = (int)ComponentLoadOrder.CMPGameStateLeaf;
        }
        #region IEntities Implementation

        /// <summary>
        /// The parent must carry a CMPPhys component, because the lookup result below is cast and
        /// used without a null check.
        /// </summary>
        public override void Init()
        {
            m_AnimState = AnimState.AS_None;
            m_PaintTimer = new Timer();
            m_PaintTimer.Elapsed += new ElapsedEventHandler(TimeUp);
            m_TimerLimit = 10;
            m_PaintState = PaintState.PS_Unpainted;
            m_PaintLevel = 0;

            m_GravityMod = 0.0f;
            m_Moveable = true;
            if (Sets != null)
            {
                foreach (EasyConfig.Setting s in Sets.Settings.Values)
                {
                    switch (s.Name)
                    {
                        case "Animated":
                            m_Animated = s.GetValueAsBool();
                            break;
                        case "GravityMod":
                            m_GravityMod = s.GetValueAsFloat();
                            break;
                        case "Moveable":
                            m_Moveable = s.GetValueAsBool();
                            break;
                    }
                }
            }
            // Ten seconds in milliseconds: m_TimerLimit is fixed at 10 here and no setting changes
            // it.
            m_PaintTimer.Interval = m_TimerLimit * 1000;
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
            EntityManager.Instance().SubscribeEntity(m_ParentID, ComponentType.CMPGameState);


            IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);
            IComponent phys = parent.GetComponentByType(ComponentType.CMPPhys);
            ((CMPPhys)phys).GetBody().Enabled = false;
            ((CMPPhys)phys).SetCollisionDelegate(OnCollision);
            // The mass is read before any update, so it is the value the body was built with;
            // Update restores it every frame.
            m_DefaultMass = ((CMPPhys)phys).GetBody().Mass;
        }

        public override void CleanUp()
        {
            m_PaintTimer.Stop();
            m_PaintTimer.Close();
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, ComponentType.CMPGameState);
        }


        /// <summary>
        /// The paint timer's Elapsed event lands here and does nothing for a leaf.
        /// </summary>
        public override void TimeUp(Object sender, ElapsedEventArgs e)
        {
        }

        public override void Update(UpdateState state)
        {
            if (m_Active)
            {
                IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);
                IComponent paint = parent.GetComponentByType(ComponentType.CMPPaintTrigger);
                IComponent phys = parent.GetComponentByType(ComponentType.CMPPhys);
                // Check if Paint Trigger has activated.
                if (paint != null)
                {
                    if (((CMPPaintTrigger)paint).GetTriggered())
                    {
                        // Check if has transformed yet.
                        if (!m_Transformed)
                        {
                            // Setting this first limits the toss to a single update, even if the
                            // paint trigger keeps reporting triggered.
                            m_Transformed = true;

                            if (phys != null)
                            {
                                ((CMPPhys)phys).GetBody().Enabled = true;
                                Random random = new Random();
                                float newX = (float)random.NextDouble();
                                // NextDouble is in [0, 1), so the sideways impulse lies in [-10,
                                // 10): a draw of 0.25 gives 0.25 * 20 - 10 = -5. The upward
                                // impulse lies in [4, 5) and the spin in [0, 10).
                                newX *= 20;
                                newX -= 10;
                                float newY = (float)random.NextDouble();
                                newY += 4;
                                float newAng = (float)random.NextDouble();
                                newAng *= 10;
                                ((CMPPhys)phys).GetBody().ApplyImpulse(new Vector2(newX,newY));
                                ((CMPPhys)phys).GetBody().ApplyAngularImpulse(newAng);
                            }
                        }
                    }
                }

                #region Check Gravity
                // Runs on every active update, before and after the toss. The mass saved in Init
                // is put back each time, so the GravityMod force always acts on the same mass.
                if (phys != null)
                {
                    ((CMPPhys)phys).GetBody().Mass = m_DefaultMass;
                    ((CMPPhys)phys).GetBody().ApplyForce(new Vector2(0, m_GravityMod));
                }
                #endregion

                 UpdateTimer();
            }
        }

        /// <summary>
        /// Every contact is resolved, since the method returns true for all categories. Water
        /// particles (Cat9, as CMPWaterManager tags them) lift the leaf with an impulse of 3, Cat2
        /// and Cat10 give 1, and other categories give none.
        /// </summary>
        private bool OnCollision(Geom geom1, Geom geom2, ContactList clist)
        {
            CollisionCategory cat = geom2.CollisionCategories;
            switch (cat)
            {
                case CollisionCategory.Cat2:
                    geom1.Body.ApplyImpulse(new Vector2(0, 1));
                    break;
                case CollisionCategory.Cat9:
                    geom1.Body.ApplyImpulse(new Vector2(0, 3));
                    break;
                case CollisionCategory.Cat10:
                    geom1.Body.ApplyImpulse(new Vector2(0, 1));
                    break;
            }
            return true;
        }

        
        public override bool Animated
        {
            get
            {
                return m_Animated;
            }
            set
            {
                m_Animated = value;
            }
        }

        public override float GravityMod
        {
            get
            {
                return m_GravityMod;
            }
            set
            {
                m_GravityMod = value;
            }
        }

        public override bool Moveable
        {
            get
            {
                return m_Moveable;
            }
            set
            {
                m_Moveable = value;
            }
        }


        /// <summary>
        /// Only the three configurable values are written; Init resets the paint and timer state on
        /// the next load.
        /// </summary>
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            sets.AddSetting("Animated", m_Animated);
            sets.AddSetting("GravityMod", m_GravityMod);
            sets.AddSetting("Moveable", m_Moveable);
        }
        #endregion
    }
}
