// Stand-in for Xen 1.x (no real library available): the draw state; nothing is drawn, culling uses the camera frustum.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen.Camera;
using Xen.Graphics;
using Xen.Graphics.ShaderSystem;
using Xen.Graphics.ShaderSystem.Constants;
using Xen.Graphics.State;
using Num = System.Numerics;

namespace Xen
{
    /// <summary>
    /// World-matrix and render-state stacks, the culler for the current camera and a shader system that accepts every call.
    /// </summary>
    public sealed class DrawState : ICuller, IShaderSystem
    {
        /// <summary>
        /// Keeps stacks of world matrices, render states and camera frustums, and answers culling
        /// tests from them; every drawing and shader call returns at once, so nothing reaches the
        /// graphics device. DrawBatch reports zero items, CreateShaders gives null shaders, and the
        /// Set calls ignore their arguments. Culling passes everything unless a Camera3D is the
        /// current camera. When one is, a box fails only when all eight of its transformed corners
        /// lie behind a single frustum plane, and a sphere fails when its centre lies more than its
        /// radius behind one.
        /// </summary>
        private static readonly Dictionary<string, int> s_NameIds = new Dictionary<string, int>();
        private readonly Stack<Matrix> m_World = new Stack<Matrix>();
        private readonly Stack<DeviceRenderStateContainer> m_RenderStates = new Stack<DeviceRenderStateContainer>();
        private readonly Stack<Num.Vector4[]> m_Frustums = new Stack<Num.Vector4[]>();
        private readonly Dictionary<Type, object> m_Shaders = new Dictionary<Type, object>();

        internal DrawState()
        {
            m_World.Push(Matrix.Identity);
        }

        public ICuller Culler => this;
        public DeviceRenderStateContainer RenderState { get; private set; } = new DeviceRenderStateContainer();
        public bool SupportsHardwareInstancing => false;

        public void PushRenderState()
        {
            m_RenderStates.Push(RenderState);
            RenderState = RenderState.Clone();
        }

        public void PopRenderState()
        {
            RenderState = m_RenderStates.Pop();
        }

        public void PushWorldMatrix(ref Matrix matrix)
        {
            m_World.Push(matrix);
        }

        public void PushWorldMatrixMultiply(ref Matrix matrix)
        {
            m_World.Push(matrix * m_World.Peek());
        }

        public void PopWorldMatrix()
        {
            m_World.Pop();
        }

        /// <summary>One instance per shader type.</summary>
        public T GetShader<T>() where T : class, IShader, new()
        {
            if (!m_Shaders.TryGetValue(typeof(T), out object shader))
            {
                shader = new T();
                m_Shaders[typeof(T)] = shader;
            }
            return (T)shader;
        }

        public int DrawBatch(IVertices vertices, IIndices indices, PrimitiveType primitiveType, Callback<bool, int, ICuller> CanDrawItem, Matrix[] instances, int instanceCount) => 0;
        public InstanceBuffer BeginDrawBatch(int maxInstances) => new InstanceBuffer();
        public void EndDrawBatch(IVertices vertices, IIndices indices, PrimitiveType primitiveType, InstanceBuffer instances) { }

        /// <summary>
        /// Makes the camera current for culling until PopCamera; the frustum planes are taken from it now.
        /// </summary>
        internal void PushCamera(ICamera camera)
        {
            m_Frustums.Push((camera as Camera3D)?.GetFrustum());
        }

        internal void PopCamera()
        {
            m_Frustums.Pop();
        }

        public bool TestBox(Vector3 min, Vector3 max) => BoxInView(min, max, m_World.Peek());
        public bool TestBox(Vector3 min, Vector3 max, ref Matrix world) => TestBox(ref min, ref max, ref world);
        public bool TestBox(ref Vector3 min, ref Vector3 max, ref Matrix world) => BoxInView(min, max, world * m_World.Peek());
        public bool TestWorldBox(ref Vector3 min, ref Vector3 max, ref Matrix world) => BoxInView(min, max, world);

        /// <summary>
        /// False only when all eight corners lie outside one frustum plane; true without a camera.
        /// </summary>
        private bool BoxInView(Vector3 min, Vector3 max, Matrix world)
        {
            Num.Vector4[] planes = m_Frustums.Count > 0 ? m_Frustums.Peek() : null;
            if (planes == null)
            {
                return true;
            }
            Num.Matrix4x4 m = Unsafe.BitCast<Matrix, Num.Matrix4x4>(world);
            Num.Vector4[] corners = new Num.Vector4[8];
            for (int i = 0; i < 8; i++)
            {
                Num.Vector3 corner = new Num.Vector3((i & 1) == 0 ? min.X : max.X, (i & 2) == 0 ? min.Y : max.Y, (i & 4) == 0 ? min.Z : max.Z);
                corners[i] = new Num.Vector4(Num.Vector3.Transform(corner, m), 1);
            }
            foreach (Num.Vector4 plane in planes)
            {
                if (Array.TrueForAll(corners, c => Num.Vector4.Dot(plane, c) < 0))
                {
                    return false;
                }
            }
            return true;
        }

        public bool TestSphere(float radius, Vector3 position)
        {
            Num.Vector4[] planes = m_Frustums.Count > 0 ? m_Frustums.Peek() : null;
            if (planes == null)
            {
                return true;
            }
            Vector3 centre = Vector3.Transform(position, m_World.Peek());
            Num.Vector4 c = new Num.Vector4(centre.X, centre.Y, centre.Z, 1);
            foreach (Num.Vector4 plane in planes)
            {
                if (Num.Vector4.Dot(plane, c) < -radius * new Num.Vector3(plane.X, plane.Y, plane.Z).Length())
                {
                    return false;
                }
            }
            return true;
        }

        int IShaderSystem.DeviceUniqueIndex => 1;

        int IShaderSystem.Begin(IShader shader, int pixelShaderSamplersUsed, int vertexShaderSamplersUsed, out bool typeChanged, out bool instanceChanged)
        {
            typeChanged = false;
            instanceChanged = false;
            return 1;
        }

        int IShaderSystem.GetNameUniqueID(string name)
        {
            lock (s_NameIds)
            {
                if (!s_NameIds.TryGetValue(name, out int id))
                {
                    id = s_NameIds.Count + 1;
                    s_NameIds[name] = id;
                }
                return id;
            }
        }

        void IShaderSystem.CreateShaders(out VertexShader vertexShader, out PixelShader pixelShader, byte[] vShaderBytes, byte[] pShaderBytes, int vsInstructionCount, int psInstructionCount, int vsPreShaderInstructionCount, int psPreShaderInstructionCount)
        {
            vertexShader = null;
            pixelShader = null;
        }

        void IShaderSystem.SetShaders(VertexShader vertexShader, PixelShader pixelShader) { }
        void IShaderSystem.SetShaderConstants(Vector4[] vertexShaderConstants, Vector4[] pixelShaderConstants) { }
        void IShaderSystem.SetPixelShaderSampler(int index, Texture texture, TextureSamplerState state) { }
        void IShaderSystem.SetWorldMatrix(IValue<Matrix> value, ref int changeIndex) { }
        void IShaderSystem.SetViewProjectionMatrix(IValue<Matrix> value, ref int changeIndex) { }
        void IShaderSystem.SetWorldViewProjectionMatrix(IValue<Matrix> value, ref int changeIndex) { }
        void IShaderSystem.SetViewPointVector4(IValue<Vector4> value, ref int changeIndex) { }
    }
}
