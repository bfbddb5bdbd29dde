/*
 * Holds configuration groups loaded from a file under config/, keyed by group name, behind one
 * shared instance. Init must run before GetSection or GetSetting, since it creates the dictionary
 * they read. Both lookups return null for unknown names.
 */
using System.Collections.Generic;
using System.IO;
using Xen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;

namespace DyedWorld.Systems
{
    public class SettingsSys
    {
        /// <summary>
        /// Created eagerly when the type loads; the public constructor still allows other
        /// instances.
        /// </summary>
        private static SettingsSys _instance = new SettingsSys();

        // Sys Variables
        #region Sys Variables
        private Dictionary<string, EasyConfig.SettingsGroup> settings;
        private string settingFilename;
        #endregion

        #region Creators
        public SettingsSys()
        {
        }

        public static SettingsSys Instance()
        {
            return _instance;
        }
        #endregion

        public void Init(string filename)
        {
            // Each call replaces the dictionary, so a second Init drops previously loaded groups.
            settings = new Dictionary<string, EasyConfig.SettingsGroup>();

            settingFilename = "config/" + filename ;
            // The path is relative to the current directory; a missing file leaves the dictionary
            // empty instead of throwing.
            if (File.Exists(settingFilename))
            {
                EasyConfig.ConfigFile configFile = new EasyConfig.ConfigFile(settingFilename);

                foreach(EasyConfig.SettingsGroup sett in configFile.SettingGroups.Values)
                {
                    settings[sett.Name] = sett;
                }
            }

            
        }

        public EasyConfig.SettingsGroup GetSection(string section)
        {
            if(settings.ContainsKey(section))
                return settings[section];

            return null; 
        }

        /// <summary>
        /// Returns null both for a missing section and for a missing name within it, so callers
        /// cannot tell which.
        /// </summary>
        public EasyConfig.Setting GetSetting(string section, string name)
        {
            if (settings.ContainsKey(section))
            {
                if (settings[section].Settings.ContainsKey(name))
                {
                    return settings[section].Settings[name];
                }
            }

                return null;
        }

        public void Shutdown()
        {
        }

    }
}
