/*
 * Drives one lighting shader pair whose compiled shaders are held in statics shared by every
 * instance, while each instance keeps its own constant registers, textures and sampler states.
 * Values arrive through the typed setters or through the ID-based SetAttribute, SetSamplerState
 * and SetTexture overloads, and these mark vreg, preg or the psm bitmask dirty. Bind sets the
 * shaders and has the state system fill the view and matrix registers. It then resends only the
 * dirty samplers and constant arrays and clears their dirty marks. When Bind or any ID-based
 * setter sees a new device index, WarmShader re-resolves the name IDs and rebuilds the shared
 * shaders.
 */
#pragma warning disable 1591

namespace Rendering.Material
{
	/// <summary>
	/// Pixel and Vertex shader utilities for Lighting
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
	[global::System.Diagnostics.DebuggerStepThrough()]
	internal sealed class LightingShader122 : Xen.Graphics.ShaderSystem.BaseShader
	{
		/// <summary>
		/// Device index that the static IDs and shaders were built for, shared by all instances, so
		/// one rebuild serves every instance.
		/// </summary>
		private static int gd;
		/// <summary>
		/// Shared by all instances; WarmShader disposes the previous pair before it creates a new
		/// one.
		/// </summary>
		private static global::Microsoft.Xna.Framework.Graphics.VertexShader vs;
		private static global::Microsoft.Xna.Framework.Graphics.PixelShader ps;
		/// <summary>
		/// Name IDs for ambient, v_lights and p_lights, resolved for the device that gd records.
		/// </summary>
		private static int cid0;
		private static int cid1;
		private static int cid2;
		private int sc0 = -1;
		private int sc1 = -1;
		private int sc2 = -1;
		/// <summary>
		/// Dirty bitmask for pixel samplers: bit 1 is slot 0 (CustomTexture with
		/// CustomTextureSampler) and bit 2 is slot 1 (CustomNormalMap with CustomNormalMapSampler).
		/// Starting at int.MaxValue makes the first Bind send both.
		/// </summary>
		private int psm = int.MaxValue;
		/// <summary>
		/// ts0 goes with the normal map in slot 1 and ts1 with the texture in slot 0, so the field
		/// numbers cross.
		/// </summary>
		private global::Xen.Graphics.State.TextureSamplerState ts0 = ((global::Xen.Graphics.State.TextureSamplerState)(13312));
		private global::Xen.Graphics.State.TextureSamplerState ts1 = ((global::Xen.Graphics.State.TextureSamplerState)(13312));
		private global::Microsoft.Xna.Framework.Graphics.Texture2D tx0;
		private global::Microsoft.Xna.Framework.Graphics.Texture2D tx1;
		private static int sid0;
		private static int sid1;
		private static int tid0;
		private static int tid1;
		/// <summary>
		/// 34 vertex registers: transposed world matrix at 0-3, world-view-projection at 4-7, view
		/// point at 8, ambient at 9 and v_lights at 10-33.
		/// </summary>
		private readonly global::Xen.Graphics.ShaderSystem.Constants.ConstantArray vreg = new global::Xen.Graphics.ShaderSystem.Constants.ConstantArray(34);
		/// <summary>
		/// 12 pixel registers, all of them given to p_lights.
		/// </summary>
		private readonly global::Xen.Graphics.ShaderSystem.Constants.ConstantArray preg = new global::Xen.Graphics.ShaderSystem.Constants.ConstantArray(12);
		private readonly global::Xen.Graphics.ShaderSystem.Constants.IArray<global::Microsoft.Xna.Framework.Vector4> ca1;
		private readonly global::Xen.Graphics.ShaderSystem.Constants.IArray<global::Microsoft.Xna.Framework.Vector4> ca2;
		
		public LightingShader122()
		{
			// A window of 24 Vector4s starting at register 10, so it ends at 33, the last register
			// of vreg; ca2 spans the whole of preg.
			ca1 = new global::Xen.Graphics.ShaderSystem.Constants.Vector4Array(vreg, 10, 24);
			ca2 = new global::Xen.Graphics.ShaderSystem.Constants.Vector4Array(preg, 0, 12);
		}
		
