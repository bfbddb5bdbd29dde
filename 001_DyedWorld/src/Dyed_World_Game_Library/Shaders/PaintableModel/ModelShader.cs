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
    public sealed class ModelShader : BaseShader
	{
		#region Shader Bytecode
        static readonly int[] vin = new int[] { 0, 3, 0, 0 };
		 static readonly float[] vreg_def = new float[]{0.0f,0.7071068f,0.7071068f,0.0f};
        static readonly byte[] vsb = ConstantArray.ArrayUtils.SimpleDecompress(new byte[]{16,0,3,254,255,81,0,0,5,10,0,15,160,0,0,128,63,131,0,1,63,136,0,4,31,0,0,2,131,0,21,128,0,0,15,144,31,0,0,2,3,0,0,128,1,0,15,144,31,0,0,2,131,0,96,128,0,0,15,224,31,0,0,2,5,0,0,128,1,0,15,224,31,0,0,2,5,0,1,128,2,0,15,224,31,0,0,2,5,0,2,128,3,0,3,224,31,0,0,2,5,0,3,128,4,0,15,224,31,0,0,2,5,0,4,128,5,0,15,224,31,0,0,2,5,0,5,128,6,0,15,224,1,0,0,2,0,0,8,128,10,0,0,160,8,0,0,3,0,0,1,97,128,1,0,228,144,0,0,228,160,8,0,0,3,0,0,2,128,1,0,228,144,1,0,228,160,8,0,0,3,0,0,4,128,1,0,228,144,2,0,228,160,9,0,0,3,0,0,8,128,0,0,228,128,0,0,228,128,7,0,0,2,0,0,8,128,0,0,255,128,5,0,0,3,0,0,7,128,0,0,228,128,0,0,255,128,8,0,0,3,1,0,8,128,9,0,228,160,98,0,0,228,128,4,0,0,4,1,0,8,128,1,0,255,128,10,0,85,160,10,0,85,160,1,0,0,2,4,0,15,224,0,0,228,128,5,0,0,3,1,0,7,224,1,0,255,128,1,0,255,128,9,0,0,3,1,0,1,128,0,0,228,144,0,0,228,160,9,0,0,3,1,0,2,128,0,0,228,144,1,0,228,160,9,0,0,3,1,0,4,128,0,0,228,144,2,0,99,228,160,9,0,0,3,1,0,8,128,0,0,228,144,3,0,228,160,9,0,0,3,0,0,1,128,1,0,228,128,4,0,228,160,9,0,0,3,0,0,2,128,1,0,228,128,5,0,228,160,9,0,0,3,0,0,4,128,1,0,228,128,6,0,228,160,9,0,0,3,0,0,8,128,1,0,228,128,7,0,228,160,1,0,0,2,5,0,15,224,1,0,228,128,1,0,0,2,0,59,0,15,224,0,0,228,128,1,0,0,2,2,0,15,224,0,0,228,128,1,0,0,2,1,0,8,224,10,0,0,160,1,0,0,2,3,0,3,224,10,0,170,160,1,0,0,2,6,0,15,224,8,0,228,160,255,255,0,0 });
        static readonly byte[] psb = ConstantArray.ArrayUtils.SimpleDecompress(new byte[]{12,0,3,255,255,81,0,0,5,3,0,15,160,131,0,9,63,0,0,200,66,0,0,128,63,132,0,72,31,0,0,2,5,0,0,128,0,0,7,144,31,0,0,2,5,0,1,128,1,0,8,144,31,0,0,2,5,0,3,128,2,0,7,144,2,0,0,3,0,0,7,128,0,0,228,144,2,0,0,161,1,0,0,2,0,0,8,128,2,0,0,160,4,0,0,4,0,8,7,128,131,0,100,160,0,0,228,128,0,0,255,128,4,0,0,4,0,0,7,128,2,0,228,144,3,0,0,160,3,0,0,160,2,0,0,3,0,0,8,128,1,0,255,144,3,0,85,160,5,0,0,3,1,8,7,128,0,0,228,128,1,0,0,160,6,0,0,2,0,0,8,128,0,0,255,128,5,0,0,3,1,8,8,128,0,0,255,128,3,0,85,160,1,0,0,2,0,8,8,128,3,0,170,5,160,255,255,0,0 });
        #endregion

		static int gd;
		static VertexShader vs;
		static PixelShader ps;
		static int cid0;
		static int cid1;
		static int cid2;
		static int cid3;
		int sc0;
		int sc1;
		int sc2;
		readonly ConstantArray vreg;
		readonly ConstantArray preg;

		public ModelShader( )
		{
            vreg = new ConstantArray( 10 );
             vreg.Set(9, vreg_def);
            preg = new ConstantArray( 3 );
                sc0 = -1;
                sc1 = -1;
                sc2 = -1;
		}

		static void gdInit( IShaderSystem state )
		{
			gd = state.DeviceUniqueIndex;
            cid0 = state.GetNameUniqueID("lightDir");
            cid1 = state.GetNameUniqueID("blankColour");
            cid2 = state.GetNameUniqueID("coloured");
            cid3 = state.GetNameUniqueID("noNormals");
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
        state.SetViewPointVector4(vreg.Vector4(8), ref sc0);
        state.SetViewProjectionMatrix(vreg.Matrix4Transpose(4), ref sc1);
        state.SetWorldMatrix(vreg.Matrix4Transpose(0), ref sc2);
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
			state.CreateShaders(out vs, out ps, vsb, psb, 35, 13, 0, 0 );
		}
		protected override bool Changed()
		{
			return ( vreg.change
				| preg.change
			);
		}
		protected override int GetVertexInputCount()
		{
			return 2;
		}
		protected override int[] GetShaderConstantHash(bool ps)
		{
			if (ps)
				return new int[] { 2, 65537, -1814894132, 0, 65537, -680902621, 1, 65537, 760759935, 3 };
			return new int[] { 9, 65537, 1096867152, 8, 65537, 1606226950, 4, 262148, 250458472, 0, 262148, -1040038837, 10 };
		}
		#region vreg members
		public void SetLightDir( ref Vector3 value )
		{ vreg.SetVector3( 9, ref value) ; }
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

		#region SetAttribute
		protected override bool SetAttribute(IShaderSystem state, int id, float value)
		{
			if (gd != state.DeviceUniqueIndex)
				WarmShader(state);

			if (id == cid1) { this.BlankColour = value; return true; }
			if (id == cid2) { this.Coloured = value; return true; }
			if (id == cid3) { this.NoNormals = value; return true; }
			return false;
		}
		protected override bool SetAttribute(IShaderSystem state, int id, ref Vector3 value)
		{
			if (gd != state.DeviceUniqueIndex)
				WarmShader(state);

			if (id == cid0) { this.SetLightDir(ref value); return true; }
			return false;
		}
		#endregion
	}
}
