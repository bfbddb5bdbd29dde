/*
 * Turns fluid particles into a water level that raises and lowers a bucket lift. Each Cat9
 * particle that hits the trigger body is switched off and adds one unit, up to m_WaterLimit, and
 * restarts a one-shot fill timer. When that timer expires it starts a repeating drain timer, which
 * removes one unit per tick until the level reaches zero. While the parent's paint trigger reports
 * triggered, Update converts level divided by limit into an animation seek time, a linked platform
 * position and a trigger body position. Init must run first to read settings, wire the collision
 * delegates and build the timers, and CleanUp stops and closes them.
 */
using System;

using Xen;
using Xen.Graphics;
using Xen.Camera;

using DyedWorld.Systems;
using DyedWorld.Components;
using DyedWorld.Scenes;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;

using EasyConfig;

using MVector2 = Microsoft.Xna.Framework.Vector2;
using MVector3 = Microsoft.Xna.Framework.Vector3;
using MVector4 = Microsoft.Xna.Framework.Vector4;
using Xen.Ex.Graphics;
using System.Timers;

namespace DyedWorld.Components
{
    class CMPEventBucketLift : CMPEvent
    {
        /// <summary>
        /// Animation 0 of the parent's model; Init pauses it at zero playback speed, so it only
        /// moves when Update seeks it to a time.
        /// </summary>
        AnimationInstance m_Anim;

        /// <summary>
        /// Entity name from the LinkedPlatform setting; Update turns it into m_LinkedPlatformID on
        /// its first call.
        /// </summary>
        String t_LinkPlat;
        /// <summary>
        /// -1 means the linked platform name has not been resolved yet; Update looks it up once and
        /// then keeps the id.
        /// </summary>
        int m_LinkedPlatformID;
        /// <summary>
        /// Units of water held, raised by OnCollision and lowered by DrainTimeUp; their clamps keep
        /// it between 0 and m_WaterLimit.
        /// </summary>
        int m_WaterLevel;
        int m_WaterTimer;
        /// <summary>
        /// Divisor for the fill fraction used in Update; a limit above zero keeps that fraction
        /// between 0 and 1, while a limit of 0 makes the float division give NaN or infinity.
        /// </summary>
        int m_WaterLimit;
        /// <summary>
        /// Seconds without a new particle before draining starts; Init multiplies it by 1000 for
        /// the fill timer's interval.
        /// </summary>
        int m_FillTimerLimit;
        /// <summary>
        /// Current and previous animation targets, kept so Update can blend between them each
        /// frame.
        /// </summary>
        float m_currtime;
        float m_prevtime;
        /// <summary>
        /// Trigger body positions for an empty and a full bucket; MoveTriggerTo interpolates
        /// between them by the fill fraction.
        /// </summary>
        MVector2 m_StartPos;
        MVector2 m_TargetPos;
        /// <summary>
        /// Drain ticks per second; Init turns it into the drain timer interval of 1000 /
        /// m_DrainSpeed milliseconds.
        /// </summary>
        float m_DrainSpeed;
        float m_DrainRate;
        System.Timers.Timer m_DrainTimer;
        System.Timers.Timer m_FillTimer;
        /// <summary>
        /// Gates the decrement in DrainTimeUp: set when the fill timer expires, and cleared by a
        /// new particle or when the level reaches zero.
        /// </summary>
        bool m_Draining;

        /// <summary>
        /// Picks the sound set: RockLift when true, RopeLift (plus WaterFill while filling) when
        /// false.
        /// </summary>
        bool rockLift;

        /// <summary>
        /// Only records the type and load order; the settings in cfg are read later, by Init.
        /// </summary>
        public CMPEventBucketLift(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPEventBucketLift;
            loadOrder = (int)ComponentLoadOrder.CMPEventBucketLift;
        }

