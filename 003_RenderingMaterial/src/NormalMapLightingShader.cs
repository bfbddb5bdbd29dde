/*
 * Binds a lighting shader pair with a 12-register vertex light array. It keeps per-instance copies
 * of the vertex (vreg) and pixel (preg) constants and pushes only what changed. Bind is the
 * per-draw path: it rebuilds the static pair through WarmShader when the device index has moved,
 * installs it through the virtual SetShaders, refreshes the view and world registers, resends the
 * samplers flagged in psm and uploads dirty constant arrays. Shader objects and name ids are
 * static and shared per device. Textures, samplers and register values belong to each instance.
 */
namespace Rendering.Material {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()] internal class NormalMapLightingShader : Xen.Graphics.ShaderSystem.BaseShader {
        
        /// <summary>
        /// Device index that the static base pair and the name ids belong to. Subclasses keep their
        /// own gd and reach this one through base.WarmShader.
        /// </summary>
        private static int gd;
        
        private static Microsoft.Xna.Framework.Graphics.VertexShader vs;
        
        private static Microsoft.Xna.Framework.Graphics.PixelShader ps;
        
        /// <summary>
        /// Id for "ambient". It and cid1/cid2 are resolved in gdInit and matched in the
        /// SetAttribute overloads.
        /// </summary>
        private static int cid0;
        
        private static readonly int[] vin = new int[] {
                0,
                0,
                0,
                0,
                0,
                3,
                5,
                10,
                0,
                12,
                13,
                14,
                15,
                0,
                0,
                0};
        
        private static int cid1;
        
        private static int cid2;
        
        /// <summary>
        /// sc0 to sc2 start at -1 and are passed by reference to the state's view point,
        /// view-projection and world setters, which may rewrite them between Bind calls.
        /// </summary>
        private int sc0;
        
        private int sc1;
        
        private int sc2;
        
        /// <summary>
        /// Pending-sampler mask: 1 means slot 0 (CustomTexture and CustomTextureSampler) needs
        /// resending, 2 means slot 1 (CustomNormalMap and CustomNormalMapSampler). It is zeroed
        /// after Bind sends them.
        /// </summary>
        private int psm;
        
        /// <summary>
        /// ts0 goes with the normal map and ts1 with CustomTexture, opposite to the tx0/tx1
        /// numbering. Slot 1 receives (tx1, ts0) and slot 0 receives (tx0, ts1).
        /// </summary>
        private Xen.Graphics.State.TextureSamplerState ts0;
        
        private Xen.Graphics.State.TextureSamplerState ts1;
        
        private Microsoft.Xna.Framework.Graphics.Texture2D tx0;
        
        private Microsoft.Xna.Framework.Graphics.Texture2D tx1;
        
        /// <summary>
        /// Sampler and texture ids filled by gdInit for SetSamplerState and SetTexture.
        /// </summary>
        private static int sid0;
        
        private static int sid1;
        
        private static int tid0;
        
        private static int tid1;
        
        private static readonly byte[] vsb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item22;
        
        private static readonly byte[] psb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item12;
        
        /// <summary>
        /// Vertex registers: world 0-3, view-projection 4-7, view point 8, ambient 9 and lights
        /// 10-21. That gives 10 + 12 = 22 slots.
        /// </summary>
        private readonly Xen.Graphics.ShaderSystem.Constants.ConstantArray vreg;
        
        private readonly Xen.Graphics.ShaderSystem.Constants.ConstantArray preg;

        /// <summary>
        /// ca1 views vreg from register 10 for 12 registers, and ca2 covers all 16 pixel registers
        /// of preg.
        /// </summary>
        private readonly Xen.Graphics.ShaderSystem.Constants.IArray<Microsoft.Xna.Framework.Vector4> ca1;

        private readonly Xen.Graphics.ShaderSystem.Constants.IArray<Microsoft.Xna.Framework.Vector4> ca2;

