/*
 * Runs the game state of an orb entity. It reads animation settings. Once the parent's
 * CMPPaintTrigger fires, it kills all enemies, starts the win event and moves the model's
 * animation from a paint-driven grow clip to a launch clip and then a looping idle clip. Init
 * finds the animation controller on the parent's CMPModel, so it relies on the entity's components
 * having been created before any Init runs. Each active Update checks the trigger and then acts on
 * m_AnimState: AS_Transition seeks Grow to the paint percent, ASM_Working plays Launch once and
 * then hands over to ASC_Idle, and ASC_Idle loops Idle. CleanUp stops the paint timer and undoes
 * both subscriptions made in Init.
 */
using DyedWorld.Systems;
using Xen;
using Xen.Ex.Graphics;

namespace  DyedWorld
{
    namespace Components
    {
        class CMPGameStateOrb : CMPGameState
        {
            AnimationInstance m_Anim;
            /// <summary>
            /// currentAnim is the clip Update drives each frame. lastAnim only holds the clip being
            /// replaced so it can be stopped before the next one starts.
            /// </summary>
            AnimationInstance currentAnim, lastAnim;
            AnimationController pAnimControl;
            /// <summary>
            /// Clip indices from the model's controller. A value of -1 means the model has no clip
            /// of that name, and every branch in Update checks for &gt; -1 before it plays that
            /// clip.
            /// </summary>
            int launchAnim, growAnim, idleAnim;
            /// <summary>
            /// Each speed defaults to 1.0 in Init and can be overridden by settings. The
            /// "TransitionAnimSpeed" setting and property map to growAnimSpeed.
            /// </summary>
            float launchAnimSpeed, growAnimSpeed, idleAnimSpeed;

