/*
 * Declares four character movement states and the lifecycle contract each state object implements,
 * whose Update reports a CState.
 */
using Xen;
using DyedWorld.Components;

namespace DyedWorld.CharStates
{
    enum CState
    {
        Idle,
        Running,
        Jumping,
        Falling
    }

    interface CharacterState
    {
        void Init(CMPGameStatePlayer _player);
        void Enter();
        CState Update();
        void Exit();
        void CleanUp();
    }
}
