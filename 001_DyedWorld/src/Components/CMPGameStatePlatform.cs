/*
 * Turns a dormant platform into a live one when the parent's paint trigger fires, optionally
 * playing a grow clip and then a looping idle clip on the parent's model. Init reads the settings,
 * looks up the "Grow" and "Idle" clip indexes, and starts Grow at speed zero so the model holds
 * its first pose. On the first triggered update, Update unfreezes Grow and enables the parent's
 * physics body, with gravity ignored, and its trigger body. Later triggered updates step a
 * two-state machine from AS_Transition to ASC_Idle, which swaps to Idle once Grow nears its end.
 * CleanUp undoes the subscriptions under its own type and CMPGameState.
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
    class CMPGameStatePlatform : CMPGameState
    {
        /// <summary>
        /// The clip now playing; lastAnim holds the clip most recently stopped in favour of a new
        /// one.
        /// </summary>
        AnimationInstance currentAnim;
        AnimationInstance lastAnim;
        AnimationController pAnimControl;
        /// <summary>
        /// Indexes come from AnimationIndex, and the code treats any value not above -1 as a
        /// missing clip.
        /// </summary>
        int idleAnim;
        int growAnim;
        /// <summary>
        /// Playback rates, 1.0 unless the settings change them.
        /// </summary>
        float idleAnimSpeed;
        float growAnimSpeed;


        public CMPGameStatePlatform(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPGameStatePlatform;
            loadOrder = (int)ComponentLoadOrder.CMPGameStatePlatform;
        }
        #region IEntities Implementation

        public override void Init()
        {
            m_AnimState = AnimState.AS_None;
            m_PaintTimer = new Timer();
            m_PaintTimer.Elapsed += new ElapsedEventHandler(TimeUp);
            m_TimerLimit = 10;
            m_PaintState = PaintState.PS_Unpainted;
            m_PaintLevel = 0;

            // Overrides the AS_None set just above, so the platform starts in the transition
            // state.
            m_AnimState = AnimState.AS_Transition;
            m_Transformed = false;

            idleAnimSpeed = growAnimSpeed = 1.0f;
            if (Sets != null)
            {
                foreach (EasyConfig.Setting s in Sets.Settings.Values)
                {
                    switch (s.Name)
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
            m_PaintTimer.Interval = m_TimerLimit * 1000;
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
            EntityManager.Instance().SubscribeEntity(m_ParentID, ComponentType.CMPGameState);


            IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);
            IComponent cmpModel = parent.GetComponentByType(ComponentType.CMPModel);
            // The clip lookup happens only here, so Animated must already be set by the settings
            // at this point.
            if (cmpModel != null)
            {
                if (m_Animated == true)
                {
                    CMPModel model = (CMPModel)cmpModel;
                    pAnimControl = model.GetWorldDraw().model.GetAnimationController();
                    idleAnim = pAnimControl.AnimationIndex("Idle");
                    growAnim = pAnimControl.AnimationIndex("Grow");
                    // Grow starts at speed 0 and holds its first pose until Update applies
                    // growAnimSpeed after the paint trigger fires.
                    if (growAnim > -1)
                    {
                        currentAnim = ((CMPModel)cmpModel).GetWorldDraw().model.GetAnimationController().PlayAnimation(growAnim);
                        currentAnim.PlaybackSpeed = 0.00f;
                    }
                }
            }
        }

        public override void CleanUp()
        {
            m_PaintTimer.Stop();
            m_PaintTimer.Close();
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, ComponentType.CMPGameState);
        }


        public override void TimeUp(Object sender, ElapsedEventArgs e)
        {
        }

        public override void Update(UpdateState state)
        {
            if (m_Active)
            {
                IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);
                IComponent paint = parent.GetComponentByType(ComponentType.CMPPaintTrigger);

                // Check if Paint Trigger has activated.
                if (paint != null)
                {
                    if (((CMPPaintTrigger)paint).GetTriggered())
                    {
                        // Check if has transformed yet.
                        if (!m_Transformed)
                        {
                            // A non-animated platform jumps straight to ASC_Idle, but the
                            // animation block below skips it, so only the physics changes apply.
                            if (m_Animated == true)
                            {
                                if (growAnim > -1)
                                    currentAnim.PlaybackSpeed = growAnimSpeed;
                            }
                            else
                                m_AnimState = AnimState.ASC_Idle;
                            // This block runs on one update only; the flag is set before the
                            // physics bodies are enabled.
                            m_Transformed = true;

                            // Enable Physics if present.
                            IComponent pphys = parent.GetComponentByType(ComponentType.CMPPhys);
                            // IgnoreGravity keeps the newly enabled platform body from falling.
                            if (pphys != null)
                            {
                                ((CMPPhys)pphys).GetBody().Enabled = true;
                                ((CMPPhys)pphys).GetBody().IgnoreGravity = true;
                            }

                            // Enable Trigger phys if present.
                            IComponent ptrig = parent.GetComponentByType(ComponentType.CMPTrigger);
                            if (ptrig != null)
                            {
                                ((CMPTrigger)ptrig).GetBody().Enabled = true;
                                ((CMPTrigger)ptrig).Enabled = true;
                            }
                        }

                        // If Transformed and Animated, proceed with Transition and Idle Animations.
                        if (m_Transformed == true && m_Animated == true)
                        {
                            IComponent cmpModel = parent.GetComponentByType(ComponentType.CMPModel);
                            if (cmpModel != null)
                            {
                                // Each triggered update runs one state: the transition state hands
                                // over to idle, and the idle state starts the loop once.
                                switch (m_AnimState)
                                {
                                    case AnimState.ASC_Idle:
                                        {
                                            // Starts the Idle loop only if it is not already
                                            // current, so the swap happens on one update and later
                                            // updates leave the loop running.
                                            if (idleAnim > -1 && currentAnim.AnimationName != "Idle")
                                            {
                                                lastAnim = currentAnim;
                                                lastAnim.StopAnimation();
                                                currentAnim = pAnimControl.PlayLoopingAnimation(idleAnim);
                                                currentAnim.PlaybackSpeed = idleAnimSpeed;
                                                currentAnim.LoopTransitionEnabled = false;
                                            }
                                            break;
                                        }
                                    case AnimState.AS_Transition:
                                        {
                                            // Restarts Grow if some other clip is current;
                                            // otherwise waits for Grow to pass 99% of its
                                            // duration. If Grow is missing, neither branch
                                            // applies, and the state stays AS_Transition with no
                                            // clip playing.
                                            if (growAnim > -1 && currentAnim.AnimationName != "Grow")
                                            {
                                                lastAnim = currentAnim;
                                                lastAnim.StopAnimation();
                                                if (growAnim > -1)
                                                {
                                                    currentAnim = pAnimControl.PlayAnimation(growAnim);
                                                }
                                            }
                                            else if (growAnim > -1 && currentAnim.Time > currentAnim.AnimationDuration - (currentAnim.AnimationDuration) * 0.01f)
                                            {
                                                // Example: a Grow clip lasting 2.0 hands over once
                                                // Time exceeds 2.0 - 0.02 = 1.98.
                                                m_AnimState = AnimState.ASC_Idle;
                                            }
                                            break;
                                        }
                                }
                            }
                        }
                    }
                }
                UpdateTimer();
            }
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

        /// <summary>
        /// Exposes growAnimSpeed under the name TransitionAnimSpeed, the same key Init reads and
        /// Serialize writes.
        /// </summary>
        public float TransitionAnimSpeed
        {
            get
            {
                return growAnimSpeed;
            }
            set
            {
                growAnimSpeed = value;
            }
        }

        public float IdleAnimSpeed
        {
            get
            {
                return idleAnimSpeed;
            }
            set
            {
                idleAnimSpeed = value;
            }
        }

        /// <summary>
        /// Writes the same three keys Init reads, so a saved platform reloads with the same
        /// animation settings.
        /// </summary>
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            sets.AddSetting("Animated", m_Animated);
            sets.AddSetting("TransitionAnimSpeed", growAnimSpeed);
            sets.AddSetting("IdleAnimSpeed", idleAnimSpeed);
        }
        #endregion
    }
}
