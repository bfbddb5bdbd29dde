/*
 * Drives one lighting shader pair, compiling its vertex and pixel shaders into statics shared by
 * every instance while each instance holds its own registers, textures and sampler states. Setter
 * calls, whether typed or routed by name ID through SetAttribute, SetSamplerState and SetTexture,
 * store values and flag vreg, preg or the psm bitmask dirty. Bind sets the shaders and fills the
 * view and matrix registers, then sends only the dirty samplers and constant arrays and clears
 * their flags. Whenever Bind or an ID-based setter finds a different device index, WarmShader
 * re-resolves the name IDs and rebuilds the shared shaders.
 */
#pragma warning disable 1591

namespace Rendering.Material
{
	/// <summary>
	/// Pixel and Vertex shader utilities for Lighting
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
	[global::System.Diagnostics.DebuggerStepThrough()]
	internal sealed class LightingShader82 : Xen.Graphics.ShaderSystem.BaseShader
	{
		/// <summary>
		/// The device index the static state was prepared for, one value for all instances.
		/// </summary>
		private static int gd;
		/// <summary>
		/// Shared by every instance; WarmShader disposes the old pair before creating the next one.
		/// </summary>
		private static global::Microsoft.Xna.Framework.Graphics.VertexShader vs;
		private static global::Microsoft.Xna.Framework.Graphics.PixelShader ps;
		/// <summary>
		/// Name IDs for ambient, v_lights and p_lights, resolved against the device stored in gd.
		/// </summary>
		private static int cid0;
		private static int cid1;
		private static int cid2;
		private int sc0 = -1;
		private int sc1 = -1;
		private int sc2 = -1;
		/// <summary>
		/// Sampler dirty bits: 1 for slot 0 (CustomTexture with CustomTextureSampler) and 2 for
		/// slot 1 (CustomNormalMap with CustomNormalMapSampler). Starting at int.MaxValue sends
		/// both on the first Bind.
		/// </summary>
		private int psm = int.MaxValue;
		/// <summary>
		/// ts0 serves the normal map in slot 1 and ts1 the texture in slot 0, so the numbering
		/// crosses.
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
		/// vreg layout: transposed world matrix 0-3, world-view-projection 4-7, view point 8,
		/// ambient 9, v_lights 10-33.
		/// </summary>
		private readonly global::Xen.Graphics.ShaderSystem.Constants.ConstantArray vreg = new global::Xen.Graphics.ShaderSystem.Constants.ConstantArray(34);
		/// <summary>
		/// 8 pixel registers, all of them used by p_lights.
		/// </summary>
		private readonly global::Xen.Graphics.ShaderSystem.Constants.ConstantArray preg = new global::Xen.Graphics.ShaderSystem.Constants.ConstantArray(8);
		private readonly global::Xen.Graphics.ShaderSystem.Constants.IArray<global::Microsoft.Xna.Framework.Vector4> ca1;
		private readonly global::Xen.Graphics.ShaderSystem.Constants.IArray<global::Microsoft.Xna.Framework.Vector4> ca2;
		
		public LightingShader82()
		{
			// Starting at 10 with 24 entries ends exactly at register 33; ca2 spans preg 0-7.
			ca1 = new global::Xen.Graphics.ShaderSystem.Constants.Vector4Array(vreg, 10, 24);
			ca2 = new global::Xen.Graphics.ShaderSystem.Constants.Vector4Array(preg, 0, 8);
		}
		
