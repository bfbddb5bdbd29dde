using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen.Graphics;
using Xen.Graphics.State;
using Xen.Graphics.ShaderSystem;
using Xen.Graphics.ShaderSystem.Constants;
namespace Rendering.Material {
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    internal class NormalMapLightingBase : BaseShader {
        public NormalMapLightingBase() {
            vreg = new ConstantArray(34);
            preg = new ConstantArray(16);
            sc0 = -1;
            sc1 = -1;
            sc2 = -1;
            ca1 = new Vector4Array(vreg, 10, 24);
            ca2 = new Vector4Array(preg, 0, 16);
            psm = int.MaxValue;
            ts0 = (TextureSamplerState)0x3400;
            ts1 = (TextureSamplerState)0x3400;
        }
        private static int gd;
        private static VertexShader vs;
        private static PixelShader ps;
        private static int cid0;
        private static int cid1;
        private static int cid2;
        private int sc0;
        private int sc1;
        private int sc2;
        private int psm;
        private TextureSamplerState ts0;
        private TextureSamplerState ts1;
        private Texture2D tx0;
        private Texture2D tx1;
        private static int sid0;
        private static int sid1;
        private static int tid0;
        private static int tid1;
        private static void gdInit(IShaderSystem state) {
            gd = state.DeviceUniqueIndex;
            cid0 = state.GetNameUniqueID("ambient");
            cid1 = state.GetNameUniqueID("v_lights");
            cid2 = state.GetNameUniqueID("p_lights");
            sid0 = state.GetNameUniqueID("CustomNormalMapSampler");
            sid1 = state.GetNameUniqueID("CustomTextureSampler");
            tid0 = state.GetNameUniqueID("CustomTexture");
            tid1 = state.GetNameUniqueID("CustomNormalMap");
        }
        public override void Bind(IShaderSystem state) {
            Boolean sd;
            Boolean spo;
            int dgd = state.Begin(this, 1, 0, out sd, out spo);
            if (dgd != LastDeviceIndex) {
                this.WarmShader(state); spo = true; sd = true;
            }
            if (sd & this.owner) {
                this.SetShaders(state);
            }
            state.SetViewPointVector4(vreg.Vector4(8), ref sc0);
            state.SetWorldMatrix(vreg.Matrix4Transpose(0), ref sc1);
            state.SetWorldViewProjectionMatrix(vreg.Matrix4Transpose(4), ref sc2);
            if (spo) {
                psm = int.MaxValue;
            }
            if (psm != 0) {
                if ((psm & 2) == 2) {
                    state.SetPixelShaderSampler(1, tx1, ts0);
                }
                if ((psm & 1) == 1) {
                    state.SetPixelShaderSampler(0, tx0, ts1);
                }
                psm = 0;
            }
            Vector4[] vsa = null;
            if (vreg.change | spo) {
                vsa = vreg.array; vreg.change = false;
            }
            Vector4[] psa = null;
            if (preg.change | spo) {
                psa = preg.array; preg.change = false;
            }
            if ((psa != null) | (vsa != null)) {
                state.SetShaderConstants(vsa, psa);
            }
        }
        protected virtual int LastDeviceIndex {
            get {
                return gd;
            }
        }
        protected override void WarmShader(IShaderSystem state) {
            if (gd == state.DeviceUniqueIndex) { return; }
            if (gd != state.DeviceUniqueIndex) {
                gdInit(state);
            }
            if (vs != null) { vs.Dispose(); }
            if (ps != null) { ps.Dispose(); }
            state.CreateShaders(out vs, out ps, vsb, psb, 173, 9
            ,0,0);
        }
        protected override bool Changed() {
            return vreg.change | preg.change | !(psm == 0);
        }
        protected override int GetVertexInputCount() {
            return 6;
        }
        protected override int[] GetShaderConstantHash(bool ps) {
            if (ps) {
                return new int[] {
0, 65552, 699171923, 16};
            }
            return new int[] { 
9, 65537, 1099918244, 10, 65560, 699171593, 8, 65537, 1606226950, 0, 262148, -1040038837, 4, 262148, -888819319, 34};
        }
        protected virtual void SetShaders(IShaderSystem state) {
            state.SetShaders(vs, ps);
        }
        public void SetAmbient(ref Vector4 value) {
            vreg.SetVector4(9, ref value);
        }
        public Vector4 Ambient {
            set {
                this.SetAmbient(ref value);
            }
        }
        public void SetV_lights(Vector4[] value) {
            ca1.SetArray(value);
        }
        public IArray<Vector4> V_lights {
            get {
                return ca1;
            }
        }
        private readonly ConstantArray vreg;
        private readonly ConstantArray preg;
        private readonly IArray<Vector4> ca1;
        private readonly IArray<Vector4> ca2;
        public void SetP_lights(Vector4[] value) {
            ca2.SetArray(value);
        }
        public IArray<Vector4> P_lights {
            get {
                return ca2;
            }
        }
        public TextureSamplerState CustomNormalMapSampler {
            get {
                return ts0;
            }
            set {
                if (ts0 != value) { psm |= 2; ts0 = value; }
            }
        }
        public TextureSamplerState CustomTextureSampler {
            get {
                return ts1;
            }
            set {
                if (ts1 != value) { psm |= 1; ts1 = value; }
            }
        }
        public Texture2D CustomTexture {
            get {
                return tx0;
            }
            set {
                if (tx0 != value) { psm |= 1; tx0 = value; }
            }
        }
        public Texture2D CustomNormalMap {
            get {
                return tx1;
            }
            set {
                if (tx1 != value) { psm |= 2; tx1 = value; }
            }
        }
        protected override bool SetAttribute(IShaderSystem state, int id, ref Vector4 value) {
            if (gd != state.DeviceUniqueIndex) {
                this.WarmShader(state);
            }
            if (id == cid0) { this.SetAmbient(ref value); return true; }
            return false;
        }
        protected override bool SetAttribute(IShaderSystem state, int id, Vector4[] value) {
            if (gd != state.DeviceUniqueIndex) {
                this.WarmShader(state);
            }
            if (id == cid1) { this.SetV_lights(value); return true; }
            if (id == cid2) { this.SetP_lights(value); return true; }
            return false;
        }
        protected override bool SetSamplerState(IShaderSystem state, int id, TextureSamplerState value) {
            if (gd != state.DeviceUniqueIndex) {
                this.WarmShader(state);
            }
            if (id == sid0) { this.CustomNormalMapSampler = value; return true; }
            if (id == sid1) { this.CustomTextureSampler = value; return true; }
            return false;
        }
        protected override bool SetTexture(IShaderSystem state, int id, Texture2D value) {
            if (gd != state.DeviceUniqueIndex) {
                this.WarmShader(state);
            }
            if (id == tid0) { this.CustomTexture = value; return true; }
            if (id == tid1) { this.CustomNormalMap = value; return true; }
            return false;
        }
        private static readonly int[] vin = new int[] {
0, 3, 5, 6, 7, 10, 0, 0, 0, 0, 0, 0};
        private static readonly byte[] vsb = poolFE4804FFB5D044CDA42AB0389711F0B4.item27;
        private static readonly byte[] psb = poolFE4804FFB5D044CDA42AB0389711F0B4.item12;
    }
}
