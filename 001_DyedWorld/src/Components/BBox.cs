/*
 * Draws an axis-aligned box, built from two corner points, as a coloured wireframe and lets the
 * renderer cull it. The cube geometry is created once in the constructor. Draw and CullTest share
 * the same world matrix, so a matrix assigned through WorldMatrix moves both the drawn box and its
 * cull test.
 */
using Xen.Ex.Graphics2D;
using Xen;
using Xen.Graphics;
using Microsoft.Xna.Framework;
using Xen.Ex.Geometry;
using Xen.Ex.Shaders;
using Xen.Ex.Graphics;
using Xen.Graphics.ShaderSystem;
using Microsoft.Xna.Framework.Graphics;

namespace DyedWorld.Components
{
    class BBox : IDraw, ICullable
    {
        Matrix worldMatrix;
        Xen.Ex.Geometry.Cube box;
        Vector3 minBounds;
        Vector3 maxBounds;
        Color color;

        public BBox( Vector3 min, Vector3 max, Color drawColor )
        {
            worldMatrix = Matrix.Identity;
            minBounds = min;
            maxBounds = max;

            box = new Cube( min, max );
            color = drawColor;
        }

        public void Draw( DrawState state )
        {
            // Render state is pushed first and popped last, and the world matrix push and pop are
            // paired around the cube draw. The disabled depth test, the wireframe fill and the
            // matrix therefore apply only to this box and not to anything drawn after it.
            state.PushRenderState();

            FillSolidColour col = state.GetShader<FillSolidColour>();
            col.FillColour = color.ToVector4();
            col.Bind( state );

            state.RenderState.DepthColourCull.DepthTestEnabled = false;
            state.RenderState.DepthColourCull.FillMode = Microsoft.Xna.Framework.Graphics.FillMode.WireFrame;
            state.RenderState.DepthColourCull.CullMode = Microsoft.Xna.Framework.Graphics.CullMode.CullClockwiseFace;

            state.PushWorldMatrix( ref worldMatrix );
            box.Draw( state );
            state.PopWorldMatrix();
            

            state.PopRenderState();

        }

        public bool CullTest( ICuller cull )
        {
            return box.CullTest( cull, ref worldMatrix );
        }

        public Matrix WorldMatrix
        {
            get
            {
                return worldMatrix;
            }
            set
            {
                worldMatrix = value;
            }
        }

    }

}
