/*
 * Implements a paint pot pickup that is collected on first contact with the player. Each Update
 * checks the entity's trigger. If the touching entity is named Player, it calls that player's
 * CollectPaintPot, plays the pickup sound and sends a destroy message to the pot's own entity.
 * m_Triggered keeps later Updates from collecting again.
 */
using Xen;
using Xen.Ex.Graphics;

using DyedWorld.Systems;

using EasyConfig;

namespace DyedWorld.Components
{
    class CMPEventPaintPot : CMPEvent
    {
        /// <summary>
        /// Amount from the Paint setting, default 50; stored, exposed and serialized here.
        /// </summary>
        private int m_Paint;
        private int m_TargetID;

        public CMPEventPaintPot(int c_id, int p_id, SettingsGroup cfg) : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPEventPaintPot;
            loadOrder = (int)ComponentLoadOrder.CMPEventPaintPot;
        }

        public override void Init()
        {
            m_Triggered = false;
            m_Recurring = false;
            m_Paint = 50;

            // Load Settings
            if (Sets != null)
            {
                foreach (Setting s in Sets.Settings.Values)
                {
                    switch (s.Name)
                    {
                        case "Paint":
                            m_Paint = s.GetValueAsInt();
                            break;
                    }
                }
            }

            // Subscribe to Messages
            EntityManager.Instance().SubscribeEntity(m_ParentID, this.m_ComponentType);
        }

        // Deletes Component
        public override void CleanUp()
        {
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void Update(Xen.UpdateState state)
        {
            IEntity ent = EntityManager.Instance().GetEntityByID(m_ParentID);

            IComponent cmpTrigger = ent.GetComponentByType(ComponentType.CMPTrigger);

            if (!m_Triggered && cmpTrigger != null)
            {
                if (((CMPTrigger)cmpTrigger).GetTriggered())
                {
                    // Did we hit a player?
                    m_TargetID = ((CMPTrigger)cmpTrigger).GetTriggeredID();

                    // Negative IDs are skipped without an entity lookup.
                    if (m_TargetID >= 0)
                    {
                        IEntity playerEnt = EntityManager.Instance().GetEntityByID(m_TargetID);

                        // The match is on the entity name, so only an entity named exactly Player
                        // collects the pot; any other contact leaves it untriggered for later
                        // touches.
                        if (playerEnt != null && playerEnt.GetEntityName() == "Player")
                        {
                            ((CMPGameStatePlayer)playerEnt.GetComponentByType(ComponentType.CMPGameStatePlayer)).CollectPaintPot();
                            m_Triggered = true;

                            AudioSys.Instance().PlaySound("PotPickup");

                            // Destroy Entity
                            EntityManager.Instance().SendMessageToEntity(new ComponentMessage(ComponentType.CMPAll, MessageType.MSG_Destroy), m_ParentID, state);
                        }
                    }
                }
            }

        }

        #region Properties

        public int Paint
        {
            get { return m_Paint; }
            set { m_Paint = value; }
        }
        #endregion

        /// <summary>
        /// Only Paint is written, matching the single key Init reads; the triggered flag is not
        /// saved.
        /// </summary>
        public override void Serialize(SettingsGroup sets)
        {
            sets.AddSetting("Paint", m_Paint);
        }
    }
}
