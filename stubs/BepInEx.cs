// Stand-in for BepInEx, the plug-in loader: the plug-in attributes, BaseUnityPlugin with its Config and
// Logger, and a ConfigFile that writes and reads a real .cfg file (sections, keys, values,
// descriptions) under BepInEx/config/ of the working folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        /// <summary>
        /// The version argument is dropped here; BepInEx's attribute keeps it in a Version
        /// property.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version) { this.GUID = GUID; this.Name = Name; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        /// <summary>
        /// Both arguments are ignored here, so nothing checks the dependency, unlike BepInEx's
        /// loader.
        /// </summary>
        public BepInDependency(string DependencyGUID, string MinimumDependencyVersion) { }
    }

    public abstract class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        public ConfigFile Config { get; }
        protected ManualLogSource Logger { get; }

        protected BaseUnityPlugin()
        {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
            Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"), true);
            Logger = new ManualLogSource(info.Name);
        }
    }
}

namespace BepInEx.Logging
{
    /// <summary>
    /// Only three levels here; BepInEx's LogLevel is a flags enum that also has None, Fatal,
    /// Message, Debug and All.
    /// </summary>
    public enum LogLevel { Error, Warning, Info }

    /// <summary>Prints to the console; a host may also listen to <see cref="Logged"/>.</summary>
    public class ManualLogSource
    {
        /// <summary>
        /// Not in BepInEx, which sends log events to the listeners in Logger.Listeners; here every
        /// source raises this one static event and also writes straight to the console.
        /// </summary>
        public static event Action<LogLevel, string> Logged;
        public string SourceName { get; }
        public ManualLogSource(string sourceName) { SourceName = sourceName; }

        void Log(LogLevel level, object data)
        {
            string line = "[" + level + ":" + SourceName + "] " + data;
            Console.WriteLine(line);
            Logged?.Invoke(level, line);
        }

        public void LogInfo(object data) => Log(LogLevel.Info, data);
        public void LogWarning(object data) => Log(LogLevel.Warning, data);
        public void LogError(object data) => Log(LogLevel.Error, data);
    }
}

namespace BepInEx.Configuration
{
    public abstract class ConfigEntryBase
    {
        public string Section { get; internal set; }
        public string Key { get; internal set; }
        public string Description { get; internal set; }
        public abstract Type SettingType { get; }
        public abstract object BoxedValue { get; set; }
        public abstract object DefaultValue { get; }
    }

    public class ConfigEntry<T> : ConfigEntryBase
    {
        internal ConfigFile File;
        T value;
        readonly T defaultValue;

        internal ConfigEntry(T defaultValue) { this.defaultValue = defaultValue; value = defaultValue; }

        public T Value
        {
            get => value;
            // Every set writes the file at once and there is no SettingChanged event here; BepInEx
            // raises SettingChanged and saves only when SaveOnConfigSet is on.
            set { this.value = value; File?.Save(); }
        }

        public override Type SettingType => typeof(T);
        public override object DefaultValue => defaultValue;
        /// <summary>
        /// Setting BoxedValue here neither saves nor goes through Value; in BepInEx it sets Value.
        /// </summary>
        public override object BoxedValue { get => value; set => this.value = (T)value; }
    }

    /// <summary>A .cfg file: "[Section]" headers, "## description" lines and "Key = Value" lines.</summary>
    public class ConfigFile
    {
        public string ConfigFilePath { get; }
        readonly List<ConfigEntryBase> entries = new List<ConfigEntryBase>();
        /// <summary>Values read from disk, by "Section/Key", kept for entries not bound yet.</summary>
        readonly Dictionary<string, string> onDisk = new Dictionary<string, string>();

        public ConfigFile(string configPath, bool saveOnInit)
        {
            ConfigFilePath = Path.GetFullPath(configPath);
            Read();
            if (saveOnInit) Save();
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            foreach (ConfigEntryBase e in entries)
                if (e.Section == section && e.Key == key) return (ConfigEntry<T>)e;
            ConfigEntry<T> entry = new ConfigEntry<T>(defaultValue) { Section = section, Key = key, Description = description };
            if (onDisk.TryGetValue(section + "/" + key, out string text) && TryParse(text, typeof(T), out object v)) entry.BoxedValue = v;
            entries.Add(entry);
            entry.File = this;
            Save();
            return entry;
        }

        /// <summary>Re-reads the file: values edited on disk replace the bound values.</summary>
        public void Reload()
        {
            Read();
            foreach (ConfigEntryBase e in entries)
                if (onDisk.TryGetValue(e.Section + "/" + e.Key, out string text) && TryParse(text, e.SettingType, out object v))
                    e.BoxedValue = v;
        }

        void Read()
        {
            onDisk.Clear();
            if (!File.Exists(ConfigFilePath)) return;
            string section = "";
            foreach (string raw in File.ReadAllLines(ConfigFilePath))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("[") && line.EndsWith("]")) { section = line.Substring(1, line.Length - 2); continue; }
                int eq = line.IndexOf('=');
                if (eq > 0) onDisk[section + "/" + line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
        }

        internal void Save()
        {
            StringBuilder sb = new StringBuilder();
            List<string> sections = new List<string>();
            foreach (ConfigEntryBase e in entries) if (!sections.Contains(e.Section)) sections.Add(e.Section);
            // Values read from disk whose entry is not bound yet are written back as they were.
            List<string> unbound = new List<string>(onDisk.Keys);
            foreach (ConfigEntryBase e in entries) unbound.Remove(e.Section + "/" + e.Key);
            foreach (string k in unbound) if (!sections.Contains(k.Remove(k.IndexOf('/')))) sections.Add(k.Remove(k.IndexOf('/')));
            sections.Sort(StringComparer.Ordinal);
            foreach (string section in sections)
            {
                sb.Append('[').Append(section).Append("]\n");
                foreach (ConfigEntryBase e in entries)
                {
                    if (e.Section != section) continue;
                    sb.Append("\n## ").Append(e.Description).Append('\n');
                    sb.Append("# Setting type: ").Append(e.SettingType.Name).Append('\n');
                    sb.Append("# Default value: ").Append(Format(e.DefaultValue)).Append('\n');
                    sb.Append(e.Key).Append(" = ").Append(Format(e.BoxedValue)).Append('\n');
                }
                foreach (string k in unbound)
                    if (k.StartsWith(section + "/")) sb.Append('\n').Append(k.Substring(section.Length + 1)).Append(" = ").Append(onDisk[k]).Append('\n');
                sb.Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath));
            File.WriteAllText(ConfigFilePath, sb.ToString());
        }

        static string Format(object v) => v is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : v is bool b ? (b ? "true" : "false") : v?.ToString();

        static bool TryParse(string text, Type type, out object value)
        {
            value = null;
            try
            {
                if (type.IsEnum) value = Enum.Parse(type, text, true);
                else if (type == typeof(bool)) value = bool.Parse(text);
                else value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception) { return false; }
        }
    }
}
