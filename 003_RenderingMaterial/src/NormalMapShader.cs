/*
 * Drives a GPU shader pair fed by world and world-view-projection matrices, a view point, an
 * ambient colour and one pixel-side light array, together with a colour texture and a normal map.
 * Values arrive through the public properties or the id-keyed SetAttribute, SetSamplerState and
 * SetTexture overrides, which store them and mark them dirty. Bind sends the shaders, the per-draw
 * matrices, the dirty sampler slots and the dirty register blocks to the shader system. The
 * shaders, name ids and their device index are static, shared by every instance and rebuilt by
 * WarmShader when the device changes.
 */
namespace Rendering.Material {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class NormalMapShader : global::Xen.Graphics.ShaderSystem.BaseShader {
        
        /// <summary>
        /// Static device index for the shared shaders and ids; it stays 0 before the first warm.
        /// </summary>
        private static int gd;
        
        /// <summary>
        /// Shader pair shared by every instance, disposed and replaced on a device change.
        /// </summary>
        private static global::Microsoft.Xna.Framework.Graphics.VertexShader vs;
        
        private static global::Microsoft.Xna.Framework.Graphics.PixelShader ps;
        
        /// <summary>
        /// Ids of "ambient" and "p_lights"; unlike the vertex-light shaders, cid1 here is p_lights.
        /// </summary>
        private static int cid0;
        
        private static int cid1;
        
        /// <summary>
        /// Change counters for the three per-draw values Bind writes. They start at -1 and go by
        /// ref to the shader system.
        /// </summary>
        private int sc0;
        
        private int sc1;
        
        private int sc2;
        
        /// <summary>
        /// Dirty slots: bit 0 for slot 0 (tx0 with ts1), bit 1 for slot 1 (tx1 with ts0).
        /// </summary>
        private int psm;
        
        private global::Xen.Graphics.State.TextureSamplerState ts0;
        
        private global::Xen.Graphics.State.TextureSamplerState ts1;
        
        private global::Microsoft.Xna.Framework.Graphics.Texture2D tx0;
        
        private global::Microsoft.Xna.Framework.Graphics.Texture2D tx1;
        
        private static int sid0;
        
        private static int sid1;
        
        private static int tid0;
        
        private static int tid1;
        
        /// <summary>
        /// Ten vertex registers: 0-3 world, 4-7 world-view-projection, 8 view point, 9 ambient.
        /// There is no vertex light array.
        /// </summary>
        private readonly global::Xen.Graphics.ShaderSystem.Constants.ConstantArray vreg;
        
        private readonly global::Xen.Graphics.ShaderSystem.Constants.ConstantArray preg;
        
        /// <summary>
        /// p_lights view over all 16 pixel registers.
        /// </summary>
        private readonly global::Xen.Graphics.ShaderSystem.Constants.IArray<global::Microsoft.Xna.Framework.Vector4> ca1;
        
        public NormalMapShader() {
            // 10 = 4 + 4 matrix registers + view point + ambient.
            this.vreg = new global::Xen.Graphics.ShaderSystem.Constants.ConstantArray(10);
            this.preg = new global::Xen.Graphics.ShaderSystem.Constants.ConstantArray(16);
            this.sc0 = -1;
            this.sc1 = -1;
            this.sc2 = -1;
            this.ca1 = new global::Xen.Graphics.ShaderSystem.Constants.Vector4Array(this.preg, 0, 16);
            // All bits set, so the first Bind pushes both slots.
            this.psm = int.MaxValue;
            this.ts0 = ((global::Xen.Graphics.State.TextureSamplerState)(13312));
            this.ts1 = ((global::Xen.Graphics.State.TextureSamplerState)(13312));
        }
        
        /// <summary>
        /// gd is set first, then the six name ids for this device are looked up.
        /// </summary>
        private static void gdInit(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            gd = state.DeviceUniqueIndex;
            cid0 = state.GetNameUniqueID("ambient");
            cid1 = state.GetNameUniqueID("p_lights");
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
            // On a new device the statics are rebuilt, and both the shaders and all values are
            // forced out.
            if ((deviceIndex != this.LastDeviceIndex)) {
                this.WarmShader(state);
                forceUpdate = true;
                bindShaders = true;
            }
            // Binding the shaders also needs the base class's owner flag.
            if ((bindShaders && this.owner)) {
                this.SetShaders(state);
            }
            // Per-draw values are written into vreg registers 8, 0-3 and 4-7, each with its
            // counter.
            state.SetViewPointVector4(this.vreg.Vector4(8), ref this.sc0);
            state.SetWorldMatrix(this.vreg.Matrix4Transpose(0) /* world */, ref this.sc1);
            state.SetWorldViewProjectionMatrix(this.vreg.Matrix4Transpose(4) /* world view projection */, ref this.sc2);
            // A forced update marks both slots so the block below resends them.
            if (forceUpdate) {
                psm = int.MaxValue;
            }
            // Example: changing CustomTexture and CustomNormalMapSampler gives psm = 3, so slot 1
            // (tx1, ts0) is sent and then slot 0 (tx0, ts1).
            if ((psm != 0)) {
                if (((psm & 2) 
                            == 2)) {
                    state.SetPixelShaderSampler(1, tx1, ts0);
                }
                if (((psm & 1) 
                            == 1)) {
                    state.SetPixelShaderSampler(0, tx0, ts1);
                }
                // The mask is emptied so Changed reports no sampler work until a setter runs
                // again.
                psm = 0;
            }
            // Each block goes out only when dirty or forced and is then marked clean; a clean
            // block is passed as null, and no call is made if both are clean.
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
            // Static, so it reports the device the shared pair was last built for.
            get {
                return gd;
            }
        }
        
