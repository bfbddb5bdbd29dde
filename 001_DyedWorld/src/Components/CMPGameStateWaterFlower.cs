/*
 * Runs a flower that fills with water and raises a linked platform. Nothing moves until the
 * parent's CMPPaintTrigger fires; that sets m_Transformed, releases the grow animation and enables
 * the parent's trigger and physics bodies. After that, water particles hitting the trigger
 * (OnCollision) add to m_WaterLevel, and Update maps the level onto the linked platform's height
 * and the inflate animation's time. A player touching the linked platform (OnPlayerCollision)
 * starts a one-shot deflate timer, whose DeflateTimeUp switches m_AnimState to deflate. Update
 * then drains the level every frame until the deflate clip nearly ends. m_AnimState and
 * m_WaterLevel are shared between Update and these callbacks.
 */
using System;
using Xen;
using Xen.Ex;
using Xen.Graphics;
using Xen.Ex.Graphics;
using Microsoft.Xna.Framework;
using FarseerGames.FarseerPhysics;
using DyedWorld.Systems;


namespace DyedWorld.Components
{
    class CMPGameStateWaterFlower : CMPGameState
    {
        private Xen.Ex.Graphics.AnimationInstance m_Anim;

        /// <summary>
        /// The animation instance that Update is driving. lastAnim keeps the instance it replaced,
        /// which is stopped on each switch.
        /// </summary>
        private Xen.Ex.Graphics.AnimationInstance currentAnim;
        private Xen.Ex.Graphics.AnimationInstance lastAnim;

        /// <summary>
        /// Set only when the parent has a CMPModel and Animated is true; otherwise it stays null.
        /// </summary>
        private Xen.Ex.Graphics.AnimationController pAnimControl;

        /// <summary>
        /// Indices from AnimationIndex. -1 means the model has no clip of that name, and the
        /// matching state does not change clips.
        /// </summary>
        private int idleAnim;
        private int inflateAnim;
        private int growAnim;
        private int deflateAnim;

        /// <summary>
        /// Playback speeds read from settings, each defaulting to 1. The TransitionAnimSpeed key
        /// feeds growAnimSpeed.
        /// </summary>
        private float inflateAnimSpeed;
        private float growAnimSpeed;
        private float idleAnimSpeed;
        private float deflateAnimSpeed;

        private int m_WaterLevel;       //how much water is filling the flower this frame
        private int m_WaterTimer;       //countdown timer for when water is not colliding with part
        private int m_WaterLimit;       //the maximum water the manager will allow
        /// <summary>
        /// Seek times in seconds for the inflate clip; m_prevtime holds the previous frame's value.
        /// </summary>
        private float m_currtime;
        private float m_prevtime;
        private Microsoft.Xna.Framework.Vector2 m_StartPos;
        private Microsoft.Xna.Framework.Vector2 m_TargetPos;
        private float m_InflateSpeed;
        private float m_DeflateSpeed;

        /// <summary>
        /// Stays -1 until Update resolves t_LinkPlat. The name lookup and the collision hook-up run
        /// on every frame while it is still -1.
        /// </summary>
        private int m_LinkedPlatformID = -1;
        private string t_LinkPlat;

        // Timer for deflating when player is not inside
        private System.Timers.Timer m_DeflateTimer;
        /// <summary>
        /// Seconds before a player on the linked platform makes the flower deflate; the default is
        /// 1.
        /// </summary>
        private double m_TimeLimit;

        public CMPGameStateWaterFlower(int c_id, int p_id, EasyConfig.SettingsGroup cfg) 
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPGameStateWaterFlower;
            loadOrder = (int)ComponentLoadOrder.CMPGameStateWaterFlower;
        }

