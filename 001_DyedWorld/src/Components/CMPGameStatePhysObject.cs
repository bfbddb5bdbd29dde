using System;

namespace DyedWorld.Components
{
    //for sprites that look partially organic
    class CMPGameStatePhysObject : CMPGameState
    {
        /// <summary>
        /// Captured in Init after the body is disabled, and written back to the body every Update
        /// before the gravity force is applied.
        /// </summary>
        protected float m_DefaultMass;//mass the body is reset to on every update
        /// <summary>
        /// Applied as a vertical force each Update while active, so its effect scales with frame
        /// rate; zero unless the "GravityMod" setting supplies one.
        /// </summary>
        protected float m_GravityMod;//extra vertical force applied to the physics object on every update
        //if true, enables some gameplay thing that I don't remember... it doesn't do anything
        public bool m_Moveable;

        /// <summary>
        /// Constructor DUH!
        /// </summary>
        /// <param name="c_id">Component ID</param>
        /// <param name="p_id">Parent ID</param>
        /// <param name="cfg">Settings for XML serialization</param>
        ///
        
        public CMPGameStatePhysObject(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            // Init subscribes the parent under this type and also under CMPGameState, so both
            // lookups reach this component.
            m_ComponentType = ComponentType.CMPGameStatePhysObject;
            loadOrder = (int)ComponentLoadOrder.CMPGameStatePhysObject;
        }

        /// <summary>
        /// Standard Initialize
        /// </summary>
        /// <see cref="IComponent"/>
        public override void Init()
        {
            m_AnimState = DyedWorld.Systems.AnimState.AS_None;
            m_PaintTimer = new System.Timers.Timer();
            m_PaintTimer.Elapsed += new System.Timers.ElapsedEventHandler(TimeUp);
            // Seconds; turned into milliseconds for the timer interval after deserialization.
            m_TimerLimit = 10; //10s or MA-10
            m_PaintState = DyedWorld.Systems.PaintState.PS_Unpainted;
            m_PaintLevel = 0;
            m_GravityMod = 0;
            m_Moveable = true;

            //deserialize
            if (Sets != null)
            {
                // Unknown setting names fall through to the default case and are ignored, so
                // misspelled keys silently keep the defaults set above.
                foreach (EasyConfig.Setting ss in Sets.Settings.Values)
                {
                    switch (ss.Name)
                    {
                        case "Animated":
                            m_Animated = ss.GetValueAsBool();
                            break;
                        case "GravityMod":
                            m_GravityMod = ss.GetValueAsFloat();
                            break;
                        case "Moveable":
                            m_Moveable = ss.GetValueAsBool();
                            break;
                        default:
                            break;
                    }
                }
            }

            // Set after the settings loop so the interval always reflects the final limit; 10
            // becomes 10000 ms.
            m_PaintTimer.Interval = (double)(m_TimerLimit * 1000);

            //subscribe stuff here
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
            // CleanUp must unsubscribe both registrations made here, or the entity stays listed
            // under the base type.
            EntityManager.Instance().SubscribeEntity(m_ParentID, ComponentType.CMPGameState);


            //disable physics body, to be turned on by logic
            {

                //get physics object and disable body, in wait for logic to turn on
                IEntity owner = EntityManager.Instance().GetEntityByID(m_ParentID);
                {

                // The parent must already own a CMPPhys when Init runs; without one this cast and
                // GetBody throw.
                IComponent cmpPhys = owner.GetComponentByType(ComponentType.CMPPhys);
                ((CMPPhys)cmpPhys).GetBody().Enabled = false;
                // Read from the body right after disabling it, before any logic changes the mass.
                m_DefaultMass = ((CMPPhys)cmpPhys).GetBody().Mass;
                }
            }

        }

        /// <summary>
        /// Standard CleanUp
        /// </summary>
        /// <see cref="IComponent"/>
        public override void CleanUp()
        {
            m_PaintTimer.Stop();
            m_PaintTimer.Close();
            // Mirrors the two subscriptions made in Init.
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, ComponentType.CMPGameState);
        }



        /// <summary>
        /// Standard TimeUp behaviour
        /// </summary>
        /// <see cref="System.Timers.ElapsedEventHandler"/>
        public override void TimeUp(object sender, System.Timers.ElapsedEventArgs e)
        {

        }

