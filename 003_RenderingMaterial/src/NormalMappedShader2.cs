/*
 * Drives a normal-mapped shader pair with per-instance constants: 250 vertex registers for the
 * world, view-projection, view point, ambient and blend matrices, plus 16 pixel-light registers.
 * Setters and the ID-based SetAttribute, SetSamplerState and SetTexture overrides record values
 * and mark them pending. Bind then rebuilds the static shaders if the device changed, sets them
 * current, writes the view transforms, resends flagged samplers and uploads only the arrays that
 * need it. The shaders and name IDs are static, shared across instances and refreshed per device
 * by WarmShader.
 */
using Xen.Graphics.ShaderSystem;
using Xen.Graphics.ShaderSystem.Constants;
using Xen.Graphics.State;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Rendering.Material {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class NormalMappedShader2 : BaseShader {

        /// <summary>
        /// Holds the device index that the shared shaders and IDs belong to. Every lookup method
        /// checks it before matching IDs.
        /// </summary>
        private static int gd;

        private static global::Microsoft.Xna.Framework.Graphics.VertexShader vs;

        private static global::Microsoft.Xna.Framework.Graphics.PixelShader ps;

        /// <summary>
        /// These are name IDs filled by gdInit: cid0 for ambient, cid1 for blendMatrices and cid2
        /// for p_lights.
        /// </summary>
        private static int cid0;

        private static int cid1;

        private static int cid2;

        /// <summary>
        /// These are counter fields that begin at -1 and are passed by reference in Bind: sc0 to
        /// the view-point setter, sc1 to the view-projection setter and sc2 to the world setter.
        /// </summary>
        private int sc0;

        private int sc1;

        private int sc2;

        /// <summary>
        /// Holds a sampler resend mask. Bit 1 stands for slot 0 (tx0 with ts1) and bit 2 for slot 1
        /// (tx1 with ts0). int.MaxValue forces both bits, and Bind resets the mask to 0.
        /// </summary>
        private int psm;

        /// <summary>
        /// ts0 belongs to CustomNormalMapSampler and ts1 to CustomTextureSampler, and both start
        /// from the same state value set in the constructor.
        /// </summary>
        private global::Xen.Graphics.State.TextureSamplerState ts0;

        private global::Xen.Graphics.State.TextureSamplerState ts1;

        /// <summary>
        /// tx0 backs CustomTexture and is bound at slot 0, while tx1 backs CustomNormalMap and is
        /// bound at slot 1.
        /// </summary>
        private global::Microsoft.Xna.Framework.Graphics.Texture2D tx0;

        private global::Microsoft.Xna.Framework.Graphics.Texture2D tx1;

        /// <summary>
        /// These are sampler and texture name IDs, filled by gdInit and compared in SetSamplerState
        /// and SetTexture.
        /// </summary>
        private static int sid0;

        private static int sid1;

        private static int tid0;

        private static int tid1;

        /// <summary>
        /// Holds the vertex constants. Bind sends the whole array when its change flag is set or
        /// the state is stale, then clears the flag.
        /// </summary>
        private readonly global::Xen.Graphics.ShaderSystem.Constants.ConstantArray vreg;

        private readonly global::Xen.Graphics.ShaderSystem.Constants.ConstantArray preg;

        /// <summary>
        /// ca1 covers vertex registers 34 to 249. ca2 covers all 16 pixel registers, not vertex
        /// registers.
        /// </summary>
        private readonly global::Xen.Graphics.ShaderSystem.Constants.IArray<Microsoft.Xna.Framework.Vector4> ca1;

        private readonly global::Xen.Graphics.ShaderSystem.Constants.IArray<Microsoft.Xna.Framework.Vector4> ca2;

        private static readonly int[] vin = new int[] {
                0,
                1,
                2,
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
                0,
                0,
                0};

        /// <summary>
        /// These vertex bytes differ from NormalMappedLitShader's item25, while the pixel bytes in
        /// item12 are shared.
        /// </summary>
        private static readonly byte[] vsb = global::Rendering.Material.MaterialPool.item24;

        private static readonly byte[] psb = global::Rendering.Material.MaterialPool.item12;

        /// <summary>
        /// Worked example: ca1 starts at register 34 with length 216, so it ends at 249, filling
        /// vreg up to its size of 250. psm starts at int.MaxValue so that the first Bind sends both
        /// samplers.
        /// </summary>
        public NormalMappedShader2() {
            this.vreg = new global::Xen.Graphics.ShaderSystem.Constants.ConstantArray(250);
            this.preg = new global::Xen.Graphics.ShaderSystem.Constants.ConstantArray(16);
            this.sc0 = -1;
            this.sc1 = -1;
            this.sc2 = -1;
            this.ca1 = new Vector4Array(this.vreg, 34, 216);
            this.ca2 = new Vector4Array(this.preg, 0, 16);
            this.psm = int.MaxValue;
            this.ts0 = ((global::Xen.Graphics.State.TextureSamplerState)(13312));
            this.ts1 = ((global::Xen.Graphics.State.TextureSamplerState)(13312));
        }

        /// <summary>
        /// Called only from WarmShader when the device changes. It records the device and resolves
        /// each parameter name to the ID that the lookup overrides compare against.
        /// </summary>
        private static void gdInit(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            gd = state.DeviceUniqueIndex;
            cid0 = state.GetNameUniqueID("ambient");
            cid1 = state.GetNameUniqueID("blendMatrices");
            cid2 = state.GetNameUniqueID("p_lights");
            sid0 = state.GetNameUniqueID("CustomNormalMapSampler");
            sid1 = state.GetNameUniqueID("CustomTextureSampler");
            tid0 = state.GetNameUniqueID("CustomTexture");
            tid1 = state.GetNameUniqueID("CustomNormalMap");
        }

        public override void Bind(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            bool bindShaders;
            bool changed;
            // Begin reports whether this shader must be made current (bindShaders) and whether the
            // cached GPU state is stale (changed).
            int deviceIndex = state.Begin(this, 1, 0, out bindShaders, out changed);
            // After a device change the shaders are rebuilt before anything is set, and forcing
            // both flags resends the shader pair, both samplers and both register arrays.
            if ((deviceIndex != this.CachedDeviceIndex)) {
                this.WarmShader(state);
                changed = true;
                bindShaders = true;
            }
            // The pair is made current only when Begin or a device change calls for it, and only
            // if this instance is the owner.
            if ((bindShaders && this.owner)) {
                this.SetShaders(state);
            }
            // View transforms go into fixed vertex registers: the view point at 8, the
            // view-projection matrix starting at 4 and the world matrix starting at 0.
            state.SetViewPointVector4(this.vreg.Vector4(8), ref this.sc0);
            state.SetViewProjectionMatrix(this.vreg.Matrix4Transpose(4), ref this.sc1);
            state.SetWorldMatrix(this.vreg.Matrix3Transpose(0), ref this.sc2);
            // When the state is stale, every psm bit is set so that both samplers are resent.
            if (changed) {
                this.psm = int.MaxValue;
            }
            if ((this.psm != 0)) {
                // Slot 1 gets the normal map with ts0, and slot 0 gets the texture with ts1. For
                // example, changing only CustomNormalMapSampler gives psm 2, so only slot 1 is
                // sent.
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
            // Each array is passed only when it is dirty or forced, and its flag is cleared when
            // it is taken. When neither array is taken, SetShaderConstants is skipped.
            global::Microsoft.Xna.Framework.Vector4[] vce = null;
            if ((this.vreg.change || changed)) {
                vce = this.vreg.array;
                this.vreg.change = false;
            }
            global::Microsoft.Xna.Framework.Vector4[] vcp = null;
            if ((this.preg.change || changed)) {
                vcp = this.preg.array;
                this.preg.change = false;
            }
            if (((vcp != null) 
                        || (vce != null))) {
                state.SetShaderConstants(vce, vcp);
            }
        }

        /// <summary>
        /// Bind compares Begin's device index with this value, which is the static gd.
        /// </summary>
        protected virtual int CachedDeviceIndex {
            get {
                return gd;
            }
        }

        /// <summary>
        /// Returns early for the current device. Otherwise gdInit stores the new index and IDs, and
        /// any old shaders are disposed before CreateShaders assigns new ones to the static fields.
        /// </summary>
        protected override void WarmShader(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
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
            state.CreateShaders(out vs, out ps, vsb, psb, 69, 9, 0, 0);
        }

        /// <summary>
        /// Returns true while either register array is dirty or a sampler bit remains set.
        /// </summary>
        protected override bool Changed() {
            return ((this.vreg.change | this.preg.change) 
                        | (this.psm != 0));
        }

        protected override int GetVertexInputCount() {
            return 8;
        }

        /// <summary>
        /// Returns a fixed table for the pixel stage when ps is true and for the vertex stage
        /// otherwise, building a new array on each call.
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
                    34,
                    65752,
                    -902006156,
                    8,
                    65537,
                    1606226950,
                    4,
                    262148,
                    250458472,
                    0,
                    196611,
                    -1040038837,
                    250};
        }

        protected virtual void SetShaders(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(vs, ps);
        }

        /// <summary>
        /// Ambient is stored in vertex register 9.
        /// </summary>
        public void SetAmbient(ref global::Microsoft.Xna.Framework.Vector4 value) {
            this.vreg.SetVector4(9, ref value);
        }

        public global::Microsoft.Xna.Framework.Vector4 Ambient {
            set {
                this.SetAmbient(ref value);
            }
        }

        /// <summary>
        /// Writes through ca1 into the vertex registers starting at 34.
        /// </summary>
        public void SetBlendMatrices(global::Microsoft.Xna.Framework.Vector4[] value) {
            this.ca1.SetArray(value);
        }

        public global::Xen.Graphics.ShaderSystem.Constants.IArray<Microsoft.Xna.Framework.Vector4> BlendMatrices {
            get {
                return this.ca1;
            }
        }

        /// <summary>
        /// Writes through ca2 into the pixel registers.
        /// </summary>
        public void SetP_lights(global::Microsoft.Xna.Framework.Vector4[] value) {
            this.ca2.SetArray(value);
        }

        public global::Xen.Graphics.ShaderSystem.Constants.IArray<Microsoft.Xna.Framework.Vector4> P_lights {
            get {
                return this.ca2;
            }
        }

        public global::Xen.Graphics.State.TextureSamplerState CustomNormalMapSampler {
            get {
                return this.ts0;
            }
            set {
                // Only a different value sets bit 2, so reassigning the same state triggers no
                // resend.
                if ((this.ts0 
                            != value)) {
                    this.psm = (this.psm | 2);
                    this.ts0 = value;
                }
            }
        }

        public global::Xen.Graphics.State.TextureSamplerState CustomTextureSampler {
            get {
                return this.ts1;
            }
            set {
                // Sets bit 1, the same bit CustomTexture uses, because both are sent together at
                // slot 0.
                if ((this.ts1 
                            != value)) {
                    this.psm = (this.psm | 1);
                    this.ts1 = value;
                }
            }
        }

        public global::Microsoft.Xna.Framework.Graphics.Texture2D CustomTexture {
            get {
                return this.tx0;
            }
            set {
                // Sets bit 1 only when the texture changes.
                if ((this.tx0 
                            != value)) {
                    this.psm = (this.psm | 1);
                    this.tx0 = value;
                }
            }
        }

        public global::Microsoft.Xna.Framework.Graphics.Texture2D CustomNormalMap {
            get {
                return this.tx1;
            }
            set {
                // Sets bit 2, shared with CustomNormalMapSampler, for slot 1.
                if ((this.tx1 
                            != value)) {
                    this.psm = (this.psm | 2);
                    this.tx1 = value;
                }
            }
        }

        protected override bool SetAttribute(global::Xen.Graphics.ShaderSystem.IShaderSystem state, int id, ref global::Microsoft.Xna.Framework.Vector4 value) {
            // Warming first ensures that cid0 matches this device's ID before the compare. A false
            // result means the ID is not one of this shader's Vector4 parameters.
            if ((gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            if ((id == cid0)) {
                this.SetAmbient(ref value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps cid1 to the blend matrices and cid2 to the pixel lights. Any other ID returns
        /// false.
        /// </summary>
        protected override bool SetAttribute(global::Xen.Graphics.ShaderSystem.IShaderSystem state, int id, global::Microsoft.Xna.Framework.Vector4[] value) {
            if ((gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            if ((id == cid1)) {
                this.SetBlendMatrices(value);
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
            // Going through the properties sets the matching psm bit only when the value differs.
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

        /// <summary>
        /// Uses the same warm-up and ID match as the other lookups: tid0 maps to CustomTexture and
        /// tid1 to CustomNormalMap, and anything else returns false.
        /// </summary>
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
    }
}
