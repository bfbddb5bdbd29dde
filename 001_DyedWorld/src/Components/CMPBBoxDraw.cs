/*
 * Draws two debug boxes for an entity: a red box fitted around its physics geoms and a yellow box
 * around its model's transformed bounds. Init builds the red box once, centred on the origin, and
 * each Update moves it to the physics body's position. The yellow box is rebuilt from scratch in
 * every Update, from the model bounds and the position component's matrices. Both boxes go into
 * the graphics system's draw targets, and CleanUp removes whichever exist and ends the entity's
 * subscription for this component type.
 */
using System.Collections.Generic;
using Xen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerGames.FarseerPhysics.Collisions;
using DyedWorld.Systems;

namespace DyedWorld.Components
{
    class CMPBBoxDraw : IComponent
    {
        /// <summary>
        /// Yellow model box, replaced by BuildModelAABB on every Update; it is null until the first
        /// rebuild.
        /// </summary>
        BBox AABBox;
        /// <summary>
        /// Red physics box; it stays null when the entity lacks a physics or position component,
        /// and Update checks for that before moving it.
        /// </summary>
        BBox physBox;

        public CMPBBoxDraw(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPBBoxDraw;
            loadOrder = (int)ComponentLoadOrder.CMPBBoxDraw;
        }

        public override void Init()
        {
            IEntity par = EntityManager.Instance().GetEntityByID(this.m_ParentID);

            physBox = null;
            AABBox = null;

            Xen.Ex.Graphics.Content.GeometryBounds geoBounds = new Xen.Ex.Graphics.Content.GeometryBounds(Vector3.One, Vector3.Zero, 0.5f, Vector3.One*0.5f); ;
            
            IComponent model = par.GetComponentByType(ComponentType.CMPModel);
            if(null != model)
            {
                geoBounds = (model as CMPModel).GetBounds();
            }

            IComponent pos = par.GetComponentByType(ComponentType.CMPPosition);
            IComponent phys = par.GetComponentByType(ComponentType.CMPPhys);

            if(null != phys && null != pos)
            {
                // Min starts at +infinity and collects the smallest corner, and Max starts at
                // -infinity and collects the largest. With no geoms, both stay infinite.
                Vector3 Min = new Vector3(float.PositiveInfinity);
                Vector3 Max = new Vector3(float.NegativeInfinity);

                FarseerGames.FarseerPhysics.Dynamics.Body body = (phys as CMPPhys).GetBody();
                List<Geom> geom = (phys as CMPPhys).GetGeom();

                foreach (Geom g in geom)
                {
                    AABB boxOne = g.AABB;
                    if (boxOne.Min.X < Min.X)
                        Min.X = boxOne.Min.X;

                    if (boxOne.Min.Y < Min.Y)
                        Min.Y = boxOne.Min.Y;

                    if (boxOne.Max.X > Max.X)
                        Max.X = boxOne.Max.X;

                    if (boxOne.Max.Y > Max.Y)
                        Max.Y = boxOne.Max.Y;
                }

                // The geoms' AABBs are 2D, so depth is fixed to a 5-unit slab around z = 0 to give
                // the box volume.
                Min.Z = -2.5f;
                Max.Z = 2.5f;

                // Centring the extents on the origin lets Update place the box by translation
                // alone. For example, Min (2,1) and Max (6,3) give mid (4,2) and a box from
                // (-2,-1) to (2,1); Z centres at 0.
                Vector3 mid = (Min + Max) * 0.5f;

                physBox = new BBox(Min - mid, Max - mid, Microsoft.Xna.Framework.Graphics.Color.Red);

                GraphicsSys.Instance().AddToDTarget(physBox);
            }

            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void Update(UpdateState state)
        {
            IEntity par = EntityManager.Instance().GetEntityByID(this.m_ParentID);
            
            IComponent pos = par.GetComponentByType(ComponentType.CMPPosition);
            IComponent phys = par.GetComponentByType(ComponentType.CMPPhys);

            IComponent model = par.GetComponentByType(ComponentType.CMPModel);
            if( null != pos && null != model)
            {
                BuildModelAABB(model, pos);
            }
            if(null != phys && null != physBox)
            {
                FarseerGames.FarseerPhysics.Dynamics.Body body = (phys as CMPPhys).GetBody();

                // The body position is 2D, so z is 0 to match the depth slab centred in Init.
                Vector3 physDrawPos = new Vector3(body.Position.X, body.Position.Y, 0.0f);

                physBox.WorldMatrix = Matrix.CreateTranslation(physDrawPos);
            }
        }

        void BuildModelAABB(IComponent model, IComponent pos)
        {
            // The previous frame's yellow box is removed first so that only one stays in the draw
            // targets.
            GraphicsSys.Instance().RemoveFromDTarget(AABBox);

            CMPModel cmpModel = (CMPModel)model;
            Xen.Ex.Graphics.Content.GeometryBounds geoBounds = cmpModel.GetBounds();

            CMPPosition cmpPos = (CMPPosition)pos;
            Microsoft.Xna.Framework.Matrix trans = cmpPos.GetTrans();
            Microsoft.Xna.Framework.Matrix physRot = cmpPos.GetPhysRot();

            Microsoft.Xna.Framework.Matrix mat = trans;
            Microsoft.Xna.Framework.Matrix translateOut = Microsoft.Xna.Framework.Matrix.CreateTranslation(cmpModel.Offset);
            Microsoft.Xna.Framework.Matrix scale = Microsoft.Xna.Framework.Matrix.CreateScale(cmpModel.Scale);
            // Rotation is stored in degrees and converted to radians; for example, 90 gives pi/2.
            float rot = (cmpPos.Rotation / 360.0f) * MathHelper.TwoPi;
            Microsoft.Xna.Framework.Matrix rotY = Microsoft.Xna.Framework.Matrix.CreateRotationY(rot);

            // With XNA's row-vector matrices, the factors multiplied in last act first. A point is
            // rotated about Y, scaled, offset, given the physics rotation, and finally translated
            // to the position.
            Microsoft.Xna.Framework.Matrix.Multiply(ref physRot, ref mat, out mat);
            Microsoft.Xna.Framework.Matrix.Multiply(ref translateOut, ref mat, out mat);
            Microsoft.Xna.Framework.Matrix.Multiply(ref scale, ref mat, out mat);
            Microsoft.Xna.Framework.Matrix.Multiply(ref rotY, ref mat, out mat);

            Microsoft.Xna.Framework.BoundingBox animBox = new Microsoft.Xna.Framework.BoundingBox(geoBounds.Minimum, geoBounds.Maximum);
            // All eight corners are transformed because the extremes of a rotated box can come
            // from any corner. The min and max of the results give an axis-aligned box that
            // encloses it.
            Microsoft.Xna.Framework.Vector3[] animBoxCorners = animBox.GetCorners();
            Microsoft.Xna.Framework.Vector3[] transBoxCorners = new Vector3[animBoxCorners.Length];

            Microsoft.Xna.Framework.Vector3.Transform(animBoxCorners, ref mat, transBoxCorners);

            Microsoft.Xna.Framework.Vector3 min = transBoxCorners[0];
            Microsoft.Xna.Framework.Vector3 max = transBoxCorners[0];

            for (int i = 1; i < transBoxCorners.Length; ++i)
            {
                if (min.X > transBoxCorners[i].X)
                    min.X = transBoxCorners[i].X;
                if (min.Y > transBoxCorners[i].Y)
                    min.Y = transBoxCorners[i].Y;
                if (min.Z > transBoxCorners[i].Z)
                    min.Z = transBoxCorners[i].Z;

                if (max.X < transBoxCorners[i].X)
                    max.X = transBoxCorners[i].X;
                if (max.Y < transBoxCorners[i].Y)
                    max.Y = transBoxCorners[i].Y;
                if (max.Z < transBoxCorners[i].Z)
                    max.Z = transBoxCorners[i].Z;
            }

            AABBox = new BBox(min, max, Microsoft.Xna.Framework.Graphics.Color.Yellow);

            GraphicsSys.Instance().AddToDTarget(AABBox);
        }

        /// <summary>
        /// Either box may be null depending on which components the entity had, hence the separate
        /// checks.
        /// </summary>
        public override void CleanUp()
        {
            if (AABBox != null)
            {
                GraphicsSys.Instance().RemoveFromDTarget(AABBox);
            }

            if (physBox != null)
            {
                GraphicsSys.Instance().RemoveFromDTarget(physBox);
            }

            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }
    }
}
