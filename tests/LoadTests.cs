/*
 * Checks the mod's load-time effects in a shared host: three enum names are registered, the knife
 * fisob is registered under its object type, every On hook event has a subscriber, the options
 * interface is registered, and four knife atlases are loaded. Some tests rerun init calls to check
 * that work is not repeated. Others temporarily remove state, such as the enums or the
 * DressMySlugcat mod entry, and put it back so later tests see the same setup. The options test
 * builds the menu and checks each tab's bound config keys in order.
 */
using System.Linq;
using System.Reflection;
using DressMySlugcat;
using Fisobs.Core;
using Menu.Remix.MixedUI;
using TheMurderer;
using Xunit;

public class LoadTests
{
    [Fact]
    public void J1_LoadRegistersEnumsKnifeHooksOptionsAndAtlasesOnce()
    {
        Assert.Contains("MurderKnifeType", AbstractPhysicalObject.AbstractObjectType.values);
        Assert.Contains("MurderKnifeUnlock", MultiplayerUnlocks.SandboxUnlockID.values);
        Assert.Contains("MurderKnifeDialogue", SLOracleBehaviorHasMark.MiscItemType.values);
        Assert.IsType<MurderKnifeFisob>(Content.Registered[MurderEnums.MurderKnifeType]);
        // Gathers every event declared by the types in the On namespace of the hook assembly.
        var hookEvents = typeof(On.Hooks).Assembly.GetTypes().Where(t => t.Namespace == "On").SelectMany(t => t.GetEvents());
        // A static event's private delegate field of the same name stays null while nothing is
        // subscribed, so this fails if any hook in that assembly is left unattached.
        Assert.All(hookEvents, e => Assert.NotNull(e.DeclaringType.GetField(e.Name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)));
        Assert.Same(MurderOptions.Instance, MachineConnector.GetRegisteredOI(Plugin.MOD_ID));
        Assert.All(new[] { "MurderKnife", "MurderKnifeComic", "MurderKnifeIcon", "MurderKnifeSmall" }, name => Assert.True(Futile.atlasManager.DoesContainAtlas("atlases/" + name)));

        // The loaded manager is kept so it can be put back at the end, leaving the atlases in
        // place for other tests.
        var loaded = Futile.atlasManager;
        // An empty manager makes any atlas loaded by the rerun init show up; none appearing proves
        // a second OnModsInit skips loading.
        Futile.atlasManager = new FAtlasManager();
        Host.RainWorld.OnModsInit();
        Assert.False(Futile.atlasManager.DoesContainAtlas("atlases/MurderKnife"));
        Futile.atlasManager = loaded;
    }

    [Fact]
    public void J1_OnDisableUnregistersTheEnums()
    {
        // OnDisable nulls these static fields, so the registered instances are saved and assigned
        // back after re-registering; later tests compare against them with Same.
        var registered = (MurderEnums.MurderKnifeType, MurderEnums.MurderKnifeUnlock, MurderEnums.MurderKnifeDialogue);
        Host.Plugin.OnDisable();
        Assert.DoesNotContain("MurderKnifeType", AbstractPhysicalObject.AbstractObjectType.values);
        Assert.DoesNotContain("MurderKnifeUnlock", MultiplayerUnlocks.SandboxUnlockID.values);
        Assert.DoesNotContain("MurderKnifeDialogue", SLOracleBehaviorHasMark.MiscItemType.values);
        Assert.Null(MurderEnums.MurderKnifeType);

        // Puts the three names back into the game's value lists before the saved instances are
        // restored.
        MurderEnums.RegisterEnums();
        (MurderEnums.MurderKnifeType, MurderEnums.MurderKnifeUnlock, MurderEnums.MurderKnifeDialogue) = registered;
    }

