using System.CodeDom.Compiler;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen.Graphics.ShaderSystem;
using Xen.Graphics.ShaderSystem.Constants;
using Xen.Graphics.State;

namespace Rendering.Material
{
	[GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
	[DebuggerStepThrough]
	internal class TexturedShaderBase : BaseShader
	{
		private static int gd;

		private static VertexShader vs;

		private static PixelShader ps;

		private static int cid0;

		private int sc0;

		private int sc1;

		private int sc2;

		private int psm;

		private TextureSamplerState ts0;

		private Texture2D tx0;

		private static int sid0;

		private static int tid0;

		private readonly ConstantArray vreg;

		public TexturedShaderBase()
		{
			vreg = new ConstantArray(10);
			sc0 = -1;
			sc1 = -1;
			sc2 = -1;
			psm = int.MaxValue;
			ts0 = (TextureSamplerState)13312;
		}

		private static void gdInit(IShaderSystem state)
		{
			gd = state.DeviceUniqueIndex;
			cid0 = state.GetNameUniqueID("ambient");
			sid0 = state.GetNameUniqueID("CustomTextureSampler");
			tid0 = state.GetNameUniqueID("CustomTexture");
		}

		public override void Bind(IShaderSystem state)
		{
			bool changeProgram;
			bool mask;
			int gcl = state.Begin(this, 0, 0, out changeProgram, out mask);
			if (gcl != LastDeviceIndex)
			{
				WarmShader(state);
				mask = true;
				changeProgram = true;
			}
			if (changeProgram && owner)
			{
				SetShaders(state);
			}
			state.SetViewPointVector4(vreg.Vector4(8), ref sc0);
			state.SetWorldMatrix(vreg.Matrix4Transpose(0), ref sc1);
			state.SetWorldViewProjectionMatrix(vreg.Matrix4Transpose(4), ref sc2);
			if (mask)
			{
				psm = int.MaxValue;
			}
			if (psm != 0)
			{
				if ((psm & 1) == 1)
				{
					state.SetPixelShaderSampler(0, tx0, ts0);
				}
				psm = 0;
			}
			Vector4[] lsb = null;
			if (vreg.change || mask)
			{
				lsb = vreg.array;
				vreg.change = false;
			}
			if (lsb != null)
			{
				state.SetShaderConstants(lsb, null);
			}
		}

		protected virtual int LastDeviceIndex => gd;

		protected override void WarmShader(IShaderSystem state)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				if (gd != state.DeviceUniqueIndex)
				{
					gdInit(state);
				}
				vs?.Dispose();
				ps?.Dispose();
				state.CreateShaders(out vs, out ps, vsb, psb, 17, 8, 0, 0);
			}
		}

		protected override bool Changed()
		{
			return vreg.change || !(psm == 0);
		}

		protected override int GetVertexInputCount()
		{
			return 3;
		}

		protected override int[] GetShaderConstantHash(bool ps)
		{
			return (!ps) ? new int[13]
			{
				9,
				65537,
				1099918244,
				8,
				65537,
				1606226950,
				0,
				262148,
				-1040038837,
				4,
				262148,
				-888819319,
				10
			} : new int[1];
		}

		protected virtual void SetShaders(IShaderSystem state)
		{
			state.SetShaders(vs, ps);
		}

		public void SetAmbient(ref Vector4 value)
		{
			vreg.SetVector4(9, ref value);
		}

		public Vector4 Ambient
		{
			set
			{
				SetAmbient(ref value);
			}
		}

		public TextureSamplerState CustomTextureSampler
		{
			get
			{
				return ts0;
			}
			set
			{
				if (ts0 != value)
				{
					psm |= 1;
					ts0 = value;
				}
			}
		}

		public Texture2D CustomTexture
		{
			get
			{
				return tx0;
			}
			set
			{
				if (tx0 != value)
				{
					psm |= 1;
					tx0 = value;
				}
			}
		}

