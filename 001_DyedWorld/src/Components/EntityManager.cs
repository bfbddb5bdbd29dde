using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Mathematics;
using EasyConfig;
using DyedWorld.Systems;

namespace DyedWorld.Components
{
    /// <summary>
    /// Singleton registry of live entities, keyed both by id and by unique name. Both dictionaries
    /// must always hold the same entities, so every add or remove touches the two together.
    /// </summary>
    public class EntityManager
    {
        /// <summary>
        /// Holds the most recently created entity. Every create or load call replaces it, including
        /// calls that fail.
        /// </summary>
        public IEntity t_entity = new IEntity();

        public Dictionary<int, IEntity> EntityList;
        public Dictionary<string, IEntity> NameList;
        int m_IDCounter;
        public List<SubscriptionEntry> SubscriptionList;
        ConfigFile EntityMasterFile;

        public Dictionary<string, EntityTemplate> Templates;

        private static EntityManager _instance = new EntityManager();
        private bool eListDirty;
        private bool tListDirty;

        public EntityManager()
        {
        }

        public static EntityManager Instance()
        {
            return _instance;
        }

        /// <summary>
        /// Get/Set the flag to monitor when the entity list has changed.
        /// </summary>
        public bool entitiesChanged
        {
            // Reading this flag also clears it, so only the first reader after a change sees true.
            get
            {
                bool rval = eListDirty;
                eListDirty = false;
                return rval;
            }
            set
            {
                eListDirty = value;
            }
        }

        public bool templatesChanged
        {
            // Reading this flag also clears it, the same way entitiesChanged does.
            get
            {
                bool rval = tListDirty;
                tListDirty = false;
                return rval;
            }
            set
            {
                tListDirty = value;
            }
        }


        /// <summary>
        /// Initialises the entity manager by creating lists and loading entity templates.
        /// </summary>
        public void Init()
        {
            EntityList = new Dictionary<int, IEntity>();
            NameList = new Dictionary<string, IEntity>();
            SubscriptionList = new List<SubscriptionEntry>();
            Templates = new Dictionary<string, EntityTemplate>();
            // Start the entity id counter at 1
            m_IDCounter = 1;

            // Load Entity Templates from file
            try
            {
                // A missing or unreadable master file is only logged. The manager still starts
                // with no templates, and CreateEntity then returns -1 for every type.
                EntityMasterFile = new ConfigFile("config/EntityMaster.ini");
                LoadTemplates();
            }
            catch
            {
                Logger.Instance().Log(ErrorLevel.Error, "Entity Master file not found (config/EntityMaster.ini)");
            }

            // Create the valid component message types
            CreateSubscriptions();

            Logger.Instance().Log(ErrorLevel.Default, "Entity Manager Initialised");

            // Both flags are raised so the first reader after Init treats the lists as new.
            entitiesChanged = true;
            templatesChanged = true;
        }

        /// <summary>
        /// Cleans up used resources.
        /// </summary>
        public void CleanUp()
        {
            // Destroy all remaining entities
            DestroyAllEntities();

            Logger.Instance().Log(ErrorLevel.Default, "Entity Manager Shut Down");
        }
        
        void LoadTemplates()
        {
            if (EntityMasterFile == null)
                return;

            // Ensure that the required config section exists
            if (!EntityMasterFile.SettingGroups.ContainsKey("EntityTypes"))
                return;

            SettingsGroup sets = EntityMasterFile.SettingGroups["EntityTypes"];


            foreach (Setting s in sets.Settings.Values)
            {
                // The id is the number of templates loaded so far, so ids run 0, 1, 2 in file
                // order. Files that are missing take no id.
                int id = Templates.Count;
                string etype = s.Name;
                string fname = s.GetValueAsString();

                // Load the template file
                List<ComponentType> templateList = new List<ComponentType>();
                // Stays null when the template file has no "Components" group. The template is
                // still added, with no components.
                Dictionary<string, SettingsGroup> eSettings = null;

                if (System.IO.File.Exists(fname))
                {
                    ConfigFile templateFile = new ConfigFile(fname);

                    if (templateFile.SettingGroups.ContainsKey("Components"))
                    {
                        // Get the components to add for this template
                        SettingsGroup comps = templateFile.SettingGroups["Components"];
                        eSettings = templateFile.SettingGroups;

                        foreach (Setting setting in comps.Settings.Values)
                        {
                            templateList.Add(IEntity.StringToCMPType(setting.GetValueAsString()));
                        }
                    }

                    EntityTemplate template = new EntityTemplate(id, etype, templateList, eSettings);
                    // A type listed twice in the master file makes Add throw, which ends the whole
                    // load inside Init's catch.
                    Templates.Add(etype, template);

                    templatesChanged = true;
                }
                else
                {
                    Logger.Instance().Log(ErrorLevel.Error, "Could not find entity defintion file: " + fname);
                }
            }
        }


