/*
 * Defines the mod's Remix options menu and the settings that the other classes read. The
 * constructor binds each setting to a static Configurable field with a default and, for numbers, a
 * range starting at zero. MurderKnife reads SelectedKnifeSkin, KnifeDamageConfig and
 * KnifeReturnOnlyBloodlust from these fields. Initialize builds three tabs (Bloodlust, Murderer,
 * Knife) and fills each with labels and controls bound to those same fields.
 */
using Menu.Remix.MixedUI;
using UnityEngine;
using static RWCustom.Custom;

namespace TheMurderer;
public class MurderOptions : OptionInterface
{
    /// <summary>
    /// Created once when the class is first used; its constructor fills the static Configurable
    /// fields.
    /// </summary>
    public static readonly MurderOptions Instance = new();

    /// <summary>
    /// Instance field initializers for KnifeSkinsOptions and BodyCorrespond run before this body,
    /// which is why indexing them at [0] here is valid. Because the fields are static, each new
    /// instance rebinds them, and the configs of the last constructed instance are the ones read.
    /// </summary>
    public MurderOptions()
    {
        ExclusiveKnife = this.config.Bind<bool>("ExclusiveKnife", true);
        MurderOnlyUseKnife = this.config.Bind<bool>("MurderOnlyUseKnife", true);
        MurderOtherWeapons= this.config.Bind<bool>("MurderOtherWeapons", true);
        // The range 0 to float.MaxValue keeps damage non-negative; the default of 3 matches the
        // text box description.
        KnifeDamageConfig= this.config.Bind<float>("KnifeDamageConfig", 3f, new ConfigAcceptableRange<float>(0,float.MaxValue));
        WormNoTouchConfig= this.config.Bind<bool>("WormNoTouchConfig", true);
        ScavNoTouchConfig= this.config.Bind<bool>("ScavNoTouchConfig", false);
        IgnoreCentiArmor= this.config.Bind<bool>("IgnoreCentiArmor", true);
        IgnoreLizArmor= this.config.Bind<bool>("IgnoreLizArmor", true);
        MurderKnifeOutsideShelter= this.config.Bind<bool>("MurderKnifeOutsideShelter", true);
        MurderKnifeArena= this.config.Bind<bool>("MurderKnifeArena", true);
        // The cooldown defaults to 2000 and the bloodlust timer below defaults to 1500, both
        // labelled in milliseconds in the menu.
        BloodlustCooldownConfig= this.config.Bind<int>("BloodlustCooldownConfig",2000, new ConfigAcceptableRange<int>(0, int.MaxValue));
        // Defaults to the first skin option, "Normal".
        SelectedKnifeSkin= this.config.Bind<string>("SelectedKnifeSkin", KnifeSkinsOptions[0]);
        KnifeReturnOnlyBloodlust= this.config.Bind<bool>("KnifeReturnOnlyBloodlust", true);
        IgnoreArmorOnlyBloodlust = this.config.Bind<bool>("IgnoreArmorOnlyBloodlust", true);
        IgnoreVultMask= this.config.Bind<bool>("IgnoreVultMask", true);
        BloodlustTimerConfig= this.config.Bind<int>("BloodlustTimerConfig",1500, new ConfigAcceptableRange<int>(0, int.MaxValue));
        NoReturnStuckInWall = this.config.Bind<bool>("NoReturnStuckInWall", false);
        // Min and max return time default to 80 and 120, labelled in milliseconds in the menu.
        MinKnifeReturnTime = this.config.Bind<int>("MinKnifeReturnTime", 80, new ConfigAcceptableRange<int>(0, int.MaxValue));
        MaxKnifeReturnTime = this.config.Bind<int>("MaxKnifeReturnTime", 120, new ConfigAcceptableRange<int>(0, int.MaxValue));
        // Both default to the first body entry, "None".
        AuraColorCorrespond = this.config.Bind<string>("AuraColorCorrespond", BodyCorrespond[0]);
        SparkColorCorrespond = this.config.Bind<string>("SparkColorCorrespond", BodyCorrespond[0]);
        BloodHungerCost = this.config.Bind<int>("BloodHungerCost", 4, new ConfigAcceptableRange<int>(0, int.MaxValue));
        // Defaults to 1; the menu describes it as how many times death can be cheated while in
        // bloodlust.
        CheatDeathCountConfig = this.config.Bind<int>("CheatDeathCountConfig", 1, new ConfigAcceptableRange<int>(0, int.MaxValue));
    }

    /// <summary>
    /// Choices for the color correspondence settings; only the first is used here, as their
    /// default.
    /// </summary>
    private string[] BodyCorrespond = { "None", "Head", "Face", "Body", "Arms", "Hips", "Legs", "Tail" };
    public static Configurable<bool> ExclusiveKnife;
    public static Configurable<bool> MurderOnlyUseKnife;
    public static Configurable<bool> MurderOtherWeapons;

    public static Configurable<float> KnifeDamageConfig;
    /// <summary>
    /// Feeds both the SelectedKnifeSkin default and the combo box choices, and its entries match
    /// the cases that MurderKnife.InitiateSprites switches on.
    /// </summary>
    readonly string[] KnifeSkinsOptions = { "Normal", "Large", "Small" };
    public static Configurable<bool> WormNoTouchConfig;
    public static Configurable<bool> ScavNoTouchConfig;
    public static Configurable<bool> IgnoreCentiArmor;
    public static Configurable<bool> IgnoreLizArmor;

    public static Configurable<bool> MurderKnifeOutsideShelter;
    public static Configurable<bool> MurderKnifeArena;

