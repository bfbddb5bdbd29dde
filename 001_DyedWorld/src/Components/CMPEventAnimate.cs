/*
 * Polls its entity's trigger component and latches a triggered flag. Init sets the flags from the
 * Recurring and StartTriggered settings and subscribes the entity. Each Update reads CMPTrigger,
 * and for a non-recurring event it sets m_Triggered once the trigger has fired, after which
 * polling stops.
 */
using Microsoft.Xna.Framework;

namespace DyedWorld.Components
{
    class CMPEventAnimate : CMPEvent
    {
        public CMPEventAnimate(int c_id, int p_id, EasyConfig.SettingsGroup cfg ): base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPEventAnimate;
            loadOrder = (int)ComponentLoadOrder.CMPEventAnimate;
        }

        public override void Init()
        {
            m_Triggered = false;
            m_Recurring = false;

            if (Sets != null)
            {
                foreach (var setting in Sets.Settings.Values)
                {

                    switch (setting.Name)
                    {
                        case "Recurring":
                            m_Recurring = setting.GetValueAsBool();
                            break;
                        case "StartTriggered":
                            m_Triggered = setting.GetValueAsBool();
                            break;

                    } //switch(setting.Name)
                } //foreach (var setting in Sets.Settings.Values)
            } //if (Sets != null)

            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void CleanUp()
        {
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void Update(Xen.UpdateState state)
        {
            IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);
            IComponent comp = (parent.GetComponentByType(Components.ComponentType.CMPTrigger));

            // A recurring event never latches, because the inner check requires !m_Recurring, so
            // it keeps polling forever. A non-recurring event stops polling once triggered,
            // including when StartTriggered was true.
            if (m_Recurring || !m_Triggered)
            {
                if (comp != null)
                {
                    if (((CMPTrigger)comp).GetTriggered() && !m_Recurring)
                    {
                        m_Triggered = true;
                    }
                }
            }
        }

        
    }

}
