/*
 * Drives a normal-mapped lit shader pair whose constants live in two per-instance register arrays:
 * 250 vertex registers and 16 pixel registers. Public setters, and the name-ID lookups in the
 * SetAttribute, SetSamplerState and SetTexture overrides, write values into those arrays or into
 * texture fields and mark them pending. Bind then updates the device in order: it rebuilds the
 * static shaders if the device changed, makes them current, writes the view point and the
 * view-projection and world matrices, resends flagged samplers and uploads only the register
 * arrays that need it. The static shaders and name IDs are shared by all instances and refreshed
 * per device by WarmShader.
 */
using Xen.Graphics.ShaderSystem;
using Xen.Graphics.ShaderSystem.Constants;
using Xen.Graphics.State;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Rendering.Material {

    /// <summary>
    /// Like NormalMappedShader2, but adds four vertex-light registers at 10-13 between
    /// ambient and the blend matrices.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class NormalMappedLitShader : BaseShader {

        /// <summary>
        /// Holds the device index that the static shaders and name IDs were built for, shared by
        /// every instance. It is compared with state.DeviceUniqueIndex before any lookup or bind.
        /// </summary>
        private static int gd;

        private static global::Microsoft.Xna.Framework.Graphics.VertexShader vs;

        private static global::Microsoft.Xna.Framework.Graphics.PixelShader ps;

        /// <summary>
        /// These are name IDs resolved by gdInit: cid0 for ambient, cid1 for blendMatrices, cid2
        /// for v_lights and cid3 for p_lights. The SetAttribute overrides match incoming IDs
        /// against them.
        /// </summary>
        private static int cid0;

        private static int cid1;

        private static int cid2;

        private static int cid3;

        /// <summary>
        /// These start at -1 in the constructor and are passed by reference to the view-point,
        /// view-projection and world setters in Bind. sc0, sc1 and sc2 go with those three setters
        /// in that order.
        /// </summary>
        private int sc0;

        private int sc1;

        private int sc2;

        /// <summary>
        /// Holds pending sampler bits. Bit 1 resends slot 0 (CustomTexture with
        /// CustomTextureSampler), and bit 2 resends slot 1 (CustomNormalMap with
        /// CustomNormalMapSampler). int.MaxValue sets both bits, and Bind clears the mask to 0
        /// after sending.
        /// </summary>
        private int psm;

        /// <summary>
        /// ts0 is the normal-map sampler and is sent with tx1, while ts1 is the texture sampler and
        /// is sent with tx0, so the field digits do not match the slots.
        /// </summary>
        private global::Xen.Graphics.State.TextureSamplerState ts0;

        private global::Xen.Graphics.State.TextureSamplerState ts1;

        /// <summary>
        /// tx0 is CustomTexture at pixel slot 0, and tx1 is CustomNormalMap at slot 1.
        /// </summary>
        private global::Microsoft.Xna.Framework.Graphics.Texture2D tx0;

        private global::Microsoft.Xna.Framework.Graphics.Texture2D tx1;

        /// <summary>
        /// These are sampler and texture name IDs, filled by gdInit and matched in SetSamplerState
        /// and SetTexture.
        /// </summary>
        private static int sid0;

        private static int sid1;

        private static int tid0;

        private static int tid1;

        /// <summary>
        /// Bind uploads this array whenever its change flag is set or Begin reports stale state,
        /// and clears the flag as it does so.
        /// </summary>
        private readonly global::Xen.Graphics.ShaderSystem.Constants.ConstantArray vreg;

        private readonly global::Xen.Graphics.ShaderSystem.Constants.ConstantArray preg;

        /// <summary>
        /// These are views onto the register arrays: ca1 covers vertex registers 34 to 249, ca2
        /// covers registers 10 to 13, and ca3 covers all 16 pixel registers.
        /// </summary>
        private readonly global::Xen.Graphics.ShaderSystem.Constants.IArray<Microsoft.Xna.Framework.Vector4> ca1;

        private readonly global::Xen.Graphics.ShaderSystem.Constants.IArray<Microsoft.Xna.Framework.Vector4> ca2;

        private readonly global::Xen.Graphics.ShaderSystem.Constants.IArray<Microsoft.Xna.Framework.Vector4> ca3;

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
        /// These vertex bytes differ from NormalMappedShader2's item24, while the pixel bytes in
        /// item12 are the same in both classes.
        /// </summary>
        private static readonly byte[] vsb = global::Rendering.Material.MaterialPool.item25;

        private static readonly byte[] psb = global::Rendering.Material.MaterialPool.item12;

        /// <summary>
        /// Worked example: ca1 starts at 34 with length 216, so it ends at 249, the last of the 250
        /// vertex registers. psm starts at int.MaxValue, so the first Bind sends both samplers even
        /// if no texture was ever set.
        /// </summary>
        public NormalMappedLitShader() {
            this.vreg = new global::Xen.Graphics.ShaderSystem.Constants.ConstantArray(250);
            this.preg = new global::Xen.Graphics.ShaderSystem.Constants.ConstantArray(16);
            this.sc0 = -1;
            this.sc1 = -1;
            this.sc2 = -1;
            this.ca1 = new Vector4Array(this.vreg, 34, 216);
            this.ca2 = new Vector4Array(this.vreg, 10, 4);
            this.ca3 = new Vector4Array(this.preg, 0, 16);
            this.psm = int.MaxValue;
            this.ts0 = ((global::Xen.Graphics.State.TextureSamplerState)(13312));
            this.ts1 = ((global::Xen.Graphics.State.TextureSamplerState)(13312));
        }

        /// <summary>
        /// Called only from WarmShader. It looks up each parameter name once per device, so the
        /// later lookups are plain integer compares.
        /// </summary>
        private static void gdInit(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            gd = state.DeviceUniqueIndex;
            cid0 = state.GetNameUniqueID("ambient");
            cid1 = state.GetNameUniqueID("blendMatrices");
            cid2 = state.GetNameUniqueID("v_lights");
            cid3 = state.GetNameUniqueID("p_lights");
            sid0 = state.GetNameUniqueID("CustomNormalMapSampler");
            sid1 = state.GetNameUniqueID("CustomTextureSampler");
            tid0 = state.GetNameUniqueID("CustomTexture");
            tid1 = state.GetNameUniqueID("CustomNormalMap");
        }

        public override void Bind(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            bool bindShaders;
            bool changed;
            // Begin returns the device index, which is checked against the one the shaders were
            // built for.
            int deviceIndex = state.Begin(this, 1, 0, out bindShaders, out changed);
            // A device change makes every cached value stale. The shaders are rebuilt first and
            // both flags are forced true, which resends the pair, both samplers and both register
            // arrays.
            if ((deviceIndex != this.CachedDeviceIndex)) {
                this.WarmShader(state);
                changed = true;
                bindShaders = true;
            }
            // The pair is made current only when Begin asks for it or the device changed, and only
            // if this instance is the owner.
            if ((bindShaders && this.owner)) {
                this.SetShaders(state);
            }
            // These values go into fixed slots in vreg: the view point at register 8, the
            // view-projection matrix from register 4 and the world matrix from register 0. Each
            // call gets its own counter field.
            state.SetViewPointVector4(this.vreg.Vector4(8), ref this.sc0);
            state.SetViewProjectionMatrix(this.vreg.Matrix4Transpose(4), ref this.sc1);
            state.SetWorldMatrix(this.vreg.Matrix3Transpose(0), ref this.sc2);
            // Setting every bit makes stale state resend both samplers below.
            if (changed) {
                this.psm = int.MaxValue;
            }
            if ((this.psm != 0)) {
                // Slot 1 takes the normal map with ts0, and slot 0 takes the texture with ts1. For
                // example, setting only CustomTexture leaves psm at 1, so only slot 0 is sent.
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
            // Each array is taken when it is dirty or forced, and its flag is cleared as it is
            // taken. If neither array is taken, SetShaderConstants is not called.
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
        /// Bind compares the device index returned by Begin against this value, which is the static
        /// gd.
        /// </summary>
        protected virtual int CachedDeviceIndex {
            get {
                return gd;
            }
        }

        /// <summary>
        /// Returns at once for the device already warmed. Otherwise gdInit records the new index
        /// and reloads the name IDs, and any previous shaders are disposed before CreateShaders
        /// replaces both static fields.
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
            state.CreateShaders(out vs, out ps, vsb, psb, 94, 9, 0, 0);
        }

        /// <summary>
        /// Returns true while either register array is dirty or a sampler bit is still pending.
        /// </summary>
        protected override bool Changed() {
            return ((this.vreg.change | this.preg.change) 
                        | (this.psm != 0));
        }

        protected override int GetVertexInputCount() {
            return 8;
        }

        /// <summary>
        /// Returns fixed tables for the pixel stage when ps is true and for the vertex stage
        /// otherwise. A new array is built on every call.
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
                    10,
                    65540,
                    699171593,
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
        /// Writes through ca1 into the vertex registers from 34 onward.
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
        /// Writes through ca2 into vertex registers 10 to 13.
        /// </summary>
        public void SetV_lights(global::Microsoft.Xna.Framework.Vector4[] value) {
            this.ca2.SetArray(value);
        }

        public global::Xen.Graphics.ShaderSystem.Constants.IArray<Microsoft.Xna.Framework.Vector4> V_lights {
            get {
                return this.ca2;
            }
        }

        /// <summary>
        /// Writes through ca3 into the 16 pixel registers.
        /// </summary>
        public void SetP_lights(global::Microsoft.Xna.Framework.Vector4[] value) {
            this.ca3.SetArray(value);
        }

        public global::Xen.Graphics.ShaderSystem.Constants.IArray<Microsoft.Xna.Framework.Vector4> P_lights {
            get {
                return this.ca3;
            }
        }

        public global::Xen.Graphics.State.TextureSamplerState CustomNormalMapSampler {
            get {
                return this.ts0;
            }
            set {
                // Only a different value sets bit 2, so assigning the current state again causes
                // no resend.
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
                // Sets bit 1, the same bit CustomTexture uses, because both feed slot 0.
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
                // Sets bit 1 for slot 0 only when the texture actually changes.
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
                // Sets bit 2, which it shares with CustomNormalMapSampler, for slot 1.
                if ((this.tx1 
                            != value)) {
                    this.psm = (this.psm | 2);
                    this.tx1 = value;
                }
            }
        }

        protected override bool SetAttribute(global::Xen.Graphics.ShaderSystem.IShaderSystem state, int id, ref global::Microsoft.Xna.Framework.Vector4 value) {
            // Warms first so that cid0 holds this device's ID before the compare. A false result
            // means the ID names no Vector4 parameter of this shader.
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
        /// Routes arrays by ID to the blend matrices, the vertex lights or the pixel lights. Any
        /// other ID returns false.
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
                this.SetV_lights(value);
                return true;
            }
            if ((id == cid3)) {
                this.SetP_lights(value);
                return true;
            }
            return false;
        }

        protected override bool SetSamplerState(global::Xen.Graphics.ShaderSystem.IShaderSystem state, int id, global::Xen.Graphics.State.TextureSamplerState value) {
            if ((gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            // Assigning through the properties keeps the psm bit logic in one place.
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
        /// Runs the same warm-up and then the ID match: tid0 maps to CustomTexture and tid1 to
        /// CustomNormalMap.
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
