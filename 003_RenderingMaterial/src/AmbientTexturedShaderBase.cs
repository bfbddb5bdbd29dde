using Microsoft.Xna.Framework;
using Xen.Graphics.ShaderSystem;
using Xen.Graphics.ShaderSystem.Constants;
using Microsoft.Xna.Framework.Graphics;
using Xen.Graphics;
using Xen.Graphics.State;
using Xen.Camera;
namespace Rendering.Material
{
    /// <summary>
    /// an effect that can render position, texture, colour and blended vertices.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute( "Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class AmbientTexturedShaderBase : Xen.Graphics.ShaderSystem.BaseShader {
        
        private static int gd;
        
        private static VertexShader vs;
        
        private static PixelShader ps;
        
        private static int cid0;
        private static int cid1;
        
        private int sc0;
        private int sc1;
        private int sc2;
        
        private int psm;
        
        private Xen.Graphics.State.TextureSamplerState ts0;
        private Microsoft.Xna.Framework.Graphics.Texture2D tx0;
        
        private static int sid0;
        private static int tid0;
        
        private readonly ConstantArray vreg;
        
        private readonly IArray<Vector4> ca1;
        
        public AmbientTexturedShaderBase()
        {
            this.vreg = new ConstantArray(250);
            this.sc0 = -1;
            this.sc1 = -1;
            this.sc2 = -1;
            this.ca1 = new Vector4Array(vreg, 34, 216);
            this.psm = int.MaxValue;
            this.ts0 = (Xen.Graphics.State.TextureSamplerState)13312;
        }
        
        private static void gdInit(IShaderSystem state)
        {
            gd = state.DeviceUniqueIndex;
            cid0 = state.GetNameUniqueID("ambient");
            
            cid1 = state.GetNameUniqueID("blendMatrices");
            sid0 = state.GetNameUniqueID("CustomTextureSampler");
            tid0 = state.GetNameUniqueID("CustomTexture");
        }
        
        // bind function.
        public override void Bind(IShaderSystem state)
        {
            bool ss;
            bool dirty = false;
            int gdl = state.Begin(this, 0, 0, out ss, out dirty);
            if (gdl != LastDeviceIndex)
            {
                WarmShader(state);
                dirty = true;
                ss = true;
            }
            // apply device state.
            if (ss && owner) SetShaders(state);
            // shader constant and device state assignments.
            state.SetViewPointVector4(vreg.Vector4(8), ref sc0);
            state.SetViewProjectionMatrix(vreg.Matrix4Transpose(4), ref sc1);
            state.SetWorldMatrix(vreg.Matrix4Transpose(0), ref sc2);
            // dirty check either per material change or shader change.
            if (dirty) psm = int.MaxValue;
            // hoisted pixel shader dirty check code.
            if (psm != 0)
            {
                // pixel shader sampler state change.
                if ((psm & 1) == 1)
                    state.SetPixelShaderSampler(0, tx0, ts0);
                psm = 0;
            }
            // hoisted dirty checks for shader data.
            Vector4[] vf = null;
            if ((vreg.change || dirty))
            {
                vf = vreg.array;
                vreg.change = false;
            }
            // effect program vertex and/or pixel constant change ensue.
            if (((null  != vf)))
                state.SetShaderConstants(vf, (((null))));
        }
        
        // hoisted global device unique state access.
        protected virtual int LastDeviceIndex
        {
            get { return gd; }
        }
        
        protected override void  WarmShader(IShaderSystem state)
        {
            if (gd == state.DeviceUniqueIndex) return;
            if (gd != state.DeviceUniqueIndex)
                gdInit(state);
            if (vs != null) vs.Dispose();
            if (ps != null) ps.Dispose();
            state.CreateShaders(out vs, out ps, vsb, psb, 38, 8, 0, 0);
        }
        
        // hoisted constant bank and callback override.
        protected override bool Changed()
        {
            return vreg.change | psm != 0;
        }
        
        protected override int GetVertexInputCount()
        {
            return 5;
        }
        
        protected override int[] GetShaderConstantHash(bool ps)
        {
            if (ps)
            {
                int[] ch = new int[1];
                return ch;
            }
            else
            {
                return new int[] {9, 65537, 1099918244, 34, 65752, -902006156, 8, 65537, 1606226950, 4, 262148, 250458472, 0, 262148, -1040038837, 250};
            }
        }
        
        // sets the vertex and pixel shaders.
        protected virtual void SetShaders(IShaderSystem state)
        {
            state.SetShaders(vs, AmbientTexturedShaderBase.ps);
        }
        
        // setters and getters.
        public void SetAmbient(ref Microsoft.Xna.Framework.Vector4 value)
        {
            this.vreg.SetVector4(9, ref value);
        }
        
        public Microsoft.Xna.Framework.Vector4 Ambient
        {
            set { SetAmbient(ref value); }
        }
        
        public void SetBlendMatrices(Microsoft.Xna.Framework.Vector4[] value)
        {
            this.ca1.SetArray(value);
        }
        
        public IArray<Microsoft.Xna.Framework.Vector4> BlendMatrices
        {
            get { return this.ca1; }
        }
        
        public Xen.Graphics.State.TextureSamplerState CustomTextureSampler
        {
            get
            {
                return this.ts0;
            }
            set
            {
                if (this.ts0 != value)
                {
                    this.psm |= 1;
                    this.ts0 = value;
                }
            }
        }
        
        public Microsoft.Xna.Framework.Graphics.Texture2D CustomTexture
        {
            get
            {
                return this.tx0;
            }
            set
            {
                if (this.tx0 != value)
                {
                    this.psm |= 1;
                    this.tx0 = value;
                }
            }
        }
        
        protected override bool SetAttribute(IShaderSystem state, int id, ref Microsoft.Xna.Framework.Vector4 value)
        {
            if (gd != state.DeviceUniqueIndex)
                WarmShader(state);
            if (id == cid0)
            {
                SetAmbient(ref value);
                return true;
            }
            return false;
        }
        
        protected override bool SetAttribute(IShaderSystem state, int id, Microsoft.Xna.Framework.Vector4[] value)
        {
            if (gd != state.DeviceUniqueIndex)
                WarmShader(state);
            if (id == cid1)
            {
                SetBlendMatrices(value);
                return true;
            }
            return false;
        }
        
        protected override bool SetSamplerState(IShaderSystem state, int id, Xen.Graphics.State.TextureSamplerState value)
        {
            if (gd != state.DeviceUniqueIndex)
                WarmShader(state);
            if (id == sid0)
            {
                this.CustomTextureSampler = value;
                return true;
            }
            return false;
        }
        
        protected override bool SetTexture(IShaderSystem state, int id, Microsoft.Xna.Framework.Graphics.Texture2D value)
        {
            if (gd != state.DeviceUniqueIndex)
                WarmShader(state);
            if (id == tid0)
            {
                this.CustomTexture = value;
                return true;
            }
            return false;
        }
        
        // vertex input usages, then their usage indices.
        private static readonly int[] vin = {0, 1, 2, 5, 10, 0, 0, 0, 0, 0};
        
        // microsoft shader asm.
        private static readonly byte[] vsb = MaterialPool.item5;
        
        // microsoft shader asm.
        private static readonly byte[] psb = MaterialPool.item3;
    }
}
