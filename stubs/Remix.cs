// Stand-in for Remix, the game's options menu: an OptionInterface binds settings, and Remix asks it to build its tabs.
using System.Collections.Generic;
using UnityEngine;

public class OptionInterface
{
    public readonly ConfigHolder config = new();
    public Menu.Remix.MixedUI.OpTab[] Tabs;

    public virtual void Initialize() { }

    public class ConfigHolder
    {
        /// <summary>
        /// The range is dropped and the Configurable gets only the key and default, so no value is
        /// ever held to a range here; Remix's Bind passes the range on with the entry.
        /// </summary>
        public Configurable<T> Bind<T>(string key, T defaultValue, ConfigAcceptableRange<T> accept = null) => new(key, defaultValue);
    }
}

public abstract class ConfigurableBase
{
    public string key;
}

public class Configurable<T> : ConfigurableBase
{
    public T Value;
    public readonly T defaultValue;

    public Configurable(string key, T defaultValue) { this.key = key; this.defaultValue = Value = defaultValue; }
}

public class ConfigAcceptableRange<T>
{
    public T min, max;
    public ConfigAcceptableRange(T min, T max) { this.min = min; this.max = max; }
}

public static class MachineConnector
{
    static readonly Dictionary<string, OptionInterface> registered = new();

    public static void SetRegisteredOI(string modID, OptionInterface oi) => registered[modID] = oi;
    public static OptionInterface GetRegisteredOI(string modID) => registered.TryGetValue(modID, out var oi) ? oi : null;
}

namespace Menu.Remix.MixedUI
{
    public class OpTab
    {
        public readonly string name;
        public readonly List<UIelement> items = new();

        public OpTab(OptionInterface owner, string name = "") { this.name = name; }
        public void AddItems(params UIelement[] elements) => items.AddRange(elements);
    }

    public class UIelement
    {
        public string description;
    }

    public class UIconfig : UIelement
    {
        public readonly ConfigurableBase cfgEntry;
        public UIconfig(ConfigurableBase config) { cfgEntry = config; }
    }

    public class OpLabel : UIelement
    {
        public readonly string text;
        public OpLabel(float posX, float posY, string text = "TEXT", bool bigText = false) { this.text = text; }
    }

    public class OpTextBox : UIconfig
    {
        public OpTextBox(ConfigurableBase config, Vector2 pos, float sizeX) : base(config) { }
    }

    public class OpCheckBox : UIconfig
    {
        public OpCheckBox(Configurable<bool> config, Vector2 pos) : base(config) { }
        public OpCheckBox(Configurable<bool> config, float posX, float posY) : base(config) { }
    }

    public class OpComboBox : UIconfig
    {
        public readonly string[] items;
        public OpComboBox(Configurable<string> config, Vector2 pos, float width, string[] array) : base(config) { items = array; }
    }
}
