/*
 * Implements a platform that becomes solid once painted and can be driven between two configured
 * points. Init reads the start and target positions, move speed and other settings, then installs
 * a collision filter on the entity's physics body. While active, Update enables the physics and
 * trigger bodies the first time the paint trigger fires. MoveTo turns a fraction into a point on
 * the start-to-target line and MoveToTarget steers the body there by setting its velocity; nothing
 * in this class calls either.
 */
using System;

using Xen;
using Xen.Ex.Graphics;

using DyedWorld.Systems;

using EasyConfig;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;

namespace DyedWorld.Components
{
    // Component causes an object to do things when it is painted
    // Target entity to paint is defined in settings
    class CMPGameStateLinkedPlatform : CMPGameState
    {
        /// <summary>
        /// Entity number read from the ParentEntity setting.
        /// </summary>
        private int m_LinkedParentEntity;
        /// <summary>
        /// Both endpoints stay at the origin when their settings are absent.
        /// </summary>
        private Microsoft.Xna.Framework.Vector2 m_StartPos;
        private Microsoft.Xna.Framework.Vector2 m_TargetPos;
        private float m_MoveSpeed;

        public CMPGameStateLinkedPlatform(int c_id, int p_id, SettingsGroup cfg) : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPGameStateLinkedPlatform;
            loadOrder = (int)ComponentLoadOrder.CMPGameStateLinkedPlatform;
        }

        public override void Init()
        {
            m_AnimState = AnimState.AS_None;

            m_PaintTimer = new System.Timers.Timer();
            m_PaintTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.TimeUp);
            m_TimerLimit = 10; // 10 second default

            m_PaintState = PaintState.PS_Unpainted;
            m_PaintLevel = 0;

           

            // Initialise variables to defaults
            m_StartPos = new Microsoft.Xna.Framework.Vector2(0f,0f);
            m_TargetPos = new Microsoft.Xna.Framework.Vector2(0f,0f);

            // Temporaries for the position settings; only the first two elements of each array are
            // used, as X and Y.
            float[] targ, start;

            // Load Settings
            if (Sets != null)
            {
                foreach (Setting s in Sets.Settings.Values)
                {
                    switch (s.Name)
                    {
                        case "Animated":
                            m_Animated = s.GetValueAsBool();
                            break;
                        case "ParentEntity":
                            m_LinkedParentEntity = s.GetValueAsInt();
                            break;
                        case "StartPosition":
                            start = s.GetValueAsFloatArray();
                            m_StartPos = new Microsoft.Xna.Framework.Vector2(start[0], start[1]);
                            break;
                        case "TargetPosition":
                            targ = s.GetValueAsFloatArray();
                            m_TargetPos = new Microsoft.Xna.Framework.Vector2(targ[0], targ[1]);
                            break;
                        case "MoveSpeed":
                            m_MoveSpeed = s.GetValueAsFloat();
                            break;
                        // Type is accepted and ignored.
                        case "Type":
                            break;
                    }
                }
            }
            // Timer.Interval is in milliseconds: the 10 second limit becomes 10000.
            m_PaintTimer.Interval = (m_TimerLimit * 1000);

            // Get Parent Properties
            IEntity ent = parent;

            // Get Physics
            IComponent cmp = ent.GetComponentByType(ComponentType.CMPPhys);

            // Without a physics component no collision filter is installed.
            if (cmp != null)
            {
                ((CMPPhys)cmp).SetCollisionDelegate(new CollisionEventHandler(OnPlatCollision));
            }


