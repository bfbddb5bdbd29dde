/*
 * Plays a background object's growth and idle animations once the object has been fully painted.
 * Init sets up a 10 second paint timer and reads the animation settings. For animated models it
 * looks up clips named Idle and Grow, loading Grow frozen or, without Grow, looping Idle. While
 * active, Update watches the paint trigger; the first time it fires, m_Transformed is set and the
 * current clip resumes at the transition speed. A small state machine then lets the transition
 * reach 90% of its length before swapping in a looping Idle clip.
 */
using Xen;
using Xen.Ex.Graphics;

using DyedWorld.Systems;

using EasyConfig;

namespace DyedWorld.Components
{
    // Component causes an object to do things when it is painted
    // Target entity to paint is defined in settings
    class CMPGameStateBGObject : CMPGameState
    {
        private AnimationInstance m_Anim;
        /// <summary>
        /// The clip now playing; Update compares its AnimationName to decide when to switch clips.
        /// </summary>
        private AnimationInstance currentAnim;
        /// <summary>
        /// The previous clip, kept so it can be stopped before the next one starts.
        /// </summary>
        private AnimationInstance lastAnim;
        private AnimationController pAnimControl;
        /// <summary>
        /// Clip indices from the model's animation controller; -1 is treated throughout as clip not
        /// found.
        /// </summary>
        private int idleAnim, growAnim;
        /// <summary>
        /// Playback speeds for Idle and Grow; both default to 1 and are read from IdleAnimSpeed and
        /// TransitionAnimSpeed.
        /// </summary>
        private float idleAnimSpeed, growAnimSpeed;

        public CMPGameStateBGObject(int c_id, int p_id, SettingsGroup cfg) : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPGameStateBGObject;
            loadOrder = (int)ComponentLoadOrder.CMPGameStateBGObject;
        }

        public override void Init()
        {
            m_AnimState = AnimState.AS_None;

            m_PaintTimer = new System.Timers.Timer();
            m_PaintTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.TimeUp);
            m_TimerLimit = 10; // 10 second default

            m_PaintState = PaintState.PS_Unpainted;
            m_PaintLevel = 0;

            // Starting in AS_Transition means the first animated Update after painting plays Grow
            // before moving on to Idle.
            m_AnimState = AnimState.AS_Transition;
            m_Transformed = false;

            idleAnimSpeed = growAnimSpeed = 1.0f;

            // Load Settings
            if (Sets != null)
            {
                foreach (Setting s in Sets.Settings.Values)
                {
                    switch(s.Name)
                    {
                        case "Animated":
                            m_Animated = s.GetValueAsBool();
                            break;
                        case "TransitionAnimSpeed":
                            growAnimSpeed = s.GetValueAsFloat();
                            break;
                        case "IdleAnimSpeed":
                            idleAnimSpeed = s.GetValueAsFloat();
                            break;
                    }
                }
            }
            // Timer.Interval is in milliseconds, so the 10 second limit becomes 10000.
            m_PaintTimer.Interval = (m_TimerLimit * 1000);

            // Get Parent Properties
            IEntity ent = EntityManager.Instance().GetEntityByID(m_ParentID);

            // Get Renderable
            IComponent cmpModel = ent.GetComponentByType(ComponentType.CMPModel);
            
