/*
 * Moves a cloud entity toward a target point and rains water particles from it once a paint
 * trigger on the same entity fires. Each update first checks the CMPPaintTrigger. When it fires, a
 * 3D rain cue starts through CMPAudio, the CMPPhys body gets a velocity of Speed toward
 * TargetPosition, and the event becomes triggered. While triggered, the CMPWaterManager emitter is
 * kept beside the body, the body is re-aimed or stopped near the target, and a particle is spawned
 * every SprayRate updates. A fired CMPTrigger on the entity replaces the target with a fixed
 * point.
 */
namespace DyedWorld.Components
{
    using System;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// Event component for triggering the cloud to move and track player
    /// </summary>
    class CMPEventCloud : CMPEvent
	{
		public CMPEventCloud(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
		{
			m_ComponentType = ComponentType.CMPEventCloud;
            loadOrder = (int)ComponentLoadOrder.CMPEventCloud;
		}

        #region Variables

		/// <summary>
		/// Destination in physics-world coordinates, read from "TargetPosition" and written back by
		/// Serialize as a two-element float array.
		/// </summary>
		public Vector2 m_TargetPos;
        /// <summary>
        /// Counts down once per triggered update, and m_FluidTimer holds the reload value, so a
        /// SprayRate of 4 spawns on every fourth update.
        /// </summary>
        public int m_FluidCounter = 4;
        public int m_FluidTimer = 4;
        public float xscatter, yscatter;
        private System.Random randgen = new System.Random();
        private Vector2 m_Move;
        private float m_Speed;

        #endregion

        #region Interface Functions

        /// <summary>
        /// initialize the cloud component
        /// </summary>
        public override void Init()
        {
            // Defaults are set before the settings are read, so any key absent from the config
            // keeps them: not triggered, not recurring, speed 1, and the field initialiser's spray
            // rate of 4.
            m_Triggered = false;
            m_Recurring = false;
            xscatter = yscatter = 0;
            m_Move = new Vector2(0);
            m_Speed = 1;
            //load the trigger type we need (ship subscribes to paint)
            if (Sets != null)
            {
                foreach (EasyConfig.Setting setting in Sets.Settings.Values)
                {
                    switch (setting.Name)
                    {
                        case "Recurring":
                            m_Recurring = setting.GetValueAsBool();
                            break;
                        case "Speed":
                            m_Speed = setting.GetValueAsFloat();
                            break;
                        case "SprayRate":
                            // Sets both the reload value and the current count, so the first spawn
                            // comes a full period after triggering.
                            m_FluidTimer = m_FluidCounter = setting.GetValueAsInt();
                            break;
                        case "StartTriggered":
                            m_Triggered = setting.GetValueAsBool();
                            break;
                        case "TargetPosition":
                            // The array needs at least two elements; a shorter one throws when
                            // indexed.
                            float[] targetpos = setting.GetValueAsFloatArray();
                            m_TargetPos.X = targetpos[0];
                            m_TargetPos.Y = targetpos[1];
                            break;
                    }
                }
            }
            EntityManager.Instance().GetEntityByID(m_ParentID);

            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
            // Also subscribes as CMPEvent; CleanUp unsubscribes both types.
            EntityManager.Instance().SubscribeEntity(m_ParentID, ComponentType.CMPEvent);
		}

        /// <summary>
        /// cleanup the component
        /// </summary>
        public override void CleanUp()
        {
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, ComponentType.CMPEvent);
        }

        /// <summary>
        /// update the component.
        /// </summary>
        /// <param name="state"></param>
        public override void Update(Xen.UpdateState state)
        {

            // The parent is looked up by ID on every update and is not checked for null, so the
            // entity must still be registered with the EntityManager while this component updates.
            IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);

            //Check if I'm triggered
            if (m_Recurring || !m_Triggered)
            {
                //Get the trigger component
                IComponent cmp = parent.GetComponentByType(ComponentType.CMPPaintTrigger);
                //if incorrect cmp type or not triggered, return.
                if (cmp != null)
                {
                    // The component's reported type is checked again before the cast, so the cast
                    // only runs on a component that reports itself as CMPPaintTrigger.
                    if (cmp.GetComponentType() == ComponentType.CMPPaintTrigger)
                    {
                        if (((CMPPaintTrigger)cmp).GetTriggered())
                        {
                            // A new rain cue is started on every update in which the paint trigger
                            // reports triggered, and CMPAudio keeps each cue until it stops
                            // playing. Without a CMPAudio component the event runs silently.
                            CMPAudio cmpAudio = parent.GetComponentByType(ComponentType.CMPAudio) as CMPAudio;
                            if (cmpAudio != null)
                                cmpAudio.Play3DSound("rain1");
                            //set the velocity of the entity
                            IComponent cmp2 = parent.GetComponentByType(ComponentType.CMPPhys);

                            if (cmp2 != null)
                            {
                                // Example: body at (4, 0), target (10, 0), Speed 2. The difference
                                // (6, 0) normalises to (1, 0) and scales to a velocity of (2, 0).
                                // The body is switched on before its velocity is set.
                                if (cmp2.GetComponentType() == ComponentType.CMPPhys)
                                {
                                    //calculate the direction the position needs to move
                                    m_Move = m_TargetPos - ((CMPPhys)cmp2).Position;
                                    //normalize the movement vector
                                    m_Move.Normalize();
                                    //multiple by the movement vector by our speed
                                    m_Move *= m_Speed;
                                    //set the velocity of the attached physics object
                                    ((CMPPhys)cmp2).GetBody().Enabled = true;
                                    ((CMPPhys)cmp2).GetBody().LinearVelocity = m_Move;
                                }
                            }

                            //set to triggered, so it rains; a recurring event still reacts to the paint
                            m_Triggered = true;
                        }
                    }
                }
            }

