using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Graphics;
using Xen.Graphics.ShaderSystem;
using Xen.Graphics.ShaderSystem.Constants;
using Xen.Graphics.State;

namespace Dyed_World_Game_Library.Shaders.PaintEffect
{
    /// <summary>
    /// Generated shader for the paint ball effect.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "ff6b8ea1-0dcb-4ae1-9ee8-a76685352ed0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public sealed class PaintBall_Instance : BaseShader
    {
        /// <summary>
        /// Index of the device the shared static shaders and name IDs were last created for; Bind
        /// and the setters rebuild them whenever the current device differs.
        /// </summary>
        private static int gd;
        private static VertexShader vs;
        private static PixelShader ps;
        /// <summary>
        /// Passed by ref to SetViewProjectionMatrix so the shader system can tell whether the
        /// matrix copy in vreg is stale; -1 means nothing has been copied yet.
        /// </summary>
        private int sc0;
        /// <summary>
        /// Dirty mask for pixel shader samplers: bit 0 covers sampler 0 (texture and sampler state
        /// together). int.MaxValue marks every bit dirty, so the first Bind always sets the
        /// sampler.
        /// </summary>
        private int psm;
        private TextureSamplerState ts0;
        private Texture2D tx0;
        private static readonly int[] vin = new int[] {0, 0, 0, 0, 0, 5, 0, 12, 13, 14, 15, 0};
        private static int sid0;
        private static int tid0;
        /// <summary>
        /// Four vertex constant registers, filled with the transposed view-projection matrix at
        /// register 0.
        /// </summary>
        private readonly ConstantArray vreg;
        private static readonly byte[] vsb = ConstantArray.ArrayUtils.SimpleDecompress(new byte[] {16, 0, 2, 254, 255, 81, 0, 0, 5, 4, 0, 15, 160, 0, 0, 128, 63, 140, 0, 4, 31, 0, 0, 2, 131, 0, 92, 128, 0, 0, 15, 144, 31, 0, 0, 2, 5, 0, 0, 128, 1, 0, 15, 144, 31, 0, 0, 2, 0, 0, 12, 128, 2, 0, 15, 144, 31, 0, 0, 2, 0, 0, 13, 128, 3, 0, 15, 144, 31, 0, 0, 2, 0, 0, 14, 128, 4, 0, 15, 144, 31, 0, 0, 2, 0, 0, 15, 128, 5, 0, 15, 144, 1, 0, 0, 2, 1, 0, 1, 128, 2, 0, 0, 144, 1, 0, 0, 2, 1, 0, 2, 128, 3, 0, 0, 144, 1, 0, 0, 93, 2, 1, 0, 4, 128, 4, 0, 0, 144, 1, 0, 0, 2, 1, 0, 8, 128, 5, 0, 0, 144, 1, 0, 0, 2, 0, 0, 1, 128, 2, 0, 85, 144, 1, 0, 0, 2, 0, 0, 2, 128, 3, 0, 85, 144, 1, 0, 0, 2, 0, 0, 4, 128, 4, 0, 85, 144, 1, 0, 0, 2, 0, 0, 8, 128, 5, 0, 85, 144, 9, 0, 0, 3, 1, 0, 1, 128, 0, 0, 228, 144, 1, 0, 228, 128, 9, 0, 0, 3, 1, 0, 2, 128, 94, 0, 0, 228, 144, 0, 0, 228, 128, 1, 0, 0, 2, 0, 0, 1, 128, 2, 0, 170, 144, 1, 0, 0, 2, 0, 0, 2, 128, 3, 0, 170, 144, 1, 0, 0, 2, 0, 0, 4, 128, 4, 0, 170, 144, 1, 0, 0, 2, 0, 0, 8, 128, 5, 0, 170, 144, 9, 0, 0, 3, 1, 0, 4, 128, 0, 0, 228, 144, 0, 0, 228, 128, 1, 0, 0, 2, 1, 0, 8, 128, 4, 0, 0, 160, 9, 0, 0, 3, 0, 0, 1, 128, 1, 0, 95, 228, 128, 0, 0, 228, 160, 9, 0, 0, 3, 0, 0, 2, 128, 1, 0, 228, 128, 1, 0, 228, 160, 9, 0, 0, 3, 0, 0, 4, 128, 1, 0, 228, 128, 2, 0, 228, 160, 9, 0, 0, 3, 0, 0, 8, 128, 1, 0, 228, 128, 3, 0, 228, 160, 1, 0, 0, 2, 0, 0, 15, 192, 0, 0, 228, 128, 1, 0, 0, 2, 2, 0, 15, 224, 0, 0, 228, 128, 4, 0, 0, 4, 0, 0, 9, 224, 2, 0, 255, 144, 4, 0, 100, 160, 4, 43, 0, 37, 160, 1, 0, 0, 2, 0, 0, 2, 224, 3, 0, 255, 144, 1, 0, 0, 2, 0, 0, 4, 224, 4, 0, 255, 144, 1, 0, 0, 2, 1, 0, 3, 224, 1, 0, 228, 144, 255, 255, 0, 0});
        private static readonly byte[] psb = ConstantArray.ArrayUtils.SimpleDecompress(new byte[] {20, 0, 2, 255, 255, 81, 0, 0, 5, 0, 0, 15, 160, 0, 0, 200, 66, 0, 0, 128, 63, 136, 0, 4, 31, 0, 0, 2, 131, 0, 9, 128, 0, 0, 15, 176, 31, 0, 0, 2, 131, 0, 9, 128, 1, 0, 3, 176, 31, 0, 0, 2, 131, 0, 9, 128, 2, 0, 15, 176, 31, 0, 0, 2, 131, 0, 61, 144, 0, 8, 15, 160, 66, 0, 0, 3, 0, 0, 15, 128, 1, 0, 228, 176, 0, 8, 228, 160, 5, 0, 0, 3, 0, 0, 15, 128, 0, 0, 228, 128, 0, 0, 228, 176, 1, 0, 0, 2, 0, 8, 15, 128, 0, 0, 228, 128, 2, 0, 0, 3, 0, 0, 8, 128, 2, 0, 255, 176, 131, 0, 25, 160, 6, 0, 0, 2, 0, 0, 8, 128, 0, 0, 255, 128, 5, 0, 0, 3, 0, 0, 8, 128, 0, 0, 255, 128, 131, 0, 29, 160, 1, 0, 0, 2, 0, 0, 7, 128, 0, 0, 85, 160, 1, 0, 0, 2, 1, 8, 15, 128, 0, 0, 228, 128, 255, 255, 0, 0});

        /// <summary>
        /// Instantiates a instance of the PaintBall_Instance shader.
        /// </summary>
        public PaintBall_Instance()
        {
            // Sized to 4 registers because the only vertex constant is one 4x4 matrix.
            this.vreg = new ConstantArray(4);
            this.sc0 = -1;
            this.psm = int.MaxValue;
            this.ts0 = ((global::Xen.Graphics.State.TextureSamplerState)(13330));
        }

        /// <summary>
        /// Initializes the shader for the device.
        /// </summary>
        private static void gdInit(IShaderSystem state)
        {
            gd = state.DeviceUniqueIndex;
            sid0 = state.GetNameUniqueID("TextureSampler");
            tid0 = state.GetNameUniqueID("TextureMap");
        }

        /// <summary>
        /// Binds the material to the graphics device.
        /// </summary>
        public override void Bind(IShaderSystem state)
        {
            bool shaderChanged, instanceChanged;
            // The two out flags report whether another shader type or another instance was bound
            // since this instance last ran, so the state below can be re-sent only when needed.
            int device = state.Begin(this, 0, 0, out shaderChanged, out instanceChanged);

            //First, prepare for this device.
            if (device != gd)
            {
                // A new device makes the static shaders and IDs invalid, so everything is
                // recreated and all state is treated as changed.
                this.WarmShader(state);
                instanceChanged = true;
                shaderChanged = true;
            }

            //Set shaders if changed.
            if (shaderChanged && this.owner)
            {
                state.SetShaders(vs, ps);
            }

            //Set the general constants.
            state.SetViewProjectionMatrix(this.vreg.Matrix4Transpose(0), ref this.sc0);

            //Reset material constants.
            if (instanceChanged)
            {
                // Another instance may have replaced the sampler bindings, so every sampler bit is
                // marked dirty again.
                this.psm = int.MaxValue;
            }

            //Set the texture sampler if changed.
            if (this.psm != 0)
            {
                // Sampler 0 is the only sampler this shader uses; after it is sent the whole mask is
                // cleared.
                if ((this.psm & 1) == 1)
                {
                    state.SetPixelShaderSampler(0, this.tx0, this.ts0);
                }

                this.psm = 0;
            }

            //Apply constants if things changed.
            Vector4[] v = null;
            // Constants go out when the matrix changed, or when the instance changed, since another
            // shader may have written the same registers.
            if (vreg.change || instanceChanged)
            {
                v = vreg.array;
                vreg.change = false;
            }

            //apply changes
            if (v != null)
            {
                state.SetShaderConstants(v, null);
            }
        }

        /// <summary>
        /// Warms the shader by precreating with the device.
        /// </summary>
        protected override void WarmShader(IShaderSystem state)
        {
            //There is nothing to warm. The shaders are is use and this device is already init.
            if (gd == state.DeviceUniqueIndex)
            {
                return;
            }

            //Init this device.
            if (gd != state.DeviceUniqueIndex)
            {
                PaintBall_Instance.gdInit(state);
            }

            //Dispose for new shaders.
            if (vs != (null))
            {
                vs.Dispose();
            }

            if (ps != (null))
            {
                ps.Dispose();
            }

            state.CreateShaders(out vs, out ps, PaintBall_Instance.vsb, PaintBall_Instance.psb, 33, 13, 0, 0);
        }

        /// <summary>
        /// Gets whether the material has state changes.
        /// </summary>
        protected override bool Changed()
        {
            // Non-short-circuit OR: reports a change if the matrix is stale or any sampler
            // bit is still set.
            return ((vreg.change | (!(this.psm == 0))));
        }

        /// <summary>
        /// Gets the number of required vertex inputs.
        /// </summary>
        protected override int GetVertexInputCount()
        {
            // Six vertex inputs are needed, in step with the vin table.
            return 6;
        }

        /// <summary>
        /// Gets the shader constant hash.
        /// </summary>
        protected override int[] GetShaderConstantHash(bool ps)
        {
            if (ps)
            {
                return new int[1];
            }

            return new int[] {0, 262148, 250458472, 4};
        }

        /// <summary>
        /// Gets or sets the TextureSampler value for the TextureSampler semantic.
        /// </summary>
        public TextureSamplerState TextureSampler
        {
            get
            {
                return this.ts0;
            }

            set
            {
                // A value equal to the current one leaves the sampler bit clean, so no device call
                // is made.
                if ((ts0 != value))
                {
                    this.psm = (this.psm | 1);
                    this.ts0 = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the TextureMap value for the TextureMap semantic.
        /// </summary>
        public Texture2D TextureMap
        {
            get
            {
                return this.tx0;
            }

            set
            {
                if ((tx0 != value))
                {
                    this.psm = (this.psm | 1);
                    this.tx0 = value;
                }
            }
        }

        /// <summary>
        /// Sets the sampler value at the semantic index using the global shader mapping.
        /// </summary>
        protected override bool SetSamplerState(IShaderSystem state, int id, TextureSamplerState value)
        {
            // Name IDs come from gdInit, so the shader is warmed first; otherwise sid0 could hold
            // an ID from another device.
            if (gd != state.DeviceUniqueIndex)
            {
                this.WarmShader(state);
            }

            if ((id == sid0))
            {
                this.TextureSampler = value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the texture value at the semantic index using the global shader mapping.
        /// </summary>
        protected override bool SetTexture(IShaderSystem state, int id, Texture2D value)
        {
            if (gd != state.DeviceUniqueIndex)
            {
                this.WarmShader(state);
            }

            if ((id == tid0))
            {
                this.TextureMap = value;
                return true;
            }

            return false;
        }
    }
}
