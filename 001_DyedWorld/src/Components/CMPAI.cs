/*
 * Runs a simple enemy brain that picks a behaviour state and a horizontal direction, then moves
 * its entity every frame. Init fills defaults and saved settings and then starts a repeating
 * System.Timers.Timer. Each time that timer fires, TimeUp calls UpdateAI. UpdateAI reads the
 * enemy's paint state, the player's X and its own X to choose dead, charge, chase, patrol or
 * gather, and it sets m_MoveDir. Update, called from the game loop, only acts on the stored
 * m_AIState and m_MoveDir by passing them to the enemy game-state component. The timer callback
 * writes both fields and the frame update reads them. CleanUp stops the timer and unsubscribes the
 * entity.
 */
using System;
using System.Timers;
using Microsoft.Xna.Framework;
namespace DyedWorld.Components
{
    /// <summary>
    /// AI component. Add to all NPCs (entities that can receive CMPGameStateEnemy instructions)
    /// That don't have an AI component.
    /// </summary>
    class CMPAI : IComponent
    {
        /// <summary>
        /// Current behaviour. It is written by UpdateAI, by the AIState setting, by SetAIState and
        /// by AI_State, and Update reads it to choose how to move.
        /// </summary>
        DyedWorld.Systems.AIState m_AIState;
        /// <summary>
        /// Half-width of the chase band around m_AIPoint.X. While chasing, a player X outside
        /// [AIPoint.X - r, AIPoint.X + r] sends the enemy back to patrol.
        /// </summary>
        float m_ChaseRadius;
        /// <summary>
        /// Half-width of the patrol band. The enemy walks back and forth inside it, and a player
        /// strictly inside it starts a chase. For example, with AIPoint.X = 500 and r = 100, the
        /// enemy turns right at X &lt;= 400, turns left at X &gt;= 600, and chases when the
        /// player's X is between 400 and 600.
        /// </summary>
        float m_PatrolRadius;
        /// <summary>
        /// Anchor of the patrol and chase bands. The AI logic reads only its X.
        /// </summary>
        Vector2 m_AIPoint;
        /// <summary>
        /// Direction passed to Move. This class only ever assigns -1 (left) or +1 (right).
        /// </summary>
        public int m_MoveDir;
        /// <summary>
        /// Seconds between AI updates. Init converts it to milliseconds for the timer, and the
        /// timer's Interval is assigned only there, so a later RefreshRate change reaches the timer
        /// only on the next Init.
        /// </summary>
        double m_AITimeLimit;
        private Timer m_AITimer; ///< Timer used by the AI to regularly update its state, in free-running mode

        /// <summary>
        /// cfg goes to the base class, and Init reads it back through Sets.
        /// </summary>
        public CMPAI(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = Components.ComponentType.CMPAI;
            loadOrder = (int)ComponentLoadOrder.CMPAI;
        }

        public override void Init()
        {
            // Defaults used when no setting overrides them: no state, radii of 1 and a one-second
            // refresh.
            m_AIState = Systems.AIState.AI_None;

            m_ChaseRadius = m_PatrolRadius = 1.0f;

            // The anchor defaults to where the entity starts, so patrol centres on its placed
            // position; with no position component it falls back to the origin.
            IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);
            IComponent comp;
            comp = parent.GetComponentByType(ComponentType.CMPPosition);

            if (comp != null)
            {
                m_AIPoint.X = ((CMPPosition)comp).Position.X;
                m_AIPoint.Y = ((CMPPosition)comp).Position.Y;
            }
            else
            {
                m_AIPoint = new Vector2(0.0f);
            }

            m_MoveDir = 1;
            m_AITimeLimit = 1.0f;

            m_AITimer = new Timer();