            // This block runs in the same update in which the trigger fired and on every later
            // update while m_Triggered stays true. Without both a CMPWaterManager and a CMPPhys,
            // nothing moves or spawns here.
            if (m_Triggered)
            {
                //get our water emitter
                IComponent cmp = parent.GetComponentByType(ComponentType.CMPWaterManager);
                //get our position
                IComponent cmp2 = parent.GetComponentByType(ComponentType.CMPPhys);

                if (cmp != null)
                {
                    if (cmp.GetComponentType() == ComponentType.CMPWaterManager)
                    {
                        if (cmp2 != null)
                        {
                            if (cmp2.GetComponentType() == ComponentType.CMPPhys)
                            {
                                //update the location of the emitter
                                ((CMPWaterManager)cmp).m_Position = ((CMPPhys)cmp2).GetBody().Position + new Vector2(3, 3);
                                //calculate the distance we need to move
                                float dist;
                                Vector2 pos = ((CMPPhys)cmp2).GetBody().Position;
                                Vector2.Distance(ref pos, ref this.m_TargetPos, out dist);
                                // Within one Speed-length of the target the body is stopped
                                // instead of re-aimed; with Speed 2 and 1.5 units left, the
                                // velocity becomes zero. Otherwise the direction is recomputed on
                                // each update, so the cloud keeps heading for the target even
                                // after it is pushed off course or the target changes.
                                if (dist < m_Speed)
                                {
                                    ((CMPPhys)cmp2).GetBody().LinearVelocity = Vector2.Zero;
                                }
                                else
                                {
                                    m_Move = m_TargetPos - ((CMPPhys)cmp2).Position;
                                    //normalize the movement vector
                                    m_Move.Normalize();
                                    //multiple by the movement vector by our speed
                                    m_Move *= m_Speed;
                                    //set the velocity of the attached physics object
                                    ((CMPPhys)cmp2).GetBody().LinearVelocity = m_Move;
                                }

                                // With a SprayRate of zero or below, the count starts at or under
                                // zero, so decrementing never lands on zero and no particle
                                // spawns.
                                m_FluidCounter--;
                                if (m_FluidCounter == 0)
                                {
                                    // NextDouble is in [0, 1), so xscatter ends in [-10, 20) and
                                    // yscatter in [-5, 5). One particle is spawned with the fixed
                                    // vector (0, -4) and that scatter, and the count then reloads
                                    // from m_FluidTimer.
                                    xscatter = (float)randgen.NextDouble();
                                    xscatter *= 30;
                                    xscatter -= 10;
                                    yscatter = (float)randgen.NextDouble();
                                    yscatter *= 10;
                                    yscatter -= 5;
                                    ((CMPWaterManager)cmp).SpawnParticles(1, new Vector2(0, -4), new Vector2(xscatter, yscatter), true);
                                    m_FluidCounter = m_FluidTimer;
                                }
                            }
                        }
                    }
                }
            }
            //just in case the event never gets done, this should stop it being stuck
            IComponent cmp4 = parent.GetComponentByType(ComponentType.CMPTrigger);
            if (cmp4 != null && ((CMPTrigger)cmp4).GetTriggered())
            {
                // Whenever the entity's CMPTrigger reports triggered, the target is overwritten
                // with this fixed point, and the steering above heads for it on later updates. The
                // earlier target is not kept, so a later Serialize saves this point.
                this.m_TargetPos.X = 1010;
                this.m_TargetPos.Y = 30;
            }
        }

        #endregion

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

        /// <summary>
        /// Setting SprayRate also restarts the countdown, so the next spawn is a full period away.
        /// </summary>
        public int SprayRate
        {
            get
            {
                return m_FluidTimer;
            }
            set
            {
                m_FluidTimer = m_FluidCounter = value;
            }
        }

        public float Speed
        {
            get
            {
                return m_Speed;
            }
            set
            {
                m_Speed = value;
            }
        }

        public bool StartTriggered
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

        public bool Recurring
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

        //Serialize
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            sets.AddSetting("Recurring", m_Recurring);
            sets.AddSetting("Speed", m_Speed);
            sets.AddSetting("SprayRate", m_FluidTimer);
            // The live m_Triggered is saved as StartTriggered, so a cloud saved after firing loads
            // already triggered and resumes raining.
            sets.AddSetting("StartTriggered", m_Triggered);
            sets.AddSetting("TargetPosition", new float[] { m_TargetPos.X, m_TargetPos.Y });
        }
	}
}
