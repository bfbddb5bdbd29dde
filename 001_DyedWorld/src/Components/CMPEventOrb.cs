/*
 * Releases a list of paused monsters one at a time as the entity is painted. Init reads the
 * monster entity names. The first Update resolves them to IDs, pauses every one and divides the
 * paint trigger's paint limit into equal spawn steps. Later Updates unpause the next monster each
 * time the paint level crosses another step, and once the paint trigger fires the physics body is
 * enabled. KillAllEnemies sets each listed monster's paint state back to unpainted.
 */
using System;

using Xen;
using Xen.Ex.Graphics;

using DyedWorld.Systems;

using EasyConfig;

namespace DyedWorld.Components
{
    class CMPEventOrb : CMPEvent
    {
        /// <summary>
        /// Paint units between releases; starts at 30 and is replaced on the first Update.
        /// </summary>
        private int m_SpawnInterval;
        /// <summary>
        /// Number of monsters released so far, which is also the index of the next one in
        /// m_MonsterIDs.
        /// </summary>
        private int m_NumSpawned;
        /// <summary>
        /// Names from the MonsterEntities setting; they are resolved to IDs on the first Update
        /// rather than in Init.
        /// </summary>
        private String[] m_MonsterNames;
        private int[] m_MonsterIDs;
        
        public CMPEventOrb(int c_id, int p_id, SettingsGroup cfg) : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPEventOrb;
            loadOrder = (int)ComponentLoadOrder.CMPEventOrb;
        }

        public override void Init()
        {
            m_Triggered = false;
            m_Recurring = true;
            
            m_SpawnInterval = 30;
            m_NumSpawned = 0;

            // Load Settings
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
                        case "MonsterEntities":
                            m_MonsterNames = s.GetValueAsStringArray();
                            break;
                    }
                }
            }

            // Whatever the StartTriggered setting held, the orb begins untriggered here.
            m_Triggered = false;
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
            IComponent cmpPaintTrig = ent.GetComponentByType(ComponentType.CMPPaintTrigger);
            IComponent cmpPhysics = ent.GetComponentByType(ComponentType.CMPPhys);
            
            // Runs once, because m_MonsterIDs is null only until this block fills it; each named
            // entity is looked up and paused so it stays inactive until released.
            if (m_MonsterIDs == null)
            {
                m_MonsterIDs = new int[m_MonsterNames.Length];

                for (int i=0; i< m_MonsterNames.Length; i++) {
                    m_MonsterIDs[i] = EntityManager.Instance().GetEntityByName(m_MonsterNames[i]).GetEntityID();
                    EntityManager.Instance().SendMessageToEntity(new ComponentMessage(ComponentType.CMPAll, MessageType.MSG_Pause), m_MonsterIDs[i], state);
                }

                // Calculate spawn interval:
                m_SpawnInterval = ((CMPPaintTrigger)cmpPaintTrig).GetPaintLimit()/(m_MonsterIDs.Length+1);
            }

            if (cmpPaintTrig != null)
            {
                // The limit is split into one more step than there are monsters. Example: limit
                // 100 and 3 monsters give an interval of 25; at paint level 24 the check is 25/25
                // = 1 > 0, releasing the first monster, and level 49 gives 50/25 = 2 > 1 for the
                // second. At most one monster is released per Update, and none once all are out.
                int curPaintLevel = 1 + ((CMPPaintTrigger)cmpPaintTrig).GetPaintLevel();
                if (((curPaintLevel) / m_SpawnInterval) > m_NumSpawned && m_NumSpawned < m_MonsterIDs.Length)
                {

                    // Spawn a monster
                    EntityManager.Instance().SendMessageToEntity(new ComponentMessage(ComponentType.CMPAll, MessageType.MSG_Unpause), m_MonsterIDs[m_NumSpawned], state);

                    m_NumSpawned++;
                }
                // Sets the flag and enables the collider on every Update in which the paint
                // trigger reports triggered.
                if (((CMPPaintTrigger)cmpPaintTrig).GetTriggered())
                {
                    m_Triggered = true;
                    // Update Collider
                    if (cmpPhysics != null)
                    {
                        ((CMPPhys)cmpPhysics).GetBody().Enabled = true;
                    }
                }
            }

        }

        /// <summary>
        /// Uses the IDs resolved on the first Update; only monsters whose state is not already
        /// unpainted are changed.
        /// </summary>
        public void KillAllEnemies() {
            for (int i = 0; i < m_MonsterIDs.Length; i++)
            {
                if (((CMPGameStateEnemy)EntityManager.Instance().GetEntityByID(m_MonsterIDs[i]).GetComponentByType(ComponentType.CMPGameStateEnemy)).m_PaintState != PaintState.PS_Unpainted) {
                    ((CMPGameStateEnemy)EntityManager.Instance().GetEntityByID(m_MonsterIDs[i]).GetComponentByType(ComponentType.CMPGameStateEnemy)).m_PaintState = PaintState.PS_Unpainted;
                }                
            }
        }



        #region Properties
        
        public override bool Recurring
        {
            get { return m_Recurring; }
            set { m_Recurring = value; }
        }

        public override bool StartTriggered
        {
            get { return m_Triggered; }
            set { m_Triggered = value; }
        }
        #endregion

        /// <summary>
        /// Writes the three keys Init reads, storing the monster names rather than the resolved
        /// IDs.
        /// </summary>
        public override void Serialize(SettingsGroup sets)
        {
            sets.AddSetting("Recurring", m_Recurring);
            sets.AddSetting("StartTriggered", m_Triggered);
            sets.AddSetting("MonsterEntities", m_MonsterNames);
        }
    }
}
