/*
 * Drives a GPU shader pair taking world and world-view-projection matrices, a view point, an
 * ambient colour, a short vertex-side light array, a pixel-side light array, a colour texture and
 * a normal map. Setters and the id-keyed SetAttribute, SetSamplerState and SetTexture overrides
 * record values and raise dirty flags. Bind later flushes the shaders, matrices, dirty sampler
 * slots and dirty register blocks to the shader system. The shader pair, name ids and device index
 * are static, so WarmShader rebuilds them once per device for all instances.
 */
namespace Rendering.Material {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class VertexLightNormalMapShader : global::Xen.Graphics.ShaderSystem.BaseShader {
        
        /// <summary>
        /// Device the static state was built for; 0 means never built.
        /// </summary>
        private static int gd;
        
        /// <summary>
        /// One shader pair for all instances, disposed and recreated by WarmShader on a device
        /// change.
        /// </summary>
        private static global::Microsoft.Xna.Framework.Graphics.VertexShader vs;
        
        private static global::Microsoft.Xna.Framework.Graphics.PixelShader ps;
        
        /// <summary>
        /// Name ids of "ambient", "v_lights" and "p_lights", assigned by gdInit.
        /// </summary>
        private static int cid0;
        
        private static int cid1;
        
        private static int cid2;
        
        /// <summary>
        /// Counters that go by ref with the view point and the two matrices in Bind; each starts at
        /// -1.
        /// </summary>
        private int sc0;
        
        private int sc1;
        
        private int sc2;
        
        /// <summary>
        /// Slot mask: bit 0 covers tx0 with ts1, bit 1 covers tx1 with ts0.
        /// </summary>
        private int psm;
        
        /// <summary>
        /// ts0 serves the normal map in slot 1 and ts1 the colour texture in slot 0.
        /// </summary>
        private global::Xen.Graphics.State.TextureSamplerState ts0;
        
        private global::Xen.Graphics.State.TextureSamplerState ts1;
        
        private global::Microsoft.Xna.Framework.Graphics.Texture2D tx0;
        
        private global::Microsoft.Xna.Framework.Graphics.Texture2D tx1;
        
        private static int sid0;
        
        private static int sid1;
        
        private static int tid0;
        
        private static int tid1;
        
        /// <summary>
        /// Vertex registers: 0-3 world, 4-7 world-view-projection, 8 view point, 9 ambient, 10-13
        /// v_lights.
        /// </summary>
        private readonly global::Xen.Graphics.ShaderSystem.Constants.ConstantArray vreg;
        
        private readonly global::Xen.Graphics.ShaderSystem.Constants.ConstantArray preg;
        
        /// <summary>
        /// v_lights view of 4 registers from 10, a shorter array than in ExtendedVertexLightShader.
        /// </summary>
        private readonly global::Xen.Graphics.ShaderSystem.Constants.IArray<global::Microsoft.Xna.Framework.Vector4> ca1;
        
        /// <summary>
        /// p_lights view over the 16 pixel registers.
        /// </summary>
        private readonly global::Xen.Graphics.ShaderSystem.Constants.IArray<global::Microsoft.Xna.Framework.Vector4> ca2;
        
        public VertexLightNormalMapShader() {
            // 14 = 10 fixed registers + 4 for v_lights.
            this.vreg = new global::Xen.Graphics.ShaderSystem.Constants.ConstantArray(14);
            this.preg = new global::Xen.Graphics.ShaderSystem.Constants.ConstantArray(16);
            this.sc0 = -1;
            this.sc1 = -1;
            this.sc2 = -1;
            this.ca1 = new global::Xen.Graphics.ShaderSystem.Constants.Vector4Array(this.vreg, 10, 4);
            this.ca2 = new global::Xen.Graphics.ShaderSystem.Constants.Vector4Array(this.preg, 0, 16);
            // Every bit set, so both slots are sent on the first Bind.
            this.psm = int.MaxValue;
            this.ts0 = ((global::Xen.Graphics.State.TextureSamplerState)(13312));
            this.ts1 = ((global::Xen.Graphics.State.TextureSamplerState)(13312));
        }
        
        /// <summary>
        /// Records the device first, then looks up the seven name ids.
        /// </summary>
        private static void gdInit(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            gd = state.DeviceUniqueIndex;
            cid0 = state.GetNameUniqueID("ambient");
            cid1 = state.GetNameUniqueID("v_lights");
            cid2 = state.GetNameUniqueID("p_lights");
            sid0 = state.GetNameUniqueID("CustomNormalMapSampler");
            sid1 = state.GetNameUniqueID("CustomTextureSampler");
            tid0 = state.GetNameUniqueID("CustomTexture");
            tid1 = state.GetNameUniqueID("CustomNormalMap");
        }
        
