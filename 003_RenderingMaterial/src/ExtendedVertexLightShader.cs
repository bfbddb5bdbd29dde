/*
 * Drives one GPU shader pair fed by world and world-view-projection matrices, a view point, an
 * ambient colour, vertex-side and pixel-side light arrays, a colour texture and a normal map. The
 * public properties and the id-keyed SetAttribute, SetSamplerState and SetTexture overrides only
 * store values and raise dirty flags. Bind then pushes the shaders, the per-draw matrices, the
 * dirty sampler slots and the dirty constant blocks to the shader system. The compiled shaders,
 * the name ids and their device index are static, so all instances share them and WarmShader
 * rebuilds them once per new device.
 */
namespace Rendering.Material {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class ExtendedVertexLightShader : global::Xen.Graphics.ShaderSystem.BaseShader {
        
        /// <summary>
        /// Device index the static shaders and name ids belong to. It is 0 until the first
        /// WarmShader, and because it is static one rebuild serves every instance.
        /// </summary>
        private static int gd;
        
        /// <summary>
        /// Shared by all instances; WarmShader disposes the old pair before creating one for a new
        /// device.
        /// </summary>
        private static global::Microsoft.Xna.Framework.Graphics.VertexShader vs;
        
        private static global::Microsoft.Xna.Framework.Graphics.PixelShader ps;
        
        /// <summary>
        /// Ids of "ambient", "v_lights" and "p_lights" for the current device, filled by gdInit and
        /// compared with the id passed to the SetAttribute overrides.
        /// </summary>
        private static int cid0;
        
        private static int cid1;
        
        private static int cid2;
        
        /// <summary>
        /// Per-instance counters for the view point, world and world-view-projection values, passed
        /// by ref alongside their registers in Bind; all three start at -1.
        /// </summary>
        private int sc0;
        
        private int sc1;
        
        private int sc2;
        
        /// <summary>
        /// Mask of pixel sampler slots to resend: bit 0 is slot 0 (CustomTexture with
        /// CustomTextureSampler), bit 1 is slot 1 (CustomNormalMap with CustomNormalMapSampler).
        /// </summary>
        private int psm;
        
        /// <summary>
        /// ts0 is the normal map sampler and pairs with tx1 in slot 1, while ts1 pairs with tx0 in
        /// slot 0, so the digits do not line up.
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
        /// Vertex registers, one Vector4 each: 0-3 world, 4-7 world-view-projection, 8 view point,
        /// 9 ambient, 10-21 v_lights.
        /// </summary>
        private readonly global::Xen.Graphics.ShaderSystem.Constants.ConstantArray vreg;
        
        private readonly global::Xen.Graphics.ShaderSystem.Constants.ConstantArray preg;
        
        /// <summary>
        /// v_lights window over vreg, 12 entries starting at register 10.
        /// </summary>
        private readonly global::Xen.Graphics.ShaderSystem.Constants.IArray<global::Microsoft.Xna.Framework.Vector4> ca1;
        
        private readonly global::Xen.Graphics.ShaderSystem.Constants.IArray<global::Microsoft.Xna.Framework.Vector4> ca2;
        
        public ExtendedVertexLightShader() {
            // 22 = two 4-register matrices + view point + ambient + 12 light registers.
            this.vreg = new global::Xen.Graphics.ShaderSystem.Constants.ConstantArray(22);
            this.preg = new global::Xen.Graphics.ShaderSystem.Constants.ConstantArray(16);
            this.sc0 = -1;
            this.sc1 = -1;
            this.sc2 = -1;
            this.ca1 = new global::Xen.Graphics.ShaderSystem.Constants.Vector4Array(this.vreg, 10, 12);
            this.ca2 = new global::Xen.Graphics.ShaderSystem.Constants.Vector4Array(this.preg, 0, 16);
            // Every bit is set, so the first Bind sends both sampler slots even if no texture was
            // ever assigned.
            this.psm = int.MaxValue;
            this.ts0 = ((global::Xen.Graphics.State.TextureSamplerState)(13312));
            this.ts1 = ((global::Xen.Graphics.State.TextureSamplerState)(13312));
        }
        
