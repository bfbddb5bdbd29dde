/*
 * Collects the shared enums and small structs used across the game systems: AI, animation, input
 * and game states, collision categories and materials, draw orders, effects, paint state, level
 * files and gamepad readings.
 */
using System;
using Microsoft.Xna.Framework.Input;

namespace DyedWorld.Systems
{
    public enum AIState
    {
        AI_None,
        AI_Patrol,
        AI_Chase,
        AI_Charge,
        AI_Gather,
        AI_Dead
    };

    public enum AnimState
    {
        AS_None,
        AS_Transition,
        ASC_Idle,
        ASC_Run,
        ASC_Walk,
        ASC_Jump,
        ASC_Fall,
        ASC_Hit,
        ASC_Death,
        ASC_Eating,
        ASM_Working,
        ASWF_Deflate
    };

    public enum ButtonStatus
    {
        Hit,
        Held,
        Released,
        Up
    };

    /// <summary>
    /// Each category has its own bit, so categories combine with the | operator. For example,
    /// CC_Player | CC_Platform is 6, and CC_None is 0, with no bits set.
    /// </summary>
    [Flags]
    public enum CollCats
    {
        CC_Land = 1,
        CC_Player = 2,
        CC_Platform = 4,
        CC_PhysObject = 8,
        CC_WaterPuzzle = 16,
        CC_Background = 32,
        CC_BlackAndWhite = 64,
        CC_Paint = 128,
        CC_Water = 256,
        CC_Enemy = 512,
        CC_Trigger = 1024,
        CC_BucketPlatform = 2048,
        CC_Leaf = 4096,
        CC_None = 0
    };

    public enum CollMat
    {
        CM_Default,
        CM_Rock,
        CM_Wood,
        CM_WetGround
    };

    public enum DrawOrders
    {
        Hue,
        Foreground,
        Background,
        Ground,
        Backdrop,
        ForcedForward
    };

    public enum EffectType
    {
        Dust,
        PaintExplosion,
        SmallPaintExplosion,
        WaterSplash,
        OrbExplosion
    };

    public enum ErrorLevel
    {
        Default,
        Error,
        Loading,
        logErrorCrit
    };

    public enum GameState
    {
        GS_Running,
        GS_Held,
        GS_Paused,
        GS_Won,
        GS_Lost,
        GS_Summary,
        GS_MenuMain,
        GS_Intro,
        GS_MenuOptions,
        GS_ShutDown
    };

    /// <summary>
    /// Bundles a level name with its two EasyConfig files.
    /// </summary>
    public struct Level
    {
        public string m_LevelName;
        public EasyConfig.ConfigFile m_LevelEntitiesFile;
        public EasyConfig.ConfigFile m_LevelDataFile;
    }

    enum LogState
    {
        NotStarted,
        Logging,
        Finished
    };

    public enum PadSide
    {
        Left,
        Right
    };

    public enum PaintState
    {
        PS_Painted,
        PS_Unpainted,
        PS_InProgress,
        PS_Standby,
        PS_None
    };

    /// <summary>
    /// A value type holding a pad number, a used flag and two GamePadState snapshots; a copy
    /// changed outside its collection does not update the stored one.
    /// </summary>
    public struct gamepad
    {
        public int padnum;
        public bool used;
        public GamePadState padstate;
        public GamePadState padstateold;
    }
}
