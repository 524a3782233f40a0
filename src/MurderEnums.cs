/*
 * Keeps the mod's registered enum values and two weak tables: one links a Player to its
 * MurdererRef, the other links a thrown MurderKnife to the KnifeRef that tracks it. RegisterEnums
 * must run before anything reads the type fields, since MurderKnifeFisob passes MurderKnifeType to
 * its base. The extension methods read the tables to decide whether a player, or a knife's
 * thrower, is in bloodlust.
 */
namespace TheMurderer;
using System.Runtime.CompilerServices;
using Fisobs.Items;
using RWCustom;

public static class MurderEnums
{
    public static AbstractPhysicalObject.AbstractObjectType MurderKnifeType;
    public static MultiplayerUnlocks.SandboxUnlockID MurderKnifeUnlock;
    public static SLOracleBehaviorHasMark.MiscItemType MurderKnifeDialogue;


    /// <summary>
    /// ConditionalWeakTable holds its keys weakly, so a Player or knife that is otherwise gone
    /// drops out of the table without explicit removal.
    /// </summary>
    public static ConditionalWeakTable<Player, MurdererRef> MurdererCWT = new ConditionalWeakTable<Player, MurdererRef>();
    public static ConditionalWeakTable<MurderKnife, KnifeRef> KnifeCWT = new();
    public static void RegisterEnums()
    {
        // Passing true registers each value under its field name, for example "MurderKnifeType".
        MurderKnifeType = new AbstractPhysicalObject.AbstractObjectType(nameof(MurderKnifeType), true);
        MurderKnifeUnlock = new MultiplayerUnlocks.SandboxUnlockID(nameof(MurderKnifeUnlock), true);
        MurderKnifeDialogue = new SLOracleBehaviorHasMark.MiscItemType(nameof(MurderKnifeDialogue), true);
    }
    /// <summary>
    /// Each field is nulled after Unregister, so a second call is harmless through the
    /// null-conditional.
    /// </summary>
    public static void UnregisterEnums()
    {
        MurderKnifeType?.Unregister();
        MurderKnifeType = null;
        MurderKnifeUnlock?.Unregister();
        MurderKnifeUnlock = null;
        MurderKnifeDialogue?.Unregister();
        MurderKnifeDialogue = null;
    }
    public static bool TryGetBloodlustFromKnife(this MurderKnife murderknife)
    {
        // True only when all three checks hold: the knife has an entry, the entry's player can
        // still be resolved, and that player is in bloodlust. The first failing check
        // short-circuits to false.
        return KnifeCWT.TryGetValue(murderknife, out KnifeRef knifeRef) && knifeRef.playerRef.TryGetTarget(out Player player) && player.TryGetBloodlust();
    }

    public static bool TryGetMurderer(this Player player, out MurdererRef murderref)
    {
        return MurdererCWT.TryGetValue(player, out murderref);
    }
    public static bool TryGetBloodlust(this Player player)
    {
        return player.TryGetMurderer(out MurdererRef murdererRef) && murdererRef.bloodlustenabled;
    }
    public static bool IsMurderer(this Player player)
    {
        // A player counts as the Murderer if either its SlugCatClass or its stats name has the
        // value "Murderer".
        if (player.SlugCatClass.value == "Murderer")
        {
            return true;
        }
        else if (player.slugcatStats.name.value == "Murderer")
        {
            return true;
        }
        return false;
    }
}