            // Settings override the defaults, and unknown names are ignored. AIPoint needs at
            // least two floats, and AIState must exactly match an AIState name, because Enum.Parse
            // is case-sensitive and throws otherwise.
            if (Sets != null)
            {
                foreach (var setting in Sets.Settings.Values)
                {

                    switch (setting.Name)
                    {
                        case "AIPoint":
                            {
                                float[] p = setting.GetValueAsFloatArray();
                                m_AIPoint.X = p[0];
                                m_AIPoint.Y = p[1];
                            }
                            break;
                        case "AIState":
                            {
                                m_AIState = (Systems.AIState)Enum.Parse(typeof(Systems.AIState), setting.GetValueAsString());
                                }
                            break;
                        case "ChaseRadius":
                            {
                                m_ChaseRadius = setting.GetValueAsFloat();
                            }
                            break;
                        case "PatrolRadius":
                            {
                                m_PatrolRadius = setting.GetValueAsFloat();
                            }
                            break;
                        case "RefreshRate":
                            {
                                m_AITimeLimit = setting.GetValueAsFloat();
                            }
                            break;
                    } //switch(setting.Name)
                } //foreach (var setting in Sets.Settings.Values)
            } //if (Sets != null)

            // Converts seconds to milliseconds, so a RefreshRate of 0.25 gives 250 ms.
            // System.Timers.Timer rejects an Interval of zero or less.
            m_AITimer.Interval = m_AITimeLimit * 1000.0;
            m_AITimer.Elapsed += this.TimeUp;
            // AutoReset keeps the timer firing every interval until CleanUp stops it.
            m_AITimer.AutoReset = true;
            m_AITimer.Start();
            // CleanUp stops and releases the timer.
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void CleanUp()
        {
            m_AITimer.Stop();
            m_AITimer.Close();
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        /// <summary>
        /// Elapsed is raised on a thread-pool thread, not the game-loop thread that runs Update.
        /// </summary>
        public void TimeUp(object sender, ElapsedEventArgs e)
        {
            UpdateAI(); 
        }

       
        /// <summary>
        /// Chooses the state and direction but moves nothing itself. It skips when the component is
        /// inactive or the parent is gone, and it returns unchanged when no entity named "Player"
        /// exists.
        /// </summary>
        public void UpdateAI()
        {
            if (m_Active) //only update if this component is active
            {
                IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);
                if (parent != null)
                {
                    IComponent enemyComp = parent.GetComponentByType(ComponentType.CMPGameStateEnemy);
                    IComponent positionComp = parent.GetComponentByType(Components.ComponentType.CMPPosition);
                    EntityManager em = EntityManager.Instance();
                    IEntity player_ent = em.GetEntityByName("Player");

                    if (player_ent == null) return;

                    // The player's position, compared against this entity's X and the anchor
                    // below.
                    IComponent ppc = player_ent.GetComponentByType(ComponentType.CMPPosition);


                    //perform pre-check
                    if (enemyComp != null)
                    {
                        // The paint state overrides the current state before the switch runs.
                        // In-progress forces charge and unpainted forces dead, while other paint
                        // states keep the current state. Because of this, a dead enemy returns to
                        // charge if its paint state becomes in-progress again.
                        switch (((CMPGameStateEnemy)enemyComp).m_PaintState)
                        {
                            case Systems.PaintState.PS_InProgress:
                                {
                                    m_AIState = Systems.AIState.AI_Charge;
                                }
                                break;
                            case Systems.PaintState.PS_Unpainted:
                                {
                                    m_AIState = Systems.AIState.AI_Dead;
                                }
                                break;
                        }

                    }


                    switch (m_AIState)
                    {
                        // Dead changes nothing here, and Update also does nothing for it.
                        case Systems.AIState.AI_Dead:
                            //do nothing
                            break;
                        // Charge turns toward the player, and an equal X keeps the previous
                        // direction. It returns to patrol once the paint state is back to none.
                        case Systems.AIState.AI_Charge:
                            {
                                if (enemyComp != null)
                                {
                                    if (((CMPPosition)ppc).Position.X < ((CMPPosition)positionComp).Position.X)
                                        m_MoveDir = -1;
                                    if (((CMPPosition)ppc).Position.X > ((CMPPosition)positionComp).Position.X)
                                        m_MoveDir = 1;

                                    if (((CMPGameStateEnemy)enemyComp).m_PaintState == Systems.PaintState.PS_Unpainted)
                                        m_AIState = Systems.AIState.AI_Dead;

                                    if (((CMPGameStateEnemy)enemyComp).m_PaintState == Systems.PaintState.PS_None)
                                        m_AIState = Systems.AIState.AI_Patrol;

                                }
                            }
                            break;
                        // Chase faces the player and drops to patrol when the player leaves the
                        // chase band. The paint checks come later, so in-progress paint wins over
                        // that drop. For example, with AIPoint.X = 500 and ChaseRadius = 300, a
                        // player at 850 sends the enemy to patrol.
                        case Systems.AIState.AI_Chase:
                            {
                                if (enemyComp != null && positionComp != null)
                                {
                                    if (((CMPPosition)ppc).Position.X < ((CMPPosition)positionComp).Position.X)
                                        m_MoveDir = -1;
                                    if (((CMPPosition)ppc).Position.X > ((CMPPosition)positionComp).Position.X)
                                        m_MoveDir = 1;

                                    if (((CMPPosition)ppc).Position.X < m_AIPoint.X - m_ChaseRadius || ((CMPPosition)ppc).Position.X > m_AIPoint.X + m_ChaseRadius)
                                        m_AIState = Systems.AIState.AI_Patrol;

                                    if (((CMPGameStateEnemy)enemyComp).m_PaintState == Systems.PaintState.PS_Unpainted)
                                        m_AIState = Systems.AIState.AI_Dead;

                                    if (((CMPGameStateEnemy)enemyComp).m_PaintState == Systems.PaintState.PS_InProgress)
                                        m_AIState = Systems.AIState.AI_Charge;
                                }
                            }
                            break;
                        // Patrol reverses only at the band edges and keeps its direction in
                        // between, which makes the enemy walk back and forth.
                        case Systems.AIState.AI_Patrol:
                            {
                                if (positionComp != null)
                                {
                                    if (((CMPPosition)positionComp).Position.X <= m_AIPoint.X - m_PatrolRadius)
                                        m_MoveDir = 1;
                                    if (((CMPPosition)positionComp).Position.X >= m_AIPoint.X + m_PatrolRadius)
                                        m_MoveDir = -1;

                                    // A player strictly inside the patrol band starts a chase, and
                                    // the enemy turns toward the player on this same tick. If
                                    // ChaseRadius is smaller than PatrolRadius, a player between
                                    // the two bands makes the state alternate between patrol and
                                    // chase on successive ticks.
                                    if (((CMPPosition)ppc).Position.X < m_AIPoint.X + m_PatrolRadius && ((CMPPosition)ppc).Position.X > m_AIPoint.X - m_PatrolRadius)
                                    {
                                        m_AIState = Systems.AIState.AI_Chase;

                                        if (((CMPPosition)ppc).Position.X < ((CMPPosition)positionComp).Position.X)
                                            m_MoveDir = -1;
                                        if (((CMPPosition)ppc).Position.X > ((CMPPosition)positionComp).Position.X)
                                            m_MoveDir = 1;
                                    }
                                }
                            }
                            break;
                        // Gather only faces the player. Only the paint pre-check moves it to
                        // another state.
                        case Systems.AIState.AI_Gather:
                            {
                                if (positionComp != null)
                                {
                                    if (((CMPPosition)ppc).Position.X < ((CMPPosition)positionComp).Position.X)
                                        m_MoveDir = -1;
                                    if (((CMPPosition)ppc).Position.X > ((CMPPosition)positionComp).Position.X)
                                        m_MoveDir = 1;

                                }
                            }
                            break;
                        default:
                            break;
                    } //switch(m_AIState)
                } //if(parent != null)
            } //if (m_Active)
        }