        /// <summary>
        /// Farseer collision callback installed when the object is painted. Returning false tells
        /// Farseer to skip the contact, so non-blue particles pass through and are switched off.
        /// </summary>
        public bool WaterForceCollide
            (FarseerGames.FarseerPhysics.Collisions.Geom geom1,
            FarseerGames.FarseerPhysics.Collisions.Geom geom2,
            FarseerGames.FarseerPhysics.Collisions.ContactList list)
        {
            // Only geometry tagged as a FluidParticle takes part; any other collision is kept by
            // the final return true.
            if (geom2.Tag != null)
            {
                if (geom2.Tag as DyedWorld.Components.FluidParticle != null)
                {
                    // Only sky-blue particles push the object; particles of any other colour are
                    // deactivated below.
                    if ((geom2.Tag as DyedWorld.Components.FluidParticle).color == Microsoft.Xna.Framework.Graphics.Color.SkyBlue.ToVector3())
                    {
                        // Positive when the object is to the right of the particle, so the push
                        // below moves it away from the water.
                        float diff = ((parent.GetComponentByType(ComponentType.CMPPosition) as CMPPosition).Position.X - (geom2.Tag as DyedWorld.Components.FluidParticle).m_Body.Position.X);
                        // Only particles within 10 units horizontally push; farther blue particles
                        // still collide normally.
                        if (Math.Abs(diff) < 10)
                        {
                            // Turns e.g. 4.2 into +1, -3 into -1 and 0 into 0 (no push).
                            diff = Math.Sign(diff); // get it as +1, -1 or 0

                            CMPPhys comPhys = parent.GetComponentByType(ComponentType.CMPPhys) as CMPPhys;
                            // Caps the push: the 500-unit sideways force is only added while speed
                            // is below 50.
                            if (comPhys.GetBody().LinearVelocity.Length() < 50)
                            {
                                comPhys.GetBody().ApplyForce(new Microsoft.Xna.Framework.Vector2(diff * 500, 0));
                            }
                        }
                        return true;
                    }
                    else
                    {
                        (geom2.Tag as DyedWorld.Components.FluidParticle).m_Active = false;
                        (geom2.Tag as DyedWorld.Components.FluidParticle).m_Body.Enabled = false;
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Standard Update
        /// </summary>
        /// <see cref="IComponent"/>
        /// <param name="state">U-Update State</param>
        public override void Update(Xen.UpdateState state)
        {
            // Nothing happens, not even the wet/dry timer, while the component is inactive.
            if (m_Active)
            {
                {
                    IEntity owner = EntityManager.Instance().GetEntityByID(m_ParentID);
                    IComponent cmpPaintTrig = owner.GetComponentByType(ComponentType.CMPPaintTrigger);
                    IComponent cmpPhys = owner.GetComponentByType(ComponentType.CMPPhys);
                    IComponent cmpPhysBuffer = owner.GetComponentByType(ComponentType.CMPPhysBuffer);
                    //grabs the paint trigger and physics components, just in case

                    if ((cmpPaintTrig != null))
                        if (((CMPPaintTrigger)cmpPaintTrig).GetTriggered() && !m_Transformed)
                        {
                            // Set first so the enable and launch impulses run once, on the first
                            // frame the paint trigger reports true.
                            m_Transformed = true;
                            if (cmpPhys != null)
                            {
                                ((CMPPhys)cmpPhys).GetBody().Enabled = true;
                                ((CMPPhys)cmpPhys).GetBody().ApplyAngularImpulse(100);
                                ((CMPPhys)cmpPhys).GetBody().ApplyImpulse(new Microsoft.Xna.Framework.Vector2(70.0f, 0));
                                ((CMPPhys)cmpPhys).SetCollisionDelegate(new FarseerGames.FarseerPhysics.Collisions.CollisionEventHandler(WaterForceCollide));
                            }
                            // The buffer body is enabled alongside the main body so both start
                            // moving at the same moment.
                            if (cmpPhysBuffer != null)
                            {
                                ((CMPPhysBuffer)cmpPhysBuffer).GetBody().Enabled = true;
                            }
                        }

                    // Runs every active frame, before and after painting, so the mass is restored
                    // even while the body is still disabled.
                    if (cmpPhys != null)
                    {
                        //reset the mass and apply the gravity mod
                        ((CMPPhys)cmpPhys).GetBody().Mass = m_DefaultMass;
                        ((CMPPhys)cmpPhys).GetBody().ApplyForce(new Microsoft.Xna.Framework.Vector2(0.0f, m_GravityMod));
                    }
                    //update timer, which keeps track of whether wet or dry
                    UpdateTimer();  
                }
            }

        }

        /// <summary>
        /// Obvious Getters and Setters
        /// </summary>

        public override bool Animated
        {
            // Backed by the same field the "Animated" setting fills in Init.
            get
            {
                return m_Animated;
            }

            set
            {
                m_Animated = value;
            }
        }

        /// <summary>
        /// Read by Update on the next frame; changing it takes effect immediately.
        /// </summary>
        public virtual float GravityMod
        {
            get { return m_GravityMod; }
            set { m_GravityMod = value; }
        }

        public virtual bool Moveable
        {
            get { return m_Moveable; }
            set { m_Moveable = value; }
        }

        /// <summary>
        /// Standard Serialize
        /// </summary>
        /// <see cref="IComponent"/>
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            // Keys must match the names in the Init switch, or the values are dropped on reload.
            sets.AddSetting("Animated", m_Animated);
            sets.AddSetting("GravityMod", m_GravityMod);
            sets.AddSetting("Moveable", m_Moveable);
        }
    }
}