        /// <summary>
        /// GPU runtime application of shader
        /// </summary>
        /// <param name="state">
        /// Xen shader system
        /// </param>
        public override void Bind(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            bool bindShaders;
            bool forceUpdate;
            int deviceIndex = state.Begin(this, 1, 0, out bindShaders, out forceUpdate);
            // A device mismatch rebuilds the statics and forces shaders and all values out again.
            if ((deviceIndex != this.LastDeviceIndex)) {
                this.WarmShader(state);
                forceUpdate = true;
                bindShaders = true;
            }
            // Shaders are bound only if the owner flag allows.
            if ((bindShaders && this.owner)) {
                this.SetShaders(state);
            }
            // Matrices are stored transposed in registers 0-3 and 4-7, the view point in 8.
            state.SetViewPointVector4(this.vreg.Vector4(8), ref this.sc0);
            state.SetWorldMatrix(this.vreg.Matrix4Transpose(0) /* world */, ref this.sc1);
            state.SetWorldViewProjectionMatrix(this.vreg.Matrix4Transpose(4) /* world view projection */, ref this.sc2);
            // Forcing sets both slot bits so the sampler block runs.
            if (forceUpdate) {
                psm = int.MaxValue;
            }
            // Example: a new CustomTextureSampler alone gives psm = 1, so only slot 0 is sent with
            // tx0 and ts1.
            if ((psm != 0)) {
                if (((psm & 2) 
                            == 2)) {
                    state.SetPixelShaderSampler(1, tx1, ts0);
                }
                if (((psm & 1) 
                            == 1)) {
                    state.SetPixelShaderSampler(0, tx0, ts1);
                }
                // Reset so Changed stays false until a setter raises a bit.
                psm = 0;
            }
            // A block is handed over only if dirty or forced, then marked clean; a clean block is
            // null, and nothing is sent when both are null.
            global::Microsoft.Xna.Framework.Vector4[] vregarr = null;
            if ((this.vreg.change || forceUpdate)) {
                vregarr = this.vreg.array;
                this.vreg.change = false;
            }
            global::Microsoft.Xna.Framework.Vector4[] pregarr = null;
            if ((this.preg.change || forceUpdate)) {
                pregarr = this.preg.array;
                this.preg.change = false;
            }
            if (((pregarr != null) || (vregarr != null))) {
                state.SetShaderConstants(vregarr, pregarr);
            }
        }
        
        /// <summary>
        /// Last initialized graphics device creation index
        /// </summary>
        /// <returns>
        /// 0 if not initialized
        /// </returns>
        protected virtual int LastDeviceIndex {
            // Static gd, the device the shared pair belongs to.
            get {
                return gd;
            }
        }
        
        /// <summary>
        /// Get/Create GPU shaders and bind to graphics device
        /// </summary>
        /// <param name="state">Xen shader system</param>
        protected override void WarmShader(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            // Nothing to rebuild when the device is unchanged.
            if ((gd == state.DeviceUniqueIndex)) {
                return;
            }
            if ((gd != state.DeviceUniqueIndex)) {
                gdInit(state);
            }
            // The old pair is disposed before new shaders replace the static references.
            if ((vs != null)) {
                vs.Dispose();
            }
            if ((ps != null)) {
                ps.Dispose();
            }
            state.CreateShaders(out vs, out ps, vsb, psb, 64, 9, 0, 0);
        }
        
        /// <summary>
        /// Reports pending work from either register block or the sampler mask.
        /// </summary>
        protected override bool Changed() {
            return (this.vreg.change | (this.preg.change | (this.psm != 0)));
        }
        
        protected override int GetVertexInputCount() {
            return 6;
        }
        
        /// <summary>
        /// Groups of three begin at 9, 10, 8, 0 and 4, matching the vertex registers above, and the
        /// list ends with 14, the size of vreg. The pixel list starts at 0 and ends with 16.
        /// </summary>
        protected override int[] GetShaderConstantHash(bool ps) {
            if (ps) {
                return new int[] {
                        0,
                        65552,
                        699171923,
                        16};
            }
            else {
                return new int[] {
                        9,
                        65537,
                        1099918244,
                        10,
                        65540,
                        699171593,
                        8,
                        65537,
                        1606226950,
                        0,
                        262148,
                        -1040038837,
                        4,
                        262148,
                        -888819319,
                        14};
            }
        }
        
        protected virtual void SetShaders(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(vs, ps);
        }
        
        public void SetAmbient(ref global::Microsoft.Xna.Framework.Vector4 value) {
            // Ambient goes to vreg register 9.
            this.vreg.SetVector4(9, ref value);
        }
        
