#region Using Statements

using System;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Factories;
using Xen;
using Xen.Graphics;
using Xen.Camera;
using Xen.Graphics.ShaderSystem;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics.Content;
using Xen.Ex.Geometry;
using Xen.Ex.Material;
using EasyConfig;
using DyedWorld.Systems;


#endregion

namespace DyedWorld.Components
{
	class CMPPickup : IComponent
	{
		bool pickedUp;

		float radius;

		public CMPPickup(int c_id, int p_id, SettingsGroup cfg)
			: base(c_id, p_id, cfg)
		{
			m_ComponentType = ComponentType.CMPPickup;
			loadOrder = (int)ComponentLoadOrder.CMPPickup;
		}

		public override void Init()
		{
			// Check if the associated component exists.
			if (EntityManager.Instance().GetEntityByID(m_ParentID).HasComponentType(ComponentType.CMPPosition) == -1)
			{
				// No? Oh well.
				return;
			}
			pickedUp = false;
			radius = 5.0f;

			if (Sets != null)
			{
				foreach (var kvp in Sets.Settings)
				{
					Setting mySetting = kvp.Value;

					switch (mySetting.Name)
					{
						case "Radius":
							radius = mySetting.GetValueAsFloat();
							break;

					}
				}
			}
			

		}

		public override void Update(UpdateState state)
		{

			if (pickedUp)
			{
				return;
			}
			//check if player is close and in world

			IEntity player = EntityManager.Instance().GetEntityByName("Player");

			if (player == null)
			{
				return;
			}

			IComponent cmpP = player.GetComponentByType(ComponentType.CMPPosition);

			Vector3 playerPos = ((CMPPosition)cmpP).Position;

			CMPPosition parentPos = (CMPPosition)(parent.GetComponentByType(ComponentType.CMPPosition));
			parentPos.Rotation += 2.0f;
			Vector3 parentV = parentPos.Position;



			CMPChildObject childSetting = (CMPChildObject)parent.GetComponentByType(ComponentType.CMPChildObject);

			if(!childSetting.IsShow())
			{
				return;
			}


			Vector3 distV = parentV - playerPos;

			if (Math.Abs(parentV.X - playerPos.X) > radius)
			{
				return;
			}
			if (Math.Abs(parentV.Y - playerPos.Y) > radius*2.0f)
			{
				return;
			}
#if WINDOWS
			GamePlaySys.Instance().PickupCollected();
#else
            GamePlaySys.Instance().PickupCollected();
#endif
			AudioSys.Instance().PlaySound("Pickup");

			EntityManager.Instance().SendMessageToEntity(new ComponentMessage(ComponentType.CMPAll, MessageType.MSG_Destroy), m_ParentID, state);
		}
	}
}