    public static Configurable<int> BloodlustCooldownConfig;
    /// <summary>
    /// Element arrays built in Initialize, one per tab.
    /// </summary>
    UIelement[] OpTab1Options;
    UIelement[] OpTab2Options;
    UIelement[] OpTab3Options;

    public static Configurable<string> SelectedKnifeSkin;
    public static Configurable<bool> KnifeReturnOnlyBloodlust;
    public static Configurable<bool> IgnoreArmorOnlyBloodlust;
    public static Configurable<bool> IgnoreVultMask;

    public static Configurable<int> BloodlustTimerConfig;

    public static Configurable<bool> NoReturnStuckInWall;
    public static Configurable<int> MinKnifeReturnTime;
    public static Configurable<int> MaxKnifeReturnTime;
    public static Configurable<string> AuraColorCorrespond;
    public static Configurable<string> SparkColorCorrespond;
    public static Configurable<int> BloodHungerCost;
    public static Configurable<int> CheatDeathCountConfig;

    public override void Initialize()
    {
        OpTab tab1 = new(this, "Bloodlust");
        OpTab tab2 = new(this, "Murderer");
        OpTab tab3 = new(this, "Knife");
        // The tabs appear in the order they are placed in this array.
        Tabs = new OpTab[] { tab1, tab2, tab3 };

        // Uses two columns: x 10 for the left settings and x 310 for the return time, hunger cost
        // and cheat death boxes. Each label sits above or beside its control.
        OpTab1Options = new UIelement[]
        {
             new OpLabel(10f, 560f, "Bloodlust Cooldown (in ms).", false),
             new OpTextBox(BloodlustCooldownConfig, new Vector2(10f, 530f), 100f)
             {
                 description = "Cooldown until you can activate bloodlust again (in milliseconds).",
             },
             new OpLabel(45f, 500f, "Knife only returns if in bloodlust."),
             new OpCheckBox(KnifeReturnOnlyBloodlust, new Vector2(10f, 500f)),
             new OpLabel(45f, 450f, "Knife ignores armor only in bloodlust"),
             new OpCheckBox(IgnoreArmorOnlyBloodlust, new Vector2(10f, 450f)),
             new OpLabel(10f, 400f, "Bloodlust Timer (in ms)"),
             new OpTextBox(BloodlustTimerConfig, new Vector2(10f, 380f), 100f)
             {
                description = "How long bloodlust lasts (in milliseconds)",
             },
             new OpLabel(45f, 340f, "Knife does not return if stuck in a wall"),
             new OpCheckBox(NoReturnStuckInWall, new Vector2(10f, 340f)),

             new OpLabel(310f, 560f, "Min knife return time (in ms)"),
             new OpTextBox(MinKnifeReturnTime, new Vector2(310f, 530f), 100f),
             new OpLabel(310f, 500f, "Max knife return time (in ms)"),
             new OpTextBox(MaxKnifeReturnTime, new Vector2(310f, 470f), 100f),
             new OpLabel(310f, 440f, "Bloodlust hunger cost"),
             new OpTextBox(BloodHungerCost, new Vector2(310f, 410f), 100f),
             new OpLabel(310f, 380f, "How many times you can cheat death while in bloodlust"),
             new OpTextBox(CheatDeathCountConfig, new Vector2(310f, 350f), 100f),
        };

        // Checkboxes sit at x 10, with their labels at x 45 on the same row.
        OpTab2Options = new UIelement[]
        {
             new OpCheckBox(ExclusiveKnife, 10f, 500f),
             new OpLabel(45f, 500f, "Other scugs cannot grab the knife."),
             new OpCheckBox(MurderOnlyUseKnife, 10f, 460f),
             new OpLabel(45f, 460f, "Murderer cannot use other spears."),
             new OpCheckBox(MurderOtherWeapons, 10f, 420f),
             new OpLabel(45f, 420f, "Murderer can use other weapons (Bombs, Rocks, etc).")
        };

        OpTab3Options = new UIelement[]
        {
             new OpComboBox(SelectedKnifeSkin, new Vector2(10f, 500f), 200f, KnifeSkinsOptions),
             new OpLabel(45f, 540f, "Knife Skin."),
             new OpTextBox(KnifeDamageConfig, new Vector2(100f, 460f), 100f)
             {
                 description = "How much damage the knife deals (3 is the default).",
             },
             new OpLabel(10f, 460f, "Knife Damage"),
             new OpCheckBox(MurderKnifeOutsideShelter, 10f, 400f),
             new OpLabel(45f, 400f, "Knife will spawn for every murderer in custom spawns (This is mostly in case it breaks something)."),
             new OpCheckBox(MurderKnifeArena, 10f, 360f),
             new OpLabel(45f, 360f, "Knife will spawn for every murderer in arena."),
             new OpCheckBox(WormNoTouchConfig, 10f, 320f),
             new OpLabel(45f, 320f, "Garbage Worms cannot grab the knife."),
             new OpCheckBox(ScavNoTouchConfig, 10f, 280f),
             new OpLabel(45f, 280f, "Scavengers cannot grab the knife."),
             new OpCheckBox(IgnoreCentiArmor, 10f, 240f),
             new OpLabel(45f, 240f, "Knife ignores centipede shell armor."),
             new OpCheckBox(IgnoreLizArmor, 10f, 200f),
             new OpLabel(45f, 200f, "Knife ignores lizard head armor."),
             new OpCheckBox(IgnoreVultMask, 10f, 160f),
             new OpLabel(45f, 160f, "Knife ignores vulture mask armor."),
        };

        // Nothing is shown until each array is added to its tab.
        tab1.AddItems(OpTab1Options);
        tab2.AddItems(OpTab2Options);
        tab3.AddItems(OpTab3Options);
    }
}
