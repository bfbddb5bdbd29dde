/*
 * Draws a translucent, randomly coloured fill of an entity's physics body shapes as a debug
 * overlay. CMPPhysRender finds the component of type physicsModule on its parent entity, merges
 * the per-body vertex and index lists from GetVertsAndIndices into one mesh, and wraps it in a
 * PhysDebugDraw that it registers with GraphicsSys, removing any previous one first. Each Update
 * rebuilds the mesh while the view is enabled or always on, and copies the body matrix into the
 * drawer so the local-space mesh follows the body. PhysDebugDraw keeps a local bounding box for
 * culling and draws with depth testing off, so scene depth does not hide the overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Graphics;
using Xen.Graphics.ShaderSystem;
using Xen.Graphics.State;
using Xen.Ex.Shaders;
using EasyConfig;
using DyedWorld.Systems;


namespace DyedWorld.Components
{
    //Helper class.. Stores verts and indicies..
    public class VertsAndIndices
    {
        //verts local to the center of the shape..
        public Vector2[] vertices;
        /// <summary>
        /// Indices into the vertices of the same entry; BuildShape offsets them when it merges
        /// entries.
        /// </summary>
        public short[] indicies;
    }
    //Custom vertex type.. Only storing position and normal.
    public struct CustomVert
    {
        /// <summary>
        /// BuildShape sets Z to 0 and the normal to -UnitZ for every vertex it makes.
        /// </summary>
        public Vector3 Position;
        public Vector3 Normal;
        public CustomVert(Vector3 position, Vector3 normal)
        {
            this.Position = position;
            this.Normal = normal;
        }
    }
    //Will render 2d shapes.
    class PhysDebugDraw : IDraw, ICullable
    {
        //Store verts/indicies
        IVertices verts;
        IIndices indicies;

        //What colour to set it to when drawing..
        Color display;

        //Local space boundingbox
        Vector3 min;
        Vector3 max;

        //Store world matrix..
        Matrix worldMatrix;

        //On?
        public bool enabled;

        //On screen?
        public bool onScreen;

        //Construct, copy data. Store colour.
        public PhysDebugDraw(short[] indices, CustomVert[] vertices, Color thisCol)
	    {
            verts = new Vertices<CustomVert>(vertices);
            indicies = new Indices<short>(indices);
            worldMatrix = Matrix.Identity;
            display = thisCol;
            onScreen = false;
            enabled = true;
            //Find bounding box..
            min = new Vector3(float.PositiveInfinity);
            max = new Vector3(float.NegativeInfinity);
            // Per-axis min and max over all positions; min starts at +infinity and max at
            // -infinity so the first vertex sets both, and with no vertices the box stays
            // inverted.
            for (int i = 0; i < vertices.Length; i++)
            {
                if (vertices[i].Position.X < min.X)
                {
                    min.X = vertices[i].Position.X;
                }
                if (vertices[i].Position.Y < min.Y)
                {
                    min.Y = vertices[i].Position.Y;
                }
                if (vertices[i].Position.Z < min.Z)
                {
                    min.Z = vertices[i].Position.Z;
                }

                if (vertices[i].Position.X > max.X)
                {
                    max.X = vertices[i].Position.X;
                }
                if (vertices[i].Position.Y > max.Y)
                {
                    max.Y = vertices[i].Position.Y;
                }
                if (vertices[i].Position.Z > max.Z)
                {
                    max.Z = vertices[i].Position.Z;
                }
            }
            this.enabled = true;
	    }

        //Update on screen..
        public bool CullTest(Xen.ICuller cull)
        {
            // The test result is only stored in onScreen; the method returns true in every case,
            // and Draw does not read onScreen.
            onScreen = cull.TestWorldBox(ref min, ref max, ref worldMatrix);
            return true;
        }
        //Render me..
        public void Draw(DrawState state)
        {
            if (enabled)
            {
                // World matrix and render state are pushed before any change and popped in reverse
                // order at the end, so the depth and blending changes below do not carry over into
                // later draws.
                state.PushWorldMatrixMultiply(ref worldMatrix);
                state.PushRenderState();
                FillSolidColour shader = state.GetShader<FillSolidColour>();
                shader.FillColour = display.ToVector4();
                shader.Bind(state);
                // With depth test and write off, scene geometry does not hide the overlay and the
                // overlay does not hide anything drawn after it.
                state.RenderState.DepthColourCull.DepthTestEnabled = false;
                state.RenderState.DepthColourCull.DepthWriteEnabled = false;
                state.RenderState.AlphaBlend.SetToAlphaBlending();
                // Indices are read as a triangle list, three per triangle.
                verts.Draw(state, indicies, PrimitiveType.TriangleList);
                state.PopRenderState();
                state.PopWorldMatrix();
            }
        }
        //Set world matrix.
        public Matrix WorldMatrix
        {
            get { return worldMatrix; }
            set { worldMatrix = value; }
        }
    }

    //Will draw physics debug views per body..
    public class CMPPhysRender : IComponent
    {
        //Debug rendering object.
        PhysDebugDraw debugView;
        //Colour
        Color display;

        //Always on?
        bool alwaysOn;

        //Enabled
        bool enabled;

        //Which component?
        ComponentType physicsModule = ComponentType.CMPPhys;

        int frameCount;

        public CMPPhysRender(int c_id, int p_id, SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPPhysRender;
            loadOrder = (int)ComponentLoadOrder.CMPPhysRender;
        }
        public override void Init()
        {
            // Subscribes first, then looks up the physics component; phys is null when the parent
            // has none, and then nothing is built until Update finds one.
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
            CMPPhys phys = (CMPPhys)EntityManager.Instance().GetEntityByID(m_ParentID).GetComponentByType(physicsModule);
            //Generate a random display colour..
            Random r = new Random();
            // Next(0, 255) excludes 255, so each channel is 0 to 254 over 255, e.g. 128 gives
            // about 0.502; alpha 220 of 255 keeps the fill see-through.
            display = new Color((float)r.Next(0, 255) / 255.0f, (float)r.Next(0, 255) / 255.0f, (float)r.Next(0, 255) / 255.0f);
            display.A = 220;
            alwaysOn = false;
            //read params..
            if (Sets != null)
            {
                foreach (Setting x in Sets.Settings.Values)
                {
                    switch (x.Name)
                    {
                        case "AlwaysOn":
                            alwaysOn = x.GetValueAsBool();
                            break;
                    }
                }

            }
            //Create render shape
            if(phys != null)
                BuildShape(phys);
        }
        /// <summary>
        /// Rebuilds the drawer from the physics component's current shapes, passing true to
        /// GetVertsAndIndices only when no drawer exists yet, that is on the first build or after
        /// DebugSource cleared it.
        /// </summary>
        private void BuildShape(CMPPhys physComp)
        {
            //List of bodies
            List<VertsAndIndices> shapes = null;
            //get bodies..
            if(debugView == null)
                shapes = physComp.GetVertsAndIndices(true);
            else
                shapes = physComp.GetVertsAndIndices();
            // No shapes: any existing drawer stays registered unchanged.
            if (shapes == null)
            {
                return;
            }
            //destroy old..?
            if (debugView != null)
            {
                GraphicsSys.Instance().RemoveFromDTarget(debugView, true);
            }
            //Generate new..
            List<CustomVert> newVerts = new List<CustomVert>();
            List<short> newIndicies = new List<short>();
            short id = 0;
            for (int i = 0; i < shapes.Count; i++)
            {
                foreach (Vector2 v in shapes[i].vertices)
                {
                    // Each 2D vertex becomes a point on the Z = 0 plane with a normal facing -Z.
                    newVerts.Add(new CustomVert(new Vector3(v.X, v.Y, 0.0f), -Vector3.UnitZ));
                }
                short tempid;
                foreach (short ind in shapes[i].indicies)
                {
                    // Indices are local to their own body, so they are offset by the vertices
                    // already added: with bodies of 4 and 3 vertices, the second body's index 0
                    // becomes 4 and its index 2 becomes 6.
                    tempid = (short)(id + ind);
                    newIndicies.Add(tempid);
                }
                id += (short)shapes[i].vertices.Length;
            }
            //make shape..
            debugView = new PhysDebugDraw(newIndicies.ToArray(), newVerts.ToArray(), display);
            // Set after debugView is assigned so the setter reaches the new drawer; with true the
            // drawer shows even when alwaysOn is false, and Update keeps rebuilding on later
            // frames.
            Enabled = true;
            //swap out..
            GraphicsSys.Instance().AddToDTarget(debugView, true);
        }
        /// <summary>
        /// Does nothing but the base update when the parent has no component of type physicsModule.
        /// </summary>
        public override void Update(UpdateState state)
        {
            IComponent comp = EntityManager.Instance().GetEntityByID(m_ParentID).GetComponentByType(physicsModule);
            if (comp != null)
            {
                frameCount = 0;
                if (alwaysOn || Enabled)
                {
                    // Rebuilding while on lets changes to the bodies show up in the overlay.
                    BuildShape((CMPPhys)comp);
                }
                if (debugView != null)
                {
                    // The mesh is in body-local space; copying the body matrix each frame places
                    // it at the body's current transform.
                    debugView.WorldMatrix = ((CMPPhys)comp).GetBody().GetBodyMatrix();
                }
                frameCount += 1;
            }
            base.Update(state);
        }
        //On/off switch..
        public bool Enabled
        {
            // Once a drawer exists this reads its flag, which already includes the forcing by
            // alwaysOn; before that it reads the stored field.
            get
            {
                if (debugView != null)
                {
                    return debugView.enabled;
                }
                return enabled;
            }
            set
            {
                if (debugView != null)
                {
                    // alwaysOn forces the drawer on: setting false while alwaysOn is true still
                    // leaves it drawing, though the field records false.
                    debugView.enabled = (value || alwaysOn);
                }
                enabled = value;
            }
        }

        //See which component we use..
        public ComponentType DebugSource
        {
            get
            {
                return physicsModule;
            }
            // Changing the source removes and clears the drawer so the next BuildShape calls
            // GetVertsAndIndices(true) on the new component; the same value keeps the drawer.
            // Either way enabled becomes true.
            set
            {
                if (physicsModule != value)
                {
                    GraphicsSys.Instance().RemoveFromDTarget(debugView, true);
                    debugView = null;
                }
                physicsModule = value;
                enabled = true;
            }
        }

        public bool AlwaysOn
        {
            get
            {
                return alwaysOn;
            }
            set
            {
                // Reaches the drawer only the next time Enabled is set, such as in the next
                // BuildShape.
                alwaysOn = value;
            }
        }
        public override void CleanUp()
        {
            // Removes the drawer from GraphicsSys before unsubscribing, then runs the base
            // clean-up.
            GraphicsSys.Instance().RemoveFromDTarget(debugView, true);
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
            base.CleanUp();
        }
    }
}
