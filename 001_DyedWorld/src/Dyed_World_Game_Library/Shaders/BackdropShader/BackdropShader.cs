namespace Dyed_World_Game_Library.Shaders.BackdropShader {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using Xen;
    using Xen.Graphics;
    using Xen.Graphics.ShaderSystem;
    using Xen.Graphics.ShaderSystem.Constants;
    using Xen.Graphics.State;

    /// <summary>
    /// Shader 'BackdropShader'.
    /// </summary>
    [GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "ff6b8ea1-0dcb-4ae1-9ee8-a76685352ed0")]
    [DebuggerStepThrough()]
    public sealed class BackdropShader : Xen.Graphics.ShaderSystem.BaseShader {
        private static int gd = 0;
        private readonly Xen.Graphics.ShaderSystem.Constants.ConstantArray vreg;
        private readonly Xen.Graphics.ShaderSystem.Constants.ConstantArray preg;
        private static readonly int[] vin = new int[] {
                0,
                5,
                0,
                0};

        private static readonly byte[] vsb = Xen.Graphics.ShaderSystem.Constants.ConstantArray.ArrayUtils.SimpleDecompress(new byte[] {
                    8,
                    0,
                    3,
                    254,
                    255,
                    31,
                    0,
                    0,
                    2,
                    131,
                    0,
                    21,
                    128,
                    0,
                    0,
                    15,
                    144,
                    31,
                    0,
                    0,
                    2,
                    5,
                    0,
                    0,
                    128,
                    1,
                    0,
                    15,
                    144,
                    31,
                    0,
                    0,
                    2,
                    131,
                    0,
                    97,
                    128,
                    0,
                    0,
                    15,
                    224,
                    31,
                    0,
                    0,
                    2,
                    5,
                    0,
                    0,
                    128,
                    1,
                    0,
                    3,
                    224,
                    9,
                    0,
                    0,
                    3,
                    0,
                    0,
                    1,
                    224,
                    0,
                    0,
                    228,
                    144,
                    0,
                    0,
                    228,
                    160,
                    9,
                    0,
                    0,
                    3,
                    0,
                    0,
                    2,
                    224,
                    0,
                    0,
                    228,
                    144,
                    1,
                    0,
                    228,
                    160,
                    9,
                    0,
                    0,
                    3,
                    0,
                    0,
                    4,
                    224,
                    0,
                    0,
                    228,
                    144,
                    2,
                    0,
                    228,
                    160,
                    9,
                    0,
                    0,
                    3,
                    0,
                    0,
                    8,
                    224,
                    0,
                    0,
                    228,
                    144,
                    3,
                    0,
                    228,
                    160,
                    1,
                    0,
                    0,
                    2,
                    1,
                    0,
                    3,
                    224,
                    1,
                    0,
                    228,
                    144,
                    255,
                    255,
                    0,
                    0});
        private static Microsoft.Xna.Framework.Graphics.VertexShader vs = null;
        private static readonly byte[] psb = Xen.Graphics.ShaderSystem.Constants.ConstantArray.ArrayUtils.SimpleDecompress(new byte[] {
                    20,
                    0,
                    3,
                    255,
                    255,
                    31,
                    0,
                    0,
                    2,
                    5,
                    0,
                    0,
                    128,
                    0,
                    0,
                    3,
                    144,
                    31,
                    0,
                    0,
                    2,
                    131,
                    0,
                    9,
                    144,
                    0,
                    8,
                    15,
                    160,
                    31,
                    0,
                    0,
                    2,
                    131,
                    0,
                    61,
                    144,
                    1,
                    8,
                    15,
                    160,
                    66,
                    0,
                    0,
                    3,
                    0,
                    0,
                    15,
                    128,
                    0,
                    0,
                    228,
                    144,
                    0,
                    8,
                    228,
                    160,
                    66,
                    0,
                    0,
                    3,
                    1,
                    0,
                    15,
                    128,
                    0,
                    0,
                    228,
                    144,
                    1,
                    8,
                    228,
                    160,
                    2,
                    0,
                    0,
                    3,
                    0,
                    0,
                    15,
                    128,
                    0,
                    0,
                    228,
                    128,
                    1,
                    0,
                    228,
                    129,
                    4,
                    0,
                    0,
                    4,
                    0,
                    8,
                    15,
                    128,
                    131,
                    0,
                    13,
                    160,
                    0,
                    0,
                    228,
                    128,
                    1,
                    0,
                    228,
                    128,
                    255,
                    255,
                    0,
                    0});
        private static Microsoft.Xna.Framework.Graphics.PixelShader ps = null;
        private static int cid0 = 0;
        private int sc0 = -1;
        private int psm = int.MaxValue;
        private Xen.Graphics.State.TextureSamplerState ts0 = ((Xen.Graphics.State.TextureSamplerState)(13330));
        private Xen.Graphics.State.TextureSamplerState ts1 = ((Xen.Graphics.State.TextureSamplerState)(13330));
        private Microsoft.Xna.Framework.Graphics.Texture2D tx0 = null;
        private Microsoft.Xna.Framework.Graphics.Texture2D tx1 = null;
        private static int sid0 = 0;
        private static int sid1 = 0;
        private static int tid0 = 0;
        private static int tid1 = 0;

        /// <summary>
        /// Constructor for BackdropShader.
        /// </summary>
        public BackdropShader() {
            this.vreg = new Xen.Graphics.ShaderSystem.Constants.ConstantArray(4);
            this.preg = new Xen.Graphics.ShaderSystem.Constants.ConstantArray(1);
        }

        private static void gdInit(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            gd = state.DeviceUniqueIndex;
            cid0 = state.GetNameUniqueID("colouredAmount");
            sid0 = state.GetNameUniqueID("BWSampler");
            sid1 = state.GetNameUniqueID("ColourSampler");
            tid0 = state.GetNameUniqueID("ColourMap");
            tid1 = state.GetNameUniqueID("BWMap");
        }

        /// <summary>
        /// Bind the shader to the current device.
        /// </summary>
        /// <param name="state">The shader system state.</param>
        public override void Bind(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            bool b0 = false;
            bool b1 = false;
            int b = state.Begin(this, 1, 0, out b0, out b1);
            if ((b != gd)) {
                this.WarmShader(state);
                b1 = true;
                b0 = true;
            }
            if ((b0 && owner)) {
                state.SetShaders(vs, ps);
            }
            state.SetWorldViewProjectionMatrix(this.vreg.Matrix4Transpose(0), ref this.sc0);
            
            if ((b1 == true)) {
                this.psm = int.MaxValue;
            }
            
            if ((this.psm != 00000000)) {
                if (((this.psm & 2) 
                            == 2)) {
                    state.SetPixelShaderSampler(1, this.tx1, this.ts0);
                }
                if (((this.psm & 1) 
                            == 1)) {
                    state.SetPixelShaderSampler(0, this.tx0, this.ts1);
                }
                this.psm = 0;
            }
            Microsoft.Xna.Framework.Vector4[] vregValues = null;
            if ((this.vreg.change || b1)) {
                vregValues = this.vreg.array;
                this.vreg.change = false;
            }

            Microsoft.Xna.Framework.Vector4[] pregValues = null;
            if ((this.preg.change || b1)) {
                pregValues = this.preg.array;
                this.preg.change = false;
            }

            if ((pregValues != null 
                        || vregValues != null)) {
                state.SetShaderConstants(vregValues, pregValues);
            }
        }

        protected override void WarmShader(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            if ((gd == state.DeviceUniqueIndex)) {
                return;
            }
            if ((gd != state.DeviceUniqueIndex)) {
                gdInit(state);
            }
            if ((vs != null)) {
                vs.Dispose();
            }
            if ((ps != null)) {
                ps.Dispose();
            }
            state.CreateShaders(out vs, out ps, vsb, psb, 9, 7, 0, 0);
        }

        /// <summary>
        /// Check if any details changed.
        /// </summary>
        protected override bool Changed() {
            return (this.vreg.change | this.preg.change | (this.psm != 00000000));
        }

        /// <summary>
        /// Get the input count.
        /// </summary>
        protected override int GetVertexInputCount() {
            return 2;
        }

        protected override int[] GetShaderConstantHash(bool ps) {
            if (ps) {
                return new int[] {
                        00000000,
                        0x00010001,
                        -538177471,
                        00000001};
            }
            return new int[] {
                        00000000,
                        0x00040004,
                        -888819319,
                        00000004};
        }

        public float ColouredAmount {
            set {
                this.preg.SetSingle(0, ref value);
            }
        }

        /// <summary>
        /// BWSampler sampler state.
        /// </summary>
        public Xen.Graphics.State.TextureSamplerState BWSampler {
            get {
                return this.ts0;
            }
            set {
                if ((this.ts0 != value)) {
                    this.psm = (this.psm | 2);
                    this.ts0 = value;
                }
            }
        }

        /// <summary>
        /// ColourSampler sampler state.
        /// </summary>
        public Xen.Graphics.State.TextureSamplerState ColourSampler {
            get {
                return this.ts1;
            }
            set {
                if ((this.ts1 != value)) {
                    this.psm = (this.psm | 1);
                    this.ts1 = value;
                }
            }
        }

        /// <summary>
        /// ColourMap texture.
        /// </summary>
        public Microsoft.Xna.Framework.Graphics.Texture2D ColourMap {
            get {
                return this.tx0;
            }
            set {
                if ((this.tx0 != value)) {
                    this.psm = (this.psm | 1);
                    this.tx0 = value;
                }
            }
        }

        /// <summary>
        /// BWMap texture.
        /// </summary>
        public Microsoft.Xna.Framework.Graphics.Texture2D BWMap {
            get {
                return this.tx1;
            }
            set {
                if ((this.tx1 != value)) {
                    this.psm = (this.psm | 2);
                    this.tx1 = value;
                }
            }
        }

        protected override bool SetAttribute(Xen.Graphics.ShaderSystem.IShaderSystem state, int id, float value) {
            if ((gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            if ((id == cid0)) {
                this.ColouredAmount = value;
                return true;
            }
            return false;
        }

        protected override bool SetSamplerState(Xen.Graphics.ShaderSystem.IShaderSystem state, int id, Xen.Graphics.State.TextureSamplerState value) {
            if ((gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            if ((id == sid0)) {
                this.BWSampler = value;
                return true;
            }
            if ((id == sid1)) {
                this.ColourSampler = value;
                return true;
            }
            return false;
        }

        protected override bool SetTexture(Xen.Graphics.ShaderSystem.IShaderSystem state, int id, Microsoft.Xna.Framework.Graphics.Texture2D value) {
            if ((gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            if ((id == tid0)) {
                this.ColourMap = value;
                return true;
            }
            if ((id == tid1)) {
                this.BWMap = value;
                return true;
            }
            return false;
        }
    }
}