        public NormalMapLightingShader() {
            this.vreg = new Xen.Graphics.ShaderSystem.Constants.ConstantArray(22);
            this.preg = new Xen.Graphics.ShaderSystem.Constants.ConstantArray(16);
            this.sc0 = -1;
            this.sc1 = -1;
            this.sc2 = -1;
            this.ca1 = new Xen.Graphics.ShaderSystem.Constants.Vector4Array(this.vreg, 10, 12);
            this.ca2 = new Xen.Graphics.ShaderSystem.Constants.Vector4Array(this.preg, 0, 16);
            // All bits set, so the first Bind sends both samplers even when nothing was assigned.
            this.psm = int.MaxValue;
            // Both sampler states begin equal, so setting that same value later marks nothing.
            this.ts0 = ((Xen.Graphics.State.TextureSamplerState)(13312));
            this.ts1 = ((Xen.Graphics.State.TextureSamplerState)(13312));
        }
        
        /// <summary>
        /// Stores the device index and looks up all seven parameter names. It runs only from
        /// WarmShader, so ids are refreshed each time the base gd changes.
        /// </summary>
        private static void gdInit(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            Rendering.Material.NormalMapLightingShader.gd = state.DeviceUniqueIndex;
            Rendering.Material.NormalMapLightingShader.cid0 = state.GetNameUniqueID("ambient");
            Rendering.Material.NormalMapLightingShader.cid1 = state.GetNameUniqueID("v_lights");
            Rendering.Material.NormalMapLightingShader.cid2 = state.GetNameUniqueID("p_lights");
            Rendering.Material.NormalMapLightingShader.sid0 = state.GetNameUniqueID("CustomNormalMapSampler");
            Rendering.Material.NormalMapLightingShader.sid1 = state.GetNameUniqueID("CustomTextureSampler");
            Rendering.Material.NormalMapLightingShader.tid0 = state.GetNameUniqueID("CustomTexture");
            Rendering.Material.NormalMapLightingShader.tid1 = state.GetNameUniqueID("CustomNormalMap");
        }
        
        /// <summary>
        /// The order matters because the device check can force changed and constantstoo, and the
        /// later steps read them to reinstall shaders, resend samplers and upload both arrays.
        /// </summary>
        public override void Bind(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            bool changed = false;
            bool constantstoo = false;
            int lgd = state.Begin(this, 1, 0, out changed, out constantstoo);
            // LastDeviceIndex is virtual, so each subclass checks its own pair. A mismatch
            // rebuilds that pair and marks all state stale.
            if ((lgd != this.LastDeviceIndex)) {
                this.WarmShader(state);
                constantstoo = true;
                changed = true;
            }
            // Only the owner installs shaders. Registers and samplers are still updated for a
            // non-owner.
            if ((changed && this.owner)) {
                this.SetShaders(state);
            }
            // These write vreg registers 8, 4 and 0 before the vreg.change test, so anything they
            // alter goes out in this same call.
            state.SetViewPointVector4(this.vreg.Vector4(8), ref this.sc0);
            state.SetViewProjectionMatrix(this.vreg.Matrix4Transpose(4), ref this.sc1);
            state.SetWorldMatrix(this.vreg.Matrix4Transpose(0), ref this.sc2);
            // After a device change or forced refresh, both sampler slots are rebound.
            if (constantstoo) {
                this.psm = int.MaxValue;
            }
            if ((this.psm != 0)) {
                // Example: assigning only CustomTexture leaves psm at 1, so only slot 0 is sent
                // and slot 1 is untouched.
                if (((this.psm & 2) == 2)) {
                    state.SetPixelShaderSampler(1, this.tx1, this.ts0);
                }
                if (((this.psm & 1) == 1)) {
                    state.SetPixelShaderSampler(0, this.tx0, this.ts1);
                }
                this.psm = 0;
            }
            Microsoft.Xna.Framework.Vector4[] vw = null;
            // change is cleared once the array is taken, so a material that has not changed
            // uploads nothing on later draws.
            if ((this.vreg.change || constantstoo)) {
                vw = this.vreg.array;
                this.vreg.change = false;
            }
            Microsoft.Xna.Framework.Vector4[] pw = null;
            if ((this.preg.change || constantstoo)) {
                pw = this.preg.array;
                this.preg.change = false;
            }
            // A null side leaves that register set unchanged. Nothing is sent when neither
            // changed.
            if (((pw != null) || (vw != null))) {
                state.SetShaderConstants(vw, pw);
            }
        }
        
