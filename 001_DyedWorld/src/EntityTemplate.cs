/*
 * Describes an entity template: an id, a name, the component types to create, and settings groups
 * keyed by component type name. IEntity.Create looks these up with ct.ToString(). The getters
 * return the stored collections themselves.
 */
using System;
using System.Collections.Generic;
using DyedWorld.Systems;

namespace DyedWorld
{
    namespace Components
    {
    public class EntityTemplate
    {
        int tID;
        string name;
        List<ComponentType> components = new List<ComponentType>();
        Dictionary<string, EasyConfig.SettingsGroup> setting = new Dictionary<string, EasyConfig.SettingsGroup>();

        public EntityTemplate() { }

        public EntityTemplate(int id, String _name, List<ComponentType> _compList, Dictionary<string, EasyConfig.SettingsGroup> _settings)
        {
            tID = id;
            name = _name;
            components = _compList;
            setting = _settings;
        }

        public int GetID()
        {
            return tID;
        }

        public string GetName()
        {
            return name;
        }

        public List<ComponentType> GetComponents()
        {
            return components;
        }

        public Dictionary<string, EasyConfig.SettingsGroup> GetSettings()
        {
            return setting;
        }

        public override string ToString()
        {
            // Returns the text after the first underscore. For id 4 and name "ENT_Barrel", index
            // is 4 and the result is "(T4) Barrel". A name with no underscore gives index 0, so
            // the whole name is kept.
            int index = name.IndexOf("_") + 1;
            int end = name.Length - index;
            return "(T" + tID + ") " + name.Substring(index, end);
        }
    }
    }
}
