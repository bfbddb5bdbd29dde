using System.Diagnostics;
using System.CodeDom.Compiler;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen.Graphics;
using Xen.Graphics.State;
using Xen.Graphics.ShaderSystem;
using Xen.Graphics.ShaderSystem.Constants;
using Microsoft.Xna.Framework.Content;


namespace Dyed_World_Game_Library.Shaders.PaintableModel
{
	[DebuggerStepThrough]
	[GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "ff6b8ea1-0dcb-4ae1-9ee8-a76685352ed0")]
    public sealed class AnimatedModelTex : BaseShader
	{
		#region Shader Bytecode
        static readonly int[] vin = new int[] { 0, 1, 2, 3, 5, 0, 0, 0, 0, 0 };
		 static readonly float[] vreg_def = new float[]{0.0f,0.7071068f,0.7071068f,0.0f};
        static readonly byte[] vsb = ConstantArray.ArrayUtils.SimpleDecompress(new byte[]{20,0,3,254,255,81,0,0,5,226,0,15,160,0,0,64,64,0,0,128,63,131,0,1,63,132,0,4,31,0,0,2,131,0,57,128,0,0,15,144,31,0,0,2,3,0,0,128,1,0,15,144,31,0,0,2,5,0,0,128,2,0,15,144,31,0,0,2,1,0,0,128,3,0,15,144,31,0,0,2,2,0,0,128,4,0,15,144,31,0,0,2,131,0,100,128,0,0,15,224,31,0,0,2,5,0,0,128,1,0,15,224,31,0,0,2,5,0,1,128,2,0,15,224,31,0,0,2,5,0,2,128,3,0,3,224,31,0,0,2,5,0,3,128,4,0,15,224,31,0,0,2,5,0,4,128,5,0,15,224,31,0,0,2,5,0,5,128,6,0,15,224,5,0,0,3,0,0,15,128,226,0,0,160,4,0,228,144,46,0,0,2,0,0,15,37,176,0,0,228,128,5,0,0,4,0,0,15,128,0,32,228,160,0,0,85,176,3,0,85,144,4,0,0,5,0,0,15,128,0,32,228,160,131,0,101,176,3,0,0,144,0,0,228,128,4,0,0,5,0,0,15,128,0,32,228,160,0,0,170,176,3,0,170,144,0,0,228,128,4,0,0,5,0,0,15,128,0,32,228,160,0,0,255,176,3,0,255,144,0,0,228,128,8,0,0,3,4,0,1,128,1,0,228,144,0,0,228,128,5,0,0,4,2,0,15,128,1,32,228,160,0,0,85,176,3,0,85,144,5,0,0,4,1,0,15,128,24,2,32,228,160,0,0,85,176,3,0,85,144,4,0,0,5,2,0,15,128,1,32,228,160,131,0,21,176,3,0,0,144,2,0,228,128,4,0,0,5,1,0,15,128,2,32,228,160,131,0,102,176,3,0,0,144,1,0,228,128,4,0,0,5,2,0,15,128,1,32,228,160,0,0,170,176,3,0,170,144,2,0,228,128,4,0,0,5,1,0,15,128,2,32,228,160,0,0,170,176,3,0,170,144,1,0,228,128,4,0,0,5,2,0,15,128,1,32,228,160,0,0,255,176,3,0,255,144,2,0,228,128,4,0,0,5,1,0,15,128,2,32,228,160,0,0,255,176,3,0,255,144,1,103,0,228,128,8,0,0,3,4,0,2,128,1,0,228,144,2,0,228,128,8,0,0,3,4,0,4,128,1,0,228,144,1,0,228,128,9,0,0,3,0,0,1,128,0,0,228,144,0,0,228,128,8,0,0,3,3,0,1,128,4,0,228,128,216,0,228,160,8,0,0,3,3,0,2,128,4,0,228,128,217,0,228,160,8,0,0,3,3,0,4,128,4,0,228,128,218,0,228,160,9,0,0,3,104,0,0,2,128,0,0,228,144,2,0,228,128,36,0,0,2,2,0,7,128,3,0,228,128,9,0,0,3,0,0,4,128,0,0,228,144,1,0,228,128,8,0,0,3,0,0,8,128,225,0,228,160,2,0,228,128,1,0,0,2,4,0,7,224,2,0,228,128,2,0,0,3,0,0,8,128,0,0,255,128,226,0,85,160,5,0,0,3,2,0,8,128,0,0,255,128,226,0,170,160,1,0,0,2,105,0,0,8,128,226,0,85,160,9,0,0,3,1,0,1,128,0,0,228,128,216,0,228,160,9,0,0,3,1,0,2,128,0,0,228,128,217,0,228,160,9,0,0,3,1,0,4,128,0,0,228,128,218,0,228,160,9,0,0,3,1,0,8,128,0,0,228,128,219,0,228,160,5,0,0,3,1,0,7,224,2,0,255,128,2,0,255,128,9,0,0,3,0,0,1,128,1,0,228,128,220,0,228,160,9,106,0,0,3,0,0,2,128,1,0,228,128,221,0,228,160,9,0,0,3,0,0,4,128,1,0,228,128,222,0,228,160,9,0,0,3,0,0,8,128,1,0,228,128,223,0,228,160,1,0,0,2,5,0,15,224,1,0,228,128,1,0,0,2,0,0,15,224,0,0,228,128,1,0,0,2,2,0,15,224,0,0,228,128,1,0,0,2,1,0,8,224,226,0,85,160,1,0,0,2,3,0,3,224,2,0,228,29,144,1,0,0,2,4,0,8,224,226,0,255,160,1,0,0,2,6,0,15,224,224,0,228,160,255,255,0,0 });
        static readonly byte[] psb = ConstantArray.ArrayUtils.SimpleDecompress(new byte[]{12,0,3,255,255,81,0,0,5,3,0,15,160,131,0,5,63,0,0,200,66,136,0,52,31,0,0,2,5,0,0,128,0,0,7,144,31,0,0,2,5,0,1,128,1,0,8,144,31,0,0,2,5,0,2,128,2,0,3,144,31,0,0,2,5,0,3,128,3,0,7,144,31,0,0,2,131,0,73,144,0,8,15,160,66,0,0,3,0,0,15,128,2,0,228,144,0,8,228,160,4,0,0,4,0,0,7,128,0,0,228,128,0,0,228,144,2,0,0,161,1,0,0,2,0,8,8,128,0,0,255,128,1,0,0,2,0,0,8,128,2,0,0,160,4,0,0,4,0,8,7,128,131,0,93,160,0,0,228,128,0,0,255,128,2,0,0,3,0,0,8,128,1,0,255,144,3,0,85,160,4,0,0,4,0,0,7,128,3,0,228,144,3,0,0,160,3,0,0,160,6,0,0,2,0,0,8,128,0,0,255,128,5,0,0,3,1,8,7,128,0,0,228,128,1,0,0,160,5,0,0,3,1,8,8,128,0,0,255,128,3,0,85,160,255,255,0,0 });
        #endregion

		static int gd;
		static VertexShader vs;
		static PixelShader ps;
		static int cid0;
		static int cid1;
		static int cid2;
		static int cid3;
		static int cid4;
		int sc0;
		int sc1;
		int sc2;
		int psm;
		TextureSamplerState ts0;
		Texture2D tx0;
		readonly ConstantArray vreg;
		readonly ConstantArray preg;
		readonly IArray<Vector4> ca0;

		public AnimatedModelTex( )
		{
            vreg = new ConstantArray( 226 );
             vreg.Set(225, vreg_def);
            preg = new ConstantArray( 3 );
                sc0 = -1;
                sc1 = -1;
                sc2 = -1;
                ca0 = new Vector4Array( vreg, 0, 216 );
                psm = int.MaxValue;
            ts0 = ( TextureSamplerState )13330;
		}

		static void gdInit( IShaderSystem state )
		{
			gd = state.DeviceUniqueIndex;
            cid0 = state.GetNameUniqueID("blendMatrices");
            cid1 = state.GetNameUniqueID("lightDir");
            cid2 = state.GetNameUniqueID("blankColour");
            cid3 = state.GetNameUniqueID("coloured");
            cid4 = state.GetNameUniqueID("noNormals");
			sid0 = state.GetNameUniqueID( "TextureSampler");
			tid0 = state.GetNameUniqueID( "TextureMap" );
		}
		   public override void Bind(IShaderSystem state)
			{
        bool shader;
        bool constants;
        int bdid = state.Begin(this, 0, 0, out shader, out constants);
        if (bdid != gd)
        {
            WarmShader(state);
            constants = true;
            shader = true;
        }
        if (shader & owner)
            state.SetShaders(vs, ps);
        state.SetViewPointVector4(vreg.Vector4(224), ref sc0);
        state.SetViewProjectionMatrix(vreg.Matrix4Transpose(220), ref sc1);
        state.SetWorldMatrix(vreg.Matrix4Transpose(216), ref sc2);
        if (constants)
            psm = int.MaxValue;
        if (psm != 0)
        {
            if ((psm & 1) == 1)
                state.SetPixelShaderSampler(0, tx0, ts0);
            psm = 0;
        }
        Vector4[] vdata = null;
        if (vreg.change | constants)
        {
            vdata = vreg.array;
            vreg.change = false;
        }
        Vector4[] pdata = null;
        if (preg.change | constants)
        {
            pdata = preg.array;
            preg.change = false;
        }
        if ((pdata != null) | (vdata != null))
            state.SetShaderConstants(vdata, pdata);
			}
		protected override void WarmShader(IShaderSystem state)
		{
			if (gd == state.DeviceUniqueIndex)
				return;

			if (gd != state.DeviceUniqueIndex)
				gdInit( state );
			if (vs != null) vs.Dispose();
			if (ps != null) ps.Dispose();
			state.CreateShaders(out vs, out ps, vsb, psb, 58, 16, 0, 0 );
		}
		protected override bool Changed()
		{
			return ( vreg.change
				| preg.change
				| psm != 0
			);
		}
		protected override int GetVertexInputCount()
		{
			return 5;
		}
		protected override int[] GetShaderConstantHash(bool ps)
		{
			if (ps)
				return new int[] { 2, 65537, -1814894132, 0, 65537, -680902621, 1, 65537, 760759935, 3 };
			return new int[] { 0, 65752, -902006156, 225, 65537, 1096867152, 224, 65537, 1606226950, 220, 262148, 250458472, 216, 262148, -1040038837, 226 };
		}
		#region vreg members
		public void SetBlendMatrices( Vector4[] value )
		{
			this.ca0.SetArray( value );
		}
		public IArray<Vector4> BlendMatrices
		{
			get { return this.ca0; }
		}

		
		public void SetLightDir( ref Vector3 value )
		{ vreg.SetVector3( 225, ref value) ; }
		public Vector3 LightDir
		{
			set { SetLightDir( ref value); }
		}
		#endregion

		#region preg members

		public float BlankColour { set { preg.SetSingle( 2, ref value); } }
		public float Coloured { set { preg.SetSingle( 0, ref value); } }
		public float NoNormals { set { preg.SetSingle( 1, ref value); } }
		#endregion

		#region Pixel Shader Samplers
		public TextureSamplerState TextureSampler
		{
			get { return this.ts0;}
			set {  if( this.ts0 != value ){ psm |= 1; this.ts0 = value; } }
		}
		public Texture2D TextureMap
		{
			get { return this.tx0;}
			set {  if( this.tx0 != value ){ psm |= 1; this.tx0 = value; } }
		}
		#endregion
		#region SetAttribute
		protected override bool SetAttribute(IShaderSystem state, int id, float value)
		{
			if (gd != state.DeviceUniqueIndex)
				WarmShader(state);

			if (id == cid2) { this.BlankColour = value; return true; }
			if (id == cid3) { this.Coloured = value; return true; }
			if (id == cid4) { this.NoNormals = value; return true; }
			return false;
		}
		protected override bool SetAttribute(IShaderSystem state, int id, ref Vector3 value)
		{
			if (gd != state.DeviceUniqueIndex)
				WarmShader(state);

			if (id == cid1) { this.SetLightDir(ref value); return true; }
			return false;
		}
		protected override bool SetAttribute(IShaderSystem state, int id, Vector4[] value)
		{
			if (gd != state.DeviceUniqueIndex)
				WarmShader(state);

			if (id == cid0) { this.SetBlendMatrices(value); return true; }
			return false;
		}

		static int sid0;

		protected override bool SetSamplerState(IShaderSystem state, int id, TextureSamplerState value)
		{
			if (gd != state.DeviceUniqueIndex)
				WarmShader(state);

			if (id == sid0) { this.TextureSampler = value; return true; }
			return false;
		}
		static int tid0;

		protected override bool SetTexture(IShaderSystem state, int id, Texture2D value)
		{
			if (gd != state.DeviceUniqueIndex)
				WarmShader(state);

			if (id == tid0) { this.TextureMap = value; return true; }
			return false;
		}
		#endregion
	}
}
