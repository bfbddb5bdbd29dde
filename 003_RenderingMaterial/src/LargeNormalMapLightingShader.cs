/*
 * Binds a lighting shader pair with a 24-register vertex light array, keeping per-instance copies
 * of the vertex (vreg) and pixel (preg) constants and pushing only what changed. Bind runs per
 * draw: when the device index has moved it rebuilds the static pair through WarmShader, installs
 * it through the virtual SetShaders, refreshes the view and world registers, resends the samplers
 * flagged in psm, then uploads dirty constant arrays. Shader objects and parameter ids are static
 * and shared per device. Textures, samplers and register values belong to each instance.
 */
namespace Rendering.Material {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()] internal class LargeNormalMapLightingShader : Xen.Graphics.ShaderSystem.BaseShader {
        
        /// <summary>
        /// Device index that the static base pair and the name ids were built for. Each subclass
        /// keeps its own gd and reaches this one through base.WarmShader.
        /// </summary>
        private static int gd;
        
        private static Microsoft.Xna.Framework.Graphics.VertexShader vs;
        
        private static Microsoft.Xna.Framework.Graphics.PixelShader ps;
        
        /// <summary>
        /// Ids for "ambient", "v_lights" and "p_lights" (cid0 to cid2). They are resolved per
        /// device in gdInit and compared with incoming ids in the SetAttribute overloads.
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
        /// view-projection and world setters in Bind, which may rewrite them between calls. Each
        /// instance has its own three.
        /// </summary>
        private int sc0;
        
        private int sc1;
        
        private int sc2;
        
        /// <summary>
        /// Bit mask of samplers to resend. Bit value 1 stands for slot 0 (CustomTexture with
        /// CustomTextureSampler) and 2 for slot 1 (CustomNormalMap with CustomNormalMapSampler).
        /// Bind clears it to 0 after sending.
        /// </summary>
        private int psm;
        
        /// <summary>
        /// ts0 pairs with the normal map and ts1 with CustomTexture, the reverse of the tx0/tx1
        /// order. Slot 1 therefore gets (tx1, ts0) and slot 0 gets (tx0, ts1).
        /// </summary>
        private Xen.Graphics.State.TextureSamplerState ts0;
        
        private Xen.Graphics.State.TextureSamplerState ts1;
        
        private Microsoft.Xna.Framework.Graphics.Texture2D tx0;
        
        private Microsoft.Xna.Framework.Graphics.Texture2D tx1;
        
        /// <summary>
        /// Sampler and texture name ids, filled by gdInit and matched in SetSamplerState and
        /// SetTexture.
        /// </summary>
        private static int sid0;
        
        private static int sid1;
        
        private static int tid0;
        
        private static int tid1;
        
        private static readonly byte[] vsb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item23;
        
        private static readonly byte[] psb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item12;
        
        /// <summary>
        /// Vertex register layout: world matrix 0-3, view-projection 4-7, view point 8, ambient 9
        /// and lights 10-33. That makes 10 + 24 = 34 slots.
        /// </summary>
        private readonly Xen.Graphics.ShaderSystem.Constants.ConstantArray vreg;
        
        private readonly Xen.Graphics.ShaderSystem.Constants.ConstantArray preg;

        /// <summary>
        /// ca1 views vreg from register 10 for 24 registers, and ca2 views preg from 0 for all 16.
        /// Writes through them go into the arrays that Bind uploads.
        /// </summary>
        private readonly Xen.Graphics.ShaderSystem.Constants.IArray<Microsoft.Xna.Framework.Vector4> ca1;

        private readonly Xen.Graphics.ShaderSystem.Constants.IArray<Microsoft.Xna.Framework.Vector4> ca2;

        public LargeNormalMapLightingShader() {
            this.vreg = new Xen.Graphics.ShaderSystem.Constants.ConstantArray(34);
            this.preg = new Xen.Graphics.ShaderSystem.Constants.ConstantArray(16);
            this.sc0 = -1;
            this.sc1 = -1;
            this.sc2 = -1;
            this.ca1 = new Xen.Graphics.ShaderSystem.Constants.Vector4Array(this.vreg, 10, 24);
            this.ca2 = new Xen.Graphics.ShaderSystem.Constants.Vector4Array(this.preg, 0, 16);
            // With every bit set, the first Bind sends both samplers even if no texture or sampler
            // was ever assigned.
            this.psm = int.MaxValue;
            // Both sampler states start from the same value, so assigning that value later sets no
            // psm bit.
            this.ts0 = ((Xen.Graphics.State.TextureSamplerState)(13312));
            this.ts1 = ((Xen.Graphics.State.TextureSamplerState)(13312));
        }
        
