using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace EasyConfig
{
    /// <summary>
    /// A named set of settings, keyed by setting name. Names must be unique within a group, because
    /// every add path uses Dictionary.Add.
    /// </summary>
    public class SettingsGroup
    {
        public string Name { get; private set; }
        public Dictionary<string, Setting> Settings { get; private set; }

        internal SettingsGroup(string name)
        {
            this.Name = name;
            this.Settings = new Dictionary<string, Setting>();
        }

        internal SettingsGroup(string name, List<Setting> settings)
        {
            this.Name = name;
            this.Settings = new Dictionary<string, Setting>();
            foreach (Setting setting in settings)
            {
                // If the list holds two settings with the same name, Add throws ArgumentException
                // and the group is left partly filled.
                this.Settings.Add(setting.Name, setting);
            }
        }

        /// <summary>
        /// Adds an integer setting to the SettingsGroup.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        /// <param name="value">Integer value of the setting.</param>
        public void AddSetting(string name, int value)
        {
            // Calls such as AddSetting("x", 5) resolve to this single-value overload rather than
            // the params int[] one, so the setting is not flagged as an array.
            this.addSetting(name, value.ToString(), false);
        }

        /// <summary>
        /// Adds a float setting to the SettingsGroup.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        /// <param name="value">Float value of the setting.</param>
        public void AddSetting(string name, float value)
        {
            // Written with a decimal point whatever the culture, as Setting reads it back.
            this.addSetting(name, value.ToString(CultureInfo.InvariantCulture), false);
        }

        /// <summary>
        /// Adds a bool setting to the SettingsGroup.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        /// <param name="value">Bool value of the setting.</param>
        public void AddSetting(string name, bool value)
        {
            this.addSetting(name, value.ToString(), false);
        }

        /// <summary>
        /// Adds a string setting to the SettingsGroup.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        /// <param name="value">String value of the setting.</param>
        public void AddSetting(string name, string value)
        {
            // The value is stored wrapped in quotes. For example, abc is stored as "abc". A null
            // value throws when the quotes are checked.
            value = SettingsGroup.assertStringQuotes(value);
            this.addSetting(name, value, false);
        }

        /// <summary>
        /// Adds a setting consisting of an array of integer values to the SettingsGroup.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        /// <param name="values">An array of integer values of the setting.</param>
        public void AddSetting(string name, params int[] values)
        {
            // Values are joined with commas and no spaces. For example, {1, 2, 3} becomes 1,2,3.
            // An empty array stores an empty string that is still flagged as an array.
            var builder = new StringBuilder();
            for (int i = 0; i < values.Length; i++)
            {
                builder.Append(values[i]);
                if (i < values.Length - 1)
                {
                    builder.Append(",");
                }
            }
            this.addSetting(name, builder.ToString(), true);
        }

        /// <summary>
        /// Adds a setting consisting of an array of float values to the SettingsGroup.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        /// <param name="values">An array of float values of the setting.</param>
        public void AddSetting(string name, params float[] values)
        {
            var builder = new StringBuilder();
            for (int i = 0; i < values.Length; i++)
            {
                // A decimal comma would read back as an element separator.
                builder.Append(values[i].ToString(CultureInfo.InvariantCulture));
                if (i < values.Length - 1)
                {
                    builder.Append(",");
                }
            }
            this.addSetting(name, builder.ToString(), true);
        }

        /// <summary>
        /// Adds a setting consisting of an array of bool values to the SettingsGroup.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        /// <param name="values">An array of bool values of the setting.</param>
        public void AddSetting(string name, params bool[] values)
        {
            var builder = new StringBuilder();
            for (int i = 0; i < values.Length; i++)
            {
                builder.Append(values[i]);
                if (i < values.Length - 1)
                {
                    builder.Append(",");
                }
            }
            this.addSetting(name, builder.ToString(), true);
        }

        /// <summary>
        /// Adds a setting consisting of an array of string values to the SettingsGroup.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        /// <param name="values">An array of string values of the setting.</param>
        public void AddSetting(string name, params string[] values)
        {
            var builder = new StringBuilder();
            for (int i = 0; i < values.Length; i++)
            {
                // Each element is quoted on its own. For example, {a, b} becomes "a","b".
                builder.Append(SettingsGroup.assertStringQuotes(values[i]));
                if (i < values.Length - 1)
                {
                    builder.Append(",");
                }
            }
            this.addSetting(name, builder.ToString(), true);
        }

        /// <summary>
        /// Delete an existing Setting from the collection. If that Setting does not exist, this method does nothing.
        /// </summary>
        public void DeleteSetting(string name)
        {
            this.Settings.Remove(name);
        }

        /// <summary>
        /// Only a missing quote is added, so text that is already quoted is left unchanged. A lone
        /// quote character counts as both starting and ending with a quote, so it is returned as it
        /// is.
        /// </summary>
        private static string assertStringQuotes(string value)
        {
            if (!value.StartsWith("\""))
            {
                value = "\"" + value;
            }
            if (!value.EndsWith("\""))
            {
                value = value + "\"";
            }
            return value;
        }

        private void addSetting(string name, string value, bool isArray)
        {
            // Throws ArgumentException if the name already exists. To replace a value, call
            // DeleteSetting first.
            this.Settings.Add(name, new Setting(name, value, isArray));
        }
    }
}