            // Non-animated objects and entities without a model skip this, leaving pAnimControl
            // and currentAnim null.
            if (cmpModel != null && m_Animated)
            {
                
                CMPModel cModel = cmpModel as CMPModel;
                pAnimControl = cModel.GetWorldDraw().model.GetAnimationController();
                idleAnim = pAnimControl.AnimationIndex("Idle");
                growAnim = pAnimControl.AnimationIndex("Grow");

                // Grow is started at speed 0 so the object rests on its first frame until painted;
                // without Grow, Idle loops straight away at its own speed.
                if (growAnim > -1)
                {
                    currentAnim = ((CMPModel)cmpModel).GetWorldDraw().model.GetAnimationController().PlayAnimation(growAnim);
                    currentAnim.PlaybackSpeed = 0f;
                }
                else
                    if (idleAnim > -1)
                    {
                        currentAnim = ((CMPModel)cmpModel).GetWorldDraw().model.GetAnimationController().PlayLoopingAnimation(idleAnim);
                        currentAnim.PlaybackSpeed = idleAnimSpeed;
                    }
            }
            // Subscribe to Messages
            EntityManager.Instance().SubscribeEntity(m_ParentID, this.m_ComponentType);
            // Subscribes under the generic CMPGameState type as well as its own; CleanUp removes
            // both subscriptions.
            EntityManager.Instance().SubscribeEntity(m_ParentID, ComponentType.CMPGameState);

        }

        
        // Deletes Component
        public override void CleanUp()
        {
            // Stops and disposes the System.Timers.Timer created in Init before the subscriptions
            // are removed.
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
                IComponent cmpPainTrig = ent.GetComponentByType(ComponentType.CMPPaintTrigger);
                if (cmpPainTrig != null)
                {
                    // The !m_Transformed check makes this run once, on the first Update where the
                    // paint trigger fires; setting growAnimSpeed unfreezes Grow, or changes the
                    // speed of the Idle loop when there is no Grow.
                    if (((CMPPaintTrigger)cmpPainTrig).GetTriggered() && !m_Transformed)
                    {
                        m_Transformed = true;
                        if (pAnimControl != null && (growAnim > -1 || idleAnim > -1))
                            currentAnim.PlaybackSpeed = growAnimSpeed;
                    }
                }

                if (m_Transformed && m_Animated)
                {
                    IComponent cmpModel = ent.GetComponentByType(ComponentType.CMPModel);
                    if (cmpModel != null)
                    {
                        // AS_Transition lasts until the clip nears its end, then ASC_Idle swaps in
                        // the looping Idle clip; each branch compares clip names so a swap happens
                        // only once.
                        switch (m_AnimState)
                        {
                            case AnimState.ASC_Idle:

                                if ((idleAnim > -1) && (currentAnim.AnimationName != "Idle"))
                                {
                                    lastAnim = currentAnim;
                                    lastAnim.StopAnimation();
                                    currentAnim = pAnimControl.PlayLoopingAnimation(idleAnim);
                                    currentAnim.PlaybackSpeed = idleAnimSpeed;
                                    currentAnim.LoopTransitionEnabled = false;
                                }
                                break;
                            case AnimState.AS_Transition:
                                {
                                    // If a clip other than Grow is playing, it is stopped and Grow
                                    // is started from the beginning.
                                    if ((growAnim > -1) && (currentAnim.AnimationName != "Grow"))
                                    {
                                        lastAnim = currentAnim;
                                        lastAnim.StopAnimation();
                                        if (growAnim > -1)
                                        {
                                            currentAnim = pAnimControl.PlayAnimation(growAnim);
                                        }

                                    }
                                    else if (growAnim > -1 || idleAnim > -1)
                                    {
                                        // Moves to idle once the clip passes 90% of its duration:
                                        // for a 2 second clip, after 1.8 seconds.
                                        if (currentAnim.Time > (currentAnim.AnimationDuration - (currentAnim.AnimationDuration * 0.1f)))
                                        {
                                            m_AnimState = AnimState.ASC_Idle;
                                        }
                                        
                                    }
                                    break;
                                }
                        }
                    }
                }
                UpdateTimer();
            }
        }

        #region Properties

        public override bool Animated
        {
            get { return m_Animated; }
            set { m_Animated = value; }
        }

        public float TransitionAnimSpeed
        {
            get { return growAnimSpeed; }
            set { growAnimSpeed = value; }
        }

        public float IdleAnimSpeed
        {
            get { return idleAnimSpeed; }
            set { idleAnimSpeed = value; }
        }

        #endregion

        /// <summary>
        /// Writes the three keys Init reads; the speeds use the setting names TransitionAnimSpeed
        /// and IdleAnimSpeed rather than the field names.
        /// </summary>
        public override void Serialize(SettingsGroup sets)
        {
            sets.AddSetting("Animated", m_Animated);
            sets.AddSetting("TransitionAnimSpeed", growAnimSpeed);
            sets.AddSetting("IdleAnimSpeed", idleAnimSpeed);
        }

    }
}
