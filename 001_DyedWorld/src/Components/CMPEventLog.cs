/*
 * Raises a basin level as fluid particles strike the parent's trigger body, lowers it again after
 * a quiet spell, and moves the parent's physics body to match. Init reads the settings, wires two
 * System.Timers timers and hooks OnCollision onto the parent's CMPTrigger. Update arms the basin
 * once the parent's CMPPaintTrigger reports triggered. From then on, each particle caught by
 * OnCollision adds one unit and restarts the fill timer. When the fill timer runs out, FillTimeUp
 * starts the drain timer, whose ticks in DrainTimeUp remove units until the level reaches zero;
 * these timer handlers share the level and the draining flag with OnCollision and Update.
 */
using System;
using System.Timers;
using Microsoft.Xna.Framework;
using Xen;
using Xen.Camera;
using Xen.Graphics;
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
using DyedWorld.Systems;
using DyedWorld.Components;

namespace DyedWorld.Components
{
    class CMPEventLog : CMPEvent
    {
        /// <summary>
        /// Heights the body moves between: an empty basin puts it at m_MinHeight and a full one at
        /// m_MaxHeight.
        /// </summary>
        private float m_MaxHeight, m_MinHeight;
        /// <summary>
        /// m_WaterLevel counts caught particles and is clamped to 0..m_WaterLimit; m_FillTimerLimit
        /// is in seconds and m_DrainSpeed is in units drained per second.
        /// </summary>
        private int m_WaterLevel, m_WaterLimit, m_FillTimerLimit, m_DrainSpeed;
        private Timer m_DrainTimer, m_FillTimer;
        /// <summary>
        /// Set only between FillTimeUp and either an empty basin or the next caught particle;
        /// DrainTimeUp lowers the level only while it is set.
        /// </summary>
        private bool m_Draining;

        public CMPEventLog(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPEventLog;
            loadOrder = (int)ComponentLoadOrder.CMPEventLog;
        }

        #region IEntities Implementation
        /// <summary>
        /// Defaults are assigned first and any matching setting overrides them; setting names not
        /// listed in the switch are ignored.
        /// </summary>
        public override void Init()
        {
            m_Triggered = false;
            m_Recurring = true;
            m_MaxHeight = m_MinHeight = 0;
            m_WaterLevel = 0;
            m_DrainSpeed = 3;
            m_WaterLimit = 50;
            m_FillTimerLimit = 30;
            m_DrainTimer = new Timer();
            m_FillTimer = new Timer();
            m_Draining = false;
            if (Sets != null)
            {
                foreach (EasyConfig.Setting s in Sets.Settings.Values)
                {
                    switch (s.Name)
                    {
                        case "Recurring":
                            m_Recurring = s.GetValueAsBool();
                            break;
                        case "StartTriggered":
                            m_Triggered = s.GetValueAsBool();
                            break;
                        case "MaxHeight":
                            m_MaxHeight = s.GetValueAsFloat();
                            break;
                        case "MinHeight":
                            m_MinHeight = s.GetValueAsFloat();
                            break;
                        case "StartWaterLevel":
                            m_WaterLevel = s.GetValueAsInt();
                            break;
                        case "WaterLimit":
                            m_WaterLimit = s.GetValueAsInt();
                            break;
                        case "DrainSpeed":
                            m_DrainSpeed = s.GetValueAsInt();
                            break;
                        case "TimerLimit":
                            m_FillTimerLimit = s.GetValueAsInt();
                            break;
                    }
                }
            }
            // Seconds to milliseconds: the default 30 gives a 30000 ms quiet period before
            // draining starts.
            m_FillTimer.Interval = m_FillTimerLimit * 1000;
            m_FillTimer.Elapsed += new ElapsedEventHandler(this.FillTimeUp);
            // One tick per unit drained: the default speed 3 gives 1000/3, about 333 ms, so three
            // units leave per second.
            m_DrainTimer.Interval = 1000.0/m_DrainSpeed;
            m_DrainTimer.Elapsed += new ElapsedEventHandler(this.DrainTimeUp);
            // The drain timer keeps firing until DrainTimeUp stops it at an empty basin. The fill
            // timer fires once after the last particle.
            m_DrainTimer.AutoReset = true;
            m_FillTimer.AutoReset = false;

            // The event should not begin triggered.
            m_Triggered = false;        
            // Without a CMPTrigger on the parent no collision handler is registered, so no
            // particle ever raises the level.
            IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);          
            IComponent trigger = parent.GetComponentByType(ComponentType.CMPTrigger);
            if (trigger != null)
            {
                ((CMPTrigger)trigger).GetBody().Enabled = true;
                ((CMPTrigger)trigger).SetCollisionDelegate(new CollisionEventHandler(this.OnCollision));
            }

