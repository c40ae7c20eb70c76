/*
 * Stand-in for BepInEx 6 (IL2CPP), the loader that hosts the plugin in the game: the plugin
 * attribute, BasePlugin with its log, config file and AddComponent, the plugins path, a console
 * log source, and a config file that really reads and saves its entries. The game folder is the
 * working directory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }

        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }

    public static class Paths
    {
        /// <summary>
        /// This stub builds the path from the working directory; BepInEx builds it from its own
        /// folder under the game root, whatever the working directory is.
        /// </summary>
        public static string PluginPath => Path.Combine(Environment.CurrentDirectory, "BepInEx", "plugins");
    }
}

namespace BepInEx.Unity.IL2CPP
{
    public abstract class BasePlugin
    {
        private static GameObject _manager;

        protected BasePlugin()
        {
            var info = GetType().GetCustomAttribute<BepInPlugin>();
            Log = new ManualLogSource(info.Name);
            Config = new ConfigFile(Path.Combine(Environment.CurrentDirectory, "BepInEx", "config", info.GUID + ".cfg"));
        }

        public ManualLogSource Log { get; }
        public ConfigFile Config { get; }

        public abstract void Load();

        // All plugin components live on one manager object that is never destroyed.
        public T AddComponent<T>() where T : Component
        {
            if (_manager == null) _manager = new GameObject("BepInEx_Manager");
            return _manager.AddComponent<T>();
        }
    }
}

namespace BepInEx.Logging
{
    public sealed class ManualLogSource
    {
        public ManualLogSource(string sourceName) => SourceName = sourceName;

        public string SourceName { get; }

        public void LogInfo(object data) => Write("Info", data);
        public void LogWarning(object data) => Write("Warning", data);
        public void LogError(object data) => Write("Error", data);

        private void Write(string level, object data) => Console.WriteLine($"[{level,-7}:{SourceName}] {data}");
    }
}

namespace BepInEx.Configuration
{
    public sealed class ConfigFile
    {
        private readonly string _path;
        private readonly Dictionary<string, string> _saved = new();
        private readonly List<IEntry> _entries = new();

        public ConfigFile(string path)
        {
            _path = path;
            if (!File.Exists(path)) return;
            var section = string.Empty;
            foreach (var raw in File.ReadAllLines(path))
            {
                var line = raw.Trim();
                if (line.StartsWith('[') && line.EndsWith(']')) section = line[1..^1];
                else if (!line.StartsWith('#') && line.Contains('='))
                {
                    var i = line.IndexOf('=');
                    _saved[section + "." + line[..i].Trim()] = line[(i + 1)..].Trim();
                }
            }
        }

        /// <summary>
        /// Binding the same section and key twice adds a second entry in this stub, and both are
        /// written; BepInEx returns the entry already bound.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            var entry = new ConfigEntry<T>(this, section, key, defaultValue, description);
            // An unreadable saved value keeps the default.
            if (_saved.TryGetValue(section + "." + key, out var text) && ConfigEntry<T>.TryParse(text, out var value))
                entry.SetQuietly(value);
            _entries.Add(entry);
            Save();
            return entry;
        }

        /// <summary>
        /// Only bound entries are written, so a saved key that no Bind has asked for yet is left
        /// out of the file until it is bound; BepInEx keeps such orphaned values and writes them
        /// back.
        /// </summary>
        internal void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            using var w = new StreamWriter(_path);
            foreach (var section in new SortedSet<string>(_entries.ConvertAll(e => e.Section)))
            {
                w.WriteLine($"[{section}]");
                foreach (var e in _entries.FindAll(e => e.Section == section))
                {
                    w.WriteLine();
                    w.WriteLine("## " + e.Description);
                    w.WriteLine("# Setting type: " + e.TypeName);
                    w.WriteLine("# Default value: " + e.DefaultText);
                    w.WriteLine($"{e.Key} = {e.ValueText}");
                }
                w.WriteLine();
            }
        }

        internal interface IEntry
        {
            string Section { get; }
            string Key { get; }
            string Description { get; }
            string TypeName { get; }
            string DefaultText { get; }
            string ValueText { get; }
        }
    }

    public sealed class ConfigEntry<T> : ConfigFile.IEntry
    {
        private readonly ConfigFile _file;
        private readonly T _default;
        private T _value;

        internal ConfigEntry(ConfigFile file, string section, string key, T defaultValue, string description)
        {
            _file = file;
            Section = section;
            Key = key;
            Description = description;
            _default = _value = defaultValue;
        }

        public string Section { get; }
        public string Key { get; }
        public string Description { get; }
        string ConfigFile.IEntry.TypeName => typeof(T).Name;
        string ConfigFile.IEntry.DefaultText => Format(_default);
        string ConfigFile.IEntry.ValueText => Format(_value);

        // Every set writes the file again.
        public T Value
        {
            get => _value;
            set
            {
                _value = value;
                _file.Save();
            }
        }

        internal void SetQuietly(T value) => _value = value;

        private static string Format(T value) => Convert.ToString(value, CultureInfo.InvariantCulture);

        internal static bool TryParse(string text, out T value)
        {
            value = default;
            try
            {
                if (typeof(T).IsEnum)
                {
                    if (!Enum.TryParse(typeof(T), text, true, out var parsed) || !Enum.IsDefined(typeof(T), parsed)) return false;
                    value = (T)parsed;
                }
                else value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