            public CMPGameStateOrb(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
                : base(c_id, p_id, cfg)
            {
                m_ComponentType = ComponentType.CMPGameStateOrb;
                loadOrder = (int)ComponentLoadOrder.CMPGameStateOrb;
            }

            public override void Init()
            {
                m_AnimState = AnimState.AS_None;
                m_PaintTimer = new System.Timers.Timer();
                m_PaintTimer.Elapsed += new System.Timers.ElapsedEventHandler(TimeUp);
                m_TimerLimit = 10;
                m_PaintState = PaintState.PS_Unpainted;
                m_PaintLevel = 0;
                // Starting in AS_Transition makes the first active Update scrub the Grow clip by
                // paint percent.
                m_AnimState = AnimState.AS_Transition;
                m_Transformed = false;
                launchAnimSpeed = growAnimSpeed = idleAnimSpeed = 1.0f;

                // Settings with other names are ignored. A missing setting keeps its default, and
                // a null group keeps every default.
                if (Sets != null)
                {
                    foreach (EasyConfig.Setting cur_item in Sets.Settings.Values)
                    {
                        switch (cur_item.Name)
                        {
                            case "Animated":
                                m_Animated = cur_item.GetValueAsBool();
                                break;
                            case "TransitionAnimSpeed":
                                growAnimSpeed = cur_item.GetValueAsFloat();
                                break;
                            case "LaunchAnimSpeed":
                                launchAnimSpeed = cur_item.GetValueAsFloat();
                                break;
                            case "IdleAnimSpeed":
                                idleAnimSpeed = cur_item.GetValueAsFloat();
                                break;
                        }
                    }
                }
                // m_TimerLimit is in seconds, so the limit of 10 gives an interval of 10000 ms.
                m_PaintTimer.Interval = m_TimerLimit * 1000;
                IEntity parent_ent = EntityManager.Instance().GetEntityByID(m_ParentID);
                IComponent parent_model_object = parent_ent.GetComponentByType(ComponentType.CMPModel);
                if (parent_model_object != null)
                {
                    // With m_Animated false, pAnimControl and currentAnim stay unset, and Update
                    // skips the whole animation block.
                    if(m_Animated)
                    {
                        CMPModel pModel = parent_model_object as CMPModel;
                        pAnimControl = pModel.GetWorldDraw().model.GetAnimationController();

                        launchAnim = pAnimControl.AnimationIndex("Launch");
                        growAnim = pAnimControl.AnimationIndex("Grow");
                        idleAnim = pAnimControl.AnimationIndex("Idle");

                        // The Grow clip starts frozen at speed 0 because Update positions it by
                        // seeking, not by playing it.
                        if(growAnim > -1)
                        {
                            currentAnim = (parent_model_object as CMPModel).GetWorldDraw().model.GetAnimationController().PlayAnimation(pAnimControl.AnimationIndex("Grow"));
                            currentAnim.PlaybackSpeed = 0.0f;
                        }
                    }
                    
                }
                // The component subscribes under both its own type and the generic CMPGameState
                // type, so messages aimed at either type reach it. CleanUp removes both
                // subscriptions.
                EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
                EntityManager.Instance().SubscribeEntity(m_ParentID, ComponentType.CMPGameState);
            }

            public override void CleanUp()
            {
                m_PaintTimer.Stop();
                m_PaintTimer.Close();
                EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
                EntityManager.Instance().UnsubscribeEntity(m_ParentID, ComponentType.CMPGameState);
            }

            /// <summary>
            /// The timer's Elapsed event is wired to this override, which does nothing, so the
            /// timer expiring has no effect in this component.
            /// </summary>
            public override void TimeUp(object sender, System.Timers.ElapsedEventArgs e)
            {
            }

            public override void Update(UpdateState state)
            {
                // While deactivated (IEntity sends MSG_Pause as Deactivate), no trigger check,
                // animation or timer update happens.
                if (m_Active)
                {
                    IEntity parent_ent = EntityManager.Instance().GetEntityByID(m_ParentID);
                   


                    IComponent paintTrigger_object = parent_ent.GetComponentByType(ComponentType.CMPPaintTrigger);
                    if (paintTrigger_object != null)
                    {
                        // m_Transformed latches the first trigger, so the switch to ASM_Working
                        // happens only once even if the trigger stays set.
                        if ((paintTrigger_object as CMPPaintTrigger).GetTriggered() && m_Transformed == false)
                        {
                            m_Transformed = true;
                            m_AnimState = AnimState.ASM_Working;
                        }
                    }
                    if (m_Animated)
                    {
                        float animPos;
                        IComponent parent_model_object = parent_ent.GetComponentByType(ComponentType.CMPModel);
                        if (parent_model_object != null)
                        {
                            switch (m_AnimState)
                            {
                                case AnimState.ASM_Working:
                                    // Because of the name check, the launch branch runs on only
                                    // one frame. That frame kills enemies, starts the win event
                                    // and swaps to Launch with no loop transition. If the model
                                    // has no Launch clip, control falls straight to the
                                    // end-of-clip test on whatever clip is current.
                                    if (launchAnim > -1 && currentAnim.AnimationName != "Launch")
                                    {
                                        (parent_ent.GetComponentByType(ComponentType.CMPEventOrb) as CMPEventOrb).KillAllEnemies();
                                        (parent_ent.GetComponentByType(ComponentType.CMPEventGameWin) as CMPEventGameWin).Start(state);
                                        lastAnim = currentAnim;
                                        lastAnim.StopAnimation();
                                        currentAnim = pAnimControl.PlayAnimation(launchAnim);
                                        currentAnim.PlaybackSpeed = launchAnimSpeed;
                                        currentAnim.LoopTransitionEnabled = false;
                                    }
                                    else if (currentAnim.Time > currentAnim.AnimationDuration - (currentAnim.AnimationDuration * 0.05f))
                                    {
                                        m_AnimState = AnimState.ASC_Idle;
                                    }
                                    break;
                                case AnimState.AS_Transition:
                                    // Restarts Grow if another clip has become current, stopping
                                    // the old clip first.
                                    if (growAnim > -1 && currentAnim.AnimationName != "Grow")
                                    {
                                        lastAnim = currentAnim;
                                        lastAnim.StopAnimation();
                                        if (growAnim > -1)
                                        {
                                            currentAnim = pAnimControl.PlayAnimation(growAnim);
                                        }
                                    }
                                    if (growAnim > -1)
                                    {
                                        // The paint percent (0–100) becomes a fraction of the clip
                                        // length. For example, 50% on a 4 s Grow clip seeks to 2
                                        // s, so the model grows in step with the painting.
                                        animPos = (paintTrigger_object as CMPPaintTrigger).GetPaintPercent() / 100.0f;
                                        animPos = animPos * currentAnim.AnimationDuration;
                                        currentAnim.SeekAnimation(animPos);
                                    }

                                    break;
                                // Idle is started as a looping clip on the first Idle frame. Later
                                // frames find it already current and do nothing.
                                case AnimState.ASC_Idle:
                                    if(idleAnim > -1)
                                    {
                                        if (currentAnim.AnimationName != "Idle")
                                        {
                                            lastAnim = currentAnim;
                                            lastAnim.StopAnimation();
                                            currentAnim = pAnimControl.PlayLoopingAnimation(idleAnim);
                                            currentAnim.PlaybackSpeed = idleAnimSpeed;
                                            currentAnim.LoopTransitionEnabled = false;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    // The base timer update runs on every active frame, whatever the animation
                    // state.
                    UpdateTimer();
                }
            }

            /// <summary>
            /// Overrides the base flag. Changing it after Init does not fetch the controller or
            /// clips, because that only happens in Init.
            /// </summary>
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
            public float LaunchAnimSpeed
            {
                get { return launchAnimSpeed; }
                set { launchAnimSpeed = value; }
            }
            /// <summary>
            /// Writes the same four keys Init reads, so a saved orb reloads with the same flags and
            /// speeds.
            /// </summary>
            public override void Serialize(EasyConfig.SettingsGroup sets)
            {
                sets.AddSetting("Animated", m_Animated);
                sets.AddSetting("TransitionAnimSpeed", growAnimSpeed);
                sets.AddSetting("LaunchAnimSpeed", launchAnimSpeed);
                sets.AddSetting("IdleAnimSpeed", idleAnimSpeed);
            }
        }
    }
}
