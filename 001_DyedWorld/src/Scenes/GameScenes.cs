/*
 * Lists six scenes, numbered 0 for Logo through 5 for GameOver.
 */
namespace DyedWorld.Scenes
{
    enum GameScenes
    {
        Logo,
        Menu,
        Intro,
        Controls,
        Game,
        GameOver
    };
}
