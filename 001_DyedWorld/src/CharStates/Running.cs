using System.Linq;

using DyedWorld.Components;
using DyedWorld.Systems;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace DyedWorld.CharStates
{
    /// <summary>
    /// Running state. It returns the next state each update, Jumping or Idle, or stays in Running.
    /// </summary>
    class Running : CharacterState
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
            playerState.SetAnimState(AnimState.ASC_Run);
        }
        public CState Update()
        {
            bool jump = false;
            float newlinvel = 0;
            // Poll buttons then test for state transitions
            // Request input component from player

            // get the jump button status and speed
            CMPInput input = player.GetComponentByType(ComponentType.CMPInput) as CMPInput;
            if (input != null)
            {
                jump = (input.GetButton(Buttons.A) == ButtonStatus.Hit);
                newlinvel = input.GetStick(PadSide.Left).X;
            }

            if (jump)
            {
                return CState.Jumping;
            }

            // apply linvel to player
            CMPPhys phys = player.GetComponentByType(ComponentType.CMPPhys) as CMPPhys;
            if (phys != null)
            {
                // Only the X velocity is replaced, so vertical speed from gravity or jumps is
                // kept.
                phys.GetBody().LinearVelocity.X = newlinvel * 30;
            
                // Scale the animation speed with the velocity
                float v = phys.GetBody().LinearVelocity.Length();
                // Animation speed is the velocity divided by 5, clamped to 0.5 to 1.5. For
                // example, 10 units/s gives 2, which is clamped to 1.5.
                float scaling = MathHelper.Clamp(v / 5f, 0.5f, 1.5f);
                playerState.SetAnimSpeed(scaling);
                // example of how to recover state from current values of object.
                if (v <= 0.1f)
                {
                    return CState.Idle;
                }
            }
            return CState.Running;
        }
        public void Exit()
        {
        }
        public void CleanUp()
        {
        }

    }
}
