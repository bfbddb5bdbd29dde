// Stand-in for Xen 1.x (no real library available): cameras, draw targets, geometry buffers and render states; nothing is drawn.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen.Camera;
using Xen.Graphics.ShaderSystem;
using Num = System.Numerics;

namespace Xen.Camera
{
    /// <summary>
    /// Cameras, draw targets, geometry buffers and render-state structs that the program draws
    /// through, with no device behind them. Camera3D stores a LookAt pose and its Projection
    /// settings and turns them into six frustum planes for culling, or null when the perspective
    /// settings are out of range. DrawTarget holds a list of drawables; when enabled it pushes its
    /// camera on the DrawState, calls Draw on each item whose CullTest passes, and pops the camera
    /// even if a draw throws. Vertices, Indices and the texture targets keep no data, and
    /// Vertices.Draw draws nothing in this stub, unlike Xen, which issues the draw call.
    /// </summary>
    public interface ICamera
    {
    }

    /// <summary>
    /// Projection settings; plain storage read by the culling.
    /// </summary>
    public class Projection
    {
        internal Projection() { }

        public float FieldOfView { get; set; } = MathHelper.PiOver4;
        public float Aspect { get; set; } = 1;
        public float NearClip { get; set; } = 1;
        public float FarClip { get; set; } = 1000;
        public bool Orthographic { get; set; }
        /// <summary>Orthographic region: left, bottom, right, top.</summary>
        public Vector4 Region { get; set; } = new Vector4(-1, -1, 1, 1);
    }

    /// <summary>
    /// A camera placed by LookAt (it starts at the origin looking down -Z).
    /// </summary>
    public class Camera3D : ICamera
    {
        private Vector3 m_Target = -Vector3.UnitZ;
        private Vector3 m_Up = Vector3.Up;

        public Projection Projection { get; } = new Projection();
        public Vector3 Position { get; private set; }

        public void LookAt(Vector3 lookAtTarget, Vector3 cameraPosition, Vector3 upVector)
        {
            m_Target = lookAtTarget;
            Position = cameraPosition;
            m_Up = upVector;
        }

        /// <summary>
        /// The six frustum planes (a point p is inside when Dot(plane, (p, 1)) >= 0 for all); null when the projection is invalid.
        /// </summary>
        internal Num.Vector4[] GetFrustum()
        {
            Projection p = Projection;
            Num.Matrix4x4 projection;
            if (p.Orthographic)
            {
                projection = Num.Matrix4x4.CreateOrthographicOffCenter(p.Region.X, p.Region.Z, p.Region.Y, p.Region.W, p.NearClip, p.FarClip);
            }
            else if (p.FieldOfView > 0 && p.FieldOfView < MathF.PI && p.NearClip > 0 && p.FarClip > p.NearClip && p.Aspect > 0)
            {
                projection = Num.Matrix4x4.CreatePerspectiveFieldOfView(p.FieldOfView, p.Aspect, p.NearClip, p.FarClip);
            }
            else
            {
                return null;
            }
            Num.Matrix4x4 m = Num.Matrix4x4.CreateLookAt(N(Position), N(m_Target), N(m_Up)) * projection;
            Num.Vector4 x = new Num.Vector4(m.M11, m.M21, m.M31, m.M41);
            Num.Vector4 y = new Num.Vector4(m.M12, m.M22, m.M32, m.M42);
            Num.Vector4 z = new Num.Vector4(m.M13, m.M23, m.M33, m.M43);
            Num.Vector4 w = new Num.Vector4(m.M14, m.M24, m.M34, m.M44);
            return new[] { w + x, w - x, w + y, w - y, z, w - z };
        }

        private static Num.Vector3 N(Vector3 v) => new Num.Vector3(v.X, v.Y, v.Z);
    }
}

namespace Xen.Graphics
{
    public interface IShader
    {
        void Bind(IShaderSystem state);
    }

    public interface IIndices
    {
    }

    public interface IVertices
    {
        void Draw(DrawState state, IIndices indices, PrimitiveType primitiveType);
    }

    public sealed class Vertices<VertexType> : IVertices where VertexType : struct
    {
        public Vertices(params VertexType[] vertices) { }

        public void Draw(DrawState state, IIndices indices, PrimitiveType primitiveType) { }
    }

    public sealed class Indices<IndexType> : IIndices where IndexType : struct
    {
        public Indices(params IndexType[] indices) { }
    }

    public sealed class InstanceBuffer
    {
        internal InstanceBuffer() { }
    }

    /// <summary>Clear flags and colour; plain storage.</summary>
    public class ClearBufferModifier
    {
        internal ClearBufferModifier() { }

