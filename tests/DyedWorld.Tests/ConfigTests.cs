/*
 * Checks how ConfigFile parses an ini file into named groups of typed settings. The test writes a
 * temporary file, reads each value back as a string, list, float array, bool or int, and expects
 * FormatException where text and type don't match. It then adds a float pair under a culture that
 * writes decimal commas, and reads both that pair and a parsed list back.
 */
using System;
using System.Globalization;
using System.IO;
using EasyConfig;
using Xunit;

namespace DyedWorld.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void ValueRules()
        {
            string file = Path.Combine(Path.GetTempPath(), "dyedworld-rules.ini");
            // The fixture covers each parsing rule: a '#' inside quotes stays in the value while
            // one after the closing quote starts a comment, quoted and unquoted lists, yes and
            // upper-case FALSE, and an unquoted word (Bare) that only the failure checks read.
            File.WriteAllText(file, "# a comment\n[Group 1]\nName = \"a # b\" # comment\nList = \"x\", \"y z\"\nFloats = 1.5, 2\nOn = yes\nOff = FALSE\nCount = 7\nBare = abc\n");
            SettingsGroup group = new ConfigFile(file).SettingGroups["Group 1"];

            Assert.Equal("a # b", group.Settings["Name"].GetValueAsString());
            Assert.Equal(new[] { "x", "y z" }, group.Settings["List"].GetValueAsStringArray());
            Assert.Equal(new[] { 1.5f, 2f }, group.Settings["Floats"].GetValueAsFloatArray());
            Assert.True(group.Settings["On"].GetValueAsBool());
            Assert.False(group.Settings["Off"].GetValueAsBool());
            Assert.Equal(7, group.Settings["Count"].GetValueAsInt());
            Assert.Throws<FormatException>(() => group.Settings["Bare"].GetValueAsString());
            Assert.Throws<FormatException>(() => group.Settings["Bare"].GetValueAsBool());
            // "1.5, 2" holds two values, and the first is not an integer, so it can't be read as
            // one int.
            Assert.Throws<FormatException>(() => group.Settings["Floats"].GetValueAsInt());
            Assert.Throws<FileNotFoundException>(() => new ConfigFile(file + ".missing"));

            // Floats keep a decimal point where the culture writes a decimal comma.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE writes 1.5 as "1,5", which would clash with the comma between list items if
            // AddSetting or the float reader followed the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                group.AddSetting("Pair", 1.5f, 2.5f);
                Assert.Equal(new[] { 1.5f, 2.5f }, group.Settings["Pair"].GetValueAsFloatArray());
                Assert.Equal(new[] { 1.5f, 2f }, group.Settings["Floats"].GetValueAsFloatArray());
            }
            finally
            {
                // CurrentCulture is per thread, and xUnit may run other tests on this thread
                // afterwards, so it is put back even when an assertion throws.
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