        /// <summary>
        /// Records the device index and resolves all seven parameter names to ids. It is called
        /// only from WarmShader, so the ids are refreshed whenever the base gd changes.
        /// </summary>
        private static void gdInit(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            Rendering.Material.LargeNormalMapLightingShader.gd = state.DeviceUniqueIndex;
            Rendering.Material.LargeNormalMapLightingShader.cid0 = state.GetNameUniqueID("ambient");
            Rendering.Material.LargeNormalMapLightingShader.cid1 = state.GetNameUniqueID("v_lights");
            Rendering.Material.LargeNormalMapLightingShader.cid2 = state.GetNameUniqueID("p_lights");
            Rendering.Material.LargeNormalMapLightingShader.sid0 = state.GetNameUniqueID("CustomNormalMapSampler");
            Rendering.Material.LargeNormalMapLightingShader.sid1 = state.GetNameUniqueID("CustomTextureSampler");
            Rendering.Material.LargeNormalMapLightingShader.tid0 = state.GetNameUniqueID("CustomTexture");
            Rendering.Material.LargeNormalMapLightingShader.tid1 = state.GetNameUniqueID("CustomNormalMap");
        }
        
        /// <summary>
        /// Step order matters: a device change forces changed and constantstoo, which the later
        /// steps read to reinstall shaders, resend samplers and upload both constant arrays.
        /// </summary>
        public override void Bind(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            bool changed = false;
            bool constantstoo = false;
            int lgd = state.Begin(this, 1, 0, out changed, out constantstoo);
            // LastDeviceIndex is virtual, so a subclass compares against its own pair's device. A
            // mismatch rebuilds that pair and treats everything as stale.
            if ((lgd != this.LastDeviceIndex)) {
                this.WarmShader(state);
                constantstoo = true;
                changed = true;
            }
            // Only the owner installs the shader pair. A non-owner still updates registers and
            // samplers below.
            if ((changed && this.owner)) {
                this.SetShaders(state);
            }
            // The view point, view-projection and world go to vreg registers 8, 4 and 0 before the
            // vreg.change test, so anything these writes change is uploaded in this same call.
            state.SetViewPointVector4(this.vreg.Vector4(8), ref this.sc0);
            state.SetViewProjectionMatrix(this.vreg.Matrix4Transpose(4), ref this.sc1);
            state.SetWorldMatrix(this.vreg.Matrix4Transpose(0), ref this.sc2);
            // After a device change or a forced refresh, all bits are set again, so both texture
            // slots are rebound.
            if (constantstoo) {
                this.psm = int.MaxValue;
            }
            if ((this.psm != 0)) {
                // Example: setting only CustomNormalMap leaves psm at 2, so only slot 1 is sent
                // and slot 0 keeps its earlier binding.
                if (((this.psm & 2) == 2)) {
                    state.SetPixelShaderSampler(1, this.tx1, this.ts0);
                }
                if (((this.psm & 1) == 1)) {
                    state.SetPixelShaderSampler(0, this.tx0, this.ts1);
                }
                this.psm = 0;
            }
            Microsoft.Xna.Framework.Vector4[] vw = null;
            // Clearing change once the array is taken means an unchanged material uploads nothing
            // on later draws.
            if ((this.vreg.change || constantstoo)) {
                vw = this.vreg.array;
                this.vreg.change = false;
            }
            Microsoft.Xna.Framework.Vector4[] pw = null;
            if ((this.preg.change || constantstoo)) {
                pw = this.preg.array;
                this.preg.change = false;
            }
            // A null side means that set of registers is not rewritten. The call is skipped
            // entirely when neither side changed.
            if (((pw != null) || (vw != null))) {
                state.SetShaderConstants(vw, pw);
            }
        }
        
        /// <summary>
        /// Each subclass overrides this to return its own gd, which makes Bind warm the subclass
        /// pair rather than this one.
        /// </summary>
        protected virtual int LastDeviceIndex {
            get {
                return Rendering.Material.LargeNormalMapLightingShader.gd;
            }
        }

        /// <summary>
        /// Returns early when the static pair already matches the device. Otherwise it refreshes
        /// the ids, releases the previous device's pair and builds a new one from vsb and psb.
        /// </summary>
        protected override void WarmShader(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            if ((Rendering.Material.LargeNormalMapLightingShader.gd == state.DeviceUniqueIndex)) {
                return;
            }
            if ((Rendering.Material.LargeNormalMapLightingShader.gd != state.DeviceUniqueIndex)) {
                Rendering.Material.LargeNormalMapLightingShader.gdInit(state);
            }
            if ((Rendering.Material.LargeNormalMapLightingShader.vs != null)) {
                Rendering.Material.LargeNormalMapLightingShader.vs.Dispose();
            }
            if ((Rendering.Material.LargeNormalMapLightingShader.ps != null)) {
                Rendering.Material.LargeNormalMapLightingShader.ps.Dispose();
            }
            state.CreateShaders(out Rendering.Material.LargeNormalMapLightingShader.vs, out Rendering.Material.LargeNormalMapLightingShader.ps, Rendering.Material.LargeNormalMapLightingShader.vsb, Rendering.Material.LargeNormalMapLightingShader.psb, 172, 9, 0, 0);
        }

