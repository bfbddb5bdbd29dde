/*
 * Plain data record of one checkpoint: its entity ID, paintable counts and a float progress value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using DyedWorld.Components;

namespace DyedWorld.Systems
{
    public class CheckpointData
    {
        public int m_EntityID;
        public int m_PaintableTotal;
        public int m_PaintableProgress;
        public float m_Progress;
    }
}
