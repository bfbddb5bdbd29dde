namespace Dyed_World_Game_Library.Shaders.OutlineCompositor
{
    ///<summary>Xen effect object wrapping Outline device shader.</summary>
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "ff6b8ea1-0dcb-4ae1-9ee8-a76685352ed0")]
	public sealed class Outline : Xen.Graphics.ShaderSystem.BaseShader
	{
		private static readonly int[] vin = new int[]{ 0x0, 0x5, 0x0, 0x0 };
		private static int gd;
		private int sc0; static Microsoft.Xna.Framework.Graphics.VertexShader vs;
		private int psm; static Microsoft.Xna.Framework.Graphics.PixelShader ps;
		private Xen.Graphics.State.TextureSamplerState ts0;
		private Xen.Graphics.State.TextureSamplerState ts1;
		private Microsoft.Xna.Framework.Graphics.Texture2D tx0;
		private Microsoft.Xna.Framework.Graphics.Texture2D tx1;
		private static int sid0;
		private static int sid1;
		private static int tid0;
		private static int tid1;
		
		readonly Xen.Graphics.ShaderSystem.Constants.ConstantArray vreg;
		private static readonly byte[] vsb = Xen.Graphics.ShaderSystem.Constants.ConstantArray.ArrayUtils.SimpleDecompress(new byte[] {8,0,3,254,255,31,0,0,2,131,0,21,128,0,0,15,144,31,0,0,2,5,0,0,128,1,0,15,144,31,0,0,2,131,0,97,128,0,0,15,224,31,0,0,2,5,0,0,128,1,0,3,224,9,0,0,3,0,0,1,224,0,0,228,144,0,0,228,160,9,0,0,3,0,0,2,224,0,0,228,144,1,0,228,160,9,0,0,3,0,0,4,224,0,0,228,144,2,0,228,160,9,0,0,3,0,0,8,224,0,0,228,144,3,0,228,160,1,0,0,2,1,0,3,224,1,0,228,144,255,255,0,0});
		private static readonly byte[] psb = Xen.Graphics.ShaderSystem.Constants.ConstantArray.ArrayUtils.SimpleDecompress(new byte[] {64,0,3,255,255,81,0,0,5,0,0,15,160,0,0,200,66,0,0,128,63,0,0,32,65,205,204,204,61,81,0,0,5,1,0,15,160,205,204,204,185,106,11,54,186,205,204,204,57,106,11,54,58,81,0,0,5,2,0,15,160,162,188,134,63,131,0,5,64,0,0,64,64,132,0,16,31,0,0,2,5,0,0,128,0,0,3,144,31,0,0,2,131,0,9,144,0,8,15,160,31,0,0,2,131,0,100,144,1,8,15,160,2,0,0,3,0,0,3,128,0,0,228,144,1,0,228,160,66,0,0,3,0,0,15,128,0,0,228,128,1,8,228,160,2,0,0,3,1,0,3,128,0,0,228,144,1,0,230,160,66,0,0,3,3,0,15,128,1,0,228,128,1,8,228,160,2,0,0,3,1,0,15,128,0,0,228,128,3,0,228,128,2,0,0,3,2,0,3,128,0,0,228,144,1,0,236,101,160,66,0,0,3,2,0,15,128,2,0,228,128,1,8,228,160,2,0,0,3,1,0,15,128,1,0,228,128,2,0,228,129,2,0,0,3,0,0,15,128,0,0,228,128,2,0,228,128,2,0,0,3,2,0,3,128,0,0,228,144,1,0,238,160,66,0,0,3,2,0,15,128,2,0,228,128,1,8,228,160,2,0,0,3,1,0,15,128,1,0,228,128,2,0,228,129,2,0,0,3,76,0,0,15,128,3,0,228,129,0,0,228,128,5,0,0,3,1,0,15,128,1,0,228,128,1,0,228,128,2,0,0,3,0,0,15,128,2,0,228,129,0,0,228,128,4,0,0,4,0,0,15,128,0,0,228,128,0,0,228,128,1,0,228,128,4,0,0,4,1,0,8,128,0,0,255,128,131,0,102,161,0,0,85,160,8,0,0,3,1,0,4,128,0,0,228,128,0,0,170,160,66,0,0,3,0,0,15,128,0,0,228,144,0,8,228,160,2,0,0,3,0,0,15,128,0,0,228,128,0,0,255,160,2,0,0,3,2,0,8,128,1,0,255,128,1,0,170,129,5,0,0,3,1,0,31,128,0,0,228,128,2,0,0,160,5,0,0,3,0,0,15,128,1,0,228,128,1,0,228,128,4,71,0,0,4,1,0,15,128,2,0,85,160,1,0,228,129,2,0,170,160,2,0,0,3,2,0,24,128,2,0,255,128,0,0,85,160,5,0,0,3,0,0,15,128,0,0,228,128,1,0,228,128,5,0,0,3,0,8,15,128,2,0,255,128,0,0,228,128,255,255,0,0});
		#region Constructor
		///<summary>Create a new instance of Outline.</summary>
		public Outline()
		{
			vreg = new Xen.Graphics.ShaderSystem.Constants.ConstantArray(4);
			sc0 = -1;
			psm = int.MaxValue;
			ts0 = unchecked((Xen.Graphics.State.TextureSamplerState)13330);
			ts1 = unchecked((Xen.Graphics.State.TextureSamplerState)13330);
		}
		#endregion
		
		private static void gdInit( Xen.Graphics.ShaderSystem.IShaderSystem state )
		{
			gd = state.DeviceUniqueIndex;
			sid0 = state.GetNameUniqueID("ColourSampler");
			sid1 = state.GetNameUniqueID("NormalDepthSampler");
			tid0 = state.GetNameUniqueID("ColourMap");
			tid1 = state.GetNameUniqueID("NormalDepthMap");
		}
		
		#region Device bind method
		///<summary>Bind the shader.</summary>
		public override void Bind( Xen.Graphics.ShaderSystem.IShaderSystem state )
		{
			bool shaderchange, constdefchange; int id = state.Begin( this, 1, 0, out shaderchange, out constdefchange );
			if ( id != gd ) { WarmShader( state ); constdefchange = shaderchange = true; }
			if ( shaderchange && owner ) state.SetShaders(vs, ps);
		
			state.SetWorldViewProjectionMatrix( vreg.Matrix4Transpose(0), ref sc0 );
			
			Microsoft.Xna.Framework.Vector4[] vsfrc = null;
			if ( vreg.change || constdefchange )
			{
				vsfrc = vreg.array;
				vreg.change = false;
			}
			Microsoft.Xna.Framework.Vector4[] psfrc = null;
			
			if ( constdefchange ) { psm = int.MaxValue; }
			if ( psm != 0 )
			{
				if ( (psm & 1) == 1 ) state.SetPixelShaderSampler(0, tx0, ts0 );
				if ( (psm & 2) == 2 ) state.SetPixelShaderSampler(1, tx1, ts1 );
				psm = 0;
			}
			
			if (vsfrc != null) state.SetShaderConstants(vsfrc, psfrc );
		}
		#endregion
		#region Device Warm method
		protected override void WarmShader( Xen.Graphics.ShaderSystem.IShaderSystem state )
		{
			if ( gd == state.DeviceUniqueIndex ) return;
			if ( gd != state.DeviceUniqueIndex ) gdInit( state );
			if (vs != null) vs.Dispose();
			if (ps != null) ps.Dispose();
			state.CreateShaders( out vs, out ps, vsb, psb, 0x9, 0x21, 0, 0 );

		}
		#endregion
		#region Register: state
		protected override bool Changed() { return vreg.change | (psm != 0); }
		///<summary>Number of vertex streams used by this device shader.</summary>
		protected override int GetVertexInputCount() { return 2; }
		///<summary>Get a list of constants in this shader that can be overriden as optimisation.</summary>
		protected override int[] GetShaderConstantHash(bool ps)
		{
			if (ps) return (new int[]{ 0 });
			return (new int[]{ 0x0,0x40004,-0x34fa4e77,0x4 });
		}
		///<summary>Set a state sampler by uid.<para>Used by IShaderSystem to update this shader efficiently.</para></summary>
		protected override bool SetSamplerState( Xen.Graphics.ShaderSystem.IShaderSystem state, System.Int32 id, Xen.Graphics.State.TextureSamplerState value )
		{
		    if ( gd != state.DeviceUniqueIndex ) WarmShader( state );
			if ( id ==  sid0 ) {ColourSampler = value; return true;}
			if ( id ==  sid1 ) {NormalDepthSampler = value; return true;}
			return false;
		}
		///<summary>Set a texture by uid.<para>Used by IShaderSystem to update this shader efficiently.</para></summary>
		protected override bool SetTexture( Xen.Graphics.ShaderSystem.IShaderSystem state, System.Int32 id, Microsoft.Xna.Framework.Graphics.Texture2D value )
		{
		    if ( gd != state.DeviceUniqueIndex ) WarmShader( state );
			if ( id ==  tid0 ) {ColourMap = value; return true;}
			if ( id ==  tid1 ) {NormalDepthMap = value; return true;}
			return false;
		}
		#endregion
		#region Sampler and Texture assignments
		#region Colour Map (ColourMap)
		///<summary><para>Colour Map (ColourMap)</para><para>Texture 2D sampler.</para></summary>
		public Xen.Graphics.State.TextureSamplerState ColourSampler
		{
			get	{ return ts0; }
			set
			{
				if ( ts0 != value )
				{
					ts0 = value; psm |= 0x1;
				}
			}
		}
		#endregion
		#region Normal + Depth Map (NormalDepthMap)
		///<summary><para>Normal + Depth Map (NormalDepthMap)</para><para>Texture 2D sampler.</para></summary>
		public Xen.Graphics.State.TextureSamplerState NormalDepthSampler
		{
			get	{ return ts1; }
			set
			{
				if ( ts1 != value )
				{
					ts1 = value; psm |= 0x2;
				}
			}
		}
		#endregion
		#region Colour Map (ColourMap)
		///<summary><para>Colour Map (ColourMap)</para><para>Texture 2D sampler.</para></summary>
		public Microsoft.Xna.Framework.Graphics.Texture2D ColourMap
		{
			get	{ return tx0; }
			set
			{
				if ( tx0 != value )
				{
					tx0 = value; psm |= 0x1;
				}
			}
		}
		#endregion
		#region Normal + Depth Map (NormalDepthMap)
		///<summary><para>Normal + Depth Map (NormalDepthMap)</para><para>Texture 2D sampler.</para></summary>
		public Microsoft.Xna.Framework.Graphics.Texture2D NormalDepthMap
		{
			get	{ return tx1; }
			set
			{
				if ( tx1 != value )
				{
					tx1 = value; psm |= 0x2;
				}
			}
		}
		#endregion
		#endregion Sampler and Texture assignments
	}
}