		private static void gdInit(global::Xen.Graphics.ShaderSystem.IShaderSystem state)
		{
			// gdInit runs only after the device index has changed, so every ID below is looked up
			// again for the new device.
			gd = state.DeviceUniqueIndex;
			cid0 = state.GetNameUniqueID("ambient");
			cid1 = state.GetNameUniqueID("v_lights");
			cid2 = state.GetNameUniqueID("p_lights");
			sid0 = state.GetNameUniqueID("CustomNormalMapSampler");
			sid1 = state.GetNameUniqueID("CustomTextureSampler");
			tid0 = state.GetNameUniqueID("CustomTexture");
			tid1 = state.GetNameUniqueID("CustomNormalMap");
		}
		
		public override void Bind(global::Xen.Graphics.ShaderSystem.IShaderSystem state)
		{
			bool apply, up;
			// An index other than gd marks a device change, forcing a rebuild and a resend of all
			// state.
			int deviceIndex = state.Begin(this, 1, 0, out apply, out up);
			if (deviceIndex != gd)
			{
				WarmShader(state);
				up = true;
				apply = true;
			}
			if (apply && owner)
			{
				state.SetShaders(vs, ps);
			}
			// The state system writes the view point into register 8 and the two transposed
			// matrices into registers 0-7. The per-instance sc values start at -1 and go by
			// reference.
			state.SetViewPointVector4(vreg.Vector4(8), ref sc0);
			state.SetWorldMatrix(vreg.Matrix4Transpose(0), ref sc1);
			state.SetWorldViewProjectionMatrix(vreg.Matrix4Transpose(4), ref sc2);
			if (up)
			{
				// Setting every bit resends both samplers after an update.
				psm = int.MaxValue;
			}
			if (psm != 0)
			{
				// For example, if only CustomNormalMap changed, psm is 2, so only slot 1 is sent
				// and psm then returns to 0.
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
			// vc stays null unless vreg changed or up is set, and the change flag is cleared as
			// the array is taken.
			global::Microsoft.Xna.Framework.Vector4[] vc = null;
			if (vreg.change || up)
			{
				vc = vreg.array;
				vreg.change = false;
			}
			global::Microsoft.Xna.Framework.Vector4[] pc = null;
			if (preg.change || up)
			{
				pc = preg.array;
				preg.change = false;
			}
			// The call is skipped when neither stage has constants to send.
			if (pc != null || vc != null)
			{
				state.SetShaderConstants(vc, pc);
			}
		}
		
		protected override void WarmShader(global::Xen.Graphics.ShaderSystem.IShaderSystem state)
		{
			// The early return keeps repeat calls on the same device from rebuilding anything.
			if (gd == state.DeviceUniqueIndex) { return; }
			if (gd != state.DeviceUniqueIndex) { gdInit(state); }
			// The old shaders are shared by every instance, so they are disposed before the new
			// pair replaces them for all instances.
			if (vs != null) { vs.Dispose(); }
			if (ps != null) { ps.Dispose(); }
			state.CreateShaders(out vs, out ps, vsb, psb, 14, 55, 0, 0);
		}

		/// <summary>
		/// True while any constant array or sampler bit still waits for Bind.
		/// </summary>
		protected override bool Changed() { return vreg.change | preg.change | !(psm == 0); }
		
		/// <summary>
		/// vin is empty, so this returns 0.
		/// </summary>
		protected override int GetVertexInputCount() { return vin.Length; }
		
		protected override int[] GetShaderConstantHash(bool ps)
		{
			// The last entry of each array equals that stage's register count: 12 for preg and 34
			// for vreg.
			if (ps) return new int[] { 0, 65548, 699171923, 12 };
			return new int[] { 9, 65537, 1099918244, 10, 65560, 699171593, 8, 65537, 1606226950, 0, 262148, -1040038837, 4, 262148, -888819319, 34 };
		}
		
		public void SetAmbient(ref global::Microsoft.Xna.Framework.Vector4 value)
		{
			// Ambient sits in vertex register 9, between the view point and the v_lights window.
			vreg.SetVector4(9, ref value);
		}
		
		public global::Microsoft.Xna.Framework.Vector4 Ambient { set { SetAmbient(ref value); } }

		public void SetV_lights(global::Microsoft.Xna.Framework.Vector4[] value)
		{
			// Writes through ca1 into vreg registers 10-33.
			ca1.SetArray(value);
		}

		public global::Xen.Graphics.ShaderSystem.Constants.IArray<global::Microsoft.Xna.Framework.Vector4> V_lights { get { return ca1; } }

		public void SetP_lights(global::Microsoft.Xna.Framework.Vector4[] value)
		{
			// Writes through ca2 into preg registers 0-11.
			ca2.SetArray(value);
		}

		public global::Xen.Graphics.ShaderSystem.Constants.IArray<global::Microsoft.Xna.Framework.Vector4> P_lights { get { return ca2; } }

		public global::Xen.Graphics.State.TextureSamplerState CustomNormalMapSampler 
		{ 
			get { return ts0; } 
			set 
			{ 
				// Assigning an equal value leaves psm unchanged, so nothing is resent.
				if (ts0 != value) 
				{
					psm |= 2; 
					ts0 = value; 
				}
			} 
		}

		public global::Xen.Graphics.State.TextureSamplerState CustomTextureSampler 
		{ 
			get { return ts1; } 
			set 
			{ 
				if (ts1 != value) 
				{
					psm |= 1; 
					ts1 = value; 
				}
			} 
		}

		public global::Microsoft.Xna.Framework.Graphics.Texture2D CustomTexture 
		{ 
			get { return tx0; } 
			set 
			{ 
				if (tx0 != value) 
				{
					psm |= 1; 
					tx0 = value; 
				}
			} 
		}

		public global::Microsoft.Xna.Framework.Graphics.Texture2D CustomNormalMap 
		{ 
			get { return tx1; } 
			set 
			{ 
				if (tx1 != value) 
				{
					psm |= 2; 
					tx1 = value; 
				}
			} 
		}
		
		protected override bool SetAttribute(global::Xen.Graphics.ShaderSystem.IShaderSystem state, int id, ref global::Microsoft.Xna.Framework.Vector4 value)
		{
			// Warming first makes cid0 hold this device's ID before the comparison; an unmatched
			// id returns false.
			if (gd != state.DeviceUniqueIndex) { WarmShader(state); }
			if (id == cid0) { SetAmbient(ref value); return true; }
			return false;
		}
		
		protected override bool SetAttribute(global::Xen.Graphics.ShaderSystem.IShaderSystem state, int id, global::Microsoft.Xna.Framework.Vector4[] value)
		{
			// Both array IDs come from the same device-checked lookup; any other id returns false.
			if (gd != state.DeviceUniqueIndex) { WarmShader(state); }
			if (id == cid1) { SetV_lights(value); return true; }
			if (id == cid2) { SetP_lights(value); return true; }
			return false;
		}
		
		protected override bool SetSamplerState(global::Xen.Graphics.ShaderSystem.IShaderSystem state, int id, global::Xen.Graphics.State.TextureSamplerState value)
		{
			// sid0 routes to the normal-map sampler (bit 2) and sid1 to the texture sampler (bit
			// 1).
			if (gd != state.DeviceUniqueIndex) { WarmShader(state); }
			if (id == sid0) { CustomNormalMapSampler = value; return true; }
			if (id == sid1) { CustomTextureSampler = value; return true; }
			return false;
		}
		
		protected override bool SetTexture(global::Xen.Graphics.ShaderSystem.IShaderSystem state, int id, global::Microsoft.Xna.Framework.Graphics.Texture2D value)
		{
			// tid0 is CustomTexture in slot 0 and tid1 is CustomNormalMap in slot 1.
			if (gd != state.DeviceUniqueIndex) { WarmShader(state); }
			if (id == tid0) { CustomTexture = value; return true; }
			if (id == tid1) { CustomNormalMap = value; return true; }
			return false;
		}
		
		private static readonly int[] vin = new int[0];

        /// <summary>
        /// Bytecode that WarmShader hands to CreateShaders, read from a shared pool class.
        /// </summary>
        private static readonly byte[] vsb = global::Rendering.Material.poolFE4804FFB5D044CDA42AB0389711F0B4.item32;
        private static readonly byte[] psb = global::Rendering.Material.poolFE4804FFB5D044CDA42AB0389711F0B4.item43;
		
	}
}
#pragma warning restore 1591