		private static void gdInit(global::Xen.Graphics.ShaderSystem.IShaderSystem state)
		{
			// Runs only after the device changed, so every ID is fetched again for the new device.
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
			// An index unlike gd means a new device, so shaders are rebuilt and every constant and
			// sampler is resent.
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
			// The state system writes the view point into register 8 and the transposed world and
			// world-view-projection matrices into 0-7. The per-instance sc values start at -1 and
			// go by reference.
			state.SetViewPointVector4(vreg.Vector4(8), ref sc0);
			state.SetWorldMatrix(vreg.Matrix4Transpose(0), ref sc1);
			state.SetWorldViewProjectionMatrix(vreg.Matrix4Transpose(4), ref sc2);
			if (up)
			{
				// After an update every bit is set, so both samplers are sent again.
				psm = int.MaxValue;
			}
			if (psm != 0)
			{
				// For example, with psm equal to 3 after both textures changed, slot 1 and then
				// slot 0 are sent, and psm drops to 0.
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
			// vc is filled only when vreg changed or up is set, and taking it clears the change
			// flag.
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
			// Nothing is sent when both arrays stayed null.
			if (pc != null || vc != null)
			{
				state.SetShaderConstants(vc, pc);
			}
		}
		
		protected override void WarmShader(global::Xen.Graphics.ShaderSystem.IShaderSystem state)
		{
			// Calls on an unchanged device return before any rebuild.
			if (gd == state.DeviceUniqueIndex) { return; }
			if (gd != state.DeviceUniqueIndex) { gdInit(state); }
			// The shared shaders are disposed first, since the new pair replaces them for every
			// instance.
			if (vs != null) { vs.Dispose(); }
			if (ps != null) { ps.Dispose(); }
			state.CreateShaders(out vs, out ps, vsb, psb, 14, 44, 0, 0);
		}

		/// <summary>
		/// True while a constant array is dirty or any sampler bit is pending.
		/// </summary>
		protected override bool Changed() { return vreg.change | preg.change | !(psm == 0); }
		
		/// <summary>
		/// vin is an empty array, so the count is 0.
		/// </summary>
		protected override int GetVertexInputCount() { return vin.Length; }
		
		protected override int[] GetShaderConstantHash(bool ps)
		{
			// The last entry of each array matches the register count: 8 for preg and 34 for vreg.
			if (ps) return new int[] { 0, 65544, 699171923, 8 };
			return new int[] { 9, 65537, 1099918244, 10, 65560, 699171593, 8, 65537, 1606226950, 0, 262148, -1040038837, 4, 262148, -888819319, 34 };
		}
		
		public void SetAmbient(ref global::Microsoft.Xna.Framework.Vector4 value)
		{
			// Vertex register 9 holds ambient, next to the v_lights window.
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
			// Writes through ca2 into preg registers 0-7.
			ca2.SetArray(value);
		}

		public global::Xen.Graphics.ShaderSystem.Constants.IArray<global::Microsoft.Xna.Framework.Vector4> P_lights { get { return ca2; } }

		public global::Xen.Graphics.State.TextureSamplerState CustomNormalMapSampler 
		{ 
			get { return ts0; } 
			set 
			{ 
				// Reassigning the current value sets no bit, so Bind does no extra sampler work.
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
			// The device check runs first, so cid0 matches this device's ID; an unmatched id gives
			// false.
			if (gd != state.DeviceUniqueIndex) { WarmShader(state); }
			if (id == cid0) { SetAmbient(ref value); return true; }
			return false;
		}
		
		protected override bool SetAttribute(global::Xen.Graphics.ShaderSystem.IShaderSystem state, int id, global::Microsoft.Xna.Framework.Vector4[] value)
		{
			// The array IDs are checked only after the same device check; unknown ids give false.
			if (gd != state.DeviceUniqueIndex) { WarmShader(state); }
			if (id == cid1) { SetV_lights(value); return true; }
			if (id == cid2) { SetP_lights(value); return true; }
			return false;
		}
		
		protected override bool SetSamplerState(global::Xen.Graphics.ShaderSystem.IShaderSystem state, int id, global::Xen.Graphics.State.TextureSamplerState value)
		{
			// sid0 flags bit 2 and sid1 flags bit 1 through the change-checking properties.
			if (gd != state.DeviceUniqueIndex) { WarmShader(state); }
			if (id == sid0) { CustomNormalMapSampler = value; return true; }
			if (id == sid1) { CustomTextureSampler = value; return true; }
			return false;
		}
		
		protected override bool SetTexture(global::Xen.Graphics.ShaderSystem.IShaderSystem state, int id, global::Microsoft.Xna.Framework.Graphics.Texture2D value)
		{
			// tid0 fills slot 0 and tid1 fills slot 1, each through its change-checking property.
			if (gd != state.DeviceUniqueIndex) { WarmShader(state); }
			if (id == tid0) { CustomTexture = value; return true; }
			if (id == tid1) { CustomNormalMap = value; return true; }
			return false;
		}
		
		private static readonly int[] vin = new int[0];

        /// <summary>
        /// Bytecode that WarmShader passes to CreateShaders, read from a shared pool class.
        /// </summary>
        private static readonly byte[] vsb = global::Rendering.Material.poolFE4804FFB5D044CDA42AB0389711F0B4.item32;
        private static readonly byte[] psb = global::Rendering.Material.poolFE4804FFB5D044CDA42AB0389711F0B4.item42;
		
	}
}
#pragma warning restore 1591
