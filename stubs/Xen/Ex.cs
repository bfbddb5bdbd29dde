// Stand-in for Xen 1.x Xen.Ex (no real library available): particles, 2D elements, lights, scene sorting and geometry; plain storage, nothing is drawn.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics.Content;
using Xen.Ex.Graphics2D;
using Xen.Graphics;
using Xen.Graphics.ShaderSystem;
using Xen.Graphics.State;

namespace Xen.Ex.Graphics
{
    /// <summary>A particle system without particles: settings storage and one trigger per name.</summary>
    public class ParticleSystem
    {
        /// <summary>
        /// Stores particle settings, triggers, lights and 2D element properties as plain values,
        /// and nothing is drawn. The particle and element Draw bodies are empty and their CullTest
        /// returns true, as does DepthDrawSorter's. Cube instead tests its box against the culler.
        /// DepthDrawSorter draws its items in the order they were added, ignoring the sort mode it
        /// is given. Arguments such as the update manager, the particle system, perPixel and a
        /// point light's range are dropped, so no particles are ever emitted and point-light
        /// attenuation stays at zero.
        /// </summary>
        private readonly Dictionary<string, ParticleSystemTrigger> m_Triggers = new Dictionary<string, ParticleSystemTrigger>();

        public ParticleSystem(UpdateManager manager) { }

        public static bool ForceUseCpuParticleSystem { get; set; }
        public ParticleSystemData ParticleSystemData { get; set; }
        public bool Enabled { get; set; } = true;

        public ParticleSystemTrigger GetTriggerByName(string name)
        {
            if (!m_Triggers.TryGetValue(name, out ParticleSystemTrigger trigger))
            {
                trigger = new ParticleSystemTrigger();
                m_Triggers[name] = trigger;
            }
            return trigger;
        }
    }
}

namespace Xen.Ex.Graphics.Display
{
    public abstract class ParticleDrawer3D : IDraw
    {
        internal ParticleDrawer3D(ParticleSystem system) { }

        public bool CullTest(ICuller culler) => true;
        public void Draw(DrawState state) { }
    }

    public class BillboardParticles3D : ParticleDrawer3D
    {
        public BillboardParticles3D(ParticleSystem system) : base(system) { }
    }

    public class VelocityBillboardParticles3D : ParticleDrawer3D
    {
        public VelocityBillboardParticles3D(ParticleSystem system, bool useRotationToScaleVelocityEffect) : base(system) { }
    }

    public abstract class ParticleDrawer2DElement : ElementRect
    {
        internal ParticleDrawer2DElement(ParticleSystem system) : base(Vector2.One, false) { }
    }

    public class VelocityBillboardParticles2DElement : ParticleDrawer2DElement
    {
        public VelocityBillboardParticles2DElement(ParticleSystem system, bool useRotationToScaleVelocityEffect) : base(system) { }
    }
}

namespace Xen.Ex.Graphics2D
{
    public enum HorizontalAlignment
    {
        Left,
        Centre,
        Right
    }

    public enum VerticalAlignment
    {
        Bottom,
        Centre,
        Top
    }

    /// <summary>A 2D element: plain storage, drawing does nothing.</summary>
    public abstract class Element : IDraw
    {
        internal Element() { }

        public AlphaBlendState AlphaBlendState { get; set; }
        public Vector2 Position { get; set; }
        public bool Visible { get; set; } = true;
        public bool DrawAtMaxZDepth { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }

        public bool CullTest(ICuller culler) => true;
        public void Draw(DrawState state) { }
    }

    public abstract class ElementRect : Element
    {
        internal ElementRect(Vector2 size, bool normalised)
        {
            Size = size;
            NormalisedCoordinates = normalised;
        }

        public Vector2 Size { get; set; }
        public bool NormalisedCoordinates { get; set; }
    }

    public class TexturedElement : ElementRect
    {
        public TexturedElement(Vector2 size) : this(null, size, false) { }
        public TexturedElement(Texture2D texture, Vector2 size) : this(texture, size, false) { }
        public TexturedElement(Texture2D texture, Vector2 size, bool normalised) : base(size, normalised)
        {
            Texture = texture;
        }

        public Texture2D Texture { get; set; }
        public bool UsePointFiltering { get; set; }
    }

    public class ShaderElement : ElementRect
    {
        public ShaderElement(IShader shader, Vector2 size) : this(shader, size, false) { }
        public ShaderElement(IShader shader, Vector2 size, bool normalised) : base(size, normalised)
        {
            Shader = shader;
        }

        public IShader Shader { get; set; }
    }
}

