namespace DyedWorld.Components
{
    /// <summary>
    /// owned by an entity to determine if that entity has had its event triggered
    /// this allows the same event (a bridge moving, a gate opening etc) to
    /// occur when the CMPTrigger on the OWNER pad is triggered.
    /// i.e. one way to control multiple events.
    /// </summary>
	class CMPEvent : IComponent
	{
        /// <summary>
        /// When true, the event keeps reacting to the trigger and never latches.
        /// </summary>
        public bool m_Recurring;
        public bool m_Triggered;

		public CMPEvent(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
		{
			// Subclasses overwrite the type after this constructor runs.
			m_ComponentType = ComponentType.CMPEvent;
            loadOrder = (int)ComponentLoadOrder.CMPEvent;
		}

        // Initialise
		public override void Init()
		{
            m_Triggered = false;
            m_Recurring = false;
            //load triggered or not, recurring or not
            if (Sets != null)
            {
                foreach (EasyConfig.Setting setting in Sets.Settings.Values)
                {
                    switch (setting.Name)
                    {
                        case "Recurring":
                            m_Recurring = setting.GetValueAsBool();
                            break;
                        case "StartTriggered":
                            m_Triggered = setting.GetValueAsBool();
                            break;
                    }
                }
            }
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
		}

        public override void CleanUp()
        {
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void Update(Xen.UpdateState state)
        {
            IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);
            //check if recurring or not triggered
            IComponent cmp = parent.GetComponentByType(ComponentType.CMPTrigger);
            // When not recurring, the first frame on which the CMPTrigger reports triggered
            // latches m_Triggered for good.
            if (m_Recurring || !m_Triggered)
            {
                //if recurring, just carry out the repeated task.
                if (cmp != null)
                {
                    // If triggered, this event won't trigger again
                    if (((CMPTrigger)cmp).GetTriggered() && !m_Recurring)
                    {
                        m_Triggered = true;
                    }
                }
            }
        }

        public virtual bool Recurring
        {
            get
            {
                return m_Recurring;
            }
            set
            {
                m_Recurring = value;
            }
        }

        public virtual bool StartTriggered
        {
            get
            {
                return m_Triggered;
            }
            set
            {
                m_Triggered = value;
            }
        }

        //Serialize
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            sets.AddSetting("Recurring", m_Recurring);
            sets.AddSetting("StartTriggered", m_Triggered);
        }
	}
}
