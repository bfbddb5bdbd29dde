using System;
using Xen.Graphics.ShaderSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dyed_World_Game_Library.Shaders.PainterMeter
{
    /// <summary>
    /// Radial paint gauge for the HUD: draws TextureMap only inside the angle swept from Center,
    /// starting a quarter turn back. Its .fx source and compiled code are not in the project, so
    /// the shader bytecode is blank.
    /// </summary>
    public sealed class PaintMeter : BaseShader
    {
        static int gd;

        static Microsoft.Xna.Framework.Graphics.VertexShader vs;

        static Microsoft.Xna.Framework.Graphics.PixelShader ps;

        int sc0 = -1;

        int psm = System.Int32.MaxValue;

        Xen.Graphics.State.TextureSamplerState ts0 = (Xen.Graphics.State.TextureSamplerState)13330;

        Microsoft.Xna.Framework.Graphics.Texture2D tx0;

        static int sid0, tid0;

        /// <summary>
        /// Constant register array for: vs
        /// </summary>
        private readonly Xen.Graphics.ShaderSystem.Constants.ConstantArray vreg = new Xen.Graphics.ShaderSystem.Constants.ConstantArray(4);

        /// <summary>
        /// Constant register array for: ps (Center, then Angle)
        /// </summary>
        private readonly Xen.Graphics.ShaderSystem.Constants.ConstantArray preg = new Xen.Graphics.ShaderSystem.Constants.ConstantArray(2);

        private static void gdInit(IShaderSystem state)
        {
            gd = state.DeviceUniqueIndex;
            sid0 = state.GetNameUniqueID("TextureSampler");
            tid0 = state.GetNameUniqueID("TextureMap");
        }

        /// <summary>
        /// Binds the shader, and applies any changes if required.
        /// </summary>
        public override void Bind(IShaderSystem state)
        {
            bool isNewSub;
            bool isPsNewSub;
            int hash = state.Begin(this, 1, 0, out isNewSub, out isPsNewSub);
            if (hash != gd)
            {
                WarmShader(state);
                isPsNewSub = true;
                isNewSub = true;
            }
            if (isNewSub && owner)
                state.SetShaders(vs, ps);
            state.SetWorldViewProjectionMatrix(vreg.Matrix4Transpose(0), ref sc0);
            if (isPsNewSub) psm = Int32.MaxValue;
            if (psm != 0)
            {
                if ((psm & (1 << 0)) == (1 << 0))
                    state.SetPixelShaderSampler(0, tx0, ts0);
                psm = 0;
            }
            Vector4[] vsConstants = null;
            Vector4[] psConstants = null;
            if (vreg.change || isPsNewSub)
            {
                vsConstants = vreg.array;
                vreg.change = false;
            }
            if (preg.change || isPsNewSub)
            {
                psConstants = preg.array;
                preg.change = false;
            }
            if (vsConstants != null || psConstants != null)
                state.SetShaderConstants(vsConstants, psConstants);
        }

        protected override void WarmShader(IShaderSystem state)
        {
            if (gd == state.DeviceUniqueIndex)
                return;
            gdInit(state);
            if (vs != null) vs.Dispose();
            if (ps != null) ps.Dispose();
            state.CreateShaders(out vs, out ps, vsb, psb, 0, 0, 0, 0);
        }

        protected override bool Changed()
        {
            return vreg.change || preg.change || (psm != 0);
        }

        protected override int GetVertexInputCount()
        {
            return 2;
        }

        protected override int[] GetShaderConstantHash(bool ps)
        {
            if (ps)
            {
                return new int[] { 0, 2 };
            }
            return new int[] { 0, 4 };
        }

        /// <summary>
        /// Gets or sets the gauge's pivot, in texture coordinates.
        /// </summary>
        public Vector2 Center
        {
            get { return new Vector2(preg.array[0].X, preg.array[0].Y); }
            set { Vector4 v = new Vector4(value.X, value.Y, 0, 0); preg.SetVector4(0, ref v); }
        }

        /// <summary>
        /// Gets or sets the end of the swept angle in radians; -PI/2 shows nothing.
        /// </summary>
        public float Angle
        {
            get { return preg.array[1].X; }
            set { preg.SetSingle(1, ref value); }
        }

        /// <summary>
        /// Gets or sets the 'TextureSampler' pixel shader sampler state.
        /// </summary>
        public Xen.Graphics.State.TextureSamplerState TextureSampler
        {
            get { return ts0; }
            set { if (ts0 != value) { psm |= (1 << 0); ts0 = value; } }
        }

        /// <summary>
        /// Gets or sets the 'TextureMap' texture.
        /// </summary>
        public Microsoft.Xna.Framework.Graphics.Texture2D TextureMap
        {
            get { return tx0; }
            set { if (tx0 != value) { psm |= (1 << 0); tx0 = value; } }
        }

        protected override bool SetSamplerState(IShaderSystem state, int id, Xen.Graphics.State.TextureSamplerState value)
        {
            if (gd != state.DeviceUniqueIndex) { WarmShader(state); }
            if (id == sid0) { TextureSampler = value; return true; }
            return false;
        }

        protected override bool SetTexture(IShaderSystem state, int id, Texture2D value)
        {
            if (gd != state.DeviceUniqueIndex) { WarmShader(state); }
            if (id == tid0) { TextureMap = value; return true; }
            return false;
        }

        /// <summary>
        /// Blank vertex and pixel shader code: no compiled shader exists.
        /// </summary>
        private static readonly byte[] vsb = new byte[0];

        private static readonly byte[] psb = new byte[0];
    }
}
