/*
 * An entity that owns its components in two structures kept in step: a list, sorted by LoadOrder
 * after creation, and an array with one slot per ComponentType for direct lookup. It is built
 * either from a template (Create) or from a config file (LoadEntity). Both subscribe the entity
 * for CMPAll, ask ComponentManager to create each component, then sort the list and Init each
 * component, catching and logging failures. HandleMessage runs messages aimed at CMPAll over every
 * component and forwards the others to the one matching component. Serialize writes groups that
 * LoadEntity can read back.
 */
using System;
using System.Collections.Generic;
using DyedWorld.Systems;
using DyedWorld.Components;
using Xen;

namespace DyedWorld
{
    namespace Components
    {
    public class IEntity
    {

        public List<IComponent> Components = new List<IComponent>(); // Should not be modified through this list!!!!! (go through EntityMan)
        /// <summary>
        /// The slot index is the ComponentType value, so every type used must be below 62, and an
        /// entity holds at most one component per type.
        /// </summary>
        public IComponent[] ComponentsByType = new IComponent[62]; // quicker comp access

        int m_EntityID;
        string m_EntityName;
        string m_EntityType;

        EntityTemplate baseEntity;
        EasyConfig.ConfigFile m_ConfigFile;

        /// <summary>
        /// Re-inits components in current list order, without sorting and without catching
        /// exceptions.
        /// </summary>
        public void Init(int id, string etype, string ename)
        {
            m_EntityID = id;
            m_EntityName = ename;
            m_EntityType = etype;

            foreach (IComponent comp in Components)
            {
                comp.Init();
            }
        }

        public void CleanUp()
        {
            // No more updates
            EntityManager.Instance().UnsubscribeEntity(m_EntityID, ComponentType.CMPAll);

            // Unsubscribing first stops further updates from reaching components while they are
            // cleaned up.
            RemoveAllComponents();
        }

        public int GetEntityID()
        {
            return m_EntityID;
        }

        public string GetEntityType()
        {
            return m_EntityType;
        }

        public string GetEntityName()
        {
            return m_EntityName;
        }

        public void SetEntityname(String name)
        {
            m_EntityName = name;
        }

        void SetConfigFile(EasyConfig.ConfigFile cfg)
        {
            m_ConfigFile = cfg;
        }

        void SetTemplate(EntityTemplate template)
        {
            baseEntity = template;
        }

        public void Update()
        {
        }

        #region Init

        /// <summary>
        /// Builds the entity from a template. The template is stored and the entity subscribed
        /// before any component is created.
        /// </summary>
        public void Create(EntityTemplate template, int id)
        {
            SetTemplate(template);

            m_EntityID = id;
            EntityManager.Instance().SubscribeEntity(m_EntityID, ComponentType.CMPAll);
            List<ComponentType> compList = template.GetComponents();

            foreach (ComponentType ct in compList)
            {
                EasyConfig.SettingsGroup compSet;
                // If the template has no settings group named after the type, compSet is null.
                // Components are written to cope with that, as CMPTest's Init checks Sets != null.
                template.GetSettings().TryGetValue(ct.ToString(), out compSet);
                // A component that fails to create is logged and skipped, so the rest of the
                // entity is still built.
                try
                {
                    ComponentManager.Instance().CreateComponent(ct, m_EntityID, compSet);
                }
                catch
                {
                    Logger.Instance().Log(ErrorLevel.Error, "IEntity::Create: Error creating component of type " + ct.ToString());
                }
            }

            // Sorting by LoadOrder means Init runs in ascending load order, whatever order the
            // template lists the types in.
            Components.Sort((a, b) => a.LoadOrder.CompareTo(b.LoadOrder));
            foreach (IComponent comp in Components)
            {
                try
                {
                    comp.Init();
                }
                catch
                {
                    Logger.Instance().Log(ErrorLevel.Error, "IEntity::Create: Error initing component of type " + comp.GetComponentType().ToString());
                }
            }
        }

