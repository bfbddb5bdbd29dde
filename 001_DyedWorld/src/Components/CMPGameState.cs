using System;

using Microsoft.Xna.Framework;
using DyedWorld.Systems;
using System.Timers;

namespace DyedWorld.Components
{
    /// <summary>
    /// Base state for game objects: paint level and limit, paint state, and a paint timer. Derived
    /// classes override TimeUp to act when the timer expires.
    /// </summary>
    class CMPGameState : IComponent
    {
        //Object details
        public PaintState m_PaintState;

        public int m_PaintLevel;
        public int m_PaintLimit;

        public float m_AnimStage;
        public AnimState m_AnimState;
        public AnimState m_oldAnimState;

        public int m_TimerLimit;
        public Timer m_PaintTimer;

        public bool m_Paintable;
        public bool m_Transformed; //is the object currently showing this state?
        public bool m_Animated; //is it actually animating? does it need these animation states?

        #region INIT

        public CMPGameState(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPGameState;
            // Loads after CMPPosition, which has a load order of 1.
            loadOrder = (int)ComponentLoadOrder.CMPGameState;
        }


        public override void Init()
        {
            //Initialise
            m_AnimState = AnimState.AS_None;
            // The interval is set after the config loop from m_TimerLimit in seconds, so the
            // default of 10 gives 10000 ms. A System.Timers.Timer raises Elapsed on a thread-pool
            // thread, so TimeUp runs off the game update thread. It repeats every interval while
            // enabled, because AutoReset defaults to true.
            m_PaintTimer = new System.Timers.Timer();
            m_PaintTimer.Elapsed += new ElapsedEventHandler(this.TimeUp);
                
            //set default limits
            m_TimerLimit = 10;

            //Load Our Attributes.
            if (Sets != null)
            {
                foreach (EasyConfig.Setting s in Sets.Settings.Values)
                {
                    switch (s.Name)
                    {
                        case "Animated":
                            {
                                m_Animated = s.GetValueAsBool();
                                break;
                            }
                    }
                }
            }

            
            
            //Set Timer Up
            m_PaintTimer.Interval = m_TimerLimit * 1000;

            
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }


        public override void CleanUp()
        {
            m_PaintTimer.Stop();
            m_PaintTimer.Close();
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        #endregion



        #region UTILITY


        
        public PaintState GetPaintState()
        {
            return m_PaintState;
        }
        public void SetPaintState(PaintState p)
        {
            m_PaintState = p;
        }


        public int GetPaintLevel()
        {
            return m_PaintLevel;
        }
        public void SetPaintLevel(int pl)
        {
            // Clamped only at 0. No upper limit applies here, so a level can be set above
            // m_PaintLimit.
            m_PaintLevel = pl;
            if (m_PaintLevel < 0)
            {
                m_PaintLevel = 0;
            }
        }

        /// <summary>
        /// Returns the overflow, clamped to the limit. For example, with level 8 and limit 10,
        /// adding 5 leaves the level at 10 and returns 3. m_PaintLimit is not set in this class, so
        /// at its default of 0 the whole positive amount is returned. A negative add that goes
        /// below 0 clamps to 0 and returns 0.
        /// </summary>
        public virtual int AddPaint(int add)
        {
            int ret = add;
            m_PaintLevel += add;
            ret = 0;
            if (m_PaintLevel > m_PaintLimit)
            {
                //set the integer to the amount "over-filled" The value returned by addpaint corresponds to how full the paintbar will be.
                ret = m_PaintLevel - m_PaintLimit;

                //set to max
                m_PaintLevel = m_PaintLimit;
            }

            //stopper
            if (m_PaintLevel < 0)
            {
                m_PaintLevel = 0;
            }

            return ret;
        }
        /// <summary>
        /// A negative sub raises the level, and no limit check applies to it.
        /// </summary>
        public void RemovePaint(int sub)
        {
            m_PaintLevel -= sub;

            //stopper
            if (m_PaintLevel < 0)
            {
                m_PaintLevel = 0;
            }
        }


        public AnimState GetAnimState()
        {
            return m_AnimState;
        }

        public void SetAnimState(AnimState anim)
        {
            m_AnimState = anim;
        }



        /// <summary>
        /// Used to update the timer for the Paint State.
        /// </summary>
        public void UpdateTimer()
        {
            // Called every frame while active. The timer only starts if it is stopped, so it is
            // not restarted each frame. Stopping it means the next start counts a full interval
            // again.
            switch (m_PaintState)
            {
                case PaintState.PS_InProgress:
                    {
                        //start the timer
                        if (m_PaintTimer.Enabled == true)
                        {
                            //don't restart
                        }
                        else
                        {
                            m_PaintTimer.Start();
                        }
                        break;
                    }
                default:
                    {
                        //stop and reset the timer
                        if (m_PaintTimer.Enabled == true)
                        {
                            m_PaintTimer.Stop();
                        }
                        break;
                    }
            }

        }

        /// <summary>
        /// Method called automatically by CMPGameState whenever the timer runs out. Overridden in derived classes to
        /// implement behaviour on expiry of timer.
        /// </summary>
        public virtual void TimeUp(Object sender, ElapsedEventArgs e)
        {
            //override in derrived!
        }
        #endregion

        #region UPDATE 
        public override void Update(Xen.UpdateState state)
        {
            // While inactive, the timer is neither started nor stopped, so a running timer keeps
            // firing TimeUp.
            if (m_Active)
            {
                UpdateTimer();
            }
        }


        //virtual methods also implemented in Physics System, this method could merely set a bool called to True, and have
        //physics do all of the 'response' stuff.
        public virtual void CollisionResponse()
        {

        }

        #endregion

        #region PROPERTIES FOR WORLD EDITOR

        public virtual bool Animated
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

        #endregion

        #region SERIALISATION


        /// <summary>
        /// Only Animated is saved. The paint level, limit and timer length are not written.
        /// </summary>
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            //Nothing much to do...
            sets.AddSetting("Animated", m_Animated);
        }

        #endregion
    }

    
}
