using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Xen.Graphics;
using Xen.Graphics.ShaderSystem;
using Xen.Graphics.ShaderSystem.Constants;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Graphics.State;

namespace Dyed_World_Game_Library.Shaders.TransparentVideo
{
	[GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "ff6b8ea1-0dcb-4ae1-9ee8-a76685352ed0"), DebuggerStepThrough]
	public sealed class TransVid : BaseShader
	{
		
		static int gd;
		
		static Microsoft.Xna.Framework.Graphics.VertexShader vs;
		
		static Microsoft.Xna.Framework.Graphics.PixelShader ps;
		
		int sc0 = -1;
		
		int psm = System.Int32.MaxValue;
		
		Xen.Graphics.State.TextureSamplerState ts0 = (Xen.Graphics.State.TextureSamplerState)13330;
		
		Microsoft.Xna.Framework.Graphics.Texture2D tx0;
		
		static int sid0, tid0;
		
		/// <summary>
		 /// Constant register array for: vs
		 ///</summary>
		private readonly Xen.Graphics.ShaderSystem.Constants.ConstantArray vreg = new Xen.Graphics.ShaderSystem.Constants.ConstantArray(4);
		public TransVid()
		{
		}
		
		private static void gdInit(Xen.Graphics.ShaderSystem.IShaderSystem state)
		{
			gd = state.DeviceUniqueIndex;
			sid0 = state.GetNameUniqueID("ColourSampler");
			tid0 = state.GetNameUniqueID("ColourMap");
		}
		
		///<summary>
		 ///Binds the shader, and applies any changes if required.
		 ///</summary>
		public override void Bind(Xen.Graphics.ShaderSystem.IShaderSystem state)
		{
			bool isNewSub;
			bool isPsNewSub;
			int hash = state.Begin(this, 0, 0, out isNewSub, out isPsNewSub);
			#region Initialise Device and Shaders
			if (hash != gd)
			{
				WarmShader(state);
				isPsNewSub = true;
				isNewSub = true;
			}
			#endregion
			#region Bind Shader (if required)
			if (isNewSub && owner)
				state.SetShaders(vs, ps);
			#endregion
			#region Adjust constants (if required)	
			// Constant Table: vs
			state.SetWorldViewProjectionMatrix(vreg.Matrix4Transpose(0), ref sc0);
			#endregion
			#region Adjust Pixel Shader State (if required)
			if (isPsNewSub) psm = Int32.MaxValue;
			// Sampler...
			if (psm != 0)
			{
				if ((psm & (1<<0)) == (1<<0))
				    state.SetPixelShaderSampler(0, tx0, ts0);
				psm = 0;
			}
			#endregion
			#region Adjust Constant Arrays (if required)
			Vector4[] vsConstants = null;
			if (vreg.change || isPsNewSub)
			{
				vsConstants = vreg.array;
				vreg.change = false;
			}
			if (vsConstants != null)
				state.SetShaderConstants(vsConstants, null);
			#endregion
		}
		
		protected override void WarmShader(Xen.Graphics.ShaderSystem.IShaderSystem state)
		{
			if (gd == state.DeviceUniqueIndex)
				return;
			if (gd != state.DeviceUniqueIndex) gdInit(state);
			if (vs != null) vs.Dispose();
			if (ps != null) ps.Dispose();
			state.CreateShaders(out vs, out ps, vsb, psb,
				9, 14, 0, 0);
		}
		
		protected override bool Changed()
		{
			return vreg.change || (psm!= 0);
		}
		
		protected override int GetVertexInputCount()
		{
			return 2;
		}
		
		protected override int[] GetShaderConstantHash(bool ps)
		{
			if (ps)
			{
				// *** Pixel Shader Constants ***
				return new int[1];
			}
			// *** Vertex Shader Constants ***
			return new int[4] { 0, 262148, -888819319, 4 };
		}
		
		/// <summary>
		 /// Gets or sets the 'ColourSampler' pixel shader sampler state.
		 ///</summary>
		public Xen.Graphics.State.TextureSamplerState ColourSampler
		{
			get { return ts0; }
			set { if (ts0 != value) { psm |= (1<<0); ts0 = value; } }
		}
		
		///<summary>
		 ///Sets a 'ColourSampler' Xen.Graphics.State.TextureSamplerState on the attached device.
		 ///</summary>
		protected override bool SetSamplerState (Xen.Graphics.ShaderSystem.IShaderSystem state, int id, Xen.Graphics.State.TextureSamplerState value)
		{
			if (gd != state.DeviceUniqueIndex) { WarmShader(state); }
			if (id == sid0) { ColourSampler = value; return true; }
			return false;
		}
		
		/// <summary>
		 /// Gets or sets the 'ColourMap' texture.
		 ///</summary>
		public Microsoft.Xna.Framework.Graphics.Texture2D ColourMap
		{
			get { return tx0; }
			set { if (tx0 != value) { psm |= (1<<0); tx0 = value; } }
		}
		
		///<summary>
		 ///Sets a 'ColourMap' Texture on the attached device.
		 ///</summary>
		protected override bool SetTexture(Xen.Graphics.ShaderSystem.IShaderSystem state, int id, Texture2D value)
		{
			if (gd != state.DeviceUniqueIndex) { WarmShader(state); }
			if (id == tid0) { ColourMap = value; return true; }
			return false;
		}
		
		#region Embedded Shader Data
		
		/// <summary>
		 /// Describes input items of the vertex shader: their usages, then their usage indices.
		///</summary>
		private static readonly int[] vin = new int[4] { 0, 5, 0, 0 };
		
		/// <summary>
		 /// Vertex Shader.
		///</summary>
		private static readonly byte[] vsb = Xen.Graphics.ShaderSystem.Constants.ConstantArray.ArrayUtils.SimpleDecompress(new byte[]{8, 0, 3, 254, 255, 31, 0, 0, 2, 131, 0, 21, 128, 0, 0, 
		15, 144, 31, 0, 0, 2, 5, 0, 0, 128, 1, 0, 15, 144, 31, 0, 0, 2, 131, 0, 97, 128, 0, 0, 15, 224, 31, 0, 0, 2, 5, 
		0, 0, 128, 1, 0, 3, 224, 9, 0, 0, 3, 0, 0, 1, 224, 0, 0, 228, 144, 0, 0, 228, 160, 9, 0, 0, 3, 0, 0, 2, 224, 
		0, 0, 228, 144, 1, 0, 228, 160, 9, 0, 0, 3, 0, 0, 4, 224, 0, 0, 228, 144, 2, 0, 228, 160, 9, 0, 0, 3, 0, 0, 8, 
		224, 0, 0, 228, 144, 3, 0, 228, 160, 1, 0, 0, 2, 1, 0, 3, 224, 1, 0, 228, 144, 255, 255, 0, 0 });
		
		/// <summary>
		 /// Pixel Shader.
		///</summary>
		private static readonly byte[] psb = Xen.Graphics.ShaderSystem.Constants.ConstantArray.ArrayUtils.SimpleDecompress(new byte[]{20, 0, 3, 255, 255, 81, 0, 0, 5, 0, 0, 15, 160, 205, 204, 
		204, 189, 0, 0, 32, 64, 131, 0, 13, 192, 0, 0, 64, 64, 81, 0, 0, 5, 1, 0, 15, 160, 144, 0, 16, 31, 0, 0, 2, 5, 
		0, 0, 128, 0, 0, 3, 144, 31, 0, 0, 2, 131, 0, 33, 144, 0, 8, 15, 160, 66, 0, 0, 3, 0, 0, 15, 128, 0, 0, 228, 
		144, 0, 8, 228, 160, 2, 0, 0, 3, 0, 0, 8, 128, 0, 0, 85, 128, 131, 0, 29, 128, 2, 0, 0, 3, 0, 0, 8, 128, 0, 0, 
		170, 128, 0, 0, 255, 128, 2, 0, 0, 3, 0, 0, 8, 128, 0, 0, 255, 128, 131, 0, 88, 160, 5, 0, 0, 3, 1, 0, 20, 128, 
		0, 0, 255, 128, 0, 0, 85, 160, 4, 0, 0, 4, 1, 0, 8, 128, 1, 0, 170, 128, 0, 0, 170, 160, 0, 0, 255, 160, 5, 0, 
		0, 3, 1, 0, 4, 128, 1, 0, 170, 128, 1, 0, 170, 128, 5, 0, 0, 3, 1, 0, 8, 128, 1, 0, 255, 128, 1, 0, 170, 128, 1, 
		0, 0, 2, 0, 8, 7, 128, 0, 0, 228, 128, 88, 0, 0, 4, 0, 8, 8, 17, 128, 0, 0, 255, 128, 1, 0, 255, 128, 1, 0, 0, 
		160, 255, 255, 0, 0 });
		#endregion
	}
}