        public Dictionary<string, EntityTemplate> GetTemplates()
        {
            return Templates;
        }


        /// <summary>
        /// Checks to see if an entity id exists in the manager.
        /// </summary>
        /// <param name="e_id">The id of the entity to check</param>
        /// <returns>True if an entity exists with the id. False if no entity with id.</returns>
        public bool EntityExists(int e_id)
        {
            return EntityList.ContainsKey(e_id);
        }

        /// <summary>
        /// Creates an entity using an existing config file for the component parameters.
        /// </summary>
        /// <param name="etype">The entity type string identifier</param>
        /// <param name="name">The entity name identifier</param>
        /// <param name="entityFile">The config file to use</param>
        /// <returns>True if the entity was loaded. Else false</returns>
public bool LoadEntity(string etype, string name, ConfigFile entityFile)
{
	// The entity is registered under the current id before loading. If loading throws, it stays in
	// both lists under that id, and the counter still moves past it.
	t_entity = new IEntity();

	// Unlike CreateEntity, this method does not make the name unique: a name already taken is
	// refused before anything is registered.
	if(name == null || NameList.ContainsKey(name)) return false;

	t_entity.Init(m_IDCounter, etype, name);
	EntityList.Add(m_IDCounter, t_entity);
	NameList.Add(name, t_entity);

	try
	{
		t_entity.LoadEntity(m_IDCounter, name, entityFile);
		m_IDCounter++;
		entitiesChanged = true;
	}
	catch
	{
		m_IDCounter++;
		string msg = string.Format("Entity type {0} not defined in master file or no entity file exists.", etype);
		Logger.Instance().Log(ErrorLevel.Error, msg);
		return false;
	}

    return true;
}

        /// <summary>
        /// Creates an entity using the Entity Master file.
        /// </summary>
        /// <param name="etype">The entity type string identifier</param>
        /// <returns>An entity ID to the newly created entity</returns>
public int CreateEntity(string etype)
{
    return(CreateEntity(etype, null));
}

        /// <summary>
        /// Creates an entity using the Entity Master file.
        /// </summary>
        /// <param name="etype">The entity type string identifier</param>
        /// <param name="name">The entity name identifier</param>
        /// <returns>An entity ID to the newly created entity</returns>
public int CreateEntity(string etype, string name)
{
	t_entity = new IEntity();
			
	// If the optional name hasn't been passed here we need to create one.
	// which is the entity type and a unique identifier.
	if(name == null)
    {
	    // The name is the type followed by the next id, for example "Crate" with counter 7 gives
	    // "Crate7".
	    name = string.Format(etype + "{0}", m_IDCounter);
    }

	// But just in case that one already exists we'll keep adding until
	// it's unique.
	while(NameList.ContainsKey(name)) name += "1";

	t_entity.Init(m_IDCounter, etype, name);
	EntityList.Add(m_IDCounter, t_entity);
	// Registration happens before the template check. An unknown type returns -1 and takes this
	// entity out of both lists again.
	NameList.Add(name, t_entity);

	// Search the entity templates for the entity type the user wants to create.
	try
	{
		if(Templates.ContainsKey(etype))
		{
			EntityTemplate entityTemplate = Templates[etype];

			t_entity.Create(entityTemplate, m_IDCounter);

			int rVal = m_IDCounter;
			// The counter advances past every entity left registered, so ids stay unique.
			m_IDCounter++;

			entitiesChanged = true;

			return rVal;
		}
		else
		{
			EntityList.Remove(m_IDCounter);
			NameList.Remove(name);
			string msg = string.Format("Entity type {0} not defined in master file or no entity file exists.", etype);
			Logger.Instance().Log(ErrorLevel.Error, msg);
			return -1;
		}   
	}
	catch
	{
		m_IDCounter++;
		string msg = string.Format("Entity {0} not found in Entity Master file.", etype);
		Logger.Instance().Log(ErrorLevel.Error, msg);
		return -1;
	}
}