        public override void Init()
        {
            m_AnimState = DyedWorld.Systems.AnimState.AS_None;

            m_PaintTimer = new System.Timers.Timer();
            m_PaintTimer.Elapsed += TimeUp;
            m_TimerLimit = 10;
            
            m_PaintState = DyedWorld.Systems.PaintState.PS_Unpainted;
            m_PaintLevel = 0;

            // Starts in the transition state, so the grow clip runs before the idle or working
            // states are reached.
            m_AnimState = DyedWorld.Systems.AnimState.AS_Transition;

            m_Transformed = false;

            inflateAnimSpeed = growAnimSpeed = idleAnimSpeed = deflateAnimSpeed = 1.0f;
            // At most 75 units of water count. Update clamps the level to this limit and divides
            // by it to get fill fractions.
            m_WaterLimit = 75;
            m_WaterLevel = 0;
            m_WaterTimer = 0;
            m_currtime = m_prevtime = 0;
            m_StartPos = new Vector2(0, 0);
            m_TargetPos = new Vector2(0, 0);
            m_InflateSpeed = 1;
            m_DeflateSpeed = 1;

            // Deflate Timer Settings
            m_DeflateTimer = new System.Timers.Timer();
            m_DeflateTimer.Elapsed += DeflateTimeUp;
            m_TimeLimit = 1;

            if (Sets != null)
            {
                foreach (EasyConfig.Setting setting in Sets.Settings.Values)
                {
                    switch (setting.Name)
                    {
                        case "Animated":
                            m_Animated = setting.GetValueAsBool();
                            break;
                        case "TransitionAnimSpeed":
                            growAnimSpeed = setting.GetValueAsFloat();
                            break;
                        case "InflateAnimSpeed":
                            inflateAnimSpeed = setting.GetValueAsFloat();
                            break;
                        case "IdleAnimSpeed":
                            idleAnimSpeed = setting.GetValueAsFloat();
                            break;
                        case "DeflateAnimSpeed":
                            deflateAnimSpeed = setting.GetValueAsFloat();
                            break;
                        case "LinkedPlatform":
                            t_LinkPlat = setting.GetValueAsString();
                            break;
                        // Deflate Timer Setting
                        case "DeflateTimer":
                            m_TimeLimit = setting.GetValueAsFloat();
                            break;
                        default:
                            break;
                    }
                }

            }

            // With AutoReset false, the timer raises DeflateTimeUp once per Start. The default of
            // 1 second gives 1000 ms.
            m_DeflateTimer.Interval = m_TimeLimit * 1000; //loadtime limit is in seconds
            m_DeflateTimer.AutoReset = false;

            m_PaintTimer.Interval = m_TimerLimit * 1000; //paint limit is in seconds

            EntityManager em = EntityManager.Instance();

            IEntity parRef = em.GetEntityByID(m_ParentID);

            IComponent compRef = parRef.GetComponentByType(ComponentType.CMPModel);

            // Clip indices and the held grow clip are set up only for animated models with a
            // CMPModel. Without them pAnimControl stays null and no clip switching happens.
            if (compRef != null && m_Animated)
            {
                CMPModel model = compRef as CMPModel;
                pAnimControl = model.GetWorldDraw().model.GetAnimationController();

                inflateAnim = pAnimControl.AnimationIndex("Inflate");
                idleAnim = pAnimControl.AnimationIndex("Idle");
                growAnim = pAnimControl.AnimationIndex("Grow");
                deflateAnim = pAnimControl.AnimationIndex("Deflate");

                if (growAnim > -1)
                {
                    currentAnim = ((CMPModel)compRef).GetWorldDraw().model.GetAnimationController().PlayAnimation(growAnim);

                    // Grow is held at its first frame until the paint trigger sets its speed.
                    currentAnim.PlaybackSpeed = 0.0f;
                }
            }

            //find cmpposition trigger
            IComponent trigger = parRef.GetComponentByType(ComponentType.CMPTrigger);
            if (trigger != null)
            {
                CMPTrigger cmpTrigger = trigger as CMPTrigger;
                // The trigger body starts disabled so that no water is caught before painting.
                // Update enables it when the paint trigger fires, and OnCollision handles its
                // contacts from then on.
                cmpTrigger.GetBody().Enabled = false;
                cmpTrigger.SetCollisionDelegate(new FarseerGames.FarseerPhysics.Collisions.CollisionEventHandler(OnCollision));
            }

            // Subscribed under both its own type and the generic CMPGameState type; CleanUp
            // removes both subscriptions.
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
        /// Overrides the base paint timer handler with an empty body, so the paint timer elapsing
        /// changes nothing for this flower.
        /// </summary>
        public override void TimeUp(object sender, System.Timers.ElapsedEventArgs e)
        {

        }

        /// <summary>
        /// Called for contacts on the parent's trigger body. Each water particle (Cat9) is
        /// deactivated and its body disabled, so it is consumed as it adds one unit to the level.
        /// </summary>
        public bool OnCollision(FarseerGames.FarseerPhysics.Collisions.Geom g1, FarseerGames.FarseerPhysics.Collisions.Geom g2, FarseerGames.FarseerPhysics.Collisions.ContactList clist)
        {
            bool process = true;

            FarseerGames.FarseerPhysics.CollisionCategory cat = g2.CollisionCategories;
            switch (cat)
            {
                case FarseerGames.FarseerPhysics.CollisionCategory.Cat9:    //water
                    //remove particle
                    ((FluidParticle)g2.Tag).m_Active = false;
                    ((FluidParticle)g2.Tag).m_Body.Enabled = false;

                    // The level is not capped here; Update clamps it to m_WaterLimit on the next
                    // frame.
                    m_WaterLevel += 1;

                    //play sound
                    if (m_WaterLevel < m_WaterLimit)
                    {
                        // The fill sound plays only while the level is below the limit, so a full
                        // flower stays silent as more water arrives.
                        CMPAudio audio = parent.GetComponentByType(ComponentType.CMPAudio) as CMPAudio;
                        if (audio != null)
                        {
                            audio.Play3DSound("WaterFlowerFill");
                        }
                    }
                        
                    
                    m_WaterTimer = 0;
                    break;
                default:
                    process = false;
                    break;
            }

            // True only for water contacts; every other category returns false from the handler.
            return process;
        }

        // This function runs when something collides with the linked platform
        public bool OnPlayerCollision(FarseerGames.FarseerPhysics.Collisions.Geom g1, FarseerGames.FarseerPhysics.Collisions.Geom g2, FarseerGames.FarseerPhysics.Collisions.ContactList clist)
        {
            // Hooked onto the linked platform's CMPPhys. A contact with the player (Cat2) starts
            // the deflate countdown, but only while the flower is filling (ASM_Working) and the
            // timer is not already running, so continued contact does not keep restarting it.
            bool process = true;

            FarseerGames.FarseerPhysics.CollisionCategory cat = g2.CollisionCategories;
            switch (cat)
            {
                case FarseerGames.FarseerPhysics.CollisionCategory.Cat2:    //player
                    {
                        if (!m_DeflateTimer.Enabled && m_AnimState == DyedWorld.Systems.AnimState.ASM_Working)
                        {
                            m_DeflateTimer.Start();
                        }                        
                    }
                    break;
                default:
                    process = false;
                    break;
            }

            return process;
        }

        // This gets the Deflate timer and checks if its finished. 
        // If it is finished then the flower will deflate
        public void DeflateTimeUp(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs once, m_TimeLimit seconds after the timer starts. With water left, it plays the
            // sound and switches to deflate, which Update then drains; with no water, it returns
            // the flower to idle.
            if(m_WaterLevel > 0)
            {
                CMPAudio audio = parent.GetComponentByType(ComponentType.CMPAudio) as CMPAudio;
                if (audio != null)
                {
                    audio.Play3DSound("WaterFlowerFill");
                }
                
                m_AnimState = DyedWorld.Systems.AnimState.ASWF_Deflate;
                m_DeflateTimer.Stop();
            }
            else
            {
                m_AnimState = DyedWorld.Systems.AnimState.ASC_Idle;
            }
        }

        public override void Update(Xen.UpdateState state)
        {
            // All work, including UpdateTimer, happens only while m_Active is set.
            if (m_Active)
            {
                EntityManager em = EntityManager.Instance();
                IEntity parRef = em.GetEntityByID(m_ParentID);

                //do once
                if (m_LinkedPlatformID == -1)
                {
                    // Copies the flower's X and Y into the water manager's m_Position when both
                    // components exist.
                    IComponent waterRef = parRef.GetComponentByType(ComponentType.CMPWaterManager);
                    IComponent compPos = parRef.GetComponentByType(ComponentType.CMPPosition);
                    if(compPos != null && waterRef != null)
                    {
                        ((CMPWaterManager)waterRef).m_Position.X = ((CMPPosition)compPos).Position.X;
                        ((CMPWaterManager)waterRef).m_Position.Y = ((CMPPosition)compPos).Position.Y;
                    }

                    // Looks up the entity named t_LinkPlat and routes the contacts of its CMPPhys
                    // to OnPlayerCollision.
                    m_LinkedPlatformID = em.GetEntityByName(t_LinkPlat).GetEntityID();
                    if (m_LinkedPlatformID > -1)
                    {
                        IComponent phys = em.GetEntityByID(m_LinkedPlatformID).GetComponentByType(ComponentType.CMPPhys);
                        if (phys != null)
                        {
                            ((CMPPhys)phys).SetCollisionDelegate(new FarseerGames.FarseerPhysics.Collisions.CollisionEventHandler(OnPlayerCollision));
                        }

                    }
                }

                IComponent compRef = parRef.GetComponentByType(ComponentType.CMPPaintTrigger);

                // On a frame where the paint trigger reports triggered, the flower is marked
                // transformed and the held grow clip gets its speed. The parent's trigger and
                // physics bodies are also enabled, so water and player contacts begin.
                if (compRef != null && ((CMPPaintTrigger)compRef).GetTriggered())
                {
                    m_Transformed = true;
                    if (pAnimControl != null && growAnim > -1)
                    {
                        currentAnim.PlaybackSpeed = growAnimSpeed;
                    }

                    //set manager trigger on and disable position
                    IComponent manTrigger = parRef.GetComponentByType(ComponentType.CMPTrigger);
                    ((CMPTrigger)manTrigger).GetBody().Enabled = true;
                    ((CMPTrigger)manTrigger).Enabled = true;

                    IComponent manPhys = parRef.GetComponentByType(ComponentType.CMPPhys);
                    ((CMPPhys)manPhys).GetBody().Enabled = true;
                    ((CMPPhys)manPhys).Enabled = true;
                }

                if (m_Transformed == true && m_Animated == true)
                {
                    // Transition and deflate run until their own end conditions. In any other
                    // state the level picks the state every frame: below 1 it is idle, otherwise
                    // it is working.
                    if (m_AnimState != DyedWorld.Systems.AnimState.AS_Transition && 
                        m_AnimState != DyedWorld.Systems.AnimState.ASWF_Deflate)
                    {
                        if (m_WaterLevel < 1)
                        {
                            m_AnimState = DyedWorld.Systems.AnimState.ASC_Idle;
                        }
                        else
                        {
                            m_AnimState = DyedWorld.Systems.AnimState.ASM_Working;
                        }
                        
                        // Saves last frame's inflate time before the working state computes a new
                        // one.
                        m_prevtime = m_currtime;
                        //clamp water level
                        if (m_WaterLevel < 0)
                        {
                            m_WaterLevel = 0;
                        } else if (m_WaterLevel > m_WaterLimit)
                        {
                            m_WaterLevel = m_WaterLimit;
                        }

                        //make moving platform move
                        IComponent platform = em.GetEntityByID(m_LinkedPlatformID).GetComponentByType(ComponentType.CMPGameStateLinkedPlatform);
                        // The platform moves to the fill fraction; for example, 30 units of 75
                        // gives MoveTo(0.4), and a full flower gives 1.0.
                        if(platform != null)
                        {
                            ((CMPGameStateLinkedPlatform)platform).MoveTo((float)m_WaterLevel / m_WaterLimit);
                        }
                    }
                    
                    IComponent modelcomp = parRef.GetComponentByType(ComponentType.CMPModel);
                    if (modelcomp != null)
                    {
                        switch (m_AnimState)
                        {
                            // Switches to the looping idle clip once; the name check stops it from
                            // restarting every frame.
                            case DyedWorld.Systems.AnimState.ASC_Idle:
                                {
                                    //set anim 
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
                            // Transition ends once the grow clip is past 90% of its length, for
                            // example after 1.8 seconds of a 2 second clip. If another clip is
                            // current, grow is started again, looping.
                            case DyedWorld.Systems.AnimState.AS_Transition:
                                {
                                    //set anim 
                                    if (growAnim > -1 && currentAnim.AnimationName != "Grow")
                                    {
                                        lastAnim = currentAnim;
                                        lastAnim.StopAnimation();
                                        currentAnim = pAnimControl.PlayLoopingAnimation(growAnim);
                                    }
                                    else if (growAnim > -1 && currentAnim.Time > currentAnim.AnimationDuration - (currentAnim.AnimationDuration * 0.1f))
                                    {
                                        m_AnimState = DyedWorld.Systems.AnimState.ASC_Idle;
                                    }
                                    break;
                                }
                            case DyedWorld.Systems.AnimState.ASM_Working:
                                {
                                    //get anim inflate and set time to appropriate time
                                    if (inflateAnim > -1 && currentAnim.AnimationName != "Inflate")
                                    {
                                        lastAnim = currentAnim;
                                        lastAnim.StopAnimation();
                                        currentAnim = pAnimControl.PlayAnimation(inflateAnim);

                                        currentAnim.PlaybackSpeed = 0.0f;
                                    }
                                    // Seeks rather than plays, so the clip time tracks the level
                                    // at (level − 1) / 75 of the duration. Level 1 shows the first
                                    // frame, and a full 75 shows the point 74/75 of the way
                                    // through. Lerp with amount 1 returns m_currtime, so the seek
                                    // uses this frame's value.
                                    m_currtime = ((float)(m_WaterLevel - 1) / (float)m_WaterLimit) * currentAnim.AnimationDuration;
                                    float time = MathHelper.Lerp(m_prevtime, m_currtime, 1);
                                    currentAnim.SeekAnimation(time);
                                    currentAnim.PlaybackSpeed = 0.0f;
                                    
                                    break;
                                }
                            case DyedWorld.Systems.AnimState.ASWF_Deflate:
                                {
                                    if (deflateAnim > -1 && currentAnim.AnimationName != "Deflate")
                                    {
                                        lastAnim = currentAnim;
                                        lastAnim.StopAnimation();
                                        currentAnim = pAnimControl.PlayAnimation(deflateAnim);
                                        // Enters the deflate clip at the point matching the
                                        // current fill: time = duration − (level / 75) · (duration
                                        // − 0.1). A full flower therefore starts at 0.1 seconds,
                                        // and an almost empty one starts near the end.
                                        m_currtime = currentAnim.AnimationDuration - (((float)m_WaterLevel / (float)m_WaterLimit) * (currentAnim.AnimationDuration - 0.1f));
                                        currentAnim.SeekAnimation(m_currtime);
                                    }
                                    else
                                    {
                                        // Each later frame drains 2 units, so a full level of 75
                                        // reaches 0 after 38 frames. Each frame also lowers the
                                        // platform and releases one particle.
                                        m_WaterLevel -= 2;
                                        //clamp water level
                                        if (m_WaterLevel < 0)
                                        {
                                            m_WaterLevel = 0;
                                        }

                                        //make moving platform move
                                        IComponent platform = em.GetEntityByID(m_LinkedPlatformID).GetComponentByType(ComponentType.CMPGameStateLinkedPlatform);
                                        IComponent waterManager = parRef.GetComponentByType(ComponentType.CMPWaterManager);
                                        IComponent comppos = parRef.GetComponentByType(ComponentType.CMPPosition);
                                        if (platform != null)
                                        {
                                            ((CMPGameStateLinkedPlatform)platform).MoveTo((float)m_WaterLevel / m_WaterLimit);
                                        }
                                        if (waterManager != null)
                                        {
                                            // The vertical spawn offset is a random value between
                                            // 0 and 2.
                                            System.Random r = new System.Random();
                                            float randy = (float)r.NextDouble();
                                            randy *= 2;
                                            ((CMPWaterManager)waterManager).SpawnParticles(1, new Vector2(-3, randy), new Vector2(-22, -5), false);
                                        }
                                        // Past 90% of the deflate clip, the flower returns to idle
                                        // and any water left is set to 0.
                                        if (currentAnim.Time > currentAnim.AnimationDuration - (currentAnim.AnimationDuration * 0.1f))
                                        {
                                            m_AnimState = DyedWorld.Systems.AnimState.ASC_Idle;
                                            m_WaterLevel = 0;
                                        }
                                    }
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                    
                }

                // Runs every active frame, whether or not the flower has been transformed.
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
        /// TransitionAnimSpeed is the public name for growAnimSpeed, matching its settings key.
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
        public float InflateAnimSpeed
        {
            get
            {
                return inflateAnimSpeed;
            }
            set
            {
                inflateAnimSpeed = value;
            }
        }
        public float DeflateAnimSpeed
        {
            get
            {
                return deflateAnimSpeed;
            }
            set
            {
                deflateAnimSpeed = value;
            }
        }

        public string LinkedPlatform
        {
            get
            {
                return t_LinkPlat;
            }
            set
            {
                t_LinkPlat = value;
            }
        }

        // Gets and Sets the deflate timer
        public float DeflateTimer
        {
            // Stored as double seconds; the deflate timer's Interval is set from this value in
            // Init.
            get
            {
                return (float)m_TimeLimit;
            }
            set
            {
                m_TimeLimit = (double)value;
            }
        }

        /// <summary>
        /// Writes the keys that Init reads, including TransitionAnimSpeed for growAnimSpeed and
        /// DeflateTimer in seconds.
        /// </summary>
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            sets.AddSetting("Animated", m_Animated);
            sets.AddSetting("TransitionAnimSpeed", growAnimSpeed);
            sets.AddSetting("IdleAnimSpeed", idleAnimSpeed);
            sets.AddSetting("InflateAnimSpeed", inflateAnimSpeed);
            sets.AddSetting("DeflateAnimSpeed", deflateAnimSpeed);
            sets.AddSetting("LinkedPlatform", t_LinkPlat);
            sets.AddSetting("DeflateTimer", (float)m_TimeLimit);
        }

    }
}
