/*
 * Runs a per-frame scene state machine through one shared static instance. Init must run before
 * LoadVideos, because LoadVideos plays on the player that Init creates. Each Update call runs only
 * the current scene's step and may change m_Scene, so the next scene's work starts on the
 * following frame. Transitions are read from GamePlaySys state; this class writes only GS_ShutDown
 * and GS_MenuMain.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xen;

using DyedWorld.Scenes;

namespace DyedWorld.Systems
{
    /// <summary>
    /// Runs the current scene each frame: the logo video, then the game. A won or lost game goes
    /// to the game over scene and then the menu, where Start begins the next game.
    /// </summary>
    public class SceneManager : IUpdate
    {
        private static SceneManager _instance = new SceneManager();
        private GameScenes m_Scene;
        private Video m_LogoVideo;
        private VideoPlayer m_VideoPlayer;

        public static SceneManager Instance()
        {
            return _instance;
        }

        public void Init()
        {
            m_Scene = GameScenes.Logo;
            m_VideoPlayer = new VideoPlayer();
        }

        /// <summary>
        /// Loads the logo video and starts it; ContentSys must hold the content manager.
        /// </summary>
        public void LoadVideos()
        {
            m_LogoVideo = ContentSys.Instance().content.Load<Video>("videos/DyedWorld");
            m_VideoPlayer.Play(m_LogoVideo);
        }

        public UpdateFrequency Update(UpdateState state)
        {
            GamePlaySys gameplay = GamePlaySys.Instance();
            // Escape is checked before the switch, so shutdown is requested in every scene, even
            // during the logo video.
            if (state.KeyboardState.IsKeyDown(Keys.Escape))
            {
                gameplay.SetGameState(GameState.GS_ShutDown);
            }
            switch (m_Scene)
            {
                case GameScenes.Logo:
                    // The first game starts straight after the video, without going through Intro
                    // or the menu.
                    if (m_VideoPlayer.State == MediaState.Stopped)
                    {
                        m_Scene = GameScenes.Game;
                    }
                    break;
                case GameScenes.Intro:
                    gameplay.Intro();
                    m_Scene = GameScenes.Game;
                    break;
                case GameScenes.Game:
                    gameplay.Update(state);
                    GraphicsSys.Instance().Update(state);
                    if (gameplay.gameCompleted || gameplay.GetGameState() == GameState.GS_Lost)
                    {
                        m_Scene = GameScenes.GameOver;
                    }
                    break;
                case GameScenes.GameOver:
                    // GameOverScreen and Reset each run once, in a single frame, before the move
                    // to the menu.
                    gameplay.GameOverScreen(state);
                    gameplay.Reset();
                    // Keeps a shutdown requested earlier in this frame from being overwritten by
                    // the menu state.
                    if (gameplay.GetGameState() != GameState.GS_ShutDown)
                    {
                        gameplay.SetGameState(GameState.GS_MenuMain);
                    }
                    m_Scene = GameScenes.Menu;
                    break;
                case GameScenes.Menu:
                    InputSys.Instance().Update(state);
                    gameplay.MainMenu(state);
                    if (gameplay.GetGameState() == GameState.GS_Running)
                    {
                        // Menu leaves through Intro, which calls gameplay.Intro once on the next
                        // frame before play resumes.
                        m_Scene = GameScenes.Intro;
                    }
                    break;
            }
            return UpdateFrequency.FullUpdate60hz;
        }
    }
}