    [Fact]
    public void J2_OptionsMenuHasItsThreeTabsBoundToTheSettings()
    {
        var options = MachineConnector.GetRegisteredOI(Plugin.MOD_ID);
        options.Initialize();

        // Tab order matters, since the following checks index Tabs by position.
        Assert.Equal(new[] { "Bloodlust", "Murderer", "Knife" }, options.Tabs.Select(t => t.name));
        // Collects the config keys bound by a tab's controls in the order they were added to the
        // tab.
        string[] Bound(OpTab tab) => tab.items.OfType<UIconfig>().Select(c => c.cfgEntry.key).ToArray();
        Assert.Equal(new[] { "BloodlustCooldownConfig", "KnifeReturnOnlyBloodlust", "IgnoreArmorOnlyBloodlust", "BloodlustTimerConfig", "NoReturnStuckInWall", "MinKnifeReturnTime", "MaxKnifeReturnTime", "BloodHungerCost", "CheatDeathCountConfig" }, Bound(options.Tabs[0]));
        Assert.Equal(new[] { "ExclusiveKnife", "MurderOnlyUseKnife", "MurderOtherWeapons" }, Bound(options.Tabs[1]));
        Assert.Equal(new[] { "SelectedKnifeSkin", "KnifeDamageConfig", "MurderKnifeOutsideShelter", "MurderKnifeArena", "WormNoTouchConfig", "ScavNoTouchConfig", "IgnoreCentiArmor", "IgnoreLizArmor", "IgnoreVultMask" }, Bound(options.Tabs[2]));
        // The label counts 9, 3 and 9 equal the number of bound configs per tab, one label for
        // each control.
        Assert.Equal(new[] { 9, 3, 9 }, options.Tabs.Select(t => t.items.OfType<OpLabel>().Count()));
        // The skin selector is the only combo box on the Knife tab, and it must use the same
        // config entry object as the settings.
        Assert.Same(MurderOptions.SelectedKnifeSkin, options.Tabs[2].items.OfType<OpComboBox>().Single().cfgEntry);
        Assert.Equal(new[] { "Normal", "Large", "Small" }, options.Tabs[2].items.OfType<OpComboBox>().Single().items);
        // Defaults: knife damage 3, bloodlust timer 1500, cooldown 2000, and the Normal skin.
        Assert.Equal((3f, 1500, 2000, "Normal"), (MurderOptions.KnifeDamageConfig.Value, MurderOptions.BloodlustTimerConfig.Value, MurderOptions.BloodlustCooldownConfig.Value, MurderOptions.SelectedKnifeSkin.Value));
    }

    [Fact]
    public void J15_DressMySlugcatGetsFourDefaultsOnce()
    {
        // Captured before PostModsInit runs again; Same below shows the rerun left the existing
        // default untouched.
        var first = SpriteDefinitions.SlugcatDefaults[("Murderer", 0)];
        Host.RainWorld.PostModsInit();

        Assert.Same(first, SpriteDefinitions.SlugcatDefaults[("Murderer", 0)]);
        // Indices 0 to 3 are the four looks; each must list the seven sprite parts in this order
        // and use a custom tail shape.
        Assert.All(Enumerable.Range(0, 4), i =>
        {
            var look = SpriteDefinitions.SlugcatDefaults[("Murderer", i)];
            Assert.Equal(new[] { "HEAD", "FACE", "BODY", "ARMS", "HIPS", "LEGS", "TAIL" }, look.CustomSprites.Select(s => s.Sprite));
            Assert.True(look.CustomTail.CustTailShape);
        });
    }

    [Fact]
    public void J15_NothingForDressMySlugcatWhenItIsOff()
    {
        // The private static Applied flag gates the setup; it is reset so PostModsInit runs the
        // setup again.
        var applied = typeof(MurderDMS).GetField("Applied", BindingFlags.Static | BindingFlags.NonPublic);
        var dressMySlugcat = ModManager.ActiveMods.Single(m => m.id == "dressmyslugcat");
        ModManager.ActiveMods.Remove(dressMySlugcat);
        // Cleared first so that any entry added while the mod is absent would make the Empty check
        // fail.
        SpriteDefinitions.SlugcatDefaults.Clear();
        applied.SetValue(null, false);
        Host.RainWorld.PostModsInit();
        Assert.Empty(SpriteDefinitions.SlugcatDefaults);

        // Restores the mod entry and flag, then reruns PostModsInit to refill the defaults cleared
        // above for other tests.
        ModManager.ActiveMods.Add(dressMySlugcat);
        applied.SetValue(null, false);
        Host.RainWorld.PostModsInit();
    }
}