        /// <summary>
        /// Returns true when either register array is dirty or any sampler bit is pending. Because
        /// psm starts at int.MaxValue, a new instance reports a change until its first Bind.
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
        /// Each triple starts with a register used here: 9 ambient, 10 lights, 8 view point, 4
        /// view-projection, 0 world, and 0 for the pixel lights. The next value's low 16 bits equal
        /// that register count (65560 = 65536 + 24, 262148 = 262144 + 4). The closing value equals
        /// the array size, 34 or 16. Changing the light count moves these entries together with the
        /// ConstantArray and Vector4Array sizes.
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
                    65560,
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
                    34};
        }
        
        /// <summary>
        /// Installs the base pair. Subclasses override this to install their own pair instead.
        /// </summary>
        protected virtual void SetShaders(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(Rendering.Material.LargeNormalMapLightingShader.vs, Rendering.Material.LargeNormalMapLightingShader.ps);
        }

        /// <summary>
        /// Writes ambient into vreg register 9 for the next Bind to upload.
        /// </summary>
        public void SetAmbient(ref Microsoft.Xna.Framework.Vector4 value) {
            this.vreg.SetVector4(9, ref value);
        }

        /// <summary>
        /// Write-only: the current ambient cannot be read back through this class.
        /// </summary>
        public Microsoft.Xna.Framework.Vector4 Ambient {
            set {
                this.SetAmbient(ref value);
            }
        }

        /// <summary>
        /// Writes through ca1, so the values land in vreg registers 10 to 33.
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
        /// A real change sets bit 2, the same bit as CustomNormalMap, because both are sent
        /// together to slot 1. Assigning the current value does nothing.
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
        /// Shares bit 1 with CustomTexture, since both go to slot 0.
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

        /// <summary>
        /// Reassigning the same texture sets no bit, so no rebind follows.
        /// </summary>
        public Microsoft.Xna.Framework.Graphics.Texture2D CustomTexture {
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
        /// Calls WarmShader when the base gd differs so that gdInit can run before cid0 is
        /// compared. Returns false for any id other than ambient.
        /// </summary>
        protected override bool SetAttribute(Xen.Graphics.ShaderSystem.IShaderSystem state, int id, ref Microsoft.Xna.Framework.Vector4 value) {
            if ((Rendering.Material.LargeNormalMapLightingShader.gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            if ((id == Rendering.Material.LargeNormalMapLightingShader.cid0)) {
                this.SetAmbient(ref value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Routes the v_lights and p_lights ids to their array views. Any other id returns false.
        /// </summary>
        protected override bool SetAttribute(Xen.Graphics.ShaderSystem.IShaderSystem state, int id, Microsoft.Xna.Framework.Vector4[] value) {
            if ((Rendering.Material.LargeNormalMapLightingShader.gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            if ((id == Rendering.Material.LargeNormalMapLightingShader.cid1)) {
                this.SetV_lights(value);
                return true;
            }
            if ((id == Rendering.Material.LargeNormalMapLightingShader.cid2)) {
                this.SetP_lights(value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Goes through the properties, so only a real change sets the psm bit.
        /// </summary>
        protected override bool SetSamplerState(Xen.Graphics.ShaderSystem.IShaderSystem state, int id, Xen.Graphics.State.TextureSamplerState value) {
            if ((Rendering.Material.LargeNormalMapLightingShader.gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            if ((id == Rendering.Material.LargeNormalMapLightingShader.sid0)) {
                this.CustomNormalMapSampler = value;
                return true;
            }
            if ((id == Rendering.Material.LargeNormalMapLightingShader.sid1)) {
                this.CustomTextureSampler = value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// tid0 maps to CustomTexture (slot 0) and tid1 to CustomNormalMap (slot 1). Unknown ids
        /// return false.
        /// </summary>
        protected override bool SetTexture(Xen.Graphics.ShaderSystem.IShaderSystem state, int id, Microsoft.Xna.Framework.Graphics.Texture2D value) {
            if ((Rendering.Material.LargeNormalMapLightingShader.gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            if ((id == Rendering.Material.LargeNormalMapLightingShader.tid0)) {
                this.CustomTexture = value;
                return true;
            }
            if ((id == Rendering.Material.LargeNormalMapLightingShader.tid1)) {
                this.CustomNormalMap = value;
                return true;
            }
            return false;
        }
    }
}