        public override void Init()
        {
            m_Triggered = false;
            m_Recurring = false;

            m_WaterLimit = 150;
            m_WaterLevel = 0;
            m_WaterTimer = 0;

            m_currtime = m_prevtime = 0.0f;

            m_LinkedPlatformID = -1;

            m_DrainSpeed = 3.0f;

            m_StartPos = new MVector2(0.0f, 0.0f);
            m_TargetPos = new MVector2(0.0f, 0.0f);

            //extended
            m_WaterLimit = 50;
            m_FillTimerLimit = 10;

            m_DrainTimer = new System.Timers.Timer();
            m_FillTimer = new System.Timers.Timer();
            m_Draining = false;

            // Values read below override the defaults above, and names that match no case are
            // ignored. Without Sets, the lift uses a limit of 50, a drain speed of 3 and a
            // 10-second fill delay.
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
                        case "LinkedPlatform":
                            t_LinkPlat = s.GetValueAsString();
                            break;

                        case "WaterLimit":
                            m_WaterLimit = s.GetValueAsInt();
                            break;

                        case "StartPosition":
                            {
                                // The array needs at least two elements or the indexing throws;
                                // any elements after the second are ignored.
                                float[] startPos = s.GetValueAsFloatArray();
                                m_StartPos = new MVector2(startPos[0], startPos[1]);
                            }
                            break;
                        case "TargetPosition":
                            {
                                float[] targetPos = s.GetValueAsFloatArray();
                                m_TargetPos = new MVector2(targetPos[0], targetPos[1]);
                            }
                            break;
                        case "DrainSpeed":
                            m_DrainSpeed = s.GetValueAsFloat();
                            break;
                        // Stored under the name TimerLimit, but sets the fill delay in seconds.
                        case "TimerLimit":
                            m_FillTimerLimit = s.GetValueAsInt();
                            break;
                        case "RockLift":
                            rockLift = s.GetValueAsBool();
                            break;
                    }
                }
            }

            // Fill timer fires once, TimerLimit seconds after the last particle, and starts
            // draining.
            m_FillTimer.Interval = m_FillTimerLimit * 1000;
            // Example: the default TimerLimit of 10 gives a 10000 ms one-shot interval, which
            // every particle in OnCollision restarts.
            m_FillTimer.AutoReset = false;
            m_FillTimer.Elapsed += new ElapsedEventHandler(this.FillTimeUp);

            // Example: DrainSpeed 3.0 gives 1000 / 3 ≈ 333.3 ms, so a full default bucket of 50
            // units empties in about 16.7 seconds. Timer.Interval rejects values of zero or less,
            // so a negative DrainSpeed throws here.
            m_DrainTimer.Interval = (1000.0 / m_DrainSpeed);
            m_DrainTimer.Elapsed += new ElapsedEventHandler(this.DrainTimeUp);
            // Keeps firing until DrainTimeUp stops it once the level falls below 1.
            m_DrainTimer.AutoReset = true;

            // Cleared after the settings loop, so a StartTriggered value read above does not
            // survive Init; Update sets the flag again from the paint trigger.
            m_Triggered = false;

            //Get collision Component
            IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);

            // The trigger body starts disabled, and only Update enables it once the parent is
            // painted; its contacts are routed to OnCollision.
            IComponent t_trig = parent.GetComponentByType(ComponentType.CMPTrigger);

            if (t_trig != null)
            {
                (t_trig as CMPTrigger).GetBody().Enabled = false;
                (t_trig as CMPTrigger).SetCollisionDelegate(this.OnCollision);
            }

            // Contacts on the lift's own physics body go to OnPlatCollision, which lets particles
            // pass through.
            IComponent t_phys = parent.GetComponentByType(ComponentType.CMPPhys);

            if (t_phys != null)
            {
                (t_phys as CMPPhys).SetCollisionDelegate(this.OnPlatCollision);
            }

            IComponent t_model = parent.GetComponentByType(ComponentType.CMPModel);

            if (t_model != null)
            {
                // Plays animation 0, seeks it to 0.1 s and sets its speed to 0, so the model holds
                // a still pose until Update seeks it.
                m_Anim = (t_model as CMPModel).GetWorldDraw().model.GetAnimationController().PlayAnimation(0);
                m_Anim.SeekAnimation(0.1f);
                m_Anim.PlaybackSpeed = 0;
            }

            // Registers the parent with EntityManager under this component type; CleanUp removes
            // the same registration.
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }

        //---------------------------------------------------------
        //---------------------------------------------------------

        public override void CleanUp()
        {
            // Close disposes each timer, so a component that has gone through CleanUp needs Init
            // again before its timers can run.
            m_FillTimer.Stop();
            m_FillTimer.Close();
            m_DrainTimer.Stop();
            m_DrainTimer.Close();
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        /// <summary>
        /// The fill timer's Elapsed handler: it marks the bucket as draining and starts the
        /// repeating drain timer.
        /// </summary>
        public void FillTimeUp(Object sender, ElapsedEventArgs e)
        {
            m_Draining = true;
            m_DrainTimer.Start();
        }

        /// <summary>
        /// While m_Draining is set, each drain tick plays the lift sound and removes one unit.
        /// Example: a level of 2 ticks to 1, then to 0, and that same tick stops the timer. A tick
        /// that arrives after a particle cleared m_Draining leaves a level of 1 or more untouched.
        /// </summary>
        public void DrainTimeUp(Object sender, ElapsedEventArgs e)
        {
            if (m_Draining)
            {
                CMPAudio t_comp = parent.GetComponentByType(ComponentType.CMPAudio) as CMPAudio;
                if (t_comp != null)
                {
                    if (!rockLift)
                    {
                        t_comp.Play3DSound("RopeLift");
                    }
                    else
                    {
                        t_comp.Play3DSound("RockLift");
                    }
                }
                m_WaterLevel--;
            }
            // Runs on every tick, draining or not, so a level below 1 is reset to 0 and stops the
            // timer, and the level never stays negative.
            if (m_WaterLevel < 1)
            {
                m_WaterLevel = 0;
                m_Draining = false;
                m_DrainTimer.Stop();
            }
        }

        //---------------------------------------------------------
        //---------------------------------------------------------
        public override void Update(UpdateState state)
        {

            // Resolves the linked platform once, on the first Update, by looking up t_LinkPlat by
            // name; later frames reuse the stored id.
            if (m_LinkedPlatformID == -1)
            {
                m_LinkedPlatformID = EntityManager.Instance().GetEntityByName(t_LinkPlat).GetEntityID();
            }

            // as soon as the platform becomes active, enable collision

            IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);

            IComponent t_trig = parent.GetComponentByType(ComponentType.CMPTrigger);

            IComponent t_paintTrig = parent.GetComponentByType(ComponentType.CMPPaintTrigger);

            IComponent t_phys = parent.GetComponentByType(ComponentType.CMPPhys);

            // All movement happens only while the paint trigger reports triggered; before that,
            // the animation, platform and trigger body stay where Init left them.
            if (t_paintTrig != null && (t_paintTrig as CMPPaintTrigger).GetTriggered())
            {
                m_Triggered = true;

                // Enabled again on every triggered frame; repeating the assignments leaves the
                // same state.
                if (t_trig != null)
                {
                    (t_trig as CMPTrigger).GetBody().Enabled = true;
                    (t_trig as CMPTrigger).Enabled = true;
                }

                if (t_phys != null)
                {
                    (t_phys as CMPPhys).GetBody().Enabled = true;
                }

                // Keeps the last frame's target so the blend below has a starting point.
                m_prevtime = m_currtime;

                // Maps the fill fraction onto seek times from 0 up to AnimationDuration minus 1.8.
                // Example: a level of 25 out of a limit of 50, with a 5.0-second animation, gives
                // 0.5 * 3.2 = 1.6.
                m_currtime = ((float)m_WaterLevel / m_WaterLimit) *
                             (m_Anim.AnimationDuration - 1.8f);

                //smooth the time
                float animTime = Microsoft.Xna.Framework.MathHelper.Lerp(m_prevtime, m_currtime, 0.9f);

                m_Anim.SeekAnimation(animTime);

                // The linked platform gets the same fraction, 0 for empty and 1 for full, through
                // MoveTo; it is skipped if that entity has no linked-platform component.
                IComponent t_plat = EntityManager.Instance().GetEntityByID(m_LinkedPlatformID).
                                    GetComponentByType(ComponentType.CMPGameStateLinkedPlatform);

                if (t_plat != null)
                {
                    (t_plat as CMPGameStateLinkedPlatform).MoveTo(((float)m_WaterLevel) / m_WaterLimit);
                }

                MoveTriggerTo(((float)m_WaterLevel) / m_WaterLimit);
            }
        }
        /// <summary>
        /// Linear interpolation from m_StartPos at point 0 to m_TargetPos at point 1. Example:
        /// start (0,0), target (0,4) and point 0.25 give (0,1). Does nothing if the parent has no
        /// trigger component.
        /// </summary>
        public void MoveTriggerTo(float point)
        {
            MVector2 curr_pos = m_StartPos + ((m_TargetPos - m_StartPos) * point);

            IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);

            IComponent t_trig = parent.GetComponentByType(ComponentType.CMPTrigger);
            if (t_trig != null)
            {
                (t_trig as CMPTrigger).GetBody().Position = curr_pos;
            }
        }

        /// <summary>
        /// Contact handler for the trigger body. A Cat9 geom is read as a FluidParticle, switched
        /// off and counted as one unit, and the contact is kept; any other category returns false,
        /// which rejects the contact. If a Cat9 geom's Tag is not a FluidParticle, t_part is null
        /// and the first field access throws.
        /// </summary>
        public bool OnCollision(FarseerGames.FarseerPhysics.Collisions.Geom g1, 
                                FarseerGames.FarseerPhysics.Collisions.Geom g2, 
                                FarseerGames.FarseerPhysics.Collisions.ContactList clist)
        {
            bool t_coll = true;

            FarseerGames.FarseerPhysics.CollisionCategory t_cat = g2.CollisionCategories;

            if (t_cat == FarseerGames.FarseerPhysics.CollisionCategory.Cat9)
            {
                FluidParticle t_part = g2.Tag as FluidParticle;

                t_part.m_Active = false;
                t_part.m_Body.Enabled = false;

                //fill the water level
                m_WaterLevel++;
               
                // At the limit the extra unit is dropped and no sound plays, but the particle is
                // still consumed and the fill timer still restarts.
                if (m_WaterLevel > m_WaterLimit)
                {
                    m_WaterLevel = m_WaterLimit;
                
                }else
                {
                    CMPAudio t_comp = parent.GetComponentByType(ComponentType.CMPAudio) as CMPAudio;

                    if (t_comp != null)
                    {
                        if (!rockLift)
                        {
                            t_comp.Play3DSound("RopeLift");
                            t_comp.Play3DSound("WaterFill");
                        }
                        else
                        {
                            t_comp.Play3DSound("RockLift");
                        }
                    }
                }

                // Stop followed by Start restarts the countdown, so draining begins TimerLimit
                // seconds after the last particle; clearing m_Draining makes any drain ticks
                // already running skip their decrement.
                m_FillTimer.Stop();
                m_FillTimer.Start();
                m_Draining = false;
            }
            else
            {
                t_coll = false;
            }

            return t_coll;
        }

        /// <summary>
        /// Contact handler for the lift's physics body. Cat9 particles are flagged m_Front and
        /// their contact is rejected, so they pass through; every other contact is kept.
        /// </summary>
        public bool OnPlatCollision(FarseerGames.FarseerPhysics.Collisions.Geom g1,
                                FarseerGames.FarseerPhysics.Collisions.Geom g2,
                                FarseerGames.FarseerPhysics.Collisions.ContactList clist)
        {
            //check that no particles overlap the plat

            FarseerGames.FarseerPhysics.CollisionCategory t_cat = g2.CollisionCategories;

            if (t_cat == FarseerGames.FarseerPhysics.CollisionCategory.Cat9)
            {
                FluidParticle t_part = g2.Tag as FluidParticle;
                t_part.m_Front = true;

                return false;
            }

            return true;
        }


        #region Public Accessors

        /// <summary>
        /// m_DrainSpeed is turned into a timer interval only in Init, so a change made here takes
        /// effect after the next Init.
        /// </summary>
        public float DrainSpeed { get { return m_DrainSpeed; } set { m_DrainSpeed = value;} }

        public override bool Recurring { get { return m_Recurring; } set { m_Recurring = value; } }

        /// <summary>
        /// Backed by m_Triggered, which Init resets to false and Update sets once painted, so
        /// reading it later gives the runtime flag.
        /// </summary>
        public override bool StartTriggered { get { return m_Triggered; } set { m_Triggered = value; } }

        public string LinkedPlatform { get { return t_LinkPlat; } set { t_LinkPlat = value; } }

        public int WaterLimit { get { return m_WaterLimit; } set { m_WaterLimit = value; } }

        public MVector2 StartPosition { get { return m_StartPos; } set { m_StartPos = value; } }

        public MVector2 TargetPosition { get { return m_TargetPos; } set { m_TargetPos = value; } }

        public bool RockLift { get { return rockLift; } set { rockLift = value; } }

        #endregion

        /// <summary>
        /// Writes the same nine keys that Init reads, with positions as two-element arrays, so the
        /// settings round-trip; StartTriggered stores the current value of m_Triggered.
        /// </summary>
        public override void Serialize(SettingsGroup sets)
        {
            sets.AddSetting("Recurring", m_Recurring);
            sets.AddSetting("StartTriggered", m_Triggered);
            sets.AddSetting("LinkedPlatform", t_LinkPlat);
            sets.AddSetting("WaterLimit", m_WaterLimit);
            sets.AddSetting("StartPosition", new float[] { m_StartPos.X, m_StartPos.Y });
            sets.AddSetting("TargetPosition", new float[] { m_TargetPos.X, m_TargetPos.Y });
            sets.AddSetting("DrainSpeed", m_DrainSpeed);
            sets.AddSetting("RockLift", rockLift);
            sets.AddSetting("TimerLimit", m_FillTimerLimit);
        }
    }
}