        /// <summary>
        /// Reads the entity's group from the config. Every setting other than Type and Name holds a
        /// component type name, whose settings live under the key entity name + type name (e.g.
        /// "Orb1" + "CMPModel" gives "Orb1CMPModel"), the same scheme Serialize writes.
        /// </summary>
        public void LoadEntity(int id, String name, EasyConfig.ConfigFile cfg)
        {
            m_EntityID = id;
            EntityManager.Instance().SubscribeEntity(m_EntityID, ComponentType.CMPAll);
            EasyConfig.SettingsGroup entityGroup = null;
            cfg.SettingGroups.TryGetValue(name, out entityGroup);
            // With no group for this name, no components are created, but the entity stays
            // subscribed.
            if (entityGroup != null)
            {
                foreach (EasyConfig.Setting set in entityGroup.Settings.Values)
                {
                    if (set.Name != "Type" && set.Name != "Name")
                    {
                        // Enum.Parse sits outside the try, so a value that is not a ComponentType
                        // name throws out of LoadEntity.
                        ComponentType ct = (ComponentType)Enum.Parse(typeof(ComponentType), set.GetValueAsString());
                        string key = name + set.GetValueAsString();
                        EasyConfig.SettingsGroup compSG;
                        cfg.SettingGroups.TryGetValue(key, out compSG);
                        try
                        {
                            ComponentManager.Instance().CreateComponent(ct, m_EntityID, compSG);
                        }
                        catch
                        {
                            Logger.Instance().Log(ErrorLevel.Error, "IEntity::Create: Error creating component of type " + set.ToString());
                        }
                    }
                }
                Components.Sort((a, b) => a.LoadOrder.CompareTo(b.LoadOrder));
                foreach (IComponent comp in Components)
                {
                    try
                    {
                        comp.Init();
                    }
                    catch
                    {
                        Logger.Instance().Log(ErrorLevel.Error, "IEntity::Create: Error creating component of type " + comp.GetComponentType().ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Matches component names case-insensitively. An unknown name is logged and mapped to
        /// CMPNone.
        /// </summary>
        public static ComponentType StringToCMPType(String s)
        {
            try
            {
                return (ComponentType)ComponentType.Parse(typeof(ComponentType), s, true);
            }
            catch
            {
                Logger.Instance().Log(ErrorLevel.Error, "StringToCMPType: string is not a component enum");
                return ComponentType.CMPNone;
            }
        }
        #endregion

        #region Settings
        /// <summary>
        /// Returns true when the entity has at least one component and false when it has none.
        /// </summary>
        public bool RestoreDefaultSettings()
        {
            bool success = false;

            for (int i = 0; i < Components.Count; ++i )
            {
                SetComponentToDefault(Components[i].GetComponentType());
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Returns true only when a component of this type is present.
        /// </summary>
        public bool SetComponentToDefault(ComponentType c_type)
        {
            bool ret = false;

            int it = HasComponentType(c_type);
            if (it > -1 )
            {
                ret = true;
            }

            return ret;
        }
        #endregion


        #region GetComponents

        /// <summary>
        /// A direct array lookup that returns null when the entity has no component of that type.
        /// </summary>
        public IComponent GetComponentByType(ComponentType c_type)
        {
            return ComponentsByType[(int)c_type];
        }

        public IComponent GetComponentByID(int c_id)
        {
            int index = HasComponentID(c_id);
            if (index > -1)
            {
                return Components[index];
            }
            return null;
        }
        #endregion


        #region Modify Components
        /// <summary>
        /// Refuses a second component of an existing type and otherwise writes to both the list and
        /// the type array, keeping them consistent.
        /// </summary>
        public bool AddComponent(IComponent icmp)
        {
            if (HasComponentType(icmp.GetComponentType()) < 0)
            {
                Components.Add(icmp);
                ComponentsByType[(int)icmp.GetComponentType()] = icmp;
                return true;
            }
            // already the same type
            return false;
        }

        /// <summary>
        /// Returns true whenever the type was absent, even if creation threw and was only logged.
        /// </summary>
        public bool AddComponentType(ComponentType c_type)
        {
            if (HasComponentType(c_type) < 0)
            {
                try
                {
                    ComponentManager.Instance().CreateComponent(c_type, m_EntityID);
                }
                catch
                {
                    Logger.Instance().Log(ErrorLevel.Error, "Default Entity file not found (Config/Entities/ENT_Default.ini)");
                }
                return true;
            }
            return false;
        }

        #region remove components
        public bool RemoveComponentByType(ComponentType ctype)
        {
            // check to see if it's in there already
            IComponent comp = ComponentsByType[(int)ctype];
            if (comp == null)
            {
                return false;
            }

            // The array gives the component and IndexOf finds its list position. The manager is
            // told, the component is cleaned up, then it is removed from both structures.
            int lastIt = Components.IndexOf(comp);

            ComponentManager.Instance().RemoveComponent(Components[lastIt].GetComponentID());

            Components[lastIt].CleanUp();
            Components.RemoveAt(lastIt);
            ComponentsByType[(int)ctype] = null;

            return true;
        }

        public bool RemoveComponentByID(int c_id)
        {
            int it = HasComponentID(c_id);
            if (it < 0)
            {
                return false;
            }

            ComponentManager.Instance().RemoveComponent(c_id);

            Components[it].CleanUp();
            // The slot is cleared before RemoveAt because, after removal, index it would refer to
            // the next component.
            ComponentsByType[(int)Components[it].GetComponentType()] = null;
            Components.RemoveAt(it);

            return true;
        }

        /// <summary>
        /// Each component is removed from the manager and cleaned up, then the list and all 62
        /// slots are cleared. The method always returns true.
        /// </summary>
        public bool RemoveAllComponents()
        {
            for (int i = 0; i < Components.Count; ++i)
            {
                ComponentManager.Instance().RemoveComponent(Components[i].GetComponentID());
                Components[i].CleanUp();
            }

            Components.Clear(); // supposedly not efficient, but it's fine here

            for (int i = 0; i < 62; ++i)
            {
                ComponentsByType[i] = null;
            }
            return true;
        #endregion
        }
        #endregion


        #region Has Components
        /// <summary>
        /// Returns the component's list index, or -1 if the type slot is empty.
        /// </summary>
        public int HasComponentType(ComponentType ctype)
        {
            IComponent comp = ComponentsByType[(int)ctype];
            if (comp == null)
            {
                return -1;
            }
            return Components.IndexOf(comp);
        }

        /// <summary>
        /// A linear search by component ID that returns -1 when there is no match.
        /// </summary>
        public int HasComponentID(int c_id)
        {
            int ret = -1;

            ret = Components.FindIndex(ic =>
            {
                return ic.GetComponentID() == c_id;
            });

            return ret;
        }

        #endregion
        #region SetComponentData
        public bool SetComponentData(EasyConfig.SettingsGroup cfg)
        {
            bool ret = false;

            // The settings group's name selects the target component. A name that does not parse
            // falls back to CMPNone.
            int index = HasComponentType(StringToCMPType(cfg.Name));
            if (index > -1)
            {
                Components[index].SetData(cfg);
                ret = true;
            }

            return ret;
        }
        #endregion


        #region HandleMessages
        public MessageState HandleMessage(ComponentMessage msg, UpdateState state)
        {
            MessageState ret = MessageState.MSG_Ignore;
            ComponentType target = msg.m_Target;
            // Messages aimed at CMPAll are handled by the entity across all components. Any other
            // message goes to a single component.
            if (target == ComponentType.CMPAll)
            {
                switch (msg.m_Message)
                {
                    case MessageType.MSG_RestoreDefaults:
                        if (RestoreDefaultSettings())
                        {
                            ret = MessageState.MSG_True;
                        }
                        else
                        {
                            ret = MessageState.MSG_False;
                        }
                        break;
                    case MessageType.MSG_Update:
                        // Updates run in list order, which is LoadOrder after Create or
                        // LoadEntity.
                        for (int i = 0; i < Components.Count; ++i)
                        {
                            Components[i].Update(state);
                        }
                        ret = MessageState.MSG_True;
                        break;
                    case MessageType.MSG_Pause:
                        for (int i = 0; i < Components.Count; ++i)
                        {
                            Components[i].Deactivate();
                        }
                        ret = MessageState.MSG_True;
                        break;
                    case MessageType.MSG_Unpause:
                        for (int i = 0; i < Components.Count; ++i)
                        {
                            Components[i].Activate();
                        }
                        ret = MessageState.MSG_True;
                        break;
                    case MessageType.MSG_Destroy:
                        if (RemoveAllComponents())
                        {
                            ret = MessageState.MSG_True;
                        }
                        else
                        {
                            ret = MessageState.MSG_False;
                        }
                        break;
                }
            }
            else
            {
                // A message for a type the entity lacks is dropped but still reported as MSG_True.
                int target_id = HasComponentType(msg.m_Target);
                if (target_id > -1)
                {
                    // Destroy removes the component from the entity instead of forwarding the
                    // message.
                    if (msg.m_Message == MessageType.MSG_Destroy)
                    {
                        RemoveComponentByType(msg.m_Target);
                    }
                    else
                    {
                        Components[target_id].HandleMessage(msg, state);
                    }
                }
                ret = MessageState.MSG_True;
            }

            return ret;
        }
        #endregion

        /// <summary>
        /// The base group, named after the entity, holds Name, Type and Component1..N. Each listed
        /// component gets its own group named entity name + type name. CMPBBoxDraw and
        /// CMPPhysRender are skipped and do not use up a number. For example, [CMPModel,
        /// CMPBBoxDraw, CMPGameStateOrb] gives Component1=CMPModel and Component2=CMPGameStateOrb.
        /// </summary>
        public Dictionary<string, EasyConfig.SettingsGroup> Serialize()
        {
            Dictionary<string, EasyConfig.SettingsGroup> ret = new Dictionary<string, EasyConfig.SettingsGroup>();

            EasyConfig.SettingsGroup base_sg = new EasyConfig.SettingsGroup(m_EntityName);
            ret.Add(base_sg.Name, base_sg);
            base_sg.AddSetting("Name", m_EntityName);
            base_sg.AddSetting("Type", m_EntityType);

            int i = 1;
            foreach (IComponent t_comp in Components)
            {
                if (t_comp.GetComponentType() != ComponentType.CMPBBoxDraw && t_comp.GetComponentType() != ComponentType.CMPPhysRender)
                {
                    base_sg.AddSetting("Component" + i, t_comp.GetComponentType().ToString());

                    i++;
                    EasyConfig.SettingsGroup sg = new EasyConfig.SettingsGroup(base_sg.Name + t_comp.GetComponentType().ToString());
                    t_comp.Serialize(sg);
                    ret.Add(sg.Name, sg);
                }
            }

            return ret;
        }
    }
    }
}