            // Subscribe to Messages
            EntityManager.Instance().SubscribeEntity(m_ParentID, this.m_ComponentType);
            EntityManager.Instance().SubscribeEntity(m_ParentID, ComponentType.CMPGameState);

        }

        /// <summary>
        /// Farseer drops the contact when this handler returns false. Only g2's categories are
        /// checked, and == matches only when they are exactly Cat9; a geometry carrying Cat9 plus
        /// other flags still collides.
        /// </summary>
        public bool OnPlatCollision(Geom g1, Geom g2, ContactList clist)
        {
            FarseerGames.FarseerPhysics.CollisionCategory g2cat = g2.CollisionCategories;
            if (g2cat == FarseerGames.FarseerPhysics.CollisionCategory.Cat9) return false;
            return true;
        }
        
        // Deletes Component
        public override void CleanUp()
        {
            // Stops and disposes the timer created in Init, then removes both subscriptions made
            // there.
            m_PaintTimer.Stop();
            m_PaintTimer.Close();
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, ComponentType.CMPGameState);
        }

        // Timer update - Called when the timer hits the limit
        public override void TimeUp(object sender, System.Timers.ElapsedEventArgs e)
        {
        }

        public override void Update(Xen.UpdateState state)
        {
            if (m_Active)
            {
                IEntity ent = EntityManager.Instance().GetEntityByID(m_ParentID);

                // Is the entity fully repained?
                IComponent cmp = ent.GetComponentByType(ComponentType.CMPPaintTrigger);
                if (cmp != null)
                {
                    // The !m_Transformed guard makes this one-shot: both bodies are enabled on the
                    // first Update in which painting completes and are not touched again.
                    if (((CMPPaintTrigger)cmp).GetTriggered() && !m_Transformed)
                    {
                        m_Transformed = true;
                        // Update Collider
                        // Enable Physics
                        IComponent cmpPh = ent.GetComponentByType(ComponentType.CMPPhys);
                        // Activate trigger
                        IComponent cmpTr = ent.GetComponentByType(ComponentType.CMPTrigger);

                        if (cmpPh != null)
                        {
                            ((CMPPhys)cmpPh).GetBody().Enabled = true;
                        }
                        if (cmpTr != null)
                        {
                            ((CMPTrigger)cmpTr).GetBody().Enabled = true;
                        }
                    }
                }
                UpdateTimer();
                
            }
        }



        public void MoveToTarget(Microsoft.Xna.Framework.Vector2 tgt)
        {
            IEntity ent = EntityManager.Instance().GetEntityByID(m_ParentID);
            // Get Physics
            IComponent cmpPh = ent.GetComponentByType(ComponentType.CMPPhys);

            if (cmpPh != null)
            {
                // Velocity is ten times the remaining offset, so the body slows as it closes in: 2
                // units away gives 20 units per second, 0.5 away gives 5. The velocity is
                // recomputed only when this is called.
                Microsoft.Xna.Framework.Vector2 dir = tgt - ((CMPPhys)cmpPh).GetBody().Position;
                ((CMPPhys)cmpPh).GetBody().LinearVelocity = dir * 10;
            }            
        }

        public void MoveTo(float point)
        {
            // Linear interpolation between the endpoints, where 0 gives the start and 1 the
            // target. With start (0,0), target (10,4) and point 0.5 the goal is (5,2); values
            // outside 0 to 1 extend past either end.
            Microsoft.Xna.Framework.Vector2 pos = m_StartPos + (m_TargetPos - m_StartPos) * point;
            MoveToTarget(pos);
        }

        
        

        #region Properties

        public override bool Animated
        {
            get { return m_Animated; }
            set { m_Animated = value; }
        }

        public Microsoft.Xna.Framework.Vector2 StartPosition
        {
            get { return m_StartPos; }
            set { m_StartPos = value; }
        }

        public Microsoft.Xna.Framework.Vector2 TargetPosition
        {
            get { return m_TargetPos; }
            set { m_TargetPos = value; }
        }

        public float MoveSpeed
        {
            get { return m_MoveSpeed; }
            set { m_MoveSpeed = value; }
        }

        #endregion

        /// <summary>
        /// Positions are stored as two-element float arrays, the same shape Init reads back.
        /// </summary>
        public override void Serialize(SettingsGroup sets)
        {
            sets.AddSetting("Animated", m_Animated);
            sets.AddSetting("StartPosition", new float[]{m_StartPos.X,m_StartPos.Y});
            sets.AddSetting("TargetPosition", new float[] { m_TargetPos.X, m_TargetPos.Y });
            sets.AddSetting("MoveSpeed", m_MoveSpeed);
        }

    }
}
