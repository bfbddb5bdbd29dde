namespace Rendering.Material
{
	using Xen;
	using Xen.Graphics;
	using Xen.Graphics.State;
	using Xen.Graphics.ShaderSystem;
	using Xen.Graphics.ShaderSystem.Constants;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	
	
	[GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
	[DebuggerStepThrough()]
	internal class BlendLightShaderB : BaseShader
	{
		private static int gd;
		private static VertexShader vs;
		private static PixelShader ps;
		private readonly ConstantArray vreg;
		private readonly ConstantArray preg;
		private static int cid0;
		private static int cid1;
		private static int cid2;
		private static int cid3;
		private int sc0;
		private int sc1;
		private int sc2;
		private readonly IArray<Vector4> ca1;
		private readonly IArray<Vector4> ca2;
		private readonly IArray<Vector4> ca3;
		private int psm;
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
		private static readonly byte[] vsb = MaterialPool.item27;
		private static readonly byte[] psb = MaterialPool.item12;
		private TextureSamplerState ts0;
		private TextureSamplerState ts1;
		private Texture2D tx0;
		private Texture2D tx1;
		private static int sid0;
		private static int sid1;
		private static int tid0;
		private static int tid1;
		
		public BlendLightShaderB()
		{
			this.vreg = new ConstantArray(250);
			this.preg = new ConstantArray(16);
			this.sc0 = -1;
			this.sc1 = -1;
			this.sc2 = -1;
			this.ca1 = new Vector4Array(this.vreg, 34, 216);
			this.ca2 = new Vector4Array(this.vreg, 10, 24);
			this.ca3 = new Vector4Array(this.preg, 0, 16);
			this.psm = int.MaxValue;
			this.ts0 = ((TextureSamplerState)(13312));
			this.ts1 = ((TextureSamplerState)(13312));
		}
		
		private static void gdInit(IShaderSystem state)
		{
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
		
		public override void Bind(IShaderSystem state)
		{
			bool bindShaders;
			bool forceConstants;
			int deviceIndex = state.Begin(this, 1, 0, out bindShaders, out forceConstants);
			if ((deviceIndex != this.LastDeviceIndex))
			{
				this.WarmShader(state);
				forceConstants = true;
				bindShaders = true;
			}
			if ((bindShaders && this.owner))
			{
				this.SetShaders(state);
			}
			state.SetViewPointVector4(this.vreg.Vector4(8), ref this.sc0);
			state.SetViewProjectionMatrix(this.vreg.Matrix4Transpose(4), ref this.sc1);
			state.SetWorldMatrix(this.vreg.Matrix3Transpose(0), ref this.sc2);
			if (forceConstants)
			{
				this.psm = int.MaxValue;
			}
			if ((this.psm != 0))
			{
				if (((this.psm & 2) == 2))
				{
					state.SetPixelShaderSampler(1, this.tx1, this.ts0);
				}
				if (((this.psm & 1) == 1))
				{
					state.SetPixelShaderSampler(0, this.tx0, this.ts1);
				}
				this.psm = 0;
			}
			Vector4[] vertexConstants = null;
			if ((this.vreg.change || forceConstants))
			{
				vertexConstants = this.vreg.array;
				this.vreg.change = false;
			}
			Vector4[] pixelConstants = null;
			if ((this.preg.change || forceConstants))
			{
				pixelConstants = this.preg.array;
				this.preg.change = false;
			}
			if (((pixelConstants != null) 
						|| (vertexConstants != null)))
			{
				state.SetShaderConstants(vertexConstants, pixelConstants);
			}
		}
		
		protected virtual int LastDeviceIndex
		{
			get
			{
				return gd;
			}
		}
		
		protected override void WarmShader(IShaderSystem state)
		{
			if ((gd == state.DeviceUniqueIndex))
			{
				return;
			}
			if ((gd != state.DeviceUniqueIndex))
			{
				gdInit(state);
			}
			if ((vs != null))
			{
				vs.Dispose();
			}
			if ((ps != null))
			{
				ps.Dispose();
			}
			state.CreateShaders(out vs, out ps, vsb, psb, 204, 9, 0, 0);
		}
		
		protected override bool Changed()
		{
			return (((this.vreg.change | this.preg.change) | (this.psm != 0)));
		}
		
		protected override int GetVertexInputCount()
		{
			return 8;
		}
		
		protected override int[] GetShaderConstantHash(bool ps)
		{
			if (ps)
			{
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
					65560,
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
		
		protected virtual void SetShaders(IShaderSystem state)
		{
			state.SetShaders(vs, ps);
		}
		
		public void SetAmbient(ref Vector4 value)
		{
			this.vreg.SetVector4(9, ref value);
		}
		
		public Vector4 Ambient
		{
			set
			{
				this.SetAmbient(ref value);
			}
		}
		
		public void SetBlendMatrices(Vector4[] value)
		{
			this.ca1.SetArray(value);
		}
		
		public IArray<Vector4> BlendMatrices
		{
			get
			{
				return this.ca1;
			}
		}
		
		public void SetV_lights(Vector4[] value)
		{
			this.ca2.SetArray(value);
		}
		
		public IArray<Vector4> V_lights
		{
			get
			{
				return this.ca2;
			}
		}
		
		public void SetP_lights(Vector4[] value)
		{
			this.ca3.SetArray(value);
		}
		
		public IArray<Vector4> P_lights
		{
			get
			{
				return this.ca3;
			}
		}
		
		public TextureSamplerState CustomNormalMapSampler
		{
			get
			{
				return this.ts0;
			}
			set
			{
				if ((this.ts0 != value))
				{
					this.psm = (this.psm | 2);
				}
				this.ts0 = value;
			}
		}
		
		public TextureSamplerState CustomTextureSampler
		{
			get
			{
				return this.ts1;
			}
			set
			{
				if ((this.ts1 != value))
				{
					this.psm = (this.psm | 1);
				}
				this.ts1 = value;
			}
		}
		
		public Texture2D CustomTexture
		{
			get
			{
				return this.tx0;
			}
			set
			{
				if ((this.tx0 != value))
				{
					this.psm = (this.psm | 1);
				}
				this.tx0 = value;
			}
		}
		
		public Texture2D CustomNormalMap
		{
			get
			{
				return this.tx1;
			}
			set
			{
				if ((this.tx1 != value))
				{
					this.psm = (this.psm | 2);
				}
				this.tx1 = value;
			}
		}
		
		protected override bool SetAttribute(IShaderSystem state, int id, ref Vector4 value)
		{
			if ((gd != state.DeviceUniqueIndex))
			{
				this.WarmShader(state);
			}
			if ((id == cid0))
			{
				this.SetAmbient(ref value);
				return true;
			}
			return false;
		}
		
		protected override bool SetAttribute(IShaderSystem state, int id, Vector4[] value)
		{
			if ((gd != state.DeviceUniqueIndex))
			{
				this.WarmShader(state);
			}
			if ((id == cid1))
			{
				this.SetBlendMatrices(value);
				return true;
			}
			if ((id == cid2))
			{
				this.SetV_lights(value);
				return true;
			}
			if ((id == cid3))
			{
				this.SetP_lights(value);
				return true;
			}
			return false;
		}
		
		protected override bool SetSamplerState(IShaderSystem state, int id, TextureSamplerState value)
		{
			if ((gd != state.DeviceUniqueIndex))
			{
				this.WarmShader(state);
			}
			if ((id == sid0))
			{
				this.CustomNormalMapSampler = value;
				return true;
			}
			if ((id == sid1))
			{
				this.CustomTextureSampler = value;
				return true;
			}
			return false;
		}
		
		protected override bool SetTexture(IShaderSystem state, int id, Texture2D value)
		{
			if ((gd != state.DeviceUniqueIndex))
			{
				this.WarmShader(state);
			}
			if ((id == tid0))
			{
				this.CustomTexture = value;
				return true;
			}
			if ((id == tid1))
			{
				this.CustomNormalMap = value;
				return true;
			}
			return false;
		}
	}
}
