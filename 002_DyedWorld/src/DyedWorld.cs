using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xen;

using DyedWorld.Components;
using DyedWorld.Systems;

namespace DyedWorld
{
    public class DyedWorld : Application
    {
        // Systems and other singletons.
        private Logger logSys;
        private SettingsSys settingSys;
        private GraphicsSys graphicsSys;
        private PhysicsSys physSys;
        private InputSys inputSys;
        private ContentSys contentSys;
        private ComponentSys componentSys;
        private GamePlaySys gameplaySys;
        private AudioSys audioSys;
        private EffectsSys effectSys;      
        private SceneManager sceneMgr;

        /// <summary>
        /// Counts of the updates and draws run so far.
        /// </summary>
        private int updates;
        private int draws;
        private Xen.Ex.Graphics2D.TexturedElement displayElement;
      
        /// <summary>
        /// Sets the graphics manager.
        /// </summary>
        /// <param name="graphics">The graphics device manager.</param>
        /// <param name="presentation">The Render target usage.</param>
        protected override void SetupGraphicsDeviceManager(GraphicsDeviceManager graphics, ref RenderTargetUsage presentation)
        {
            // Only the manager is stored here; its GraphicsDevice is read later in Initialise,
            // after graphicsSys.Init.
            GraphicsSys.Instance().graphDevMgr = graphics;
        }

        /// <summary>
        /// Loads the content. Loads it into the content sys, then gets the effect
        /// and video sys to load their content.
        /// </summary>
        /// <param name="state">The draw state.</param>
        /// <param name="manager">The content manager</param>
        protected override void LoadContent(DrawState state, ContentManager manager)
        {
            // The manager is stored before the particle and video loads, which may read it through
            // ContentSys.
            ContentSys.Instance().content = manager;
            EffectsSys.Instance().LoadParticles();
            SceneManager.Instance().LoadVideos();
        }


        /// <summary>
        /// Initialises Dyed World.
        /// </summary>
        protected override void Initialise()
        {
            // Init Loggging.
            logSys = Logger.Instance();
            logSys.Log(ErrorLevel.logErrorCrit, "Init Started");

            // Init settings.
            settingSys = SettingsSys.Instance();
            settingSys.Init("settings.ini");

            // Init content sys.
            contentSys = ContentSys.Instance();
            contentSys.Init();

            // Init graphics.
            graphicsSys = GraphicsSys.Instance();
            // The graphics system holds this application so it can reach the Xen application.
            graphicsSys.xenApp = this;
            graphicsSys.Init();
            // This is read after graphicsSys.Init, so the device comes from the manager stored in
            // SetupGraphicsDeviceManager.
            contentSys.gDev = graphicsSys.graphDevMgr.GraphicsDevice;

            // Init physics.
            physSys = PhysicsSys.Instance();
            physSys.Init();

            // Init input.
            inputSys = InputSys.Instance();
            inputSys.Init();

            // Init Gameplay
            gameplaySys = GamePlaySys.Instance();
            gameplaySys.Init();

            // Init audio.
            audioSys = AudioSys.Instance();
            audioSys.Init("Content/Audio/newtest.xgs");
            // One update runs straight after Init, before any frame has been updated.
            audioSys.Update();

            // Init effects
            effectSys = EffectsSys.Instance();
            effectSys.Init();

            // Init scene
            sceneMgr = SceneManager.Instance();
            sceneMgr.Init();

            // Init components
            componentSys = ComponentSys.Instance();
            componentSys.Init();
            
            // Done.
            logSys.Log(ErrorLevel.logErrorCrit, "Init Complete");

            // Finally, add the scene manager as and updateable.
            UpdateManager.Add(sceneMgr);
        }

        /// <summary>
        /// Shuts down Dyed World
        /// </summary>
        public override void Shutdown()
        {
            logSys.Log(ErrorLevel.logErrorCrit, "Shutdown Started");

            // Parts are shut down in this order; effects and the scene manager are never shut down
            // here.
            gameplaySys.Shutdown();
            inputSys.Shutdown();
            settingSys.Shutdown();
            componentSys.Shutdown();
            audioSys.Shutdown();
            physSys.Shutdown();
            graphicsSys.Shutdown();
            contentSys.Shutdown();
            
            logSys.Log(ErrorLevel.logErrorCrit, "Shutdown Complete");

            // The logger is shut down after the final log line, so every other shutdown can still
            // log.
            logSys.Shutdown();
           
            base.Shutdown();
        }

        protected override void Update(UpdateState state)
        {            
            // Shutdown is called from within Update whenever gameplay reports the shutdown state,
            // and the update still counts afterwards.
            if (gameplaySys.GetGameState() == GameState.GS_ShutDown)
                Shutdown();
            ++updates;
        }

        protected override void Draw(DrawState state)
        {
            graphicsSys.Draw(state);
            ++draws;
        }
    }
}
