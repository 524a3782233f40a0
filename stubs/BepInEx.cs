// Stand-in for BepInEx, the loader that finds the [BepInPlugin] class, creates it and enables it.
using System;

namespace BepInEx
{
    public abstract class BaseUnityPlugin
    {
        protected Logging.ManualLogSource Logger { get; } = new();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID, Name, Version;
        public BepInPlugin(string GUID, string Name, string Version) { this.GUID = GUID; this.Name = Name; this.Version = Version; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }
        public string DependencyGUID;
        public DependencyFlags Flags;
        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency) { this.DependencyGUID = DependencyGUID; this.Flags = Flags; }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        /// <summary>
        /// In this stub the message goes straight to the console with an "[Info] " prefix; BepInEx
        /// hands it to its registered log listeners.
        /// </summary>
        public void LogInfo(object data) => Console.WriteLine("[Info] " + data);
    }
}
