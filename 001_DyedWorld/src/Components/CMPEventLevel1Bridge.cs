/*
 * Drives a bridge that stays shut until its entity has been painted and then touched. Init reads
 * the Recurring and StartTriggered settings, disables the touch trigger's body and freezes the
 * model's first animation just past its start. Each Update first checks the paint trigger, which
 * enables the touch trigger and physics body. A touch then starts the animation, and once
 * m_Triggered is set the physics rotation and model Z rotation ease toward fixed angles. The clip
 * is paused again after 8.4 seconds of playback.
 */
using Xen;
using Xen.Ex.Graphics;

using DyedWorld.Systems;

using EasyConfig;

using Microsoft.Xna.Framework;

namespace DyedWorld.Components
{
    class CMPEventLevel1Bridge : CMPEvent
    {
        /// <summary>
        /// Animation 0 of the parent's model: Init freezes it, a touch in Update starts it, and
        /// Update freezes it again past 8.4.
        /// </summary>
        private AnimationInstance m_BridgeAnim;
        public CMPEventLevel1Bridge(int c_id, int p_id, SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPEventLevel1Bridge;
            loadOrder = (int)ComponentLoadOrder.CMPEventLevel1Bridge;
        }

        public override void Init()
        {
            // Defaults are untriggered and one-shot; the settings loop below may override either.
            m_Triggered = false;
            m_Recurring = false;
            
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
                    }
                }
            }
            
            IEntity ent = EntityManager.Instance().GetEntityByID(m_ParentID);

            // The touch trigger's body is disabled until Update sees the paint trigger fire, so
            // touching the bridge does nothing before the entity is painted.
            IComponent cmpTrigger = ent.GetComponentByType(ComponentType.CMPTrigger);
            
            if (cmpTrigger != null)
            {
                ((CMPTrigger)cmpTrigger).GetBody().Enabled = false;
            }
            
            IComponent cmpModel = ent.GetComponentByType(ComponentType.CMPModel);

            if (cmpModel != null)
            {
                m_BridgeAnim = ((CMPModel)cmpModel).GetWorldDraw().model.GetAnimationController().PlayAnimation(0);
                // Seeking to 0.1 and setting the speed to 0 holds the bridge in its first pose
                // until a touch sets the speed to 1.
                m_BridgeAnim.SeekAnimation(0.1f);
                m_BridgeAnim.PlaybackSpeed = 0f;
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

            IComponent cmpModel = ent.GetComponentByType(ComponentType.CMPModel);
            IComponent cmpTrigger = ent.GetComponentByType(ComponentType.CMPTrigger);
            IComponent cmpPaintTrig = ent.GetComponentByType(ComponentType.CMPPaintTrigger);

            IComponent cmpPhysics = ent.GetComponentByType(ComponentType.CMPPhys);
            
            // This runs on every Update in which the paint trigger reports triggered, not once:
            // each time it broadcasts a destroy message addressed to CMPPitWind components and
            // re-enables the trigger and physics bodies.
            if (cmpPaintTrig != null)
            {
                if (((CMPPaintTrigger)cmpPaintTrig).GetTriggered())
                {
                    EntityManager.Instance().SendGlobalMessage(new ComponentMessage(ComponentType.CMPPitWind, MessageType.MSG_Destroy), state);
                    if (cmpTrigger != null)
                    {
                        ((CMPTrigger)cmpTrigger).GetBody().Enabled = true;
                    }
                    // Update Collider
                    if (cmpPhysics != null)
                    {
                        ((CMPPhys)cmpPhysics).GetBody().Enabled = true;
                    }
                }
            }


            // A recurring bridge checks for touches on every Update; a one-shot bridge checks only
            // until m_Triggered is set, after which this block is skipped.
            if ((m_Recurring) || (!m_Triggered))
            {
                if (cmpTrigger != null)
                {
                    if (((CMPTrigger)cmpTrigger).GetTriggered())
                    {
                        m_BridgeAnim.PlaybackSpeed = 1f;
                        
                        // Only the one-shot path sets m_Triggered and plays the sound, so a
                        // recurring bridge restarts its animation on each touch, and it rotates
                        // only if StartTriggered was set.
                        if (!m_Recurring)
                        {
                            m_Triggered = true;
                            CMPAudio cmpAudio = ent.GetComponentByType(ComponentType.CMPAudio) as CMPAudio;
                            cmpAudio.Play3DSound("Level1Bridge");
                        }
                    }
                }
            }

            
            // Each Update closes 0.5% of the remaining gap, so the angle approaches 92 (model -92)
            // without reaching it: from 0 the first step gives 0.46 and the next about 0.918.
            if (m_Triggered)
            {
                if (cmpPhysics != null)
                {
                    ((CMPPhys)cmpPhysics).Rotation = MathHelper.Lerp(((CMPPhys)cmpPhysics).Rotation, 92, 0.005f);
                }
                if (cmpModel != null)
                {
                    ((CMPModel)cmpModel).rotationZ = MathHelper.Lerp(((CMPModel)cmpModel).rotationZ, -92, 0.005f);
                }
            }

            // Once the clip time passes 8.4 playback is halted, leaving the bridge in that pose.
            if (m_BridgeAnim.Time > 8.4)
            {
                m_BridgeAnim.PlaybackSpeed = 0;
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
        /// Writes the same two keys Init reads, so both flags round-trip through the settings
        /// group.
        /// </summary>
        public override void Serialize(SettingsGroup sets)
        {
            sets.AddSetting("Recurring", m_Recurring);
            sets.AddSetting("StartTriggered", m_Triggered);
        }
    }
}
