namespace Dyed_World_Game_Library.Shaders.PaintableModel {
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using Xen;
    using Xen.Graphics;
    using Xen.Graphics.ShaderSystem;
    using Xen.Graphics.ShaderSystem.Constants;
    using Xen.Ex.Graphics;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework;
    
    
    ///<summary>
    /// AnimatedModel - v1.0
    ///<para >Coloured Lit/Unlit Textured Animated Model</para>
    ///</summary>
    [GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "ff6b8ea1-0dcb-4ae1-9ee8-a76685352ed0")]
    [DebuggerStepThrough()]
    public sealed class AnimatedModel : BaseShader {
        #region >--- Shader Object Construction ---
        // >----------------------------------------
        
        private static int gd;
        private static VertexShader vs;
        private static PixelShader ps;
        
        public AnimatedModel() {
            this.vreg = new ConstantArray(226);
            this.vreg.Set(225, vreg_def);
            this.preg = new ConstantArray(3);
            this.sc0 = -1;
            this.sc1 = -1;
            this.sc2 = -1;
            this.ca0 = new Vector4Array(this.vreg, 0, 216);
        }
        
        #endregion
        #region >--- Buffer Declarations ---
        // >----------------------------------------
        
        private readonly ConstantArray vreg;
        
        private readonly ConstantArray preg;
        
        private readonly IArray<Vector4> ca0;
        
        #endregion
        #region >--- Attribute Declarations ---
        // >----------------------------------------
        
        private static int cid0;
        
        private static int cid1;
        
        private static int cid2;
        
        private static int cid3;
        
        private static int cid4;
        
        #endregion
        #region >--- Shader Constant Hash ID's ---
        // >----------------------------------------
        
        private int sc0;
        
        private int sc1;
        
        private int sc2;
        
        #endregion
        #region >--- Static Shader Initializers ---
        // >----------------------------------------
        
        private static void gdInit(IShaderSystem state) {
            gd = state.DeviceUniqueIndex;
            cid0 = state.GetNameUniqueID("blendMatrices");
            cid1 = state.GetNameUniqueID("lightDir");
            cid2 = state.GetNameUniqueID("blankColour");
            cid3 = state.GetNameUniqueID("coloured");
            cid4 = state.GetNameUniqueID("noNormals");
        }
        
        #endregion
        #region >--- Code Compiled Shader Byte Code ---
        // >----------------------------------------
        
        private static readonly int[] vin = new int[] {0, 1, 2, 3, 0, 0, 0, 0};
        
        private static readonly float[] vreg_def = new float[] {0F, .7071068F, .7071068F, 0F};
        
        private static readonly System.Byte[] vsb = Xen.Graphics.ShaderSystem.Constants.ConstantArray.ArrayUtils.SimpleDecompress(new System.Byte[] {20, 0, 3, 254, 255, 81, 0, 0, 5, 226, 0, 15, 160, 0, 0, 64, 64, 0, 0, 128, 63, 131, 0, 1, 63, 132, 0, 4, 31, 0, 0, 2, 
                131, 0, 45, 128, 0, 0, 15, 144, 31, 0, 0, 2, 3, 0, 0, 128, 1, 0, 15, 144, 31, 0, 0, 2, 1, 0, 0, 128, 2, 0, 15, 144, 31, 0, 0, 2, 2, 0, 0, 128, 3, 0, 15, 144, 31, 0, 0, 2, 131, 0, 100, 128, 0, 0, 15, 224, 31, 0, 0, 2, 5, 0, 0, 128, 1, 0, 15, 224, 
                31, 0, 0, 2, 5, 0, 1, 128, 2, 0, 15, 224, 31, 0, 0, 2, 5, 0, 2, 128, 3, 0, 3, 224, 31, 0, 0, 2, 5, 0, 3, 128, 4, 0, 15, 224, 31, 0, 0, 2, 5, 0, 4, 128, 5, 0, 15, 224, 31, 0, 0, 2, 5, 0, 5, 128, 6, 0, 15, 224, 5, 0, 0, 3, 0, 0, 15, 128, 226, 0, 0, 160, 
                3, 0, 228, 144, 46, 0, 0, 2, 0, 0, 15, 37, 176, 0, 0, 228, 128, 5, 0, 0, 4, 0, 0, 15, 128, 0, 32, 228, 160, 0, 0, 85, 176, 2, 0, 85, 144, 4, 0, 0, 5, 0, 0, 15, 128, 0, 32, 228, 160, 131, 0, 101, 176, 2, 0, 0, 144, 0, 0, 228, 128, 4, 0, 0, 5, 0, 0, 15, 128, 
                0, 32, 228, 160, 0, 0, 170, 176, 2, 0, 170, 144, 0, 0, 228, 128, 4, 0, 0, 5, 0, 0, 15, 128, 0, 32, 228, 160, 0, 0, 255, 176, 2, 0, 255, 144, 0, 0, 228, 128, 8, 0, 0, 3, 4, 0, 1, 128, 1, 0, 228, 144, 0, 0, 228, 128, 5, 0, 0, 4, 2, 0, 15, 128, 1, 32, 228, 160, 
                0, 0, 85, 176, 2, 0, 85, 144, 5, 0, 0, 4, 1, 0, 15, 128, 24, 2, 32, 228, 160, 0, 0, 85, 176, 2, 0, 85, 144, 4, 0, 0, 5, 2, 0, 15, 128, 1, 32, 228, 160, 131, 0, 21, 176, 2, 0, 0, 144, 2, 0, 228, 128, 4, 0, 0, 5, 1, 0, 15, 128, 2, 32, 228, 160, 131, 0, 102, 176, 
                2, 0, 0, 144, 1, 0, 228, 128, 4, 0, 0, 5, 2, 0, 15, 128, 1, 32, 228, 160, 0, 0, 170, 176, 2, 0, 170, 144, 2, 0, 228, 128, 4, 0, 0, 5, 1, 0, 15, 128, 2, 32, 228, 160, 0, 0, 170, 176, 2, 0, 170, 144, 1, 0, 228, 128, 4, 0, 0, 5, 2, 0, 15, 128, 1, 32, 228, 160, 
                0, 0, 255, 176, 2, 0, 255, 144, 2, 0, 228, 128, 4, 0, 0, 5, 1, 0, 15, 128, 2, 32, 228, 160, 0, 0, 255, 176, 2, 0, 255, 144, 1, 103, 0, 228, 128, 8, 0, 0, 3, 4, 0, 2, 128, 1, 0, 228, 144, 2, 0, 228, 128, 8, 0, 0, 3, 4, 0, 4, 128, 1, 0, 228, 144, 1, 0, 228, 
                128, 9, 0, 0, 3, 0, 0, 1, 128, 0, 0, 228, 144, 0, 0, 228, 128, 8, 0, 0, 3, 3, 0, 1, 128, 4, 0, 228, 128, 216, 0, 228, 160, 8, 0, 0, 3, 3, 0, 2, 128, 4, 0, 228, 128, 217, 0, 228, 160, 8, 0, 0, 3, 3, 0, 4, 128, 4, 0, 228, 128, 218, 0, 228, 160, 9, 0, 0, 3, 
                104, 0, 0, 2, 128, 0, 0, 228, 144, 2, 0, 228, 128, 36, 0, 0, 2, 2, 0, 7, 128, 3, 0, 228, 128, 9, 0, 0, 3, 0, 0, 4, 128, 0, 0, 228, 144, 1, 0, 228, 128, 8, 0, 0, 3, 0, 0, 8, 128, 225, 0, 228, 160, 2, 0, 228, 128, 1, 0, 0, 2, 4, 0, 7, 224, 2, 0, 228, 128, 
                2, 0, 0, 3, 0, 0, 8, 128, 0, 0, 255, 128, 226, 0, 85, 160, 5, 0, 0, 3, 2, 0, 8, 128, 0, 0, 255, 128, 226, 0, 170, 160, 1, 0, 0, 2, 105, 0, 0, 8, 128, 226, 0, 85, 160, 9, 0, 0, 3, 1, 0, 1, 128, 0, 0, 228, 128, 216, 0, 228, 160, 9, 0, 0, 3, 1, 0, 2, 128, 0, 0, 
                228, 128, 217, 0, 228, 160, 9, 0, 0, 3, 1, 0, 4, 128, 0, 0, 228, 128, 218, 0, 228, 160, 9, 0, 0, 3, 1, 0, 8, 128, 0, 0, 228, 128, 219, 0, 228, 160, 5, 0, 0, 3, 1, 0, 7, 224, 2, 0, 255, 128, 2, 0, 255, 128, 9, 0, 0, 3, 0, 0, 1, 128, 1, 0, 228, 128, 220, 0, 
                228, 160, 9, 106, 0, 0, 3, 0, 0, 2, 128, 1, 0, 228, 128, 221, 0, 228, 160, 9, 0, 0, 3, 0, 0, 4, 128, 1, 0, 228, 128, 222, 0, 228, 160, 9, 0, 0, 3, 0, 0, 8, 128, 1, 0, 228, 128, 223, 0, 228, 160, 1, 0, 0, 2, 5, 0, 15, 224, 1, 0, 228, 128, 1, 0, 0, 2, 0, 0, 
                15, 224, 0, 0, 228, 128, 1, 0, 0, 2, 2, 0, 15, 224, 0, 0, 228, 128, 1, 0, 0, 2, 1, 0, 8, 224, 226, 0, 85, 160, 1, 0, 0, 2, 3, 0, 3, 224, 226, 0, 255, 29, 160, 1, 0, 0, 2, 4, 0, 8, 224, 226, 0, 255, 160, 1, 0, 0, 2, 6, 0, 15, 224, 224, 0, 228, 160, 255, 
                255, 0, 0});

        private static readonly System.Byte[] psb = Xen.Graphics.ShaderSystem.Constants.ConstantArray.ArrayUtils.SimpleDecompress(new System.Byte[] {12, 0, 3, 255, 255, 81, 0, 0, 5, 3, 0, 15, 160, 131, 0, 9, 63, 0, 0, 200, 66, 0, 0, 128, 63, 132, 0, 72, 31, 0, 0, 2, 5, 0, 0, 
                128, 0, 0, 7, 144, 31, 0, 0, 2, 5, 0, 1, 128, 1, 0, 8, 144, 31, 0, 0, 2, 5, 0, 3, 128, 2, 0, 7, 144, 2, 0, 0, 3, 0, 0, 7, 128, 0, 0, 228, 144, 2, 0, 0, 161, 1, 0, 0, 2, 0, 0, 8, 128, 2, 0, 0, 160, 4, 0, 0, 4, 0, 8, 7, 128, 131, 0, 100, 160, 0, 0, 228, 
                128, 0, 0, 255, 128, 4, 0, 0, 4, 0, 0, 7, 128, 2, 0, 228, 144, 3, 0, 0, 160, 3, 0, 0, 160, 2, 0, 0, 3, 0, 0, 8, 128, 1, 0, 255, 144, 3, 0, 85, 160, 5, 0, 0, 3, 1, 8, 7, 128, 0, 0, 228, 128, 1, 0, 0, 160, 6, 0, 0, 2, 0, 0, 8, 128, 0, 0, 255, 128, 5, 0, 0, 3, 
                1, 8, 8, 128, 0, 0, 255, 128, 3, 0, 85, 160, 1, 0, 0, 2, 0, 8, 8, 128, 3, 0, 170, 5, 160, 255, 255, 0, 0});
        #endregion
        #region >--- Set constant buffer ---
        // >----------------------------------------
        
        private void commitGlobalShaderConstants(IShaderSystem state) {
            state.SetViewPointVector4(this.vreg.Vector4(224), ref sc0);
            state.SetViewProjectionMatrix(this.vreg.Matrix4Transpose(220), ref sc1);
            state.SetWorldMatrix(this.vreg.Matrix4Transpose(216), ref sc2);
        }
        
        /// <summary>
        /// Get Vector4 constant buffer array
        /// </summary>
        private Vector4[] getVectorArray(bool setConstants) {
            if ((this.vreg.change || setConstants)) {
                Vector4[] va = this.vreg.array;
                this.vreg.change = false;
                return va;
            }
            return null;
        }
        
        /// <summary>
        /// Get float4 constant buffer array
        /// </summary>
        private Vector4[] getFloatArray(bool setConstants) {
            if ((this.preg.change || setConstants)) {
                Vector4[] fa = this.preg.array;
                this.preg.change = false;
                return fa;
            }
            return null;
        }
        #endregion
        #region >--- Bind Shader ---
        // >----------------------------------------
        
        ///<summary>
        /// AnimatedModel - v1.0
        ///<para >Coloured Lit/Unlit Textured Animated Model</para>
        ///</summary>
        public override void Bind(IShaderSystem state) {
            bool shaderChanged = false;
            bool setConstants = false;
            int index = state.Begin(this, 0, 0, out shaderChanged, out setConstants);
            if ((index != gd)) {
                // If graphics device changed, create new compiled HLSL shaders
                this.WarmShader(state);
                setConstants = true;
                shaderChanged = true;
            }
            if ((shaderChanged && owner)) {
                // Set shaders to graphics device
                state.SetShaders(vs, ps);
            }
            commitGlobalShaderConstants(state);
            Vector4[] vfa = getVectorArray(setConstants);
            Vector4[] ffa = getFloatArray(setConstants);
            if (((ffa != null) 
                        || (vfa != null))) {
                state.SetShaderConstants(vfa, ffa);
            }
        }
        #endregion
        #region >--- Static Shader Initializer Functions ---
        // >----------------------------------------
        protected override void WarmShader(IShaderSystem state) {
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
            state.CreateShaders(out vs, out ps, vsb, psb, 57, 13, 0, 0);
        }
        #endregion
        #region >--- Abstract -> Shader Base Class Overrides ---
        // >----------------------------------------
        
        protected override bool Changed() {
            return (this.vreg.change || this.preg.change);
        }
        
        protected override int GetVertexInputCount() {
            return 4;
        }

        protected override int[] GetShaderConstantHash(bool ps) {
            if (ps) {
                return new int[] {
            2, 65537, -1814894132, 0, 
            65537, -680902621, 1, 65537, 
            760759935, 3};
        }
            return new int[] {
            0, 65752, -902006156, 225, 
            65537, 1096867152, 224, 65537, 
            1606226950, 220, 262148, 250458472, 
            216, 262148, -1040038837, 226};
        }
        #endregion
        #region >--- Other Shader Parameters ---
        // >----------------------------------------
        
        ///<remarks>
        /// Vertex shader registers c0 to c215.<br/>
        /// This is a writeable array of Vector4. 
        /// </remarks>
        /// <param name="value">Vector4[216]</param>
        public void SetBlendMatrices(Vector4[] value) {
            this.ca0.SetArray(value);
        }
        
        public IArray<Vector4> BlendMatrices {
            get { 
                return this.ca0;
            }
        }
        
        /// <param name="value">Vector3</param>
        public void SetLightDir(ref Vector3 value) {
            vreg.SetVector3(225, ref value);
        }
        
        public Vector3 LightDir {
            set {
                this.SetLightDir(ref value);
            }
        }
        
        /// <summary>0 = false<para /> 1 = true</summary>
        public float BlankColour {
            set {
                this.preg.SetSingle(2, ref value);
            }
        }
        
        /// <summary>0 = false<para /> 1 = true</summary>
        public float Coloured {
            set {
                this.preg.SetSingle(0, ref value);
            }
        }
        
        /// <summary>0 = false<para /> 1 = true</summary>
        public float NoNormals {
            set {
                this.preg.SetSingle(1, ref value);
            }
        }
        
        #endregion
        #region >--- Set Attributes by ID ---
        // >----------------------------------------
        
        protected override bool SetAttribute(IShaderSystem state, int id, float value) {
            if ((gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            if ((id == cid2)) {
                this.BlankColour = value;
                return true;
            }
            if ((id == cid3)) {
                this.Coloured = value;
                return true;
            }
            if ((id == cid4)) {
                this.NoNormals = value;
                return true;
            }
            return false;
        }
        
        protected override bool SetAttribute(IShaderSystem state, int id, ref Vector3 value) {
            if ((gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            if ((id == cid1)) {
                this.SetLightDir(ref value);
                return true;
            }
            return false;
        }
        
        protected override bool SetAttribute(IShaderSystem state, int id, Vector4[] value) {
            if ((gd != state.DeviceUniqueIndex)) {
                this.WarmShader(state);
            }
            if ((id == cid0)) {
                this.SetBlendMatrices(value);
                return true;
            }
            return false;
        }
        #endregion
    }
}