        public Systems.AIState GetAIState()
        {
            return m_AIState;
        }
        /// <summary>
        /// The new state is not validated, and the next timer tick may replace it through the paint
        /// pre-check.
        /// </summary>
        public void SetAIState(Systems.AIState state)
        {
            m_AIState = state;
        }
        public Vector2 AIPoint
        {
            get
            {
                return m_AIPoint;
            }
            set
            {
                m_AIPoint = value;
            }
        }
        public string AI_State
        {
            get
            {
                return m_AIState.ToString();
            }
            // A name that does not parse is swallowed, and the previous state is kept.
            set
            {
                try
                {
                    m_AIState = (Systems.AIState)Enum.Parse(typeof(Systems.AIState), value);
                }
                catch { }
            }
        }

        public float ChaseRadius
        {
            get
            {
                return m_ChaseRadius;
            }
            set
            {
                m_ChaseRadius = value;
            }
        }

        public float PatrolRadius
        {
            get
            {
                return m_PatrolRadius;
            }
            set
            {
                m_PatrolRadius = value;
            }
        }

        public float RefreshRate
        {
            get
            {
                // The stored value is a double and is narrowed to float here.
                return (float)m_AITimeLimit;
            }
            set
            {
                m_AITimeLimit = value;
            }
        }

        /// <summary>
        /// Runs each frame and acts on the state last chosen by the timer. Charge and chase call
        /// Move with true and play the run animation, patrol calls Move with false and plays the
        /// walk animation, and gather calls Move with false without touching the animation. Dead
        /// and none do nothing.
        /// </summary>
        public override void Update(Xen.UpdateState state)
        {
            if (m_Active) //only update if this component is active
            {
                IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);

                IComponent comp;

                comp = parent.GetComponentByType(Components.ComponentType.CMPGameStateEnemy);

                switch (m_AIState)
                {
                    case Systems.AIState.AI_Dead:
                        {
                            //dead - do nothing.
                        }
                        break;
                    case Systems.AIState.AI_Charge:
                        {
                            if (comp != null)
                            {
                                ((CMPGameStateEnemy)comp).Move(m_MoveDir, true);
                                ((CMPGameStateEnemy)comp).SetAnimState(Systems.AnimState.ASC_Run);
                            }
                        }
                        break;
                    case Systems.AIState.AI_Chase:
                        {
                            if (comp != null)
                            {
                                ((CMPGameStateEnemy)comp).Move(m_MoveDir, true);
                                ((CMPGameStateEnemy)comp).SetAnimState(Systems.AnimState.ASC_Run);
                            }
                        }
                        break;
                    case Systems.AIState.AI_Patrol:
                        {
                            if (comp != null)
                            {
                                ((CMPGameStateEnemy)comp).Move(m_MoveDir, false);
                                ((CMPGameStateEnemy)comp).SetAnimState(Systems.AnimState.ASC_Walk);
                            }
                        }
                        break;
                    case Systems.AIState.AI_Gather:
                        {
                            if (comp != null)
                            {
                                ((CMPGameStateEnemy)comp).Move(m_MoveDir, false);
                            }
                        }
                        break;
                    default:
                        break;
                } //switch(m_AIState)
            } //if(m_Active)

        }

        /// <summary>
        /// Writes the same five names that Init reads, with the state stored as its enum name, so
        /// reloading restores the anchor, state, radii and refresh rate.
        /// </summary>
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            sets.AddSetting("AIPoint", new float[] { m_AIPoint.X, m_AIPoint.Y });
            sets.AddSetting("AIState", m_AIState.ToString());
            sets.AddSetting("ChaseRadius", m_ChaseRadius);
            sets.AddSetting("PatrolRadius", m_PatrolRadius);
            sets.AddSetting("RefreshRate", (float)m_AITimeLimit);
        }
    }
}
