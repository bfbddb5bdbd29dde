/*
 * Cross-fades two clips by how much of the screen is coloured: each update sets the wind volume to
 * the uncoloured share and the music to the coloured share, on a 0 to 100 scale. Both clips start
 * on the first update rather than in Init, and CleanUp stops them.
 */
namespace DyedWorld.Components
{
    using EasyConfig;

    using Xen;

    using DyedWorld.Systems;
    
    
    class CMPGameMusic : IComponent 
    {
        public bool EnemyOnScreen;
        public bool enemyUpdate;

        private bool firstrun = true;

        public CMPGameMusic(int c_id, int p_id, SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPGameMusic;
            loadOrder = (int)ComponentLoadOrder.CMPGameMusic;
        }

        public override void Init()
        {
        }

        public override void Update(UpdateState state)
        {
            // Starts wind at full volume and music silent, on the first update only.
            if (firstrun)
            {
                AudioSys.Instance().PlaySound("Wind");
                AudioSys.Instance().SetClipVolume("Wind", 100);
                AudioSys.Instance().PlaySound("Music");
                AudioSys.Instance().SetClipVolume("Music", 0);
                firstrun = false;
            }
            
            // Example: an Amount of 0.25 gives wind 75 and music 25.
            float Amount = GamePlaySys.Instance().PercentColouredOnScreen();

            AudioSys.Instance().SetClipVolume("Wind", (1.0f - Amount) * 100);
            AudioSys.Instance().SetClipVolume("Music", Amount * 100);

            if (EnemyOnScreen)
            {
                AudioSys.Instance().SetClipVolume("Wind", (1.0f - Amount) * 100);
                AudioSys.Instance().SetClipVolume("Music", Amount * 100);
            }
            
            // The flag is cleared after every update, so it must be set again before each update
            // to have any effect.
            EnemyOnScreen = false;
            
        }

        public override void CleanUp()
        {
            AudioSys.Instance().StopClip("Wind");
            AudioSys.Instance().StopClip("Music");
        }

    }
}
