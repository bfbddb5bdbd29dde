/*
 * Event component that sets the triggering entity's paint state to unpainted once its entity's
 * trigger fires. Init reads the Recurring and StartTriggered flags and subscribes the parent
 * entity. Update polls the sibling CMPTrigger on every update. Without Recurring the effect
 * happens at most once, and StartTriggered true with Recurring false means it never happens.
 */
using DyedWorld.Systems;
using EasyConfig;

namespace DyedWorld.Components
{
    class CMPEventGameOver : CMPEvent
    {
        int m_TargetID;

        public CMPEventGameOver(int c_id, int p_id, SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPEventGameOver;
            loadOrder = (int)ComponentLoadOrder.CMPEventGameOver;
        }

        public override void Init()
        {
            m_Triggered = false;
            m_Recurring = false;

            if (Sets != null)
            {
                foreach (Setting s in Sets.Settings.Values)
                {
                    switch (s.Name)
                    {
                        case "Recurring":
                            m_Recurring = s.GetValueAsBool();
                            break;
                        case "StartTriggered":
                            m_Triggered = s.GetValueAsBool();
                            break;
                        default: break;
                    }
                }
            }
            // An entity named Player must exist when Init runs. This id is replaced by the
            // trigger's id when the event fires.
            m_TargetID = EntityManager.Instance().GetEntityByName("Player").GetEntityID();
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void CleanUp()
        {
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void Update(Xen.UpdateState state)
        {
            IEntity ent     = EntityManager.Instance().GetEntityByID(m_ParentID);
            IComponent trig = ent.GetComponentByType(ComponentType.CMPTrigger);

            // With Recurring true, the event acts on every update in which the trigger reports a
            // hit. With Recurring false, the first hit sets m_Triggered and later updates skip
            // this block.
            if (m_Recurring || !m_Triggered)
            {
                if (trig != null && ((CMPTrigger)trig).GetTriggered())
                {
                    m_TargetID = ((CMPTrigger)trig).GetTriggeredID ();
                    // A negative id paints nothing but still uses up a non-recurring event below.
                    // The target entity must carry a CMPGameStatePlayer component.
                    if (m_TargetID >= 0)
                    {
                        // Paint the player unpainted.
                        ((CMPGameStatePlayer)EntityManager.Instance().GetEntityByID(m_TargetID).GetComponentByType(ComponentType.CMPGameStatePlayer)).SetPaintState(PaintState.PS_Unpainted);
                    }

                    if (!m_Recurring)
                    {
                        m_Triggered = true;
                    }
                }
            }
        }

        #region Get/Set Accessors

        public override bool Recurring
        {
            get { return m_Recurring; }
            set { this.m_Recurring = value; }
        }

        public override bool StartTriggered
        {
            get { return m_Triggered; }
            set { this.m_Triggered = value; }
        }

        /// <summary>
        /// Saves the current m_Triggered, so a one-shot event that has already fired is written as
        /// already triggered.
        /// </summary>
        public override void Serialize(SettingsGroup sets)
        {
            sets.AddSetting("Recurring", m_Recurring);
            sets.AddSetting("StartTriggered", m_Triggered);
        }

        #endregion
    }
}
