namespace Xen.Ex.Shaders
{
	[System.CodeDom.Compiler.GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
	[System.Diagnostics.DebuggerStepThrough]
	public sealed class NonLinearDepthOutRgBlend : Xen.Graphics.ShaderSystem.BaseShader
	{
		static int gd;
		static Microsoft.Xna.Framework.Graphics.VertexShader vs;
		static Microsoft.Xna.Framework.Graphics.PixelShader ps;
		static int cid0;
		int sc0;
		readonly Xen.Graphics.ShaderSystem.Constants.ConstantArray vreg;
		readonly Xen.Graphics.ShaderSystem.Constants.IArray<Microsoft.Xna.Framework.Vector4> ca0;
		public NonLinearDepthOutRgBlend()
		{
			this.vreg = new Xen.Graphics.ShaderSystem.Constants.ConstantArray(228);
			this.sc0 = -1;
			this.ca0 = new Xen.Graphics.ShaderSystem.Constants.Vector4Array(this.vreg, 12, 216);
		}

		static void gdInit(Xen.Graphics.ShaderSystem.IShaderSystem state)
		{
			gd = state.DeviceUniqueIndex;
			cid0 = state.GetNameUniqueID("blendMatrices");
		}

		public override void Bind(Xen.Graphics.ShaderSystem.IShaderSystem state)
		{
			bool changed = false;
			bool forceConstants = false;
			
			int id = state.Begin(this, 0, 0, out changed, out forceConstants);
			if(id != gd)
			{
				this.WarmShader(state);
				forceConstants = true;
				changed = true;
			}
			if(changed && this.owner)
			{
				state.SetShaders(vs, ps);
			}

			state.SetWorldViewProjectionMatrix(this.vreg.Matrix4Transpose(0), ref this.sc0);

			Microsoft.Xna.Framework.Vector4[] vsf = null;
			if(this.vreg.change || forceConstants)
			{
				vsf = this.vreg.array;
				this.vreg.change = false;
			}
			if(vsf != null)
			{
				state.SetShaderConstants(vsf, null);
			}
		}

		protected override void WarmShader(Xen.Graphics.ShaderSystem.IShaderSystem state)
		{
			if(gd == state.DeviceUniqueIndex)
			{
				return;
			}
			if(gd != state.DeviceUniqueIndex)
			{
				gdInit(state);
			}
			if(vs != null)
			{
				vs.Dispose();
			}
			if(ps != null)
			{
				ps.Dispose();
			}
			state.CreateShaders(out vs, out ps, vsb, psb, 28, 6, 0, 0);
		}

		protected override bool Changed()
		{
			return this.vreg.change;
		}

		protected override int GetVertexInputCount()
		{
			return 3;
		}

		protected override int[] GetShaderConstantHash(bool ps)
		{
			if(ps)
			{
				return new int[]
				{
					0,
				};
			}
			return new int[]
			{
				12,
				65752,
				-902006156,
				0,
				262148,
				-888819319,
				228,
			};
		}

		public void SetBlendMatrices(Microsoft.Xna.Framework.Vector4[] value)
		{
			this.ca0.SetArray(value);
		}

		public Xen.Graphics.ShaderSystem.Constants.IArray<Microsoft.Xna.Framework.Vector4> BlendMatrices
		{
			get
			{
				return this.ca0;
			}
		}

		protected override bool SetAttribute(Xen.Graphics.ShaderSystem.IShaderSystem state, int id, Microsoft.Xna.Framework.Vector4[] value)
		{
			if(gd != state.DeviceUniqueIndex)
			{
				this.WarmShader(state);
			}
			if(id == cid0)
			{
				this.SetBlendMatrices(value);
				return true;
			}
			return false;
		}

		static readonly int[] vin = {0, 1, 2, 0, 0, 0};
		static readonly byte[] vsb = Xen.Graphics.ShaderSystem.Constants.ConstantArray.ArrayUtils.SimpleDecompress(new byte[]
		{20, 0, 2, 254, 255, 81, 0, 0, 5, 4, 0, 15, 160, 0, 0, 64, 
		64, 0, 0, 128, 63, 136, 0, 4, 31, 0, 0, 2, 131, 0, 89, 128, 
		0, 0, 15, 144, 31, 0, 0, 2, 1, 0, 0, 128, 1, 0, 15, 144, 
		31, 0, 0, 2, 2, 0, 0, 128, 2, 0, 15, 144, 5, 0, 0, 3, 
		0, 0, 15, 128, 2, 0, 228, 144, 4, 0, 0, 160, 46, 0, 0, 2, 
		0, 0, 15, 176, 0, 0, 228, 128, 5, 0, 0, 4, 0, 0, 15, 128, 
		1, 0, 85, 144, 12, 32, 228, 160, 0, 0, 85, 176, 4, 0, 0, 5, 
		0, 0, 15, 128, 12, 32, 228, 160, 131, 0, 96, 176, 1, 0, 0, 144, 
		0, 0, 228, 128, 4, 0, 0, 5, 0, 0, 15, 128, 12, 32, 228, 160, 
		0, 0, 170, 176, 1, 0, 170, 144, 0, 0, 228, 128, 4, 0, 0, 5, 
		0, 0, 15, 128, 12, 32, 228, 160, 0, 0, 255, 176, 1, 0, 255, 144, 
		0, 0, 228, 128, 9, 0, 0, 3, 0, 0, 1, 128, 0, 0, 228, 144, 
		0, 0, 228, 128, 5, 0, 0, 4, 1, 0, 15, 128, 1, 0, 85, 144, 
		13, 32, 228, 160, 0, 0, 85, 176, 4, 0, 0, 9, 5, 2, 0, 15, 
		128, 13, 32, 228, 160, 131, 0, 65, 176, 1, 0, 0, 144, 1, 0, 228, 
		128, 5, 0, 0, 4, 1, 0, 15, 128, 1, 0, 85, 144, 14, 32, 228, 
		160, 0, 0, 85, 176, 4, 0, 0, 5, 2, 0, 15, 128, 13, 32, 228, 
		160, 0, 0, 170, 176, 1, 0, 170, 144, 2, 0, 228, 128, 4, 0, 0, 
		5, 1, 0, 15, 128, 14, 32, 228, 160, 131, 0, 97, 176, 1, 0, 0, 
		144, 1, 0, 228, 128, 4, 0, 0, 5, 2, 0, 15, 128, 13, 32, 228, 
		160, 0, 0, 255, 176, 1, 0, 255, 144, 2, 0, 228, 128, 4, 0, 0, 
		5, 1, 0, 15, 128, 14, 32, 228, 160, 0, 0, 170, 176, 1, 0, 170, 
		144, 1, 0, 228, 128, 9, 0, 0, 3, 0, 0, 2, 128, 0, 0, 228, 
		144, 2, 0, 228, 128, 4, 0, 0, 5, 1, 0, 15, 128, 14, 32, 228, 
		160, 0, 0, 255, 176, 1, 0, 255, 144, 1, 0, 228, 128, 98, 9, 0, 
		0, 3, 0, 0, 4, 128, 0, 0, 228, 144, 1, 0, 228, 128, 1, 0, 
		0, 2, 0, 0, 8, 128, 4, 0, 85, 160, 9, 0, 0, 3, 0, 0, 
		1, 192, 0, 0, 228, 128, 0, 0, 228, 160, 9, 0, 0, 3, 0, 0, 
		2, 192, 0, 0, 228, 128, 1, 0, 228, 160, 9, 0, 0, 3, 1, 0, 
		4, 128, 0, 0, 228, 128, 2, 0, 228, 160, 9, 0, 0, 3, 1, 0, 
		8, 128, 0, 0, 228, 128, 3, 0, 228, 160, 1, 0, 0, 2, 0, 0, 
		22, 12, 192, 1, 0, 228, 128, 1, 0, 0, 2, 0, 0, 3, 224, 1, 
		0, 238, 128, 255, 255, 0, 0,});
		static readonly byte[] psb = Xen.Graphics.ShaderSystem.Constants.ConstantArray.ArrayUtils.SimpleDecompress(new byte[]
		{16, 0, 2, 255, 255, 81, 0, 0, 5, 0, 0, 15, 160, 0, 0, 128, 
		63, 140, 0, 4, 31, 0, 0, 2, 131, 0, 29, 128, 0, 0, 3, 176, 
		6, 0, 0, 2, 0, 0, 8, 128, 0, 0, 85, 176, 5, 0, 0, 3, 
		0, 0, 7, 128, 0, 0, 255, 128, 131, 0, 9, 176, 1, 0, 0, 2, 
		0, 0, 8, 128, 131, 0, 17, 160, 1, 0, 0, 2, 0, 8, 15, 128, 
		0, 0, 228, 128, 255, 255, 0, 0,});
	}
}
