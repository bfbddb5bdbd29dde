/*
 * Each update sets the parent model's colouring from the eased share of the screen that is
 * coloured, as reported by GamePlaySys.
 */
using DyedWorld.Systems;
using Xen;
    
namespace DyedWorld.Components
{
    class CMPGameStateGround : IComponent
    {
        public CMPGameStateGround(int c_id, int p_id, EasyConfig.SettingsGroup cfg) 
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPGameStateGround;
            loadOrder = (int)ComponentLoadOrder.CMPGameStateGround;
        }

        public override void Update(Xen.UpdateState state)
        {
            CMPModel comp = parent.GetComponentByType(ComponentType.CMPModel) as CMPModel;

            float Lerp = GamePlaySys.Instance().PercentColouredOnScreen();

            float min = 0;
            float max = 0.9f;
            if (Lerp < min)
            {
                Lerp = min;
            }
            else if (Lerp > max)
            {
                Lerp = 1.0f;
            }
            else
            {
                // Values from 0 to 0.9 are rescaled to 0..1 and passed through the smoothstep
                // curve t·t·(3−2t). For example, 0.45 becomes 0.5 and then stays 0.5, while 0.9
                // reaches exactly 1. This matches the jump to 1.0 above 0.9, so the colouring has
                // no step there.
                Lerp = (Lerp - min) / (max - min);
                Lerp = Lerp * Lerp * (3 - 2 * Lerp);
            }

            comp.GetWorldDraw().SetColoured(Lerp);
        }
    }
}