        /// <summary>
        /// Destroys the entity with, and including the id.
        /// </summary>
        /// <param name="e_id">The entity id to clean and destroy.</param>
        /// <returns>True if the entity was destroyed. False if the entity was not found.</returns>
public bool DestroyEntity(int e_id)
{
    IEntity entity = null;

    EntityList.TryGetValue(e_id, out entity);
    
    if (entity != null)
    {
        // CleanUp runs first while the entity is still listed, so its components can still look it
        // up or unsubscribe.
        EntityList[e_id].CleanUp();
        EntityList.Remove(e_id);
        // The entity must be removed by name as well, or GetEntityByName would return a destroyed
        // entity.
        NameList.Remove(entity.GetEntityName());

        entitiesChanged = true;

        return true; // Managed to destroy entity
    }

    return false; // Entity not found
}


        /// <summary>
        /// Destroy all entities in the entity manager.
        /// </summary>
        /// <returns>True upon success</returns>
public bool DestroyAllEntities()
{
    // Cleanup all created entities
    foreach (KeyValuePair<int, IEntity> e in EntityList)
    {
        e.Value.CleanUp();
    }
    
    EntityList.Clear();
    NameList.Clear();
    
    entitiesChanged = true;

    // Restart the id counter from 1
    m_IDCounter = 1;

    return true;
}

        /// <summary>
        /// Acquire an entity by ID
        /// </summary>
        /// <param name="e_id">The id of the entitiy to aquire</param>
        /// <returns>A reference to the entity object</returns>
public IEntity GetEntityByID(int e_id)
{
	IEntity res = null;

	EntityList.TryGetValue(e_id, out res);

	return res;
}

        /// <summary>
        /// Acquire an entity by name
        /// </summary>
        /// <param name="e_name">The name of the entity to aquire</param>
        /// <returns>A reference to the entity object</returns>
public IEntity GetEntityByName(string e_name)
{
	IEntity res = null;

	NameList.TryGetValue(e_name, out res);

	return res;
}

        /// <summary>
        /// Sends a message throughout the entity list.
        /// </summary>
        /// <param name="msg">The ComponentMessage struct to be sent</param>
        /// <returns>True if any entities responded. False if no entities responded</returns>
public bool SendGlobalMessage(ComponentMessage msg, Xen.UpdateState state)
{
	bool recipientFound = false;

	// Finds the subscription entry for the message's target type. Without one, no entity gets the
	// message.
	int candidate = SubscriptionList.FindIndex(
		delegate(SubscriptionEntry se)
		{ return se.m_Message == msg.m_Target; }
		);

	if (candidate > -1)
	{
		if(SubscriptionList[candidate].m_EntityIDs.Count > 0)
		{
			for(int i = 0; i < SubscriptionList[candidate].m_EntityIDs.Count; ++i)
			{
				// Indexing EntityList assumes every subscribed id is still registered. Entities
				// must unsubscribe before they are removed.
				EntityList[SubscriptionList[candidate].m_EntityIDs[i]].HandleMessage(msg, state);
			}

			recipientFound = true;
		}
	}

	return recipientFound;
}
        