        /// <summary>
        /// Subclasses return their own gd here, which makes Bind rebuild the subclass pair rather
        /// than this one.
        /// </summary>
        protected virtual int LastDeviceIndex {
            get {
                return Rendering.Material.NormalMapLightingShader.gd;
            }
        }

        /// <summary>
        /// Leaves at once if the static pair already matches the device. Otherwise it re-resolves
        /// ids, releases the pair from the previous device and builds a new one.
        /// </summary>
        protected override void WarmShader(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            if ((Rendering.Material.NormalMapLightingShader.gd == state.DeviceUniqueIndex)) {
                return;
            }
            if ((Rendering.Material.NormalMapLightingShader.gd != state.DeviceUniqueIndex)) {
                Rendering.Material.NormalMapLightingShader.gdInit(state);
            }
            if ((Rendering.Material.NormalMapLightingShader.vs != null)) {
                Rendering.Material.NormalMapLightingShader.vs.Dispose();
            }
            if ((Rendering.Material.NormalMapLightingShader.ps != null)) {
                Rendering.Material.NormalMapLightingShader.ps.Dispose();
            }
            state.CreateShaders(out Rendering.Material.NormalMapLightingShader.vs, out Rendering.Material.NormalMapLightingShader.ps, Rendering.Material.NormalMapLightingShader.vsb, Rendering.Material.NormalMapLightingShader.psb, 106, 9, 0, 0);
        }

        /// <summary>
        /// True if either register array is dirty or any sampler bit is pending. A new instance
        /// always reports true, since psm starts at int.MaxValue.
        /// </summary>
        protected override bool Changed() {
            return (this.vreg.change | (this.preg.change | (this.psm != 0)));
        }

        /// <summary>
        /// The base pair takes 8 inputs. The Textured and Coloured variants report 7 and Basic
        /// reports 6.
        /// </summary>
        protected override int GetVertexInputCount() {
            return 8;
        }