        /// <summary>
        /// Get/Create GPU shaders and bind to graphics device
        /// </summary>
        /// <param name="state">Xen shader system</param>
        protected override void WarmShader(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            // Returns early when the statics already match this device.
            if ((gd == state.DeviceUniqueIndex)) {
                return;
            }
            if ((gd != state.DeviceUniqueIndex)) {
                gdInit(state);
            }
            // The previous pair is released before CreateShaders overwrites the statics.
            if ((vs != null)) {
                vs.Dispose();
            }
            if ((ps != null)) {
                ps.Dispose();
            }
            state.CreateShaders(out vs, out ps, vsb, psb, 38, 9, 0, 0);
        }
        
        protected override bool Changed() {
            // Any dirty register block or pending sampler slot counts as a change.
            return (this.vreg.change | (this.preg.change | (this.psm != 0)));
        }
        
        protected override int GetVertexInputCount() {
            return 6;
        }
        
        /// <summary>
        /// Groups of three start at 9, 8, 0 and 4, the vertex registers used above, and the vertex
        /// list ends with 10, the size of vreg. The pixel list starts at 0 and ends with 16.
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
                        8,
                        65537,
                        1606226950,
                        0,
                        262148,
                        -1040038837,
                        4,
                        262148,
                        -888819319,
                        10};
            }
        }
        
        protected virtual void SetShaders(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(vs, ps);
        }
        
        public void SetAmbient(ref global::Microsoft.Xna.Framework.Vector4 value) {
            // Register 9, reached both from Ambient and from the "ambient" attribute.
            this.vreg.SetVector4(9, ref value);
        }
        
        public global::Microsoft.Xna.Framework.Vector4 Ambient {
            set {
                this.SetAmbient(ref value);
            }
        }
        
        public void SetP_lights(global::Microsoft.Xna.Framework.Vector4[] value) {
            // Copies the lights into preg through the 16-register window.
            this.ca1.SetArray(value);
        }
        
        public global::Xen.Graphics.ShaderSystem.Constants.IArray<global::Microsoft.Xna.Framework.Vector4> P_lights {
            get {
                return ca1;
            }
        }
        
        public global::Xen.Graphics.State.TextureSamplerState CustomNormalMapSampler {
            get {
                return this.ts0;
            }
            set {
                // Bit 1 is raised only when the state actually differs.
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
                // Bit 0 pairs this sampler with CustomTexture.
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
                if ((this.tx0 != value)) {
                    // Raised only when the assigned texture differs from the stored one.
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
                if ((this.tx1 != value)) {
                    // Same bit as CustomNormalMapSampler, so slot 1 always goes out as texture
                    // plus sampler.
                    this.psm |= (1 << 1);
                    this.tx1 = value;
                }
            }
        }
        
        protected override bool SetAttribute(global::Xen.Graphics.ShaderSystem.IShaderSystem state, int id, ref global::Microsoft.Xna.Framework.Vector4 value) {
            // Warm first so cid0 holds the id for this device rather than the default 0; unmatched
            // ids return false.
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
            // Only "p_lights" is handled; any other array id returns false.
            if ((id == cid1)) {
                this.SetP_lights(value);
                return true;
            }
            return false;
        }
        
        protected override bool SetSamplerState(global::Xen.Graphics.ShaderSystem.IShaderSystem state, int id, global::Xen.Graphics.State.TextureSamplerState value) {
            if ((gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            // Goes through the property so the mask bit is set only on a real change.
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
            // tid0 maps to CustomTexture and tid1 to CustomNormalMap.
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
        /// Byte code passed to CreateShaders; item12 is the same pixel shader used by the other
        /// normal-map shaders.
        /// </summary>
        private static readonly byte[] vsb = poolFE4804FFB5D044CDA42AB0389711F0B4.item24;
        
        private static readonly byte[] psb = poolFE4804FFB5D044CDA42AB0389711F0B4.item12;
    }
}
