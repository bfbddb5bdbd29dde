/*
 * Keeps its owning entity paused until another entity, found by name, has its paint trigger fire.
 * Init reads that name from settings, switches off the owner's own paint trigger and subscribes
 * the owner. The first Update resolves the name to an ID and pauses every component of the owner.
 * Later updates poll the named entity's trigger, and once it has fired and any platform state
 * there is not mid-transition, they unpause the owner, enable its physics body and record it as
 * shown.
 */
using Xen;
using Xen.Camera;
using Xen.Ex.Graphics.Content;
using Xen.Graphics;
using Xen.Ex.Graphics;
using Xen.Graphics.ShaderSystem;
using EasyConfig;
using Microsoft.Xna.Framework;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Dynamics.Springs;
using DyedWorld.Systems;

namespace DyedWorld.Components
{
    class CMPChildObject:IComponent
    {
        /// <summary>
        /// Name of the entity whose paint trigger reveals this one; it comes from the ParentEntity
        /// setting or property and is written back by Serialize.
        /// </summary>
        private string m_ParentName;
        /// <summary>
        /// ID of that named entity, held at -1 until the first Update looks it up; it is separate
        /// from m_ParentID, which is the entity owning this component.
        /// </summary>
        private int m_ParentEntityID;

        /// <summary>
        /// Latch so the pause message goes out on the first Update only.
        /// </summary>
        private bool m_Hidden;
        /// <summary>
        /// Becomes true once the owner has been unpaused; read through IsShow and never reset.
        /// </summary>
        private bool Shown;

        public CMPChildObject(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = DyedWorld.Components.ComponentType.CMPChildObject;
            loadOrder = (int)ComponentLoadOrder.CMPChildObject;
        }
        public override void Init()
        {
            // Reset so that the next Update resolves the name again.
            m_ParentEntityID = -1;
            if (Sets != null)
            {
                foreach (Setting set in Sets.Settings.Values)
                {
                    switch (set.Name)
                    {
                        case "ParentEntity":
                            m_ParentName = set.GetValueAsString();
                            break;
                    }
                }
            }

            IEntity parentE = EntityManager.Instance().GetEntityByID(m_ParentID);
            IComponent mod = parentE.GetComponentByType(DyedWorld.Components.ComponentType.CMPModel);
            IComponent c = parentE.GetComponentByType(DyedWorld.Components.ComponentType.CMPPaintTrigger);
            // Only the owner's own paint trigger is disabled here; the named entity's trigger
            // stays live and is what Update polls.
            if (c != null)
            {
                ((CMPPaintTrigger)c).Enabled = false;
            }
            // Each subscription here is matched by an unsubscription in CleanUp.
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
            EntityManager.Instance().SubscribeEntity(m_ParentID, DyedWorld.Components.ComponentType.CMPGameState);
        }
        public override void CleanUp()
        {
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, DyedWorld.Components.ComponentType.CMPGameState);
        }
        public override void Update(UpdateState state)
        {
            //if parent is in focus, hide this object
            if (m_ParentEntityID < 0)
            {
                 // The lookup happens here rather than in Init, so the named entity only has to
                 // exist by the first Update.
                 m_ParentEntityID = EntityManager.Instance().GetEntityByName(m_ParentName).GetEntityID();
            }
            if (!m_Hidden)
            {
                EntityManager.Instance().SendMessageToEntity(new ComponentMessage(
                                                                                DyedWorld.Components.ComponentType.CMPAll,
                                                                                MessageType.MSG_Pause), this.m_ParentID,
                                                                                state);
                // m_Active is set only here, so the reveal check below runs only after the pause
                // has been sent.
                m_Active = true;
                m_Hidden = true;
            }
            if (m_Active && m_ParentEntityID > -1)
            {
                //check if the parent entity's paint trigger has fired
                if (((CMPPaintTrigger)(EntityManager.Instance().GetEntityByID(m_ParentEntityID).GetComponentByType(DyedWorld.Components.ComponentType.CMPPaintTrigger))).GetTriggered() == true)
                {
                    //parent triggered
                    CMPGameStatePlatform GamePlat = EntityManager.Instance().GetEntityByID(m_ParentEntityID).GetComponentByType(DyedWorld.Components.ComponentType.CMPGameStatePlatform) as CMPGameStatePlatform;
                    // This passes when the named entity has no CMPGameStatePlatform, or has one
                    // whose anim state is anything but AS_Transition; a platform still
                    // transitioning delays the reveal to a later Update.
                    if (GamePlat != null && GamePlat.GetAnimState() != DyedWorld.Systems.AnimState.AS_Transition || GamePlat == null)
                    {
                        //GameStatePlatform has finished transition (transition doesn't mean paint occured, need to make sure it doesn't
                        //just finish painting, as well as successfully show this entity
                        EntityManager.Instance().SendMessageToEntity(new ComponentMessage(
                                                                        DyedWorld.Components.ComponentType.CMPAll,
                                                                        MessageType.MSG_Unpause), this.m_ParentID,
                                                                        state);
                        IComponent phys = parent.GetComponentByType(DyedWorld.Components.ComponentType.CMPPhys);
                        if (phys != null)
                        {
                            ((CMPPhys)phys).GetBody().Enabled = true;
                        }
                        // Clearing m_Active stops the check, so the unpause is sent only once.
                        m_Active = false;
                        Shown = true;
                    }
                }
            }

        }
        /// <summary>
        /// The name must be set before the first Update, because that is when it is looked up.
        /// </summary>
        public string ParentEntity
        {
            get { return m_ParentName; }
            set { m_ParentName = value; }
        }
        public bool IsShow()
        {
            return Shown;
        }
        public override void Serialize(SettingsGroup sets)
        {
            // Writes the same key that Init reads, so a saved component reloads with the same
            // target name.
            sets.AddSetting("ParentEntity", m_ParentName);
        }
    }
}
