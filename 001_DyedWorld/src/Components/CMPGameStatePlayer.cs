/*
 * Drives the player character: it reads per-player settings, wires itself into the entity's
 * physics, model, audio and particle components, and then runs a small movement state machine
 * every frame. Init must run before Update, because Update and SetPaintingArm use the animation
 * controller, current animation, wand-aim override and dust trigger that Init sets up. Each Update
 * reads the pad, moves the camera, turns the model, sprays paint or water through Squirt,
 * recharges paint and applies Idle, Running, Jumping or Falling behaviour, in that order.
 * OnCollision runs from the physics callback: it refills paint from active paint particles, knocks
 * the player back on enemy contact and records ground contact in tick counters. Paint level,
 * health and the life timer are tied together through AddPaint and TimeUp, and the life timer can
 * end the game.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using Xen;
using Xen.Camera;
using Xen.Graphics;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics.Content;

using DyedWorld.Systems;
using DyedWorld.CharStates;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
#endregion

namespace DyedWorld.Components
{
    class CMPGameStatePlayer : CMPGameState
    {
        #region Declarations
        #region Basic

        /// <summary>
        /// Holds +1 or -1. It comes from the sign of the sticks' X and sets the model's target
        /// rotation, the sign of the arm angle and the direction paintDir drifts toward while
        /// running.
        /// </summary>
        int m_Facing;
        Vector2 m_WandDir;
        /// <summary>
        /// Per-second paint refill rate used by RechargePaint. Init sets it to a quarter of the
        /// default limit, 500 / 4 = 125, before the config is read, so a MaxPaint setting does not
        /// change it.
        /// </summary>
        int paintRecharge;
        int m_MaxHealth;              
        /// <summary>
        /// In this class m_Health only changes in AddPaint's PS_InProgress branch and in the Health
        /// setter.
        /// </summary>
        int m_Health;

        bool m_Painting, m_Watering;             

        /// <summary>
        /// m_FluidTimer counts down once per Squirt call and fires a particle only when it drops
        /// below zero, after which it resets to m_FluidRate. With a rate of 3 the count goes 2, 1,
        /// 0, -1, so one particle is spawned every fourth call.
        /// </summary>
        int m_FluidTimer;                
        int m_FluidRate;         
        
        #endregion
        #region Camera
        bool m_CamFollow;
        #endregion
        #region Animation
        /// <summary>
        /// currentAnim is the clip the state machine stops before starting the next. Init must
        /// assign it, because Update reads it with no null check.
        /// </summary>
        Xen.Ex.Graphics.AnimationInstance currentAnim, lastAnim;
        AnimationController pAnimControl;
        WandAim armAim;
        float angle;
        /// <summary>
        /// Controller indices found by clip name in Init. A clip name missing from the model gives
        /// whatever AnimationIndex returns for an unknown name.
        /// </summary>
        int runningAnim, idleAnim, jumpAnim, jumpLoopAnim, fallAnim, fallLoopAnim;
        #endregion
        #region Movement
        /// <summary>
        /// RechargePaint runs only while rechargeTimer is below 0.001. Squirt sets it to 0.25 for
        /// each paint shot and TakeHit sets it to 2.0, so these delay refilling. Update lowers it
        /// by the frame time every frame, even below zero.
        /// </summary>
        float rechargeTimer, rechargeLimit;

        Stack<CharacterState> characterStates;

        /// <summary>
        /// ChangeState writes cState. oldCState keeps the state before the most recent change, so
        /// landing effects can run only when arriving from Falling or Jumping. stateChanged tells
        /// the end of Update to run the transition side effects once.
        /// </summary>
        CState cState, oldCState;
        bool stateChanged;
        /// <summary>
        /// jumpingTime is reset when Jumping is entered and compared with jumpTimeLimit. stuckTime
        /// grows while falling with almost no vertical speed. stepTime spaces out footstep sounds.
        /// </summary>
        float jumpingTime, stuckTime, stepTime;

#region Painting Gesture
        bool paintArmSet;
        /// <summary>
        /// Last aim direction. Squirt uses it as the spray direction and start offset.
        /// SetPaintingArm reuses it when the stick is released but a trigger is still held.
        /// </summary>
        Vector2 paintDir;
        float paintAngle;
        #endregion
        #endregion
        #region Jumping
        /// <summary>
        /// Seconds the jump button can keep forcing upward velocity before Jumping gives way to
        /// Falling. The JumpingTime setting can override it.
        /// </summary>
        float jumpTimeLimit = 0.3f;
        /// <summary>
        /// Upward speed forced each frame while jumping and holding the button. The velocity clamp
        /// later in Update lowers it to 50 in the same frame.
        /// </summary>
        float jumpVelocity = 60;
        #endregion
        #region Particle Effects
        ParticleSystemTrigger dustParticles;
        #endregion
        #region Sounds
        #endregion
        #region Collision
        /// <summary>
        /// Ticks goes up once per active Update. TicksCollision keeps the tick of the last contact
        /// in which the player's geom was higher than the other geom, and for dynamic objects of
        /// any contact. HasCollision is set by OnCollision and cleared at the end of every Update.
        /// </summary>
        ulong Ticks = 0;
        ulong TicksCollision = 0;
        bool HasCollision = false;
        bool CanHoldJump = false;
        bool CanJump = false;
        #endregion
#endregion
        public CMPGameStatePlayer(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            // The animation state stays AS_None until Init switches it to ASC_Idle.
            m_ComponentType = ComponentType.CMPGameStatePlayer;
            loadOrder = (int)ComponentLoadOrder.CMPGameStatePlayer;
            m_AnimState = DyedWorld.Systems.AnimState.AS_None;
        }
        public override void Init()
        {
            // Defaults are set first, then overridden by the config group, and only then is the
            // timer interval computed. That way the interval reflects a LifeTimer setting.
            m_AnimState = DyedWorld.Systems.AnimState.ASC_Idle;
            m_Facing = 1;
            m_WandDir = new Vector2(0);
            m_Paintable = false;
            m_PaintState = DyedWorld.Systems.PaintState.PS_Painted;

            m_PaintLimit = 500;
            // Worked value: 500 / 4 = 125 paint units per second.
            paintRecharge = m_PaintLimit / 4;
            m_MaxHealth = m_Health = 10;
            m_Painting = m_Watering = false;

            m_FluidTimer = m_FluidRate = 3;

            // Elapsed calls TimeUp, which marks the game lost. The interval is set after the
            // settings are read, and the timer is not started here.
            m_PaintTimer = new System.Timers.Timer();
            m_PaintTimer.Elapsed += new System.Timers.ElapsedEventHandler(TimeUp);
            m_TimerLimit = 10;
            rechargeTimer = 0;
            rechargeLimit = 0.5f;

            m_CamFollow = true;

            CanJump = CanHoldJump = false;

            #region para settings
            // With no settings group the defaults above stay. The keys matched here are the same
            // ones Serialize writes, so a saved group loads back into the same fields.
            if (Sets != null)
            {
                foreach (EasyConfig.Setting s in Sets.Settings.Values)
                {
                    switch (s.Name)
                    {
                        case "CameraFollow": m_CamFollow = s.GetValueAsBool(); break;
                        // Health sets both m_Health and m_MaxHealth. m_MaxHealth is the
                        // value the Health property returns and the threshold AddPaint refills
                        // m_Health up to.
                        case "Health": m_Health = m_MaxHealth = s.GetValueAsInt(); break;
                        case "LifeTimer": m_TimerLimit = s.GetValueAsInt(); break;
                        case "MaxPaint": m_PaintLimit = s.GetValueAsInt(); break;
                        case "SprayRate": m_FluidTimer = m_FluidRate = s.GetValueAsInt(); break;
                        case "StartingPaint": m_PaintLevel = s.GetValueAsInt(); break;
                        case "JumpingTime": jumpTimeLimit = s.GetValueAsFloat(); break;
                        default: break;
                    }
                }
            }
            #endregion

            // Converts seconds to the timer's milliseconds: a LifeTimer of 10 becomes 10000.
            m_PaintTimer.Interval = m_TimerLimit * 1000;

            // The entity is registered under both this component type and the generic CMPGameState
            // type. CleanUp removes both.
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
            EntityManager.Instance().SubscribeEntity(m_ParentID, ComponentType.CMPGameState);

            #region bind parts
            IEntity player = EntityManager.Instance().GetEntityByID(m_ParentID);

            #region collision
            CMPPhys pCMPPhys = (CMPPhys)player.GetComponentByType(ComponentType.CMPPhys);
            if (pCMPPhys != null)
            {
                // Without a CMPPhys component no contacts reach OnCollision, so paint pickup,
                // enemy hits and the contact ticks never happen.
                pCMPPhys.SetCollisionDelegate(OnCollision);
            }
            #endregion

            #region animation
            CMPModel pCMPModel = (CMPModel)player.GetComponentByType(ComponentType.CMPModel);
            if (pCMPModel != null)
            {
                // Update uses pAnimControl, currentAnim and armAim without null checks, so the
                // entity needs a CMPModel for the player to run.
                pAnimControl = pCMPModel.GetWorldDraw().model.GetAnimationController();
                runningAnim = pAnimControl.AnimationIndex("Running");
                idleAnim = pAnimControl.AnimationIndex("Idle2");
                jumpAnim = pAnimControl.AnimationIndex("JumpStart");
                fallAnim = pAnimControl.AnimationIndex("Falling");
                fallLoopAnim = pAnimControl.AnimationIndex("FallLoop");
                jumpLoopAnim = pAnimControl.AnimationIndex("JumpLoop");
                // The WandAim override lets SetPaintingArm rotate a bone independently of the
                // playing clip.
                armAim = new WandAim(15);
                pCMPModel.GetWorldDraw().SetAnimOverride(armAim);
                // Starting the idle loop here makes currentAnim non-null before the first Update
                // stops or inspects it.
                currentAnim = pCMPModel.GetWorldDraw().model.GetAnimationController().PlayLoopingAnimation(idleAnim);
             
            }
            #endregion

            #region particle effect
            // Fired on landing, a little below the player's position.
            dustParticles = EffectsSys.Instance().GetTrigger(EffectType.Dust);
            #endregion
#endregion
        }

        //Clean up everything that needs to be cleaned up
        public override void CleanUp()
        {
            // The timer is stopped before anything else, so TimeUp cannot fire after the player
            // has been removed from the game-play system.
            m_PaintTimer.Stop();
            m_PaintTimer.Close();
            DyedWorld.Systems.GamePlaySys.Instance().RemovePlayer(m_ParentID);
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, ComponentType.CMPGameState);
        }

        public void CollectPaintPot()
        {
            // The cap grows by 100 but never above 400, and the level is then filled to the new
            // cap. With the default limit of 500, the new value 600 is clamped to 400.
            m_PaintLimit += 100;
            if (m_PaintLimit > 400)
                m_PaintLimit = 400;
            m_PaintLevel = m_PaintLimit;
        }

        #region Collision Handler

        #region custom particle collision
        private bool DustCollision(Geom geom1, Geom geom2, ContactList clist)
        {
            switch (geom2.CollisionCategories)
            {
                case CollisionCategory.Cat1:
                    Vector3 contactPoint3 = new Vector3(clist[0].Position.X, clist[0].Position.Y, 0);
                    break;
                default:
                    break;
            }
            return true;
        }
        #endregion
        /// <summary>
        /// The boolean result tells the physics engine whether to resolve the contact. True makes
        /// the geom solid. False lets it pass through, as for pickups, sensors, paint and enemies.
        /// </summary>
        private bool OnCollision(Geom geom1, Geom geom2, ContactList clist)
        {
            bool result = false;
            switch (geom2.CollisionCategories)
            {
                #region other cats
                // Solid categories and the default case update TicksCollision only when the
                // player's geom is higher than the other one, so the tick marks standing on top of
                // something rather than a side or ceiling touch.
                case CollisionCategory.Cat1:    //static
                    if (geom1.Position.Y > geom2.Position.Y)
                    {
                        TicksCollision = Ticks;
                    }
                    HasCollision = true;
                    result = true;
                    break;
                case CollisionCategory.Cat2:    //floor
                    if (geom1.Position.Y > geom2.Position.Y)
                    {
                        TicksCollision = Ticks;
                    }
                    HasCollision = true;
                    result = true;
                    break;
                case CollisionCategory.Cat3:    //wall
                    if (geom1.Position.Y > geom2.Position.Y)
                    {
                        TicksCollision = Ticks;
                    }
                    HasCollision = true;
                    result = true;
                    break;
                case CollisionCategory.Cat4:    //dynamic    
                    // Finds the other object's CMPGameStatePhysObject through the component id
                    // stored in its body's Tag, then that component's parent entity. If the object
                    // is not moveable, the contact stops it and sets its mass to 100. The chain
                    // needs Tag to be an int component id and the entity to have that component.
                    if (!((CMPGameStatePhysObject)EntityManager.Instance().GetEntityByID(ComponentManager.Instance().GetComponentByID((int)geom2.Body.Tag).GetParentID()).GetComponentByType(ComponentType.CMPGameStatePhysObject)).m_Moveable)
                    {
                        geom2.Body.LinearVelocity = new Vector2(0);
                        geom2.Body.Mass = 100;
                    }
                    // Unlike the other solid cases, any contact with a dynamic object updates the
                    // tick, whatever the relative height.
                    TicksCollision = Ticks;
                    HasCollision = true;
                    result = true;
                    break;
                case CollisionCategory.Cat6:
                    result = false;
                    HasCollision = true;
                    break;        //for pickups
                case CollisionCategory.Cat7:    //for sensors - an empty category to handle sensors
                    result = false;
                    HasCollision = true;
                    break;
                // The particle is deactivated and its body disabled even when the player is
                // already full, so paint that touches the player is always used up. This case
                // leaves HasCollision unchanged.
                case CollisionCategory.Cat8:    //active paint
                    if (m_PaintLevel < m_PaintLimit)
                    {
                        AddPaint(1);
                    }
                    ((FluidParticle)geom2.Tag).m_Active = false;
                    ((FluidParticle)geom2.Tag).m_Body.Enabled = false;
                    result = false;
                    break;
                case CollisionCategory.Cat9:    //inactive paint - not related to player
                    result = false;
                    HasCollision = true;
                    break;
                case CollisionCategory.Cat10:    //Enemy - player contact
                    // The knockback direction is the sign of the X difference between the player
                    // and the enemy. HasCollision is cleared, which discards contacts already
                    // recorded in this step.
                    TakeHit((int)(geom1.Position.X - geom2.Position.X));
                    result = false;
                    HasCollision = false;
                    break;
#endregion
                #region common
                default:                        //none of cats listed, simple case top collision
                    if (geom1.Position.Y > geom2.Position.Y)
                    {
                        TicksCollision = Ticks;
                    }
                    HasCollision = true;
                    result = true;
                    break;
                #endregion
            }
            return result;
        }
        public void TakeHit(int dir)
        {
            // A hit scatters all carried paint, empties the level, blocks recharge for 2 seconds
            // and throws the player up and away. For example, player X 10 and enemy X 5 give dir
            // 5, which becomes 1, and the impulse is (700, 700).
            IEntity e = EntityManager.Instance().GetEntityByID(m_ParentID);

            IComponent component = e.GetComponentByType(ComponentType.CMPPhys);
            e.GetComponentByType(ComponentType.CMPPaintManager);
            // Only a positive difference counts as right. Zero, when the two are exactly level,
            // maps to -1.
            if (dir > 0)
                dir = 1;
            else
                dir = -1;
            ScatterPaint(m_PaintLevel);
            m_PaintLevel = 0;
            rechargeTimer = 2.0f;
            CMPAudio a = e.GetComponentByType(ComponentType.CMPAudio) as CMPAudio;
            if (a != null)
            {
                a.Play3DSound("Hit");
            }
            if (component != null)
            {
                CMPPhys pCMPPhys = (CMPPhys)component;
                // Velocity is zeroed first so the impulse gives the same knockback whatever the
                // player's speed was.
                pCMPPhys.GetBody().LinearVelocity = new Vector2(0);
                pCMPPhys.GetBody().ApplyImpulse(new Vector2(700 * dir, 700));
            }
        }
        /// <summary>
        /// Spawns num particles one at a time from the player's position. Each has a random
        /// velocity, X in [-3, 3) and Y in [4, 5), because NextDouble returns values in [0, 1).
        /// </summary>
        public void ScatterPaint(int num)
        {
            Random random = new Random();
            float xDev, yDev;
            IEntity e = EntityManager.Instance().GetEntityByID(m_ParentID);
            IComponent component = e.GetComponentByType(ComponentType.CMPPaintManager);
            IComponent cmpPosition = e.GetComponentByType(ComponentType.CMPPosition);
            if (component != null)
            {
                CMPPaintManager cmpPaintManager = (CMPPaintManager)component;
                // The entity needs a CMPPosition whenever it has a CMPPaintManager, because the
                // position is cast and read with no null check.
                cmpPaintManager.m_Position.X = ((CMPPosition)cmpPosition).Position.X;
                cmpPaintManager.m_Position.Y = ((CMPPosition)cmpPosition).Position.Y;
                for (int i = 0; i < num; i++)
                {
                    xDev = (float)random.NextDouble();
                    xDev *= 6.0f;
                    xDev -= 3.0f;
                    yDev = (float)random.NextDouble();
                    yDev += 4.0f;
                    if (cmpPaintManager != null)
                        cmpPaintManager.SpawnParticles(1, new Vector2(xDev, yDev), new Vector2(0, 9), false);
                }
            }
        }
        /// <summary>
        /// Returns the part of add that was not absorbed. In PS_Painted with limit 500, level 498
        /// and add 5, the level goes to 503, is clamped to 500 and 3 is returned. If the level is
        /// already at the limit, or the state is neither handled case, all of add is returned.
        /// </summary>
        public override int AddPaint(int add)
        {
            int overflow = add;
            switch (m_PaintState)
            {
                case DyedWorld.Systems.PaintState.PS_Painted:
                    
                    if (m_PaintLevel < m_PaintLimit)
                    {
                        m_PaintLevel += add;
                        overflow = 0;
                        if (m_PaintLevel > m_PaintLimit)
                        {
                            overflow = m_PaintLevel - m_PaintLimit;
                            m_PaintLevel = m_PaintLimit;
                        }
                    }
                    break;
                case DyedWorld.Systems.PaintState.PS_InProgress:
                    // In PS_InProgress, incoming paint goes into m_Health instead of m_PaintLevel.
                    // When m_Health reaches m_MaxHealth, the state returns to PS_Painted and
                    // the surplus moves into m_PaintLevel. For example, with m_MaxHealth 10,
                    // m_Health 9 and add 3, m_Health ends at 10 and the level gains 2.
                    m_Health += add;
                    if (m_Health >= m_MaxHealth)
                    {
                        m_PaintState = DyedWorld.Systems.PaintState.PS_Painted;
                        m_PaintLevel += m_Health - m_MaxHealth;
                        m_Health = m_MaxHealth;
                        // Stopping the life timer here is the only way, apart from CleanUp, that
                        // this class keeps TimeUp from ending the game once health is refilled.
                        m_PaintTimer.Stop();
                        overflow = 0;
                        
                    }
                    break;
            }
            return overflow;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so this runs outside the
        /// Update loop. It marks the player unpainted and sets the game-play state to lost.
        /// </summary>
        public override void TimeUp(object sender, System.Timers.ElapsedEventArgs e)
        {
            m_PaintState = DyedWorld.Systems.PaintState.PS_Unpainted;
            DyedWorld.Systems.GamePlaySys.Instance().SetGameState(DyedWorld.Systems.GameState.GS_Lost);
        }

        #endregion

        #region Jumping Time Handler
        public void JumpTimeUp(object sender, System.Timers.ElapsedEventArgs e)
        {
        }
        #endregion

        public override void Update(Xen.UpdateState state)
        {
            // UpdateTimer and the rest of the frame run only while the component is active.
            // HasCollision is still cleared at the end either way.
            if (m_Active)
            {
                UpdateTimer();
                #region Update Variables
                Ticks++;
                m_Painting = m_Watering = false;
                IEntity e = EntityManager.Instance().GetEntityByID(m_ParentID);
                if (e != null)
                {
                    #region Grab Components
                    // Input and physics components are cast and used with no null check further
                    // down, so the entity must have CMPInput, CMPPhys, CMPJumpSensor and CMPAudio
                    // as well as the model.
                    IComponent pInput = e.GetComponentByType(ComponentType.CMPInput);
                    IComponent pCMPPhys = e.GetComponentByType(ComponentType.CMPPhys);
                    IComponent pCMPPos = e.GetComponentByType(ComponentType.CMPPosition);
                    IComponent pCMPPainter = e.GetComponentByType(ComponentType.CMPPaintManager);
                    IComponent pCMPWater = e.GetComponentByType(ComponentType.CMPWaterManager);
                    IComponent pCMPModel = e.GetComponentByType(ComponentType.CMPModel);
                    IComponent pCMPJump = e.GetComponentByType(ComponentType.CMPJumpSensor);
                    IComponent pCMPAudio = e.GetComponentByType(ComponentType.CMPAudio);
                    #endregion

                    #region Set Camera
                    // The camera follows the player 30 units above its position and looks slightly
                    // downward.
                    if (m_CamFollow)
                    {
                        if (pCMPPos != null)
                        {
                            GraphicsSys.Instance().SetCamX(((CMPPosition)pCMPPos).Position.X);
                            GraphicsSys.Instance().SetCamY(((CMPPosition)pCMPPos).Position.Y + 30.0f);
                        }
                        GraphicsSys.Instance().SetViewDir(new Vector3(0, -0.05f, -1));
                    }
                    #endregion
                    #region collect input
                    Vector2 moveInput = ((CMPInput)pInput).GetStick(PadSide.Left);
                    Vector2 rotateInput = ((CMPInput)pInput).GetStick(PadSide.Right);

                    float leftTrigger = ((CMPInput)pInput).GetTrigger(PadSide.Left);
                    float rightTrigger = ((CMPInput)pInput).GetTrigger(PadSide.Right);

                    // aimLength is measured before normalising. The right stick is normalised only
                    // above 0.01, so a stick at rest stays near zero instead of becoming a unit
                    // vector.
                    float moveLength = moveInput.Length();
                    float aimLength = rotateInput.Length();
                    if (aimLength > 0.01f)
                        rotateInput.Normalize();
                    ButtonStatus jumpButton = ((CMPInput)pInput).GetButton(Buttons.A);

                    #endregion

                    #region orient
                    if (moveInput.X > 0)
                    {
                        m_Facing = 1;
                    }
                    if (moveInput.X < 0)
                    {
                        m_Facing = -1;
                    }

                    // The aim stick is checked after the move stick, so it decides facing. Moving
                    // right while aiming left ends with m_Facing at -1.
                    if (rotateInput.X < 0)
                    {
                        m_Facing = -1;
                    }
                    if (rotateInput.X > 0)
                    {
                        m_Facing = 1;
                    }

                    // Rotation eases toward 90 or -90 at a rate of 3 per second. At 60 frames per
                    // second the lerp factor is 3 / 60 = 0.05, so 5% of the remaining gap closes
                    // each frame.
                    if (m_Facing == 1 && pCMPPos != null)
                    {
                        ((CMPPosition)pCMPPos).Rotation = MathHelper.Lerp(((CMPPosition)pCMPPos).Rotation, 90.0f, state.DeltaTimeSeconds * 3.0f);
                    }
                    else if(pCMPPos != null)
                    {
                        ((CMPPosition)pCMPPos).Rotation = MathHelper.Lerp(((CMPPosition)pCMPPos).Rotation, -90.0f, state.DeltaTimeSeconds * 3.0f);
                    }
                    #endregion

                    paintArmSet = false;
                    // Because each paint shot sets rechargeTimer to 0.25, holding the paint
                    // trigger stops refilling until a quarter second after the last shot.
                    if (rechargeTimer < 0.001f)
                        RechargePaint(state.DeltaTimeSeconds);
                    rechargeTimer -= state.DeltaTimeSeconds;
                    // Each frame has three stages: this switch applies the current state's input
                    // and physics, the next switch picks any new state, and the transition handler
                    // plays the side effects of the change.
                    switch (cState)
                    {
                        #region Idle State
                        case CState.Idle:
                            // The arm is raised once the right trigger passes 0.01, but paint is
                            // only fired above 0.1. If both triggers are pressed, paint takes
                            // priority over water.
                            SetPaintingArm(rotateInput, aimLength, leftTrigger > 0.1f || rightTrigger > 0.01f);
                            if (rightTrigger > 0.1f)
                            {
                                Squirt(FluidType.Paint, rightTrigger);
                            }
                            else if (leftTrigger > 0.1f)
                            {
                                Squirt(FluidType.Water, leftTrigger);
                            }
                            break;
                        #endregion
                        #region Jumping State
                        case CState.Jumping:
                            jumpingTime += state.DeltaTimeSeconds;
                            SetPaintingArm(rotateInput, aimLength, leftTrigger > 0.1f || rightTrigger > 0.01f);
                            if (rightTrigger > 0.1f)
                            {
                                Squirt(FluidType.Paint, rightTrigger);
                            }
                            else if (leftTrigger > 0.1f)
                            {
                                Squirt(FluidType.Water, leftTrigger);
                            }
                            // JumpStart is cut off halfway through and replaced with the looping
                            // JumpLoop clip.
                            if (currentAnim.AnimationName == "JumpStart" && currentAnim.Time > currentAnim.AnimationDuration * 0.5f)
                            {
                                if (!currentAnim.AnimationFinished)
                                {
                                    currentAnim.StopAnimation();
                                }
                                currentAnim = pAnimControl.PlayLoopingAnimation(jumpLoopAnim);
                                currentAnim.LoopTransitionEnabled = true;
                            }
                            SetPaintingArm(rotateInput, aimLength, leftTrigger > 0.1f || rightTrigger > 0.1f);
                            if (rightTrigger > 0.1f)
                            {
                                Squirt(FluidType.Paint, rightTrigger);
                            }
                            else if (leftTrigger > 0.1f)
                            {
                                Squirt(FluidType.Water, leftTrigger);
                            }
                            // While the button is held, vertical speed is set to jumpVelocity
                            // again each frame, and the stick steers by 80 units per second
                            // squared. How long this goes on is limited by jumpTimeLimit in the
                            // state switch below.
                            if (jumpButton == ButtonStatus.Held)
                            {
                                ((CMPPhys)pCMPPhys).GetBody().LinearVelocity.Y = jumpVelocity;
                                ((CMPPhys)pCMPPhys).GetBody().LinearVelocity.X += moveInput.X * 80 * state.DeltaTimeSeconds;
                            }
                            break;
                        #endregion
                        #region Running State
                        // Horizontal speed on the ground is set directly from the stick, so full
                        // stick gives 40, the same as the clamp limit.
                        case CState.Running:
                            SetPaintingArm(rotateInput, aimLength, leftTrigger > 0.1f || rightTrigger > 0.01f);
                            stepTime += state.DeltaTimeSeconds;
                            // One footstep sound plays for every 0.4 seconds of running.
                            if (stepTime > 0.4f)
                            {
                                stepTime = 0;
                                ((CMPAudio)pCMPAudio).Play3DSound("StepDirt");
                            }
                            if (rightTrigger > 0.1f)
                            {
                                Squirt(FluidType.Paint, rightTrigger);
                            }
                            else if (leftTrigger > 0.1f)
                            {
                                Squirt(FluidType.Water, leftTrigger);
                            }
                            else
                            {
                                // When not spraying, paintDir is blended toward (m_Facing, 0). At
                                // 60 frames per second deltaDir is about 0.167, so each frame
                                // keeps about 83% of the old direction.
                                float deltaDir = 10 * state.DeltaTimeSeconds;
                                paintDir = paintDir * (1 - deltaDir) + new Vector2(m_Facing * deltaDir, 0);
                            }
                            ((CMPPhys)pCMPPhys).GetBody().LinearVelocity.X = moveInput.X * 40;
                            break;
                        #endregion
                        #region Falling State
                        case CState.Falling:
                            SetPaintingArm(rotateInput, aimLength, leftTrigger > 0.1f || rightTrigger > 0.01f);
                            if (rightTrigger > 0.1f)
                            {
                                Squirt(FluidType.Paint, rightTrigger);
                            }
                            else if (leftTrigger > 0.1f)
                            {
                                Squirt(FluidType.Water, leftTrigger);
                            }
                            // stuckTime grows while the body has almost no vertical speed during
                            // Falling. The state switch below uses it to nudge the body free.
                            if (Math.Abs(((CMPPhys)pCMPPhys).GetBody().LinearVelocity.Y) < 0.1f)
                            {
                                stuckTime += state.DeltaTimeSeconds;
                            }

                            // The jump clips switch to Falling once the body moves down faster
                            // than 1. When Falling ends, FallLoop takes over. After this, the
                            // stick adds air control, and an extra 10 units per second squared
                            // pulls the body down on top of the physics.
                            if (currentAnim.AnimationName == "JumpStart" || currentAnim.AnimationName == "JumpLoop")
                            {
                                if (((CMPPhys)pCMPPhys).GetBody().LinearVelocity.Y < -1.0f)
                                {
                                    currentAnim.StopAnimation();
                                    currentAnim = pAnimControl.PlayAnimation(fallAnim);
                                }
                            }
                            if (currentAnim.AnimationName == "Falling" && currentAnim.AnimationFinished)
                            {
                                currentAnim = pAnimControl.PlayLoopingAnimation(fallLoopAnim);
                            }

                            ((CMPPhys)pCMPPhys).GetBody().LinearVelocity.X += moveInput.X * 80 * state.DeltaTimeSeconds;
                            ((CMPPhys)pCMPPhys).GetBody().LinearVelocity.Y -= state.DeltaTimeSeconds * 10;
                            break;
                        #endregion
                        default:
                            break;
                    }

                    #region velocity clamping
                    ((CMPPhys)pCMPPhys).GetBody().LinearVelocity.X = MathHelper.Clamp(
                        ((CMPPhys)pCMPPhys).GetBody().LinearVelocity.X, -40, 40);
                    ((CMPPhys)pCMPPhys).GetBody().LinearVelocity.Y = MathHelper.Clamp(
                        ((CMPPhys)pCMPPhys).GetBody().LinearVelocity.Y, -100, 50);
                    #endregion

                    #region State switch
                    // The clamp just above keeps X in [-40, 40] and Y in [-100, 50]. This switch
                    // only requests changes. When Idle sees both movement and a jump hit, the
                    // second call wins and oldCState becomes Running.
                    switch (cState)
                    {
                        #region Idle State
                        case CState.Idle:
                            if (moveLength > 0.01f)
                            {
                                ChangeState(CState.Running);
                            }
                            if (jumpButton == ButtonStatus.Hit)
                            {
                                ChangeState(CState.Jumping);
                            }
                            break;
                        #endregion
                        #region Running State
                        case CState.Running:
                            if (moveLength < 0.01f)
                            {
                                ChangeState(CState.Idle);
                            }
                            if (jumpButton == ButtonStatus.Hit)
                            {
                                ChangeState(CState.Jumping);
                            }
                            break;
                        #endregion
                        #region Jumping State
                        case CState.Jumping:
                            // Jumping ends as soon as the button is neither hit nor held, or once
                            // jumpingTime passes jumpTimeLimit. With the default 0.3 seconds that
                            // is about 18 frames at 60 frames per second.
                            if (jumpButton != ButtonStatus.Held && jumpButton != ButtonStatus.Hit)
                            {
                                ChangeState(CState.Falling);
                            }
                            else if (jumpingTime > jumpTimeLimit)
                            {
                                ChangeState(CState.Falling);
                            }
                            break;
                        #endregion
                        #region Falling State
                        case CState.Falling:
                            // Falling returns to Idle when the jump sensor reports ground, or when
                            // the body's velocity is exactly zero.
                            if (((CMPJumpSensor)pCMPJump).CanJump())
                            {
                                ChangeState(CState.Idle);
                            }

                            if (((CMPPhys)pCMPPhys).GetBody().LinearVelocity.Length() == 0)
                            {
                                ChangeState(CState.Idle);
                            }

                            // After 0.1 seconds of near-zero vertical speed while falling, the
                            // body moves 0.5 up and 0.5 right and the counter resets.
                            if (stuckTime > 0.1f)
                            {
                                Vector2 pos = ((CMPPhys)pCMPPhys).GetBody().Position;
                                pos.Y += 0.5f;
                                pos.X += 0.5f;
                                ((CMPPhys)pCMPPhys).GetBody().Position = pos;
                                stuckTime = 0;
                            }
                            break;
                        #endregion
                        default:
                            break;
                    }
                    #endregion

                    #region State Transitions Handler
                    // The effects run in the same frame as the change. Friction is 0.1 on the
                    // ground and 0 in the air, so the player does not catch on walls mid-jump.
                    if (stateChanged)
                    {
                        switch (cState)
                        {
                            case CState.Idle:
                                // Only Falling and, in principle, Jumping lead to a landing, so
                                // the land sound and dust 8 units below the player play only when
                                // arriving in Idle from one of them.
                                if (oldCState == CState.Falling || oldCState == CState.Jumping)
                                {
                                    ((CMPAudio)pCMPAudio).Play3DSound("Land");
                                    Vector3 spawnPos = ((CMPPosition)pCMPPos).Position;
                                    spawnPos.Y -= 8.0f;
                                    dustParticles.FireTrigger(spawnPos);
                                }
                                ((CMPPhys)pCMPPhys).Friction = 0.1f;
                                currentAnim.StopAnimation();
                                currentAnim = pAnimControl.PlayLoopingAnimation(idleAnim);
                                currentAnim.LoopTransitionEnabled = false;
                                break;
                            case CState.Running:
                                ((CMPPhys)pCMPPhys).Friction = 0.1f;
                                currentAnim.StopAnimation();
                                currentAnim = pAnimControl.PlayLoopingAnimation(runningAnim);
                                currentAnim.LoopTransitionEnabled = false;
                                break;
                            // Entering Jumping plays the jump sound, starts the one-shot JumpStart
                            // clip and resets jumpingTime so the time limit counts from now.
                            case CState.Jumping:

                                ((CMPAudio)pCMPAudio).Play3DSound("Jump");
                                currentAnim.StopAnimation();
                                currentAnim = pAnimControl.PlayAnimation(jumpAnim);
                                currentAnim.LoopTransitionEnabled = false;
                                jumpingTime = 0;
                                ((CMPPhys)pCMPPhys).Friction = 0.0f;
                                break;
                            // Falling keeps whatever clip is playing. The Falling branch of the
                            // first switch changes it once the body is descending.
                            case CState.Falling:
                                ((CMPPhys)pCMPPhys).Friction = 0.0f;
                                break;
                            default:
                                break;
                        }
                        stateChanged = false;
                    }
                    #endregion
                }
                #endregion
            }
            // Cleared every frame so that a contact only counts for the physics step that reported
            // it.
            HasCollision = false;
        }

        #region Movement State Changing
        /// <summary>
        /// Only records the change. The transition handler at the end of Update applies its effects
        /// and clears the flag.
        /// </summary>
        void ChangeState(CState state)
        {
            oldCState = cState;
            cState = state;
            stateChanged = true;
        }
        #endregion

        #region Paint Gesture Functions
        /// <summary>
        /// Turns an aim direction into the wand-bone angle and stores it as paintDir. If the stick
        /// is released and no trigger is held, the override is switched off and paintDir keeps its
        /// last value.
        /// </summary>
        void SetPaintingArm(Vector2 dir, float length, bool squirting)
        {
            //if player didn't move aim but wants to paint, use last aim dir
            if (length < 0.1f && !squirting)
            {
                armAim.SetRotateBoneEnabled(false, 0);
                return;
            }
            if (length < 0.1f)
            {
                if (squirting)
                {
                    dir = paintDir;
                }
            }
            float angle = 0.0f;
            // The condition is false only when a component is NaN. In that case the angle stays 0.
            if (dir.X >= 0 || dir.X <= 0 || dir.Y >= 0 || dir.Y <= 0)
            {
                // acos of Y gives 0 for straight up and pi for straight down, and the sign follows
                // X. For dir (1, 0) the angle is pi/2, so facing right while idle gives a bone
                // rotation of pi - pi/2 = pi/2.
                angle = (float)Math.Acos(dir.Y);
                if (dir.X < 0)
                    angle = -angle;
            }

            // While running, the arm is tilted a further quarter turn against the facing
            // direction.
            if (cState == CState.Running)
            {
                angle -= MathHelper.PiOver4 * m_Facing;
            }

            armAim.SetRotateBoneEnabled(true, m_Facing * (MathHelper.Pi - angle));
            paintAngle = m_Facing * (MathHelper.Pi - angle);
            paintDir = dir;
            paintArmSet = true;
        }
        #endregion

        #region Power Up Handlers
        /// <summary>
        /// Spawns at most one particle per call, from a point offset from the player along paintDir
        /// by 6 horizontally and 5 vertically, plus 4 upward. The particle's velocity is paintDir
        /// scaled by the trigger pressure times 8.
        /// </summary>
        void Squirt(FluidType type, float power)
        {
            CMPPosition position = (CMPPosition)parent.GetComponentByType(ComponentType.CMPPosition);
            CMPWaterManager water = (CMPWaterManager)parent.GetComponentByType(ComponentType.CMPWaterManager);
            CMPPaintManager paint = (CMPPaintManager)parent.GetComponentByType(ComponentType.CMPPaintManager);
            Vector2 startingPos = new Vector2();
            startingPos.X = position.GetPosition().X + paintDir.X * 6;
            startingPos.Y = position.GetPosition().Y + 4 + paintDir.Y * 5;
            m_FluidTimer--;
            if (m_FluidTimer < 0)
            {
                // Paint needs a positive level. Each paint particle uses one unit, delays recharge
                // by 0.25 seconds and is reported to the game-play system. Water has no cost.
                if (type == FluidType.Paint && m_PaintLevel > 0)
                {
                    rechargeTimer = 0.25f;
                    paint.m_Position = startingPos;
                    paint.SpawnParticles(1, paintDir * power * 8, paintDir * 5 - Vector2.UnitY * 3, true);
                    m_PaintLevel--;
                    DyedWorld.Systems.GamePlaySys.Instance().PaintFired(1);

                    CMPAudio a = parent.GetComponentByType(ComponentType.CMPAudio) as CMPAudio;
                    if (a != null)
                    {
                        a.Play3DSound("WaterSpray");
                    }
                }
                else if (type == FluidType.Water)
                {
                    water.m_Position = startingPos;
                    water.SpawnParticles(1, paintDir * power * 8, paintDir * 5 - Vector2.UnitY * 3, true);
                    m_FluidTimer = m_FluidRate;
                    CMPAudio a = parent.GetComponentByType(ComponentType.CMPAudio) as CMPAudio;
                    if (a != null)
                    {
                        a.Play3DSound("WaterSpray");
                    }
                }
                // The countdown restarts even when no particle was spawned because paint ran out,
                // so an empty spray keeps the same rhythm.
                m_FluidTimer = m_FluidRate;
            }
        }
        #endregion

        #region Paint Recharging Function
        
        public void RechargePaint(float delta)
        {
            // The added amount is min(rate * delta, 1), truncated to int. With rate 125 and delta
            // 1/60, 2.08 becomes 1, so 60 units a second. If rate * delta is below 1, for example
            // at delta 1/200 giving 0.625, nothing is added in that frame.
            m_PaintLevel += (int)MathHelper.Min(paintRecharge * delta, 1);
            if (m_PaintLevel > m_PaintLimit)
            {
                m_PaintLevel = m_PaintLimit;
            }
        }
        #endregion

        #region Animation Cueing

        //Set the animation speed
        public void SetAnimSpeed(float speed)
        {
            // Only a clip that is enabled and still playing has its speed changed.
            if (currentAnim.Enabled && !currentAnim.AnimationFinished)
            {
                currentAnim.PlaybackSpeed = speed;
            }
        }

        //Set the animation state( Tells game when to change animations and such when called
        public void SetAnimState(DyedWorld.Systems.AnimState state)
        {
            // The current clip is stopped whenever the requested state differs. ASC_Walk starts no
            // new clip, so the stopped clip stays in currentAnim.
            if (m_AnimState != state)
            {
                currentAnim.StopAnimation();
                switch (state)
                {
                    case DyedWorld.Systems.AnimState.ASC_Walk: break;
                    case DyedWorld.Systems.AnimState.ASC_Idle:
                        int rndValue = (new Random()).Next(0, 2);
                        if (rndValue == 1)
                        {
                            currentAnim = pAnimControl.PlayAnimation(idleAnim);
                        }
                        else
                        {
                            currentAnim = pAnimControl.PlayAnimation(idleAnim);
                        }
                        currentAnim.LoopTransitionEnabled = false;
                        break;
                    case DyedWorld.Systems.AnimState.ASC_Jump: 
                        currentAnim = pAnimControl.PlayAnimation(jumpAnim);
                        break;
                    case DyedWorld.Systems.AnimState.ASC_Run:
                        currentAnim = pAnimControl.PlayLoopingAnimation(runningAnim);
                        currentAnim.LoopTransitionEnabled = false;
                        break;
                }

            }
        }
        #endregion

        #region para settings
        public bool CameraFollow
        {
            get
            {
                return m_CamFollow;
            }
            set
            {
                m_CamFollow = value;
            }
        }
        /// <summary>
        /// Health reads and writes m_MaxHealth, the full amount that m_Health is refilled to.
        /// Setting it also resets m_Health.
        /// </summary>
        public int Health
        {
            get
            {
                return m_MaxHealth;
            }
            set
            {
                m_MaxHealth = value;
                m_Health = value;
            }
        }

        public int LifeTimer
        {
            get
            {
                // The timer interval is computed from m_TimerLimit only in Init, so a later change
                // here does not change the running timer's interval.
                return m_TimerLimit;
            }
            set
            {
                m_TimerLimit = value;
            }
        }

        public int MaxPaint
        {
            get
            {
                return m_PaintLimit;
            }
            set
            {
                // Setting a lower cap does not trim m_PaintLevel. The level is only clamped the
                // next time RechargePaint or AddPaint raises it.
                m_PaintLimit = value;
            }
        }

        public int StartingPaint
        {
            get
            {
                // Reads and writes the current paint level, so after play begins this is the live
                // amount, not the amount the player started with.
                return m_PaintLevel;
            }
            set
            {
                m_PaintLevel = value;
            }
        }

        public int SprayRate
        {
            get
            {
                return m_FluidRate;
            }
            set
            {
                // The countdown is reset as well, so the new rate takes effect from the next
                // Squirt call.
                m_FluidRate = m_FluidTimer = value;
            }
        }
        #endregion

        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            // Writes the same keys Init reads. StartingPaint stores the current paint level, and
            // Health stores m_MaxHealth rather than the current m_Health.
            sets.AddSetting("CameraFollow", m_CamFollow);
            sets.AddSetting("Health", m_MaxHealth);
            sets.AddSetting("LifeTimer", m_TimerLimit);
            sets.AddSetting("MaxPaint", m_PaintLimit);
            sets.AddSetting("StartingPaint", m_PaintLevel);
            sets.AddSetting("SprayRate", m_FluidRate);
            sets.AddSetting("JumpingTime", jumpTimeLimit);
        }
    }


}