        public global::Microsoft.Xna.Framework.Vector4 Ambient {
            set {
                this.SetAmbient(ref value);
            }
        }
        
        public void SetV_lights(global::Microsoft.Xna.Framework.Vector4[] value) {
            // Copies the lights into the 4-register window starting at vreg register 10.
            this.ca1.SetArray(value);
        }
        
        public global::Xen.Graphics.ShaderSystem.Constants.IArray<global::Microsoft.Xna.Framework.Vector4> V_lights {
            get {
                return ca1;
            }
        }
        
        public void SetP_lights(global::Microsoft.Xna.Framework.Vector4[] value) {
            // Copies the lights into preg.
            this.ca2.SetArray(value);
        }
        
        public global::Xen.Graphics.ShaderSystem.Constants.IArray<global::Microsoft.Xna.Framework.Vector4> P_lights {
            get {
                return ca2;
            }
        }
        
        public global::Xen.Graphics.State.TextureSamplerState CustomNormalMapSampler {
            get {
                return this.ts0;
            }
            set {
                // A real change raises bit 1, pairing this sampler with CustomNormalMap.
                if ((this.ts0 != value)) {
                    this.psm |= (1 << 1);
                    this.ts0 = value;
                }
            }
        }
        
        public global::Xen.Graphics.State.TextureSamplerState CustomTextureSampler {
            get {
                return this.ts1;
            }
            set {
                // Bit 0, shared with CustomTexture.
                if ((this.ts1 != value)) {
                    this.psm |= 1;
                    this.ts1 = value;
                }
            }
        }
        
        public global::Microsoft.Xna.Framework.Graphics.Texture2D CustomTexture {
            get {
                return this.tx0;
            }
            set {
                // Bit 0 is raised only when the stored texture changes.
                if ((this.tx0 != value)) {
                    this.psm |= 1;
                    this.tx0 = value;
                }
            }
        }
        
        public global::Microsoft.Xna.Framework.Graphics.Texture2D CustomNormalMap {
            get {
                return this.tx1;
            }
            set {
                // Bit 1, so the normal map resends with its sampler.
                if ((this.tx1 != value)) {
                    this.psm |= (1 << 1);
                    this.tx1 = value;
                }
            }
        }
        
        protected override bool SetAttribute(global::Xen.Graphics.ShaderSystem.IShaderSystem state, int id, ref global::Microsoft.Xna.Framework.Vector4 value) {
            // Warming ensures the ids compared below belong to this device; an id other than
            // ambient returns false.
            if ((gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            if ((id == cid0)) {
                this.SetAmbient(ref value);
                return true;
            }
            return false;
        }
        
        protected override bool SetAttribute(global::Xen.Graphics.ShaderSystem.IShaderSystem state, int id, global::Microsoft.Xna.Framework.Vector4[] value) {
            if ((gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            // cid1 is v_lights and cid2 is p_lights; any other id returns false.
            if ((id == cid1)) {
                this.SetV_lights(value);
                return true;
            }
            if ((id == cid2)) {
                this.SetP_lights(value);
                return true;
            }
            return false;
        }
        
        protected override bool SetSamplerState(global::Xen.Graphics.ShaderSystem.IShaderSystem state, int id, global::Xen.Graphics.State.TextureSamplerState value) {
            if ((gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            // Goes through the properties so mask bits follow real changes only.
            if ((id == sid0)) {
                this.CustomNormalMapSampler = value;
                return true;
            }
            if ((id == sid1)) {
                this.CustomTextureSampler = value;
                return true;
            }
            return false;
        }
        
        protected override bool SetTexture(global::Xen.Graphics.ShaderSystem.IShaderSystem state, int id, global::Microsoft.Xna.Framework.Graphics.Texture2D value) {
            if ((gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            // Texture ids map to CustomTexture (tid0) and CustomNormalMap (tid1) through the
            // properties.
            if ((id == tid0)) {
                this.CustomTexture = value;
                return true;
            }
            if ((id == tid1)) {
                this.CustomNormalMap = value;
                return true;
            }
            return false;
        }
        
        private static readonly int[] vin = new int[] {
                0,
                3,
                5,
                6,
                7,
                10,
                0,
                0,
                0,
                0,
                0,
                0};
        
        /// <summary>
        /// vsb differs per shader; psb item12 is shared with the other normal-map shaders.
        /// </summary>
        private static readonly byte[] vsb = poolFE4804FFB5D044CDA42AB0389711F0B4.item25;
        
        private static readonly byte[] psb = poolFE4804FFB5D044CDA42AB0389711F0B4.item12;
    }
}
