/*
 * Plain data record for one fluid particle. It holds the particle's physics body and geometry, its
 * colour, timing values and flags, and has no behaviour of its own.
 */
using System;
using EasyConfig;
using Xen;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics.Display;
using Xen.Ex.Graphics.Content;


using DyedWorld.Systems;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Mathematics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Dynamics.Joints;
using Xen.Graphics;

namespace DyedWorld.Components
{
    public class FluidParticle
    {
        public int m_Timer;
        public bool m_Active;

        public Body m_Body;
        public Geom m_Geom;
        public Vector3 color;

        /// <summary>
        /// These two start at the extreme DateTime values rather than the current time. created has
        /// no default.
        /// </summary>
        public DateTime stillSince = DateTime.MaxValue;
        public DateTime lastSpray = DateTime.MinValue;
        public DateTime created;

        public int lastGeom;

        public CollisionCategory defaultCCat;

        public bool m_Fired;
        public bool m_Front;
    }
}