            // CleanUp removes this subscription with the same ID and type.
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);

        }

        /// <summary>
        /// Stops and releases both timers, then removes the subscription made in Init.
        /// </summary>
        public override void CleanUp()
        {
            m_FillTimer.Stop();
            m_FillTimer.Close();
            m_DrainTimer.Stop();
            m_DrainTimer.Close();
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        /// <summary>
        /// Runs after m_FillTimerLimit seconds pass with no caught particle, because each catch in
        /// OnCollision restarts the fill timer.
        /// </summary>
        public void FillTimeUp(Object sender, ElapsedEventArgs e)
        {
            m_Draining = true;
            m_DrainTimer.Start();
        }

        /// <summary>
        /// Each tick lowers the level by one while draining. Example with level 2: the first tick
        /// takes it to 1, the second to 0, and that tick stops the timer and clears the flag. A
        /// particle arriving mid-drain clears m_Draining, so later ticks change nothing until the
        /// fill timer fires again.
        /// </summary>
        public void DrainTimeUp(Object sender, ElapsedEventArgs e)
        {
            if(m_Draining)
                m_WaterLevel--;
            // This test also lifts a negative level, such as one from a negative StartWaterLevel,
            // to zero on the next tick.
            if (m_WaterLevel < 1)
            {
                m_WaterLevel = 0;
                m_Draining = false;
                m_DrainTimer.Stop();
            }
        }

        /// <summary>
        /// Arming happens here rather than in OnCollision, so particles that hit the trigger before
        /// the paint trigger fires are removed but add nothing. Each update then steers the body
        /// toward the height for the current level.
        /// </summary>
        public override void Update(UpdateState state)
        {
            IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);
            IComponent trigger = parent.GetComponentByType(ComponentType.CMPTrigger);
            IComponent paint = parent.GetComponentByType(ComponentType.CMPPaintTrigger);
            IComponent phys = parent.GetComponentByType(ComponentType.CMPPhys);
            if (paint != null)
            {
                if (((CMPPaintTrigger)paint).GetTriggered())
                {
                    #region Start Liquid
                    m_Triggered = true;
                    if (phys != null)
                    {
                        ((CMPPhys)phys).GetBody().Enabled = true;
                    }
                    #endregion
                }
            }
            #region Update Liquid Position
            if (phys != null)
            {
                // Fraction full times the height range. Example: level 25 of limit 50, with
                // MinHeight 0 and MaxHeight 10, gives 0.5 * 10 = 5, so the target y is 5 and x
                // stays where the body is.
                float w = ((float)m_WaterLevel / (float)m_WaterLimit);
                w *= m_MaxHeight - m_MinHeight;
                Vector2 newPosition = new Vector2(((CMPPhys)phys).GetBody().Position.X, m_MinHeight + w);
                // The velocity is the whole remaining offset, so the body slows as it nears the
                // target.
                Vector2 velocity = newPosition - ((CMPPhys)phys).Position;
                ((CMPPhys)phys).GetBody().LinearVelocity = velocity;
                Vector2 position = ((CMPPhys)phys).GetBody().Position;
                float d;
                Vector2.Distance(ref position, ref newPosition, out d);
                // Within one unit of the target the velocity is zeroed, which leaves the body
                // resting near, but not exactly at, the target height.
                if(d < 1)
                    ((CMPPhys)phys).GetBody().LinearVelocity = Vector2.Zero;
            }
            #endregion
        }
        

        /// <summary>
        /// Only Cat9 geoms count, the category CMPWaterManager gives its particles. Such a particle
        /// is switched off whether or not the basin is armed. Returning false for every other
        /// category tells the physics engine not to resolve that contact.
        /// </summary>
        public bool OnCollision(Geom g1, Geom g2, ContactList clist)
        {
            bool _collidedWith = true;
            CMPAudio _compAudio;
            CollisionCategory cat = g2.CollisionCategories;
            switch (cat)
            {
                case CollisionCategory.Cat9:
                    FluidParticle p = (FluidParticle)g2.Tag;
                    p.m_Active = false;
                    p.m_Body.Enabled = false;
                    
                    if (m_Triggered)
                    {
                        m_WaterLevel++;
                        // At the limit the level stays clamped and no fill sound plays: with limit
                        // 50, a catch at 50 goes to 51, is reset to 50, and skips the audio.
                        if (m_WaterLevel > m_WaterLimit)
                            m_WaterLevel = m_WaterLimit;
                        else
                        {
                            _compAudio = parent.GetComponentByType(ComponentType.CMPAudio) as CMPAudio;
                            if (_compAudio != null)
                                _compAudio.Play3DSound("WaterFill");
                        }
                        // Stop then Start restarts the full countdown, so draining waits
                        // m_FillTimerLimit seconds after the last catch; clearing m_Draining also
                        // halts a drain in progress.
                        m_FillTimer.Stop();
                        m_FillTimer.Start();
                        m_Draining = false;
                    }
                    break;
                default:
                    _collidedWith = false;
                    break;
            }
            return _collidedWith;
        }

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

        /// <summary>
        /// Backed by the live armed flag, which Init clears after reading the setting.
        /// </summary>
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

        public float MaxHeight
        {
            get
            {
                return m_MaxHeight;
            }
            set
            {
                m_MaxHeight = value;
            }
        }

        public float MinHeight
        {
            get
            {
                return m_MinHeight;
            }
            set
            {
                m_MinHeight = value;
            }
        }

        /// <summary>
        /// Reads and writes the live level, not a stored start value, so Serialize saves whatever
        /// level the basin has at that moment.
        /// </summary>
        public int StartWaterLevel
        {
            get
            {
                return m_WaterLevel;
            }
            set
            {
                m_WaterLevel = value;
            }
        }

        public int WaterLimit
        {
            get
            {
                return m_WaterLimit;
            }
            set
            {
                m_WaterLimit = value;
            }
        }

        public int DrainSpeed
        {
            get
            {
                return m_DrainSpeed;
            }
            set
            {
                m_DrainSpeed = value;
            }
        }

        public int TimerLimit
        {
            get
            {
                return m_FillTimerLimit;
            }
            set
            {
                m_FillTimerLimit = value;
            }
        }

        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            sets.AddSetting("Recurring", m_Recurring);
            sets.AddSetting("StartTriggered", m_Triggered);
            sets.AddSetting("MaxHeight", m_MaxHeight);
            sets.AddSetting("MinHeight", m_MinHeight);
            sets.AddSetting("StartWaterLevel", m_WaterLevel);
            sets.AddSetting("WaterLimit", m_WaterLimit);
            sets.AddSetting("DrainSpeed", m_DrainSpeed);
            sets.AddSetting("TimerLimit", m_FillTimerLimit);
        }

        #endregion
    }
}