        /// <summary>
        /// Each triple begins with a register used here: 9 ambient, 10 lights, 8 view point, 4
        /// view-projection, 0 world, and 0 for the pixel lights. The following value's low 16 bits
        /// give its register count (65548 = 65536 + 12, 65537 = 65536 + 1). The last entry equals
        /// the array size, 22 or 16. These must move together with the ConstantArray and
        /// Vector4Array sizes if the light count changes.
        /// </summary>
        protected override int[] GetShaderConstantHash(bool ps) {
            if (ps) {
                return new int[] {
                        0,
                        65552,
                        699171923,
                        16};
            }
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
                    4,
                    262148,
                    250458472,
                    0,
                    262148,
                    -1040038837,
                    22};
        }
        
        /// <summary>
        /// Installs the base pair. Each subclass overrides this with its own.
        /// </summary>
        protected virtual void SetShaders(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(Rendering.Material.NormalMapLightingShader.vs, Rendering.Material.NormalMapLightingShader.ps);
        }

        /// <summary>
        /// Puts ambient in vreg register 9 for the next Bind to upload.
        /// </summary>
        public void SetAmbient(ref Microsoft.Xna.Framework.Vector4 value) {
            this.vreg.SetVector4(9, ref value);
        }

        /// <summary>
        /// Write-only; there is no way to read ambient back here.
        /// </summary>
        public Microsoft.Xna.Framework.Vector4 Ambient {
            set {
                this.SetAmbient(ref value);
            }
        }

        /// <summary>
        /// Writes through ca1 into vreg registers 10 to 21.
        /// </summary>
        public void SetV_lights(Microsoft.Xna.Framework.Vector4[] value) {
            this.ca1.SetArray(value);
        }

        public Xen.Graphics.ShaderSystem.Constants.IArray<Microsoft.Xna.Framework.Vector4> V_lights {
            get {
                return this.ca1;
            }
        }

        /// <summary>
        /// Writes through ca2 into the 16 pixel registers.
        /// </summary>
        public void SetP_lights(Microsoft.Xna.Framework.Vector4[] value) {
            this.ca2.SetArray(value);
        }

        public Xen.Graphics.ShaderSystem.Constants.IArray<Microsoft.Xna.Framework.Vector4> P_lights {
            get {
                return this.ca2;
            }
        }

        /// <summary>
        /// A real change sets bit 2, shared with CustomNormalMap, because both go to slot 1
        /// together.
        /// </summary>
        public Xen.Graphics.State.TextureSamplerState CustomNormalMapSampler {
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
        /// Uses bit 1, shared with CustomTexture for slot 0.
        /// </summary>
        public Xen.Graphics.State.TextureSamplerState CustomTextureSampler {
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

        public Microsoft.Xna.Framework.Graphics.Texture2D CustomTexture {
            get {
                return this.tx0;
            }
            set {
                // Reassigning the same texture sets no bit, so no rebind happens.
                if ((this.tx0 != value)) {
                    this.psm = (this.psm | 1);
                    this.tx0 = value;
                }
            }
        }

        public Microsoft.Xna.Framework.Graphics.Texture2D CustomNormalMap {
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

        /// <summary>
        /// Runs WarmShader when the base gd differs so that gdInit can run before cid0 is compared.
        /// Ids other than ambient return false.
        /// </summary>
        protected override bool SetAttribute(Xen.Graphics.ShaderSystem.IShaderSystem state, int id, ref Microsoft.Xna.Framework.Vector4 value) {
            if ((Rendering.Material.NormalMapLightingShader.gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            if ((id == Rendering.Material.NormalMapLightingShader.cid0)) {
                this.SetAmbient(ref value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the v_lights and p_lights ids to their array views. Other ids return false.
        /// </summary>
        protected override bool SetAttribute(Xen.Graphics.ShaderSystem.IShaderSystem state, int id, Microsoft.Xna.Framework.Vector4[] value) {
            if ((Rendering.Material.NormalMapLightingShader.gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            if ((id == Rendering.Material.NormalMapLightingShader.cid1)) {
                this.SetV_lights(value);
                return true;
            }
            if ((id == Rendering.Material.NormalMapLightingShader.cid2)) {
                this.SetP_lights(value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the properties, so only a real change flags psm.
        /// </summary>
        protected override bool SetSamplerState(Xen.Graphics.ShaderSystem.IShaderSystem state, int id, Xen.Graphics.State.TextureSamplerState value) {
            if ((Rendering.Material.NormalMapLightingShader.gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            if ((id == Rendering.Material.NormalMapLightingShader.sid0)) {
                this.CustomNormalMapSampler = value;
                return true;
            }
            if ((id == Rendering.Material.NormalMapLightingShader.sid1)) {
                this.CustomTextureSampler = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// tid0 maps to CustomTexture (slot 0) and tid1 to CustomNormalMap (slot 1). Other ids
        /// return false.
        /// </summary>
        protected override bool SetTexture(Xen.Graphics.ShaderSystem.IShaderSystem state, int id, Microsoft.Xna.Framework.Graphics.Texture2D value) {
            if ((Rendering.Material.NormalMapLightingShader.gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            if ((id == Rendering.Material.NormalMapLightingShader.tid0)) {
                this.CustomTexture = value;
                return true;
            }
            if ((id == Rendering.Material.NormalMapLightingShader.tid1)) {
                this.CustomNormalMap = value;
                return true;
            }
            return false;
        }
    }
}
