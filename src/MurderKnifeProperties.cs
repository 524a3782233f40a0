/*
 * Gives the knife fixed item behavior: always throwable, always lethal for scavengers, and fixed
 * scavenger scores. Only its grab size depends on the player.
 */
namespace TheMurderer;
using Fisobs.Properties;
using MoreSlugcats;
using static Expedition.ExpeditionGame;
using static RWCustom.Custom;

public class MurderKnifeProperties : ItemProperties
{
    public override void Throwable(Player player, ref bool throwable)
    {
        throwable = true;
    }
    public override void LethalWeapon(Scavenger scav, ref bool isLethal)
    {
        isLethal = true;
    }
    public override void Grabability(Player player, ref Player.ObjectGrabability grabability)
    {

        // && binds tighter than ||, so one hand applies for the Spear slugcat class under More
        // Slugcats, or in Expedition mode with the "unl-dualwield" unlock active. Every other case
        // gets BigOneHand.
        if (ModManager.MSC && player.SlugCatClass == MoreSlugcatsEnums.SlugcatStatsName.Spear || ModManager.Expedition && rainWorld.ExpeditionMode && activeUnlocks.Contains("unl-dualwield"))
        {
            grabability = Player.ObjectGrabability.OneHand;
        }
        else
        {
            grabability = Player.ObjectGrabability.BigOneHand;
        }
    }
    public override void ScavWeaponPickupScore(Scavenger scav, ref int score)
    {
        score = 5;
    }

    public override void ScavWeaponUseScore(Scavenger scav, ref int score)
    {
        score = 5;
    }

    public override void ScavCollectScore(Scavenger scav, ref int score)
    {
        score = 8;
    }
}