		protected override bool SetAttribute(IShaderSystem state, int id, ref Vector4 value)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				WarmShader(state);
			}
			if (id == cid0)
			{
				SetAmbient(ref value);
				return true;
			}
			return false;
		}

		protected override bool SetSamplerState(IShaderSystem state, int id, TextureSamplerState value)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				WarmShader(state);
			}
			if (id == sid0)
			{
				CustomTextureSampler = value;
				return true;
			}
			return false;
		}

		protected override bool SetTexture(IShaderSystem state, int id, Texture2D value)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				WarmShader(state);
			}
			if (id == tid0)
			{
				CustomTexture = value;
				return true;
			}
			return false;
		}

		private static readonly int[] vin = new int[6] { 0, 5, 10, 0, 0, 0 };

		private static readonly byte[] vsb = poolFE4804FFB5D044CDA42AB0389711F0B4.item5;

		private static readonly byte[] psb = poolFE4804FFB5D044CDA42AB0389711F0B4.item3;
	}
	[GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
	[DebuggerStepThrough]
	internal sealed class BasicShader : TexturedShaderBase
	{
		private static int gd;

		private static VertexShader vs;

		private static PixelShader ps;

		protected override int LastDeviceIndex => gd;

		protected override void WarmShader(IShaderSystem state)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				base.WarmShader(state);
				gd = state.DeviceUniqueIndex;
				vs?.Dispose();
				ps?.Dispose();
				state.CreateShaders(out vs, out ps, vsb, psb, 15, 5, 0, 0);
			}
		}

		protected override int GetVertexInputCount()
		{
			return 1;
		}

		protected override void SetShaders(IShaderSystem state)
		{
			state.SetShaders(vs, ps);
		}

		private static readonly int[] vin = new int[2];

		private static readonly byte[] vsb = poolFE4804FFB5D044CDA42AB0389711F0B4.item0;

		private static readonly byte[] psb = poolFE4804FFB5D044CDA42AB0389711F0B4.item1;
	}
	[GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
	[DebuggerStepThrough]
	internal sealed class TexturedShader : TexturedShaderBase
	{
		private static int gd;

		private static VertexShader vs;

		private static PixelShader ps;

		protected override int LastDeviceIndex => gd;

		protected override void WarmShader(IShaderSystem state)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				base.WarmShader(state);
				gd = state.DeviceUniqueIndex;
				vs?.Dispose();
				ps?.Dispose();
				state.CreateShaders(out vs, out ps, vsb, psb, 16, 8, 0, 0);
			}
		}

		protected override int GetVertexInputCount()
		{
			return 2;
		}

		protected override void SetShaders(IShaderSystem state)
		{
			state.SetShaders(vs, ps);
		}

		private static readonly int[] vin = new int[4] { 0, 5, 0, 0 };

		private static readonly byte[] vsb = poolFE4804FFB5D044CDA42AB0389711F0B4.item2;

		private static readonly byte[] psb = poolFE4804FFB5D044CDA42AB0389711F0B4.item3;
	}
	[GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
	[DebuggerStepThrough]
	internal sealed class ColouredShader : TexturedShaderBase
	{
		private static int gd;

		private static VertexShader vs;

		private static PixelShader ps;

		protected override int LastDeviceIndex => gd;

		protected override void WarmShader(IShaderSystem state)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				base.WarmShader(state);
				gd = state.DeviceUniqueIndex;
				vs?.Dispose();
				ps?.Dispose();
				state.CreateShaders(out vs, out ps, vsb, psb, 16, 5, 0, 0);
			}
		}

		protected override int GetVertexInputCount()
		{
			return 2;
		}

		protected override void SetShaders(IShaderSystem state)
		{
			state.SetShaders(vs, ps);
		}

		private static readonly int[] vin = new int[4] { 0, 10, 0, 0 };

		private static readonly byte[] vsb = poolFE4804FFB5D044CDA42AB0389711F0B4.item4;

		private static readonly byte[] psb = poolFE4804FFB5D044CDA42AB0389711F0B4.item1;
	}
	[GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
	[DebuggerStepThrough]
	internal class LitTexturedShaderBase : BaseShader
	{
		private static int gd;

		private static VertexShader vs;

		private static PixelShader ps;

		private static int cid0;

		private static int cid1;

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

		private readonly ConstantArray vreg;

		private readonly ConstantArray preg;

		private readonly IArray<Vector4> ca1;

		public LitTexturedShaderBase()
		{
			vreg = new ConstantArray(10);
			preg = new ConstantArray(16);
			sc0 = -1;
			sc1 = -1;
			sc2 = -1;
			ca1 = new Vector4Array(preg, 0, 16);
			psm = int.MaxValue;
			ts0 = (TextureSamplerState)13312;
			ts1 = (TextureSamplerState)13312;
		}

		private static void gdInit(IShaderSystem state)
		{
			gd = state.DeviceUniqueIndex;
			cid0 = state.GetNameUniqueID("ambient");
			cid1 = state.GetNameUniqueID("p_lights");
			sid0 = state.GetNameUniqueID("CustomNormalMapSampler");
			sid1 = state.GetNameUniqueID("CustomTextureSampler");
			tid0 = state.GetNameUniqueID("CustomTexture");
			tid1 = state.GetNameUniqueID("CustomNormalMap");
		}

		public override void Bind(IShaderSystem state)
		{
			bool changeProgram;
			bool mask;
			int gcl = state.Begin(this, 1, 0, out changeProgram, out mask);
			if (gcl != LastDeviceIndex)
			{
				WarmShader(state);
				mask = true;
				changeProgram = true;
			}
			if (changeProgram && owner)
			{
				SetShaders(state);
			}
			state.SetViewPointVector4(vreg.Vector4(8), ref sc0);
			state.SetWorldMatrix(vreg.Matrix4Transpose(0), ref sc1);
			state.SetWorldViewProjectionMatrix(vreg.Matrix4Transpose(4), ref sc2);
			if (mask)
			{
				psm = int.MaxValue;
			}
			if (psm != 0)
			{
				if ((psm & 2) == 2)
				{
					state.SetPixelShaderSampler(1, tx1, ts0);
				}
				if ((psm & 1) == 1)
				{
					state.SetPixelShaderSampler(0, tx0, ts1);
				}
				psm = 0;
			}
			Vector4[] lsb = null;
			if (vreg.change || mask)
			{
				lsb = vreg.array;
				vreg.change = false;
			}
			Vector4[] pmsb = null;
			if (preg.change || mask)
			{
				pmsb = preg.array;
				preg.change = false;
			}
			if (pmsb != null || lsb != null)
			{
				state.SetShaderConstants(lsb, pmsb);
			}
		}

		protected virtual int LastDeviceIndex => gd;

		protected override void WarmShader(IShaderSystem state)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				if (gd != state.DeviceUniqueIndex)
				{
					gdInit(state);
				}
				vs?.Dispose();
				ps?.Dispose();
				state.CreateShaders(out vs, out ps, vsb, psb, 23, 9, 0, 0);
			}
		}

		protected override bool Changed()
		{
			return vreg.change || preg.change || !(psm == 0);
		}

		protected override int GetVertexInputCount()
		{
			return 4;
		}

		protected override int[] GetShaderConstantHash(bool ps)
		{
			return (!ps) ? new int[13]
			{
				9,
				65537,
				1099918244,
				8,
				65537,
				1606226950,
				0,
				262148,
				-1040038837,
				4,
				262148,
				-888819319,
				10
			} : new int[4]
			{
				0,
				65552,
				699171923,
				16
			};
		}

		protected virtual void SetShaders(IShaderSystem state)
		{
			state.SetShaders(vs, ps);
		}

		public void SetAmbient(ref Vector4 value)
		{
			vreg.SetVector4(9, ref value);
		}

		public Vector4 Ambient
		{
			set
			{
				SetAmbient(ref value);
			}
		}

		public void SetP_lights(Vector4[] value)
		{
			ca1.SetArray(value);
		}

		public IArray<Vector4> P_lights => ca1;

		public TextureSamplerState CustomNormalMapSampler
		{
			get
			{
				return ts0;
			}
			set
			{
				if (ts0 != value)
				{
					psm |= 2;
					ts0 = value;
				}
			}
		}

		public TextureSamplerState CustomTextureSampler
		{
			get
			{
				return ts1;
			}
			set
			{
				if (ts1 != value)
				{
					psm |= 1;
					ts1 = value;
				}
			}
		}

		public Texture2D CustomTexture
		{
			get
			{
				return tx0;
			}
			set
			{
				if (tx0 != value)
				{
					psm |= 1;
					tx0 = value;
				}
			}
		}

		public Texture2D CustomNormalMap
		{
			get
			{
				return tx1;
			}
			set
			{
				if (tx1 != value)
				{
					psm |= 2;
					tx1 = value;
				}
			}
		}

		protected override bool SetAttribute(IShaderSystem state, int id, ref Vector4 value)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				WarmShader(state);
			}
			if (id == cid0)
			{
				SetAmbient(ref value);
				return true;
			}
			return false;
		}

		protected override bool SetAttribute(IShaderSystem state, int id, Vector4[] value)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				WarmShader(state);
			}
			if (id == cid1)
			{
				SetP_lights(value);
				return true;
			}
			return false;
		}

		protected override bool SetSamplerState(IShaderSystem state, int id, TextureSamplerState value)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				WarmShader(state);
			}
			if (id == sid0)
			{
				CustomNormalMapSampler = value;
				return true;
			}
			if (id == sid1)
			{
				CustomTextureSampler = value;
				return true;
			}
			return false;
		}

		protected override bool SetTexture(IShaderSystem state, int id, Texture2D value)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				WarmShader(state);
			}
			if (id == tid0)
			{
				CustomTexture = value;
				return true;
			}
			if (id == tid1)
			{
				CustomNormalMap = value;
				return true;
			}
			return false;
		}

		private static readonly int[] vin = new int[8] { 0, 3, 5, 10, 0, 0, 0, 0 };

		private static readonly byte[] vsb = poolFE4804FFB5D044CDA42AB0389711F0B4.item20;

		private static readonly byte[] psb = poolFE4804FFB5D044CDA42AB0389711F0B4.item12;
	}
	[GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
	[DebuggerStepThrough]
	internal sealed class NormalMappedShader : LitTexturedShaderBase
	{
		private static int gd;

		private static VertexShader vs;

		private static PixelShader ps;

		protected override int LastDeviceIndex => gd;

		protected override void WarmShader(IShaderSystem state)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				base.WarmShader(state);
				gd = state.DeviceUniqueIndex;
				vs?.Dispose();
				ps?.Dispose();
				state.CreateShaders(out vs, out ps, vsb, psb, 21, 1, 0, 0);
			}
		}

		protected override int GetVertexInputCount()
		{
			return 2;
		}

		protected override void SetShaders(IShaderSystem state)
		{
			state.SetShaders(vs, ps);
		}

		private static readonly int[] vin = new int[4] { 0, 3, 0, 0 };

		private static readonly byte[] vsb = poolFE4804FFB5D044CDA42AB0389711F0B4.item6;

		private static readonly byte[] psb = poolFE4804FFB5D044CDA42AB0389711F0B4.item7;
	}
	[GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
	[DebuggerStepThrough]
	internal class VertexLitShaderBase : BaseShader
	{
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

		private readonly ConstantArray vreg;

		private readonly ConstantArray preg;

		private readonly IArray<Vector4> ca1;

		private readonly IArray<Vector4> ca2;

		public VertexLitShaderBase()
		{
			vreg = new ConstantArray(14);
			preg = new ConstantArray(16);
			sc0 = -1;
			sc1 = -1;
			sc2 = -1;
			ca1 = new Vector4Array(vreg, 10, 4);
			ca2 = new Vector4Array(preg, 0, 16);
			psm = int.MaxValue;
			ts0 = (TextureSamplerState)13312;
			ts1 = (TextureSamplerState)13312;
		}

		private static void gdInit(IShaderSystem state)
		{
			gd = state.DeviceUniqueIndex;
			cid0 = state.GetNameUniqueID("ambient");
			cid1 = state.GetNameUniqueID("v_lights");
			cid2 = state.GetNameUniqueID("p_lights");
			sid0 = state.GetNameUniqueID("CustomNormalMapSampler");
			sid1 = state.GetNameUniqueID("CustomTextureSampler");
			tid0 = state.GetNameUniqueID("CustomTexture");
			tid1 = state.GetNameUniqueID("CustomNormalMap");
		}

		public override void Bind(IShaderSystem state)
		{
			bool changeProgram;
			bool mask;
			int gcl = state.Begin(this, 1, 0, out changeProgram, out mask);
			if (gcl != LastDeviceIndex)
			{
				WarmShader(state);
				mask = true;
				changeProgram = true;
			}
			if (changeProgram && owner)
			{
				SetShaders(state);
			}
			state.SetViewPointVector4(vreg.Vector4(8), ref sc0);
			state.SetWorldMatrix(vreg.Matrix4Transpose(0), ref sc1);
			state.SetWorldViewProjectionMatrix(vreg.Matrix4Transpose(4), ref sc2);
			if (mask)
			{
				psm = int.MaxValue;
			}
			if (psm != 0)
			{
				if ((psm & 2) == 2)
				{
					state.SetPixelShaderSampler(1, tx1, ts0);
				}
				if ((psm & 1) == 1)
				{
					state.SetPixelShaderSampler(0, tx0, ts1);
				}
				psm = 0;
			}
			Vector4[] lsb = null;
			if (vreg.change || mask)
			{
				lsb = vreg.array;
				vreg.change = false;
			}
			Vector4[] pmsb = null;
			if (preg.change || mask)
			{
				pmsb = preg.array;
				preg.change = false;
			}
			if (pmsb != null || lsb != null)
			{
				state.SetShaderConstants(lsb, pmsb);
			}
		}

		protected virtual int LastDeviceIndex => gd;

		protected override void WarmShader(IShaderSystem state)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				if (gd != state.DeviceUniqueIndex)
				{
					gdInit(state);
				}
				vs?.Dispose();
				ps?.Dispose();
				state.CreateShaders(out vs, out ps, vsb, psb, 49, 9, 0, 0);
			}
		}

		protected override bool Changed()
		{
			return vreg.change || preg.change || !(psm == 0);
		}

		protected override int GetVertexInputCount()
		{
			return 4;
		}

		protected override int[] GetShaderConstantHash(bool ps)
		{
			return (!ps) ? new int[16]
			{
				9,
				65537,
				1099918244,
				10,
				65540,
				699171593,
				8,
				65537,
				1606226950,
				0,
				262148,
				-1040038837,
				4,
				262148,
				-888819319,
				14
			} : new int[4]
			{
				0,
				65552,
				699171923,
				16
			};
		}

		protected virtual void SetShaders(IShaderSystem state)
		{
			state.SetShaders(vs, ps);
		}

		public void SetAmbient(ref Vector4 value)
		{
			vreg.SetVector4(9, ref value);
		}

		public Vector4 Ambient
		{
			set
			{
				SetAmbient(ref value);
			}
		}

		public void SetV_lights(Vector4[] value)
		{
			ca1.SetArray(value);
		}

		public IArray<Vector4> V_lights => ca1;

		public void SetP_lights(Vector4[] value)
		{
			ca2.SetArray(value);
		}

		public IArray<Vector4> P_lights => ca2;

		public TextureSamplerState CustomNormalMapSampler
		{
			get
			{
				return ts0;
			}
			set
			{
				if (ts0 != value)
				{
					psm |= 2;
					ts0 = value;
				}
			}
		}

		public TextureSamplerState CustomTextureSampler
		{
			get
			{
				return ts1;
			}
			set
			{
				if (ts1 != value)
				{
					psm |= 1;
					ts1 = value;
				}
			}
		}

		public Texture2D CustomTexture
		{
			get
			{
				return tx0;
			}
			set
			{
				if (tx0 != value)
				{
					psm |= 1;
					tx0 = value;
				}
			}
		}

		public Texture2D CustomNormalMap
		{
			get
			{
				return tx1;
			}
			set
			{
				if (tx1 != value)
				{
					psm |= 2;
					tx1 = value;
				}
			}
		}

		protected override bool SetAttribute(IShaderSystem state, int id, ref Vector4 value)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				WarmShader(state);
			}
			if (id == cid0)
			{
				SetAmbient(ref value);
				return true;
			}
			return false;
		}

		protected override bool SetAttribute(IShaderSystem state, int id, Vector4[] value)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				WarmShader(state);
			}
			if (id == cid1)
			{
				SetV_lights(value);
				return true;
			}
			if (id == cid2)
			{
				SetP_lights(value);
				return true;
			}
			return false;
		}

		protected override bool SetSamplerState(IShaderSystem state, int id, TextureSamplerState value)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				WarmShader(state);
			}
			if (id == sid0)
			{
				CustomNormalMapSampler = value;
				return true;
			}
			if (id == sid1)
			{
				CustomTextureSampler = value;
				return true;
			}
			return false;
		}

		protected override bool SetTexture(IShaderSystem state, int id, Texture2D value)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				WarmShader(state);
			}
			if (id == tid0)
			{
				CustomTexture = value;
				return true;
			}
			if (id == tid1)
			{
				CustomNormalMap = value;
				return true;
			}
			return false;
		}

		private static readonly int[] vin = new int[8] { 0, 3, 5, 10, 0, 0, 0, 0 };

		private static readonly byte[] vsb = poolFE4804FFB5D044CDA42AB0389711F0B4.item21;

		private static readonly byte[] psb = poolFE4804FFB5D044CDA42AB0389711F0B4.item12;
	}
	[GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
	[DebuggerStepThrough]
	internal sealed class VertexLitShader : VertexLitShaderBase
	{
		private static int gd;

		private static VertexShader vs;

		private static PixelShader ps;

		protected override int LastDeviceIndex => gd;

		protected override void WarmShader(IShaderSystem state)
		{
			if (gd != state.DeviceUniqueIndex)
			{
				base.WarmShader(state);
				gd = state.DeviceUniqueIndex;
				vs?.Dispose();
				ps?.Dispose();
				state.CreateShaders(out vs, out ps, vsb, psb, 47, 1, 0, 0);
			}
		}

		protected override int GetVertexInputCount()
		{
			return 2;
		}

		protected override void SetShaders(IShaderSystem state)
		{
			state.SetShaders(vs, ps);
		}

		private static readonly int[] vin = new int[4] { 0, 3, 0, 0 };

		private static readonly byte[] vsb = poolFE4804FFB5D044CDA42AB0389711F0B4.item8;

		private static readonly byte[] psb = poolFE4804FFB5D044CDA42AB0389711F0B4.item7;
	}
}
