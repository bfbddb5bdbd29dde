/*
 * Runs the game loop through one shared instance. Update reads input and moves to the shutdown
 * state on Back or Escape. For the running, lost, won and summary states it calls GameRunning,
 * which loads Level1 on the first pass, then steps physics, audio and components, broadcasts the
 * update message and rolls over the on-screen colour counts. LoadLevel builds per-checkpoint
 * totals of paintable objects, which ObjectPainted turns into progress ratios. Player paint
 * states, paint used and pickups are also tallied here.
 */
using System;
using System.Collections.Generic;


using Microsoft.Xna.Framework.Input;

using Xen;

using Xen.Ex;
using Xen.Ex.Graphics2D;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics.Content;
using Xen.Graphics;
using Xen.Graphics.State;
using Xen.Graphics.ShaderSystem;
using Xen.Camera;

using DyedWorld.Components;

namespace DyedWorld.Systems
{
    // Controls the updating of the Object Manager and the Controller
    public class GamePlaySys {
        /// <summary>
        /// Created when the class is first used; Instance always returns this object, and Init must
        /// run before the level and update methods, which use the dictionaries and loader it
        /// creates.
        /// </summary>
        private static GamePlaySys _instance = new GamePlaySys();
        /// <summary>
        /// Paint state per player entity ID; PlayerActive and PlayersActive scan it.
        /// </summary>
        private Dictionary<int, PaintState> m_PlayerStates;
        private int m_CheckpointCounter;
        /// <summary>
        /// Keyed by checkpoint number; rebuilt by LoadLevel and cleared by Reset.
        /// </summary>
        public Dictionary<int, CheckpointData> CheckpointList;
        private int m_PaintUsed;
        private int pickupsCollected;
        
        private GameState m_GameState;
        private LevelLoader levelLoader;
        /// <summary>
        /// False until GameRunning has loaded Level1; Reset clears it so the level loads again on
        /// the next running update.
        /// </summary>
        private bool loaded = false;
        public bool gameCompleted = false;
        public Xen.UpdateState updateState;
        /// <summary>
        /// On-screen counts are double-buffered: SetObjectOnScreen fills the current pair during a
        /// frame, and ClearScreenCount copies them into the last pair and zeroes them.
        /// </summary>
        private bool objectsOnScreenUpdated = false;
        private int objectsOnScreen = 0;
        private int lastObjsOnScreen = 0;
        private int colouredOnScreen = 0;
        private int lastColOnScreen = 0;
        
        public static GamePlaySys Instance()
        {
            return _instance;
        }

        public void Init()
        {
            // Create and initialise the Level Loader
            levelLoader = LevelLoader.Instance();
            levelLoader.Init();

            CheckpointList = new Dictionary<int, CheckpointData>();
            m_PlayerStates = new Dictionary<int, PaintState>();
            m_CheckpointCounter = 1;
            m_PaintUsed = 0;
            m_GameState = GameState.GS_Running;
        }

        public void Shutdown()
        {
            m_PlayerStates.Clear();
            CheckpointList.Clear();
            levelLoader.Shutdown();
        }

        public void LoadLevel(String levelname)
        {
            levelLoader.LoadLevel(levelname);

            // Setup level requirements
            CheckpointList.Clear();
            CheckpointData cd = new CheckpointData();

            // Disable All Physics Renderers
            foreach (ComponentEntry ce in ComponentManager.Instance().ComponentList.Values)
            {
                // Every CMPPhysRender component is disabled once the level has loaded.
                if (ce.m_ComponentType == ComponentType.CMPPhysRender)
                {
                    CMPPhysRender cmp = (CMPPhysRender) ComponentManager.Instance().GetComponentByID(ce.m_ComponentID);
                    cmp.Enabled = false;
                }
            }

            // Count numer of checkpoints in level
            int cp = -1;
            // Each paint trigger adds one to its checkpoint's total, and the entry is created on
            // first sight, so every listed checkpoint has a total of at least 1. Example: three
            // paint triggers on checkpoint 2 give CheckpointList[2].m_PaintableTotal = 3.
            foreach (ComponentEntry ce in ComponentManager.Instance().ComponentList.Values)
            {
                if (ce.component.GetComponentType() == ComponentType.CMPPaintTrigger)
                {
                    cp = ((CMPPaintTrigger)ce.component).GetCheckpoint();
                    if (!CheckpointList.ContainsKey(cp))
                    {
                        CheckpointList[cp] = new CheckpointData();
                    }
                    CheckpointList[cp].m_PaintableTotal++;
                }
            }
            pickupsCollected = 0;
            
        }

        /// <summary>
        /// Returns to an unloaded level without changing m_GameState; player states and the
        /// checkpoint counter are kept.
        /// </summary>
        public void Reset() {
            CheckpointList.Clear();
            gameCompleted = false;
            loaded = false;
            objectsOnScreen = 0;
            lastObjsOnScreen = 0;
            colouredOnScreen = 0;
            lastColOnScreen = 0;
            m_PaintUsed = 0;
            pickupsCollected = 0;
            levelLoader.UnloadLevel();
        }

        public void Update(Xen.UpdateState state)
        {
            updateState = state;
            InputSys.Instance().Update(state);
            // The Back button counts when released; Escape only counts while held.
            if (InputSys.Instance().GetButton(1, Buttons.Back) == ButtonStatus.Released || state.KeyboardState.IsKeyDown(Keys.Escape))
            {
                m_GameState = GameState.GS_ShutDown;
            }

            // Lost, won and summary all keep the level running; any other state, including a
            // shutdown already set, is set to GS_ShutDown.
            switch (m_GameState)
            {
                case GameState.GS_Running:
                    GameRunning(state);
                    break;
                case GameState.GS_Lost:
                    GameRunning(state);
                    break;
                case GameState.GS_Won:
                    GameRunning(state);
                    break;
                case GameState.GS_Summary:
                    GameRunning(state);
                    break;
                default:
                    m_GameState = GameState.GS_ShutDown;
                    break;
            }           
        }

