/*
 * Builds one textured quad in the z = 1 plane, centred on the origin, and hands it to the Xen
 * renderer for plain drawing, culling and instanced batch drawing. Every draw path reuses the
 * vertex and index buffers made in the constructor. Batched calls differ only in supplying
 * per-instance matrices. BeginDrawBatch must be paired with EndDrawBatch, which takes the buffer
 * it returned.
 */
using DyedWorld.Systems;

using Xen;
using Xen.Camera;
using Xen.Graphics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DyedWorld.Components
{
    class BBoard : IDrawBatch, IBeginEndDrawBatch
    {
        IVertices verts; // geom
        IIndices inds; // geom
        Vector3 min, max;

        public BBoard(float width, float height)
        {
            min.X = -width;
            min.Y = -height;
            min.Z = 1;
            max.X = width;
            max.Y = height;
            max.Z = 1;
            float halfwidth = width / 2, halfheight = height / 2;
            // The vertices run bottom-left, bottom-right, top-right, top-left, at half the given
            // size on each side, so a width of 4 gives x from -2 to 2. U is 1 on the left and 0 on
            // the right, which mirrors the texture horizontally. V is 0 at the top.
            verts = new Vertices<VertexPositionNormalTexture>(new VertexPositionNormalTexture[]
            {
                new VertexPositionNormalTexture(new Vector3(-halfwidth, -halfheight, 1), new Vector3(0,0,1), new Vector2(1,1)),
                new VertexPositionNormalTexture(new Vector3( halfwidth, -halfheight, 1), new Vector3(0,0,1), new Vector2(0,1)),
                new VertexPositionNormalTexture(new Vector3( halfwidth,  halfheight, 1), new Vector3(0,0,1), new Vector2(0,0)),
                new VertexPositionNormalTexture(new Vector3(-halfwidth,  halfheight, 1), new Vector3(0,0,1), new Vector2(1,0)),
            });

            // The two triangles share the diagonal from vertex 0 to vertex 2, so six indices cover
            // the quad.
            inds = new Indices<ushort>(new ushort[6] { 0, 2, 1, 0, 3, 2});
        }

        public bool CullTest(ICuller cull)
        {
            return cull.TestBox(min, max);
        }

        public void Draw(DrawState state)
        {
            verts.Draw(state, inds, PrimitiveType.TriangleList);
        }

        public void DrawBatch(DrawState state, Callback<bool, int, ICuller> CanDrawItem, Matrix[] instances, int instanceCount)
        {
            state.DrawBatch(verts, inds, PrimitiveType.TriangleList, CanDrawItem, instances, instanceCount);
        }

        public InstanceBuffer BeginDrawBatch(DrawState state, int maxInstances)
        {
            return state.BeginDrawBatch(maxInstances);
        }

        public void EndDrawBatch(DrawState state, InstanceBuffer buffer)
        {
            state.EndDrawBatch(verts, inds, PrimitiveType.TriangleList, buffer);
        }

        /// <summary>
        /// Tests the same box after transforming it by this instance's matrix, so each instance is
        /// culled separately.
        /// </summary>
        public bool CullTest(ICuller culler, ref Matrix instance)
        {
            return culler.TestBox(ref min, ref max, ref instance);
        }
    }
}
