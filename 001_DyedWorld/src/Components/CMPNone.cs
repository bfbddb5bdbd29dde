#region Using Statements

using Microsoft.Xna.Framework;
using Xen;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics.Content;
using EasyConfig;

#endregion

namespace DyedWorld.Components
{
	/// <summary>
	/// Template component: it only subscribes to its messages on Init and unsubscribes on CleanUp.
	/// </summary>
	class CMPNone : IComponent
	{
		// CONSTRUCTOR EXAMPLE
		public CMPNone(int c_id, int p_id, SettingsGroup cfg) 
			: base(c_id, p_id, cfg)
		{
			//important to type the component, so some class functions return the right type
			m_ComponentType = ComponentType.CMPNone;

			//loadorder is very important, components are intialized from lowest to
			// highest
			loadOrder = (int)ComponentLoadOrder.CMPNone;
		}

		//INIT
		// - get any property you might need from the parent entity
		//		NB components are loaded in loadOrder
		//		check that any other components you access in the INIT
		//		have a lower loadOrder value.
		// - Get any settings from Cfg
		// - SUBSCRIBE to message types you are interested in
		//			this saves us from having to loop through all 
		//			components of entity each time a message is sent 
		//			(messages are sent alot more than once per tick)
		public override void Init()
		{
			// Subscribing means messages for this component type reach the entity without looping
			// over all of its components.
			EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
		}

		public override void CleanUp()
		{
			// Unsubscribing stops messages from being routed to this entity after cleanup.
			EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
		}

	}
}