namespace Xen.Ex.Graphics2D.Statistics
{
    public class DrawStatisticsDisplay : ElementRect
    {
        public DrawStatisticsDisplay(UpdateManager manager) : base(Vector2.One, false) { }

        public bool DisplayFullGraphList { get; set; }
        public SpriteFont Font { get; set; }

        public void ToggleGraphs() { }
    }
}

namespace Xen.Ex.Material
{
    public class MaterialShader : IShader
    {
        public void Bind(IShaderSystem state) { }
    }

    public interface IMaterialLight
    {
        bool Enabled { get; set; }
        Vector3 Colour { get; set; }
        Vector3 SpecularColour { get; set; }
        float SpecularPowerScaler { get; set; }
    }

    public interface IMaterialDirectionalLight : IMaterialLight
    {
    }

    public interface IMaterialPointLight : IMaterialLight
    {
        Vector3 Position { get; set; }
        float ConstantAttenuation { get; set; }
        float LinearAttenuation { get; set; }
        float QuadraticAttenuation { get; set; }
    }

    /// <summary>The lights of a scene; storage only.</summary>
    public class MaterialLightCollection
    {
        private class Light : IMaterialDirectionalLight
        {
            public bool Enabled { get; set; } = true;
            public Vector3 Colour { get; set; }
            public Vector3 SpecularColour { get; set; }
            public float SpecularPowerScaler { get; set; } = 1;
            public Vector3 Direction { get; set; }
        }

        private sealed class PointLight : Light, IMaterialPointLight
        {
            public Vector3 Position { get; set; }
            public float ConstantAttenuation { get; set; }
            public float LinearAttenuation { get; set; }
            public float QuadraticAttenuation { get; set; }
        }

        private readonly List<IMaterialLight> m_Lights = new List<IMaterialLight>();

        public Vector3 AmbientLightColour { get; set; }

        public IMaterialDirectionalLight AddDirectionalLight(bool perPixel, Vector3 direction, Color colour)
            => AddDirectionalLight(perPixel, direction, colour.ToVector3(), colour.ToVector3());

        public IMaterialDirectionalLight AddDirectionalLight(bool perPixel, Vector3 direction, Vector3 colour, Vector3 specularColour)
        {
            Light light = new Light { Direction = direction, Colour = colour, SpecularColour = specularColour };
            m_Lights.Add(light);
            return light;
        }

        public IMaterialPointLight AddPointLight(bool perPixel, Vector3 position, float range, Vector3 colour, Vector3 specularColour)
        {
            PointLight light = new PointLight { Position = position, Colour = colour, SpecularColour = specularColour };
            m_Lights.Add(light);
            return light;
        }

        public void AddLight(IMaterialLight light)
        {
            m_Lights.Add(light);
        }

        public bool RemoveLight(IMaterialLight light) => m_Lights.Remove(light);
    }
}

namespace Xen.Ex.Scene
{
    public enum DepthSortMode
    {
        FrontToBack,
        BackToFront
    }

    /// <summary>Keeps a list of drawables and walks it in order, drawing what passes CullTest (no depth sorting).</summary>
    public class DepthDrawSorter : IDraw
    {
        private readonly List<IDraw> m_Items = new List<IDraw>();

        public DepthDrawSorter(DepthSortMode mode) { }

        public void Add(IDraw item)
        {
            m_Items.Add(item);
        }

        public bool Remove(IDraw item) => m_Items.Remove(item);

        public bool CullTest(ICuller culler) => true;

        public void Draw(DrawState state)
        {
            foreach (IDraw item in m_Items.ToArray())
            {
                if (item.CullTest(state))
                {
                    item.Draw(state);
                }
            }
        }
    }
}

namespace Xen.Ex.Shaders
{
    public sealed class FillSolidColour : IShader
    {
        public Vector4 FillColour { get; set; }

        public void Bind(IShaderSystem state) { }
    }
}

namespace Xen.Ex.Geometry
{
    public class Cube : IDraw
    {
        private Vector3 m_Min;
        private Vector3 m_Max;

        public Cube(Vector3 min, Vector3 max)
        {
            m_Min = min;
            m_Max = max;
        }

        public bool CullTest(ICuller culler) => culler.TestBox(m_Min, m_Max);
        public bool CullTest(ICuller culler, ref Matrix world) => culler.TestBox(ref m_Min, ref m_Max, ref world);
        public void Draw(DrawState state) { }
    }
}

// A namespace the game only imports: it holds a placeholder type so its using compiles.
namespace Xen.Ex.Camera
{
    internal static class CameraStandIn { }
}