        /// <summary>
        /// Stores the device index before fetching the ids. Only WarmShader calls it, and only when
        /// the index has changed.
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
            // The statics were built for another device, or never built. Rebuild them and force
            // the shaders and every value out again, since nothing from before can be assumed to
            // be on the GPU.
            if ((deviceIndex != this.LastDeviceIndex)) {
                this.WarmShader(state);
                forceUpdate = true;
                bindShaders = true;
            }
            // Shaders are bound only when the base class's owner flag is also set; constants and
            // samplers are updated either way.
            if ((bindShaders && this.owner)) {
                this.SetShaders(state);
            }
            // The view point lands in register 8 and the transposed matrices in registers 0-3 and
            // 4-7.
            state.SetViewPointVector4(this.vreg.Vector4(8), ref this.sc0);
            state.SetWorldMatrix(this.vreg.Matrix4Transpose(0) /* world */, ref this.sc1);
            state.SetWorldViewProjectionMatrix(this.vreg.Matrix4Transpose(4) /* world view projection */, ref this.sc2);
            if (forceUpdate) {
                psm = int.MaxValue;
            }
            // Example: assigning only CustomNormalMap leaves psm at 2, so slot 1 is sent with tx1
            // and ts0 and slot 0 is skipped.
            if ((psm != 0)) {
                if (((psm & 2) 
                            == 2)) {
                    state.SetPixelShaderSampler(1, tx1, ts0);
                }
                if (((psm & 1) 
                            == 1)) {
                    state.SetPixelShaderSampler(0, tx0, ts1);
                }
                // Clearing the mask stops Changed from reporting the samplers until a setter
                // raises a bit again.
                psm = 0;
            }
            // A block is sent only if its change flag is set or the update is forced, and its flag
            // is cleared once taken. An unchanged block is passed as null.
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
            // Returns the static gd, so every instance tests against the device the shared shaders
            // were built for.
            get {
                return gd;
            }
        }
        
        /// <summary>
        /// Get/Create GPU shaders and bind to graphics device
        /// </summary>
        /// <param name="state">Xen shader system</param>
        protected override void WarmShader(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            if ((gd == state.DeviceUniqueIndex)) {
                return;
            }
            if ((gd != state.DeviceUniqueIndex)) {
                gdInit(state);
            }
            // The old device's pair is disposed before the static fields are overwritten.
            if ((vs != null)) {
                vs.Dispose();
            }
            if ((ps != null)) {
                ps.Dispose();
            }
            // Builds the new pair from the vsb and psb bytes straight into the static fields.
            state.CreateShaders(out vs, out ps, vsb, psb, 107, 9, 0, 0);
        }
        
        protected override bool Changed() {
            // True while any register block or sampler slot still awaits upload.
            return (this.vreg.change | (this.preg.change | (this.psm != 0)));
        }
        
        protected override int GetVertexInputCount() {
            return 6;
        }
        
        /// <summary>
        /// The first value of each group of three matches a register start used above (9, 10, 8, 0
        /// and 4 on the vertex side, 0 on the pixel side). The last value matches the register
        /// count: 22 for vertex, 16 for pixel.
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
                        65548,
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
                        22};
            }
        }
        
        protected virtual void SetShaders(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(vs, ps);
        }
        
        public void SetAmbient(ref global::Microsoft.Xna.Framework.Vector4 value) {
            // Writes register 9 of vreg; the Ambient property and the "ambient" attribute both end
            // here.
            this.vreg.SetVector4(9, ref value);
        }
        
        public global::Microsoft.Xna.Framework.Vector4 Ambient {
            set {
                this.SetAmbient(ref value);
            }
        }
        
        public void SetV_lights(global::Microsoft.Xna.Framework.Vector4[] value) {
            this.ca1.SetArray(value);
        }
        
        public global::Xen.Graphics.ShaderSystem.Constants.IArray<global::Microsoft.Xna.Framework.Vector4> V_lights {
            get {
                return ca1;
            }
        }
        
        public void SetP_lights(global::Microsoft.Xna.Framework.Vector4[] value) {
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
                // Only a real change raises bit 1, so reassigning the current state causes no
                // resend.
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
                // Raises bit 0, the slot shared with CustomTexture.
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
                // Shares bit 1 with CustomNormalMapSampler, so a change to either resends slot 1
                // as a pair.
                if ((this.tx1 != value)) {
                    this.psm |= (1 << 1);
                    this.tx1 = value;
                }
            }
        }
        
        protected override bool SetAttribute(global::Xen.Graphics.ShaderSystem.IShaderSystem state, int id, ref global::Microsoft.Xna.Framework.Vector4 value) {
            // Warming first makes the static ids match the current device; before any warm they
            // are all 0. Any id other than ambient returns false.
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
            // An id matching neither light array returns false.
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
            // Routed through the properties so their change checks and mask bits apply.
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
        /// Shader byte code for CreateShaders. The pixel bytes (item12) are also used by
        /// NormalMapShader and VertexLightNormalMapShader.
        /// </summary>
        private static readonly byte[] vsb = poolFE4804FFB5D044CDA42AB0389711F0B4.item26;
        
        private static readonly byte[] psb = poolFE4804FFB5D044CDA42AB0389711F0B4.item12;
    }
}
