using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace EasyConfig
{
    /// <summary>
    /// An ini file of [Group] headers and Name = value lines; # starts a comment.
    /// </summary>
    public class ConfigFile
    {
        public Dictionary<string, SettingsGroup> SettingGroups { get; private set; }

        /// <summary>
        /// Creates an empty file, to be filled and saved.
        /// </summary>
        public ConfigFile()
        {
            this.SettingGroups = new Dictionary<string, SettingsGroup>();
        }

        /// <summary>
        /// Reads the file; a missing file throws.
        /// </summary>
        public ConfigFile(string file)
            : this()
        {
            string groupName = null;
            List<Setting> settings = new List<Setting>();
            foreach (string fileLine in File.ReadAllLines(file))
            {
                string line = ConfigFile.stripComment(fileLine).Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    this.addGroup(groupName, settings);
                    groupName = line.Substring(1, line.Length - 2).Trim();
                    settings = new List<Setting>();
                }
                else if (groupName != null && line.Contains("="))
                {
                    int equals = line.IndexOf('=');
                    string value = line.Substring(equals + 1).Trim();
                    settings.Add(new Setting(line.Substring(0, equals).Trim(), value, value.Contains(",")));
                }
            }
            this.addGroup(groupName, settings);
        }

        /// <summary>
        /// Adds an empty group, replacing any group of the same name.
        /// </summary>
        public void AddSettingsGroup(string groupName)
        {
            this.SettingGroups[groupName] = new SettingsGroup(groupName);
        }

        /// <summary>
        /// Writes every group in the format the reading constructor takes.
        /// </summary>
        public void Save(string file)
        {
            StringBuilder builder = new StringBuilder();
            foreach (SettingsGroup group in this.SettingGroups.Values)
            {
                builder.AppendLine("[" + group.Name + "]");
                foreach (Setting setting in group.Settings.Values)
                {
                    builder.AppendLine(setting.Name + " = " + setting.RawValue);
                }
                builder.AppendLine();
            }
            File.WriteAllText(file, builder.ToString());
        }

        private void addGroup(string groupName, List<Setting> settings)
        {
            if (groupName != null)
            {
                this.SettingGroups[groupName] = new SettingsGroup(groupName, settings);
            }
        }

        /// <summary>
        /// Cuts the line at the first # that is not inside quotes.
        /// </summary>
        private static string stripComment(string line)
        {
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '"')
                {
                    quoted = !quoted;
                }
                else if (line[i] == '#' && !quoted)
                {
                    return line.Substring(0, i);
                }
            }
            return line;
        }
    }
}
