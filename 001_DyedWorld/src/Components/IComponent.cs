namespace DyedWorld.Components
{
    using EasyConfig;
    using System.ComponentModel;
    using Xen;

    /// <summary>
    /// the base component. contains all the necessary items. always create a class of
    /// the specific component type and inherit this class. inherit all the methods from
    /// this class as well.
    /// </summary>
	// base component
	public class IComponent
	{
		protected int m_ComponentID;
		protected ComponentType m_ComponentType;
		protected int m_ParentID;
        protected IEntity parent;
		
        protected bool m_Active;

        protected SettingsGroup Sets;

        protected int loadOrder;

        /// <summary>
        /// constructor for creating a new component
        /// </summary>
        /// <param name="c_id">the unique id of this component</param>
        /// <param name="p_id">the parent entities id</param>
        /// <param name="cfg">the settings group of the component in a key-value pair.</param>
        public IComponent(int c_id, int p_id, SettingsGroup cfg)
        {
            m_ComponentID = c_id;
            m_ComponentType = ComponentType.CMPBaseComponent;
            m_ParentID = p_id;
            // The parent is looked up at construction time, so it can be null if the entity has
            // not been registered yet.
            parent = EntityManager.Instance().GetEntityByID(p_id);
            Sets = cfg;
        }

        /// <summary>
        /// initialize the component. called when all components are created
        /// </summary>
        public virtual void Init()
        {
            // Components start inactive until an unpause message arrives.
            m_Active = false;

            // Uses the current m_ComponentType, so subclasses must set the type in their
            // constructor before Init runs.
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }

        /// <summary>
        /// cleans up the components when deleted
        /// </summary>
        public virtual void CleanUp()
        {
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        /// <summary>
        /// returns this component id
        /// </summary>
        /// <returns></returns>
        public int GetComponentID()
        {
            return m_ComponentID;
        }

        /// <summary>
        /// returns this components type
        /// </summary>
        /// <returns></returns>
        public ComponentType GetComponentType()
        {
            return m_ComponentType;
        }

        /// <summary>
        /// sets this components type.
        /// </summary>
        /// <param name="type"></param>
        public void SetComponentType(ComponentType type)
        {
            m_ComponentType = type;
        }

        /// <summary>
        /// returns the parent entities I.D
        /// </summary>
        /// <returns></returns>
        public int GetParentID()
        {
            return m_ParentID;
        }

        /// <summary>
        /// this functions gets called when entities are paused.
        /// </summary>
        public virtual void Deactivate()
        {
            m_Active = false;
        }

        /// <summary>
        /// this function gets called when entities are resumed.
        /// </summary>
        public virtual void Activate()
        {
            m_Active = true;
        }

        /// <summary>
        /// returns whether this component is active or not
        /// </summary>
        /// <returns></returns>
        public bool GetIsActive()
        {
            return m_Active;
        }

        /// <summary>
        /// function to load the components settings from the LDR.
        /// </summary>
        /// <param name="cfg"></param>
        public virtual void SetData(SettingsGroup cfg)
        {
        }

        /// <summary>
        /// the components update function.
        /// </summary>
        /// <param name="state"></param>
        public virtual void Update(Xen.UpdateState state)
        {
        }

        /// <summary>
        /// function to save the components data to the settings group.
        /// </summary>
        /// <param name="sets"></param>
        public virtual void Serialize(SettingsGroup sets)
        {
            //serialize the stuff you would need, i.e. strings, ints, floats
        }

        /// <summary>
        /// the components function for handling messages assigned to its game object.
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public virtual MessageState HandleMessage(ComponentMessage msg, Xen.UpdateState state)
        {
            MessageState retval = MessageState.MSG_Ignore;

            // Messages for other types are ignored, so a component that changes its type with
            // SetComponentType stops getting messages for the old type.
            if (msg.m_Target == m_ComponentType)
            {
                switch (msg.m_Message)
                {
                    case MessageType.MSG_Unpause:
                        {
                            Activate();
                            retval = MessageState.MSG_True;
                        }
                        break;
                    case MessageType.MSG_Update:
                        {
                            // Update runs even while the component is paused, because m_Active is
                            // not checked here.
                            Update(state);
                            retval = MessageState.MSG_True;
                        }
                        break;
                    case MessageType.MSG_Pause:
                        {
                            Deactivate();
                            retval = MessageState.MSG_True;
                        }
                        break;
                    default:
                        retval = MessageState.MSG_Ignore;
                        break;
                }
            }

            return retval;
        }

        /// <summary>
        /// Hidden from the property grid because it can only be read.
        /// </summary>
        [Browsable(false)]
        public int LoadOrder
        {
            get { return loadOrder; }
        }
	}
}