        public bool ClearColourEnabled { get; set; } = true;
        public bool ClearDepthEnabled { get; set; } = true;
        public bool ClearStencilEnabled { get; set; } = true;
        public Color ClearColour { get; set; } = Color.CornflowerBlue;
    }

    /// <summary>
    /// Keeps a list of drawables; Draw walks it with this target's camera current, drawing what passes CullTest.
    /// </summary>
    public abstract class DrawTarget : IDraw
    {
        private readonly List<IDraw> m_Items = new List<IDraw>();

        internal DrawTarget(ICamera camera)
        {
            Camera = camera;
        }

        public ClearBufferModifier ClearBuffer { get; } = new ClearBufferModifier();
        public ICamera Camera { get; }
        public bool Enabled { get; set; } = true;

        public void Add(IDraw drawable)
        {
            m_Items.Add(drawable);
        }

        public bool Remove(IDraw drawable) => m_Items.Remove(drawable);

        public bool CullTest(ICuller culler) => true;

        public void Draw(DrawState state)
        {
            if (!Enabled)
            {
                return;
            }
            state.PushCamera(Camera);
            try
            {
                foreach (IDraw item in m_Items.ToArray())
                {
                    if (item.CullTest(state))
                    {
                        item.Draw(state);
                    }
                }
            }
            finally
            {
                state.PopCamera();
            }
        }
    }

    public sealed class DrawTargetScreen : DrawTarget
    {
        public DrawTargetScreen(Application application, ICamera camera) : base(camera) { }

        public SurfaceFormat SurfaceFormat => SurfaceFormat.Color;
        public DepthFormat SurfaceDepthFormat => DepthFormat.Depth24Stencil8;
    }

    public sealed class DrawTargetTexture2D : DrawTarget
    {
        private readonly int m_Width;
        private readonly int m_Height;
        private Texture2D m_Texture;

        public DrawTargetTexture2D(ICamera camera, int width, int height, SurfaceFormat format, DepthFormat depthFormat) : base(camera)
        {
            m_Width = width;
            m_Height = height;
        }

        /// <summary>A blank texture of the target's size.</summary>
        public Texture2D GetTexture() => m_Texture ??= new Texture2D(null, m_Width, m_Height);
    }

    public sealed class DrawTargetTexture2DGroup : DrawTarget
    {
        public DrawTargetTexture2DGroup(ICamera camera, params DrawTargetTexture2D[] targets) : base(camera) { }
    }
}

namespace Xen.Graphics.State
{
    /// <summary>A packed sampler state; only compared and copied.</summary>
    public struct TextureSamplerState : IEquatable<TextureSamplerState>
    {
        private readonly int m_Mode;

        private TextureSamplerState(int mode) { m_Mode = mode; }

        public static explicit operator TextureSamplerState(int mode) => new TextureSamplerState(mode);
        public static implicit operator int(TextureSamplerState state) => state.m_Mode;
        public static bool operator ==(TextureSamplerState a, TextureSamplerState b) => a.m_Mode == b.m_Mode;
        public static bool operator !=(TextureSamplerState a, TextureSamplerState b) => a.m_Mode != b.m_Mode;

        public bool Equals(TextureSamplerState other) => m_Mode == other.m_Mode;
        public override bool Equals(object obj) => obj is TextureSamplerState s && Equals(s);
        public override int GetHashCode() => m_Mode;
    }

    public struct AlphaBlendState
    {
        public bool Enabled { get; set; }

        public void SetToAlphaBlending() { Enabled = true; }
        public void SetToAlphaAdditiveBlending() { Enabled = true; }
    }

    public struct AlphaTestState
    {
        public bool Enabled { get; set; }
        public byte ReferenceAlpha { get; set; }
        public CompareFunction AlphaTestFunction { get; set; }
    }

    public struct DepthColourCullState
    {
        public bool DepthTestEnabled { get; set; }
        public bool DepthWriteEnabled { get; set; }
        public CompareFunction DepthTestFunction { get; set; }
        public FillMode FillMode { get; set; }
        public CullMode CullMode { get; set; }
    }

    /// <summary>Render states as public fields, so callers can change them in place.</summary>
    public sealed class DeviceRenderStateContainer
    {
        public AlphaBlendState AlphaBlend;
        public AlphaTestState AlphaTest;
        public DepthColourCullState DepthColourCull;

        internal DeviceRenderStateContainer() { }

        internal DeviceRenderStateContainer Clone() => (DeviceRenderStateContainer)MemberwiseClone();
    }
}