        public GameState GetGameState()
        {
            return m_GameState;
        }

        public void SetGameState(GameState gs)
        {
            m_GameState = gs;
        }

        public void GameRunning(Xen.UpdateState state)
        {
            // The unpause broadcast wakes everything in the newly loaded level.
            if (!loaded)
            {
                LoadLevel("Level1");
                loaded = true;
                EntityManager.Instance().SendGlobalMessage(new ComponentMessage(ComponentType.CMPAll, MessageType.MSG_Unpause), state);
            }
            // ClearScreenCount comes last so counts added during this update are moved to the
            // last-frame values before the next frame starts adding.
            PhysicsSys.Instance().Update(state.DeltaTimeSeconds);
            AudioSys.Instance().Update();
            ComponentSys.Instance().Update();
            EntityManager.Instance().SendGlobalMessage(new ComponentMessage(ComponentType.CMPAll, MessageType.MSG_Update), state);
            
            ClearScreenCount();
        }

        public void MainMenu(Xen.UpdateState state) 
        {
            if (!loaded)
            {
                loaded = true;
            }

            // On release of Start, every entity is destroyed, the Test level is loaded and the
            // state switches to running.
            if (InputSys.Instance().GetButton(1, Buttons.Start) == ButtonStatus.Released)
            {
                EntityManager.Instance().DestroyAllEntities();
                levelLoader.LoadLevel("Test");
                m_GameState = GameState.GS_Running;
                EntityManager.Instance().SendGlobalMessage(new ComponentMessage(ComponentType.CMPAll, MessageType.MSG_Unpause), state);
            }
        }

        public void Intro()
        {
        }

        public void GameOverScreen(Xen.UpdateState state)
        {

        }

        public void AddPlayer(int id, PaintState state)
        {
            // Dictionary.Add throws on a duplicate key, so each player ID can be added only once.
            m_PlayerStates.Add(id, state);
        }

        public void RemovePlayer(int id)
        {
        }

        /// <summary>
        /// True if any player is in Standby or InProgress; false when there are no players.
        /// </summary>
        public bool PlayerActive()
        {
            bool pActive = false;
            foreach (KeyValuePair<int, PaintState> ps in m_PlayerStates)
            {
                if (ps.Value == PaintState.PS_Standby || ps.Value == PaintState.PS_InProgress) pActive = true;
            }
            return pActive;
        }

        // Returns the number of unpainted Players
        // Currently counting the number of players standing on paint as unpainted
        public int PlayersActive()
        {
            int players = 0;
            foreach (KeyValuePair<int, PaintState> ps in m_PlayerStates)
            {
                // Counts the same two states that PlayerActive tests.
                if (ps.Value == PaintState.PS_Standby || ps.Value == PaintState.PS_InProgress) players++;
            }
            return players;
        }

        // Update the paint used by players for stats
        public void PaintFired(int quantity)
        {
            m_PaintUsed += quantity;
        }
        
        /*
            Game Goal 1: Collectibles 
        */
        public void PickupCollected() {
            pickupsCollected++;
        }

        public int PickupsPickuped() {
            return pickupsCollected;
        }


        /*
            Game Goal 1.5: Colouring Objects on Camera with % completion
        */
        // Starts the count
        public void SetObjectOnScreen(bool coloured) {
            // Meant to be called once per visible object each frame; the flag tells
            // PercentColouredOnScreen that this frame has fresh counts.
            objectsOnScreenUpdated = true;
            objectsOnScreen++;
            if (coloured) colouredOnScreen++;            
        }
        /*
            PercentColouredOnScreen
            Only call once per frame!
        */
        public float PercentColouredOnScreen() {
            // Use the last totals if an update has not been performed
            if (!objectsOnScreenUpdated) {
                // With no report yet this frame, the previous frame's ratio is used; zero objects
                // give 0 instead of a division. Example: 3 of 4 coloured gives 0.75.
                if (lastObjsOnScreen == 0) return 0.0f;
                return((float) lastColOnScreen/(float) lastObjsOnScreen);                
            } else {
                if (objectsOnScreen == 0) return 0.0f;
                return((float) colouredOnScreen/(float) objectsOnScreen);
            }
        }

        public void ClearScreenCount() {
            // Only rolls over when something was reported, so a frame without reports keeps the
            // previous frame's figures.
            if (objectsOnScreenUpdated) {
                lastObjsOnScreen = objectsOnScreen;
                objectsOnScreen = 0;
                lastColOnScreen = colouredOnScreen;
                colouredOnScreen = 0;
                objectsOnScreenUpdated = false;
            }            
        }

        // Part of level progression
        public void ObjectPainted(int cp)
        {
            // Unknown checkpoints are ignored. Progress is a 0 to 1 fraction: the first of four
            // objects painted gives 1/4 = 0.25, and totals are at least 1 for entries made by
            // LoadLevel.
            if (CheckpointList.ContainsKey(cp))
            {
                CheckpointList[cp].m_PaintableProgress++;
                CheckpointList[cp].m_Progress = ((float)CheckpointList[cp].m_PaintableProgress / (float)CheckpointList[cp].m_PaintableTotal);
            }
        }
    }
}
