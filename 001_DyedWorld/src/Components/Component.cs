/*
 * Declares the shared records and enums of the component system. These are an entry that ties a
 * component to its id, parent and type, a list of entity ids per type, message kinds and results,
 * and two parallel enums that give each component type a load order and a type number.
 */
using System.Collections.Generic;
using Xen;

namespace DyedWorld.Components
{
    /// <summary>
    /// A value type: a copy taken from a collection is separate, so changing its fields leaves the
    /// stored entry unchanged.
    /// </summary>
    public struct ComponentEntry
    {
        public int m_ComponentID;
        public int m_ParentID;
        public ComponentType m_ComponentType;
        public IComponent component;
    }

    /// <summary>
    /// m_EntityIDs is null in a default struct, so a list must be assigned before use.
    /// </summary>
    public struct SubscriptionEntry
    {
        public ComponentType m_Message;
        public List<int> m_EntityIDs;
    }
    
    public enum MessageState
    {
        MSG_True,
        MSG_False,
        MSG_Error,
        MSG_Ignore
    };

    public enum MessageType
    {
        MSG_None,
        MSG_Update,
        MSG_Pause,
        MSG_Unpause,
        MSG_RestoreDefaults,
        MSG_Destroy,
        MSG_Trigger
    };

    enum GameLayer
    {
        Foreground,
        Background,
        Backdrop
    };

    enum LightType
    {
        Point,
        Directional
    };

    /// <summary>
    /// Members without an explicit value take the previous value plus one, and values repeat, so
    /// several names share a number. Example: CMPAll is 3 after CMPAI = 2, and CMPBBoxDraw is also
    /// 3 after CMPAudio = 2.
    /// </summary>
    public enum ComponentLoadOrder
    {
        CMPBaseComponent = 0,
        CMPAI = 2,
        CMPAll,
        CMPAudio = 2,
        CMPBBoxDraw,
        CMPBackdrop = 3,
        CMPColouredSprite,
        CMPCheckpoint = 3,
        CMPChildObject,
        CMPDisplayBox = 3,
        CMPDropShadow = 3,
        /// <summary>
        /// Counting continues from CMPDropShadow = 3, so CMPEvent is 4, CMPEventBucketLift is 6 and
        /// CMPFluidManager is 19.
        /// </summary>
        CMPEvent,
        CMPEventAnimate,
        CMPEventBucketLift,
        CMPEventCloud,
        CMPEventGameOver,
        CMPEventGameWin,
        CMPEventLevel1Bridge,
        CMPEventLog,
        CMPEventMoveCamera,
        CMPEventMovePlayer,
        CMPEventOrb,
        CMPEventPaintPot,
        CMPEventPit,
        CMPEventTutDialogue,
        CMPEventWind,
        CMPFluidManager,
        /// <summary>
        /// Counting restarts at 4, so CMPGameStateBGEnvironment is 6. After CMPGameStateGround is
        /// set to 4 again, CMPGameStateLinkedPlatform is 6 and CMPJumpSensor is 14.
        /// </summary>
        CMPGameMusic = 4,
        CMPGameState,
        CMPGameStateBGEnvironment,
        CMPGameStateBGObject,
        CMPGameStateEnemy,
        CMPGameStateGround = 4,
        CMPGameStateLeaf,
        CMPGameStateLinkedPlatform,
        CMPGameStateOrb,
        CMPGameStatePhysObject,
        CMPGameStatePlatform,
        CMPGameStatePlayer,
        CMPGameStatePuzzle,
        CMPGameStateWaterFlower,
        CMPInput,
        CMPJumpSensor,
        CMPLight = 2,
        CMPModel = 2,
        CMPNone = 3,
        CMPPaintManager = 4,
        CMPPaintMeter = 4,
        CMPPaintTrigger = 3,
        CMPParticleEmitter = 3,
        CMPPickup = 4,
        CMPPitWind = 4,
        CMPPhys = 2,
        CMPPhysBuffer = 3,
        CMPPhysRender = 4,
        CMPPosition = 1,
        CMPScreenMainMenu = 2,
        CMPTest = 3,
        CMPTest2 = 4,
        CMPTrigger = 3,
        CMPVideoDisp = 3,
        CMPWaterManager = 4
    }

    /// <summary>
    /// Unique consecutive numbers starting from CMPAI = 1, with the names in the same order as
    /// ComponentLoadOrder. CMPEventBucketLift is 13, and inserting a member renumbers every member
    /// after it.
    /// </summary>
    public enum ComponentType
    {
        CMPBaseComponent = 0,
        CMPAI = 1,
        CMPAll,
        CMPAudio,
        CMPBBoxDraw,
        CMPBackdrop,
        CMPColouredSprite,
        CMPCheckpoint,
        CMPChildObject,
        CMPDisplayBox,
        CMPDropShadow,
        CMPEvent,
        CMPEventAnimate,
        CMPEventBucketLift,
        CMPEventCloud,
        CMPEventGameOver,
        CMPEventGameWin,
        CMPEventLevel1Bridge,
        CMPEventLog,
        CMPEventMoveCamera,
        CMPEventMovePlayer,
        CMPEventOrb,
        CMPEventPaintPot,
        CMPEventPit,
        CMPEventTutDialogue,
        CMPEventWind,
        CMPFluidManager,
        CMPGameMusic,
        CMPGameState,
        CMPGameStateBGEnvironment,
        CMPGameStateBGObject,
        CMPGameStateEnemy,
        CMPGameStateGround,
        CMPGameStateLeaf,
        CMPGameStateLinkedPlatform,
        CMPGameStateOrb,
        CMPGameStatePhysObject,
        CMPGameStatePlatform,
        CMPGameStatePlayer,
        CMPGameStatePuzzle,
        CMPGameStateWaterFlower,
        CMPInput,
        CMPJumpSensor,
        CMPLight,
        CMPModel,
        CMPNone,
        CMPPaintManager,
        CMPPaintMeter,
        CMPPaintTrigger,
        CMPParticleEmitter,
        CMPPickup,
        CMPPitWind,
        CMPPhys,
        CMPPhysBuffer,
        CMPPhysRender,
        CMPPosition,
        CMPScreenMainMenu,
        CMPTest,
        CMPTest2,
        CMPTrigger,
        CMPVideoDisp,
        CMPWaterManager
    }
}