        /// <summary>
        /// Sends a message to a specific entity.
        /// </summary>
        /// <param name="msg">The ComponentMessage struct to send</param>
        /// <param name="e_id">The id of the target entity</param>
        /// <returns>True if the entity exists and accepted the message. Else false</returns>
public bool SendMessageToEntity(ComponentMessage msg, int e_id, Xen.UpdateState state)
{
	bool recipientFound = false;

	int candidate = SubscriptionList.FindIndex(
		delegate(SubscriptionEntry se)
		{ return se.m_Message == msg.m_Target; }
		);

	if (candidate > -1)
	{
		// Delivery only happens if the entity subscribed to the target type. Being registered is
		// not enough.
		if (SubscriptionList[candidate].m_EntityIDs.Exists(
			delegate(int id)
			{ return id == e_id; }
			)
			)
		{
			EntityList[e_id].HandleMessage(msg, state);
			recipientFound = true;
		}
	}

	return recipientFound;
}

        /// <summary>
        /// Creates a subscription list entry for a component message.
        /// Unless this happens, the component message is unrecognised and will not be accepted by entities.
        /// </summary>
        /// <param name="msg">The component type to subscription to</param>
public void AddSubscriptionMessage(ComponentType msg)
{
	int candidate = SubscriptionList.FindIndex(
		delegate(SubscriptionEntry se)
		{ return se.m_Message == msg; }
		);

	// If a subscription entry wasn't found for this component type, make one.
	if (candidate < 0)
	{
		SubscriptionEntry entry;
		entry.m_Message = msg;
		entry.m_EntityIDs = new List<int>(); 
		SubscriptionList.Add(entry);
	}
}

        /// <summary>
        /// Removes a subscription list entry for a component message.
        /// </summary>
        /// <param name="msg">The component type to remove</param>
public void RemoveSubscriptionMessage(ComponentType msg)
{
	int candidate = SubscriptionList.FindIndex(
		delegate(SubscriptionEntry se)
		{ return se.m_Message == msg; }
		);

	// If a subscription entry was found, remove it.
	if (candidate > -1)
	{
		// Removing an entry drops all of its subscribers. Later SubscribeEntity calls for that
		// type are ignored.
		SubscriptionList.RemoveAt(candidate);
	}
}
        
        /// <summary>
        /// Given a status message, allows an entity to subscribe to global messages of that type
        /// </summary>
        /// <param name="e_id">The id of the entity to subscribe</param>
        /// <param name="msg">The component message type to subscribe to.</param>
public void SubscribeEntity(int e_id, ComponentType msg)
{
	int candidate = SubscriptionList.FindIndex(
		delegate(SubscriptionEntry se)
		{ return se.m_Message == msg; }
		);

	// If a subscription entry was found for this component type, register the entity for that type.
	if (candidate > -1)
	{
		// The Contains check keeps each id in the list once, so one message never reaches the same
		// entity twice.
		if (!SubscriptionList[candidate].m_EntityIDs.Contains(e_id))
		{
			SubscriptionList[candidate].m_EntityIDs.Add(e_id);
		}
	}
}

        /// <summary>
        /// Unsubscribes an entity from messages of a certain type
        /// </summary>
        /// <param name="e_id">The id of the entity to unsubscribe</param>
        /// <param name="msg">The component message type to unsubscribe from</param>
public void UnsubscribeEntity(int e_id, ComponentType msg)
{
	int candidate = SubscriptionList.FindIndex(
		delegate(SubscriptionEntry se)
		{ return se.m_Message == msg; }
		);
	
	// If a message entry for the component message was found..
	if (candidate > -1)
	{
		// If we find the destination entity..
		if (SubscriptionList[candidate].m_EntityIDs.Contains(e_id))
		{
			SubscriptionList[candidate].m_EntityIDs.Remove(e_id);
		}
	}
}

public bool CreateSubscriptions()
{
	// Always returns false. The value is never set from the loop.
	bool rval = false;

	foreach(ComponentType ct in Enum.GetValues(typeof(ComponentType)))
        {
		AddSubscriptionMessage(ct);
	}

	return rval;
}


    } // End EntityManager Class

} // End DyedWorld.Components Namespace
