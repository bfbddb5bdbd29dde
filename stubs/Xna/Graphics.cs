// Stand-in for XNA 3.1 (no real framework available): graphics types; nothing is drawn, PNGs are decoded by StbImageSharp.
using System;
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using StbImageSharp;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Keeps the device preferences and hands out a device.
    /// </summary>
    public class GraphicsDeviceManager
    {
        public int PreferredBackBufferWidth { get; set; } = 800;
        public int PreferredBackBufferHeight { get; set; } = 600;
        public bool PreferMultiSampling { get; set; }
        public bool IsFullScreen { get; set; }
        public bool SynchronizeWithVerticalRetrace { get; set; } = true;
        public DepthFormat PreferredDepthStencilFormat { get; set; } = DepthFormat.Depth24;
        public GraphicsDevice GraphicsDevice { get; } = new GraphicsDevice();

        /// <summary>
        /// Does nothing here; in XNA it applies the preferences above to the device.
        /// </summary>
        public void ApplyChanges() { }
    }
}

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// 8-bit RGBA colour.
    /// </summary>
    public struct Color
    {
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public byte A { get; set; }

        public Color(float r, float g, float b) : this(ToByte(r), ToByte(g), ToByte(b), 255) { }
        private Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }

        private static byte ToByte(float value) => (byte)(Math.Clamp(value, 0f, 1f) * 255f + 0.5f);

        public Vector3 ToVector3() => new Vector3(R / 255f, G / 255f, B / 255f);
        public Vector4 ToVector4() => new Vector4(R / 255f, G / 255f, B / 255f, A / 255f);

        public static Color Black => new Color(0, 0, 0, 255);
        public static Color CornflowerBlue => new Color(100, 149, 237, 255);
        public static Color Gray => new Color(128, 128, 128, 255);
        public static Color PaleTurquoise => new Color(175, 238, 238, 255);
        public static Color Red => new Color(255, 0, 0, 255);
        public static Color SkyBlue => new Color(135, 206, 235, 255);
        public static Color White => new Color(255, 255, 255, 255);
        public static Color Yellow => new Color(255, 255, 0, 255);
    }

    public class GraphicsDevice
    {
    }

    public abstract class Texture
    {
    }

    /// <summary>
    /// Texture holding its pixels packed as A8R8G8B8 (alpha in the top byte).
    /// </summary>
    public class Texture2D : Texture
    {
        private readonly uint[] m_Pixels;

        /// <summary>
        /// Blank (all zero) texture.
        /// </summary>
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
        {
            Width = width;
            Height = height;
            m_Pixels = new uint[width * height];
        }

        public int Width { get; }
        public int Height { get; }

        /// <summary>
        /// Copies the pixels; only T = uint is supported.
        /// </summary>
        public void GetData<T>(T[] data) where T : struct
        {
            // Only uint[] is accepted here; XNA also fills arrays of other structs of matching
            // size, such as Color.
            if (data is not uint[] pixels)
            {
                throw new NotSupportedException("Texture2D.GetData supports uint only.");
            }
            Array.Copy(m_Pixels, pixels, Math.Min(m_Pixels.Length, pixels.Length));
        }

        /// <summary>
        /// Decodes an image file (PNG).
        /// </summary>
        public static Texture2D FromFile(GraphicsDevice graphicsDevice, string filename)
        {
            ImageResult image;
            using (FileStream stream = File.OpenRead(filename))
            {
                image = ImageResult.FromStream(stream, ColorComponents.RedGreenBlueAlpha);
            }
            Texture2D texture = new Texture2D(graphicsDevice, image.Width, image.Height);
            byte[] d = image.Data;
            for (int i = 0; i < texture.m_Pixels.Length; i++)
            {
                texture.m_Pixels[i] = (uint)(d[i * 4 + 3] << 24 | d[i * 4] << 16 | d[i * 4 + 1] << 8 | d[i * 4 + 2]);
            }
            return texture;
        }
    }

    public class SpriteFont
    {
    }

    public class VertexShader : IDisposable
    {
        /// <summary>
        /// The byte code is ignored here; XNA builds a shader on the device from it.
        /// </summary>
        public VertexShader(GraphicsDevice device, byte[] code) { }
        public void Dispose() { }
    }

    public class PixelShader : IDisposable
    {
        public PixelShader(GraphicsDevice device, byte[] code) { }
        public void Dispose() { }
    }

    public struct VertexPositionNormalTexture
    {
        public Vector3 Position;
        public Vector3 Normal;
        public Vector2 TextureCoordinate;

        public VertexPositionNormalTexture(Vector3 position, Vector3 normal, Vector2 textureCoordinate)
        {
            Position = position;
            Normal = normal;
            TextureCoordinate = textureCoordinate;
        }
    }

    public enum PrimitiveType
    {
        LineList,
        TriangleList,
        TriangleStrip
    }

    public enum CompareFunction
    {
        Never,
        Less,
        Equal,
        LessEqual,
        Greater,
        NotEqual,
        GreaterEqual,
        Always
    }

    public enum CullMode
    {
        None,
        CullClockwiseFace,
        CullCounterClockwiseFace
    }

    public enum FillMode
    {
        Point,
        WireFrame,
        Solid
    }

    public enum SurfaceFormat
    {
        Color,
        Bgr32
    }

    public enum DepthFormat
    {
        Unknown,
        Depth16,
        Depth24,
        Depth24Stencil8
    }

    public enum RenderTargetUsage
    {
        DiscardContents,
        PreserveContents,
        PlatformContents
    }
}
