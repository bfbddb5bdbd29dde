/*
 * Idle character state that picks the next state on each Update from the owning player's input
 * component. A jump press wins over a left-stick push, and the state stays Idle otherwise. Init
 * must run first, because it caches the player state component and its parent entity; Enter sets
 * the idle animation.
 */
using System;
using DyedWorld.Components;
using DyedWorld.Systems;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DyedWorld.CharStates
{
    class Idle : CharacterState
    {
        CMPGameStatePlayer playerState;
        IEntity player;

        public void Init(CMPGameStatePlayer _player)
        {
            playerState = _player;
            player = EntityManager.Instance().GetEntityByID(_player.GetParentID());
            
        }

        public void Enter()
        {
            
            playerState.SetAnimState(DyedWorld.Systems.AnimState.ASC_Idle);
            
        }
    
        public CState Update()
        {
            bool jump = false;
            float run=0.0f;
            CMPInput input = player.GetComponentByType(ComponentType.CMPInput) as CMPInput;
            if (null != input)
            {
                jump = (input.GetButton(Buttons.A) == ButtonStatus.Hit);
                run = input.GetStick(PadSide.Left).X;
            }
            if ( jump )
            {
                return CState.Jumping;
            }
            // The 0.1 dead zone ignores small stick drift: X = 0.05 stays Idle, while X = -0.3
            // goes to Running.
            if (Math.Abs(run) > 0.1f)
            {
                return CState.Running;
            }
            return CState.Idle;

        }

        public void Exit()
        {
            
        }
    
        public void CleanUp()
        {
            
        }

    }
}
