using DyedWorld.Systems;
using Xen.Ex.Graphics;

namespace DyedWorld.Components
{
    /// <summary>
    /// State of an enemy driven by CMPAI: walks or runs along X and plays the matching clip.
    /// PS_None is normal, PS_InProgress is being painted (the AI charges), PS_Unpainted is dead.
    /// </summary>
    class CMPGameStateEnemy : CMPGameState
    {
        float m_WalkSpeed = 10;
        float m_RunSpeed = 20;

        AnimationController m_AnimControl;
        AnimationInstance m_CurrentAnim;
        int m_WalkAnim, m_RunAnim;

        public CMPGameStateEnemy(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPGameStateEnemy;
            loadOrder = (int)ComponentLoadOrder.CMPGameStateEnemy;
        }

        public override void Init()
        {
            base.Init();
            m_PaintState = PaintState.PS_None;

            CMPModel model = parent.GetComponentByType(ComponentType.CMPModel) as CMPModel;
            if (model != null)
            {
                m_AnimControl = model.GetWorldDraw().model.GetAnimationController();
                m_WalkAnim = m_AnimControl.AnimationIndex("Walk");
                m_RunAnim = m_AnimControl.AnimationIndex("Run");
            }
        }

        /// <summary>
        /// Sets the body's X velocity in direction dir (-1 or 1); running is faster than walking.
        /// </summary>
        public void Move(int dir, bool run)
        {
            CMPPhys phys = parent.GetComponentByType(ComponentType.CMPPhys) as CMPPhys;
            if (phys != null)
            {
                phys.GetBody().LinearVelocity.X = dir * (run ? m_RunSpeed : m_WalkSpeed);
            }
        }

        /// <summary>
        /// Switches to the looping run or walk clip when the state changes.
        /// </summary>
        public new void SetAnimState(AnimState state)
        {
            if (m_AnimState != state)
            {
                m_AnimState = state;
                if (m_AnimControl != null)
                {
                    m_CurrentAnim.StopAnimation();
                    switch (state)
                    {
                        case AnimState.ASC_Run:
                            m_CurrentAnim = m_AnimControl.PlayLoopingAnimation(m_RunAnim);
                            break;
                        case AnimState.ASC_Walk:
                            m_CurrentAnim = m_AnimControl.PlayLoopingAnimation(m_WalkAnim);
                            break;
                    }
                }
            }
        }
    }
}
