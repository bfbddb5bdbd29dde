using System;
using System.Collections.Generic;
using System.Globalization;

namespace EasyConfig
{
    /// <summary>
    /// A single named value of a SettingsGroup. The value is kept as the text written in the file:
    /// strings are quoted, arrays are comma-separated.
    /// </summary>
    public class Setting
    {
        public string Name { get; private set; }
        public string RawValue { get; private set; }
        public bool IsArray { get; private set; }

        internal Setting(string name, string value, bool isArray)
        {
            this.Name = name;
            this.RawValue = value;
            this.IsArray = isArray;
        }

        /// <summary>
        /// Returns the value without its quotes. An unquoted value is not a string and throws.
        /// </summary>
        public string GetValueAsString()
        {
            return Setting.unquote(this.RawValue);
        }

        public int GetValueAsInt()
        {
            return int.Parse(this.RawValue);
        }

        public float GetValueAsFloat()
        {
            return float.Parse(this.RawValue, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Accepts true/false, on/off and yes/no in any case.
        /// </summary>
        public bool GetValueAsBool()
        {
            switch (this.RawValue.ToLowerInvariant())
            {
                case "true":
                case "on":
                case "yes":
                    return true;
                case "false":
                case "off":
                case "no":
                    return false;
            }
            throw new FormatException("Setting " + this.Name + " is not a bool: " + this.RawValue);
        }

        public float[] GetValueAsFloatArray()
        {
            string[] items = this.RawValue.Split(',');
            float[] values = new float[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                values[i] = float.Parse(items[i], CultureInfo.InvariantCulture);
            }
            return values;
        }

        public string[] GetValueAsStringArray()
        {
            string[] items = this.RawValue.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = Setting.unquote(items[i]);
            }
            return items;
        }

        private static string unquote(string value)
        {
            value = value.Trim();
            if (value.Length < 2 || !value.StartsWith("\"") || !value.EndsWith("\""))
            {
                throw new FormatException("Not a quoted string: " + value);
            }
            return value.Substring(1, value.Length - 2);
        }
    }
}
