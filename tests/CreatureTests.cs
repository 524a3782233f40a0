/*
 * Checks what the plug-in changes about creatures that meet a murderer player and the knife:
 * whether the thrown knife sticks in a lizard, a red centipede and a vulture with and without
 * bloodlust and the armour settings, whether a garbage worm or a scavenger can take the knife, and
 * who may hold the murderer. Murderer builds a fresh game and player and stores them in the static
 * room and murderer, which Hit then reads, so each test calls Murderer before Hit. Settings are
 * changed through Host.Set in using blocks, which put the earlier value back when the block ends.
 */
using RWCustom;
using TheMurderer;
using UnityEngine;
using Xunit;

public class CreatureTests
{
    static Room room;
    static Player murderer;

    /// <summary>
    /// Replaces both statics, so nothing carries over from an earlier test's room or player.
    /// </summary>
    static Room Murderer(bool bloodlust)
    {
        room = Host.Game();
        murderer = Host.AddPlayer(room);
        if (bloodlust) Host.Murderer(murderer).bloodlusttimer = 100;
        return room;
    }

    // The murderer's knife, thrown to the left, hits the creature's first chunk.
    static MurderKnife Hit(Creature creature)
    {
        var knife = Host.Knife(room);
        // Each call makes a new knife and hands it the murderer as thrower before the hit, so the
        // mode read afterwards belongs to this one throw.
        knife.Thrown(murderer, knife.firstChunk.pos, null, new IntVector2(-1, 0), 1f, false);
        knife.HitSomething(new SharedPhysics.CollisionResult(creature, creature.firstChunk, null), false);
        return knife;
    }

    static float Health(Creature creature) => ((HealthState)creature.State).health;

    [Fact]
    public void J11_InBloodlustTheKnifePiercesHeadShieldShellAndMask()
    {
        var room = Murderer(bloodlust: true);
        var lizard = Host.Add(room, (a, w) => new Lizard(a, w));
        var centipede = Host.Add(room, (a, w) => new Centipede(a, w) { Red = true });
        var vulture = Host.Add(room, (a, w) => new Vulture(a, w));

        Assert.Equal(Weapon.Mode.StuckInCreature, Hit(lizard).mode);
        // -2 is the value J10's scavenger reaches from a health of 1 after a 3-point hit.
        Assert.Equal(-2f, Health(lizard), 4);
        Assert.Equal(Weapon.Mode.StuckInCreature, Hit(centipede).mode);
        // Health is rounded to 4 places before the tuple compare, since Assert.Equal on a tuple
        // takes no precision.
        Assert.Equal((-2f, 20), ((float)System.Math.Round(Health(centipede), 4), centipede.stun));
        Assert.Equal(Weapon.Mode.StuckInCreature, Hit(vulture).mode);
    }

    [Fact]
    public void J11_TheArmourHoldsWithItsSettingOff()
    {
        // using var keeps all three settings off until the test returns.
        using var lizardArmour = Host.Set(MurderOptions.IgnoreLizArmor, false);
        using var centipedeArmour = Host.Set(MurderOptions.IgnoreCentiArmor, false);
        using var vultureMask = Host.Set(MurderOptions.IgnoreVultMask, false);
        var room = Murderer(bloodlust: true);
        var lizard = Host.Add(room, (a, w) => new Lizard(a, w));
        var centipede = Host.Add(room, (a, w) => new Centipede(a, w) { Red = true });
        var vulture = Host.Add(room, (a, w) => new Vulture(a, w));

        // Free rather than StuckInCreature means the knife did not stick, though the lizard still
        // drops to 0.7.
        Assert.Equal(Weapon.Mode.Free, Hit(lizard).mode);
        Assert.Equal(0.7f, Health(lizard), 4);
        Assert.Equal(Weapon.Mode.Free, Hit(centipede).mode);
        Assert.Equal((0.85f, 4), ((float)System.Math.Round(Health(centipede), 4), centipede.stun));
        Assert.Equal(Weapon.Mode.Free, Hit(vulture).mode);
    }

    [Fact]
    public void J11_OutsideBloodlustOnlyWithoutTheBloodlustRule()
    {
        var room = Murderer(bloodlust: false);
        var lizard = Host.Add(room, (a, w) => new Lizard(a, w));
        // The inner using restores IgnoreArmorOnlyBloodlust before the outer one ends, so the two
        // hits differ only in that rule.
        using (Host.Set(MurderOptions.KnifeReturnOnlyBloodlust, false))
        {
            Assert.Equal(Weapon.Mode.Free, Hit(lizard).mode);
            using (Host.Set(MurderOptions.IgnoreArmorOnlyBloodlust, false)) Assert.Equal(Weapon.Mode.StuckInCreature, Hit(lizard).mode);
        }
    }

    [Fact]
    public void J12_ScavengersAndGarbageWormsCannotTakeTheKnifeWithTheirSettingsOn()
    {
        var room = Murderer(bloodlust: false);
        var knife = Host.Knife(room);
        var worm = Host.Add(room, (a, w) => new GarbageWorm(a, w));
        var scavenger = Host.Add(room, (a, w) => new Scavenger(a, w));

        // No setting is changed for the worm, so its refused grab comes from the defaults.
        Assert.False(worm.Grab(knife, 0, 0, Creature.Grasp.Shareability.CanOnlyShareWithNonExclusive, 1f, false, false));
        using (Host.Set(MurderOptions.ScavNoTouchConfig, true)) scavenger.PickUpAndPlaceInInventory(knife);
        Assert.Null(scavenger.grasps[0]);
        // Once the using puts ScavNoTouchConfig back, the same call succeeds, so its earlier value
        // lets scavengers take the knife.
        scavenger.PickUpAndPlaceInInventory(knife);
        Assert.Same(knife, scavenger.grasps[0].grabbed);
    }

    [Fact]
    public void J12_OnlyAPlayerCanHoldAMurdererInBloodlust()
    {
        var room = Murderer(bloodlust: true);
        var lizard = Host.Add(room, (a, w) => new Lizard(a, w));
        var mimic = Host.Add(room, (a, w) => new PoleMimic(a, w));
        var daddy = Host.Add(room, (a, w) => new DaddyLongLegs(a, w));
        // The chained assignment puts the murderer's main chunk in the mimic's first stick slot
        // and the first tentacle's grab at once.
        mimic.stickChunks[0] = daddy.tentacles[0].grabChunk = murderer.mainBodyChunk;

        Assert.False(lizard.Grab(murderer, 0, 0, Creature.Grasp.Shareability.CanOnlyShareWithNonExclusive, 1f, false, false));
        Assert.True(Host.AddPlayer(room, "White").Grab(murderer, 0, 0, Creature.Grasp.Shareability.CanOnlyShareWithNonExclusive, 1f, false, false));
        Host.Update(room, 1);
        Assert.Equal((null, null), (mimic.stickChunks[0], daddy.tentacles[0].grabChunk));

        // A timer of 0 ends bloodlust; the same holds then survive an update, and the lizard's
        // grab is no longer refused.
        Host.Murderer(murderer).bloodlusttimer = 0;
        mimic.stickChunks[0] = daddy.tentacles[0].grabChunk = murderer.mainBodyChunk;
        Host.Update(room, 1);
        Assert.Same(murderer.mainBodyChunk, mimic.stickChunks[0]);
        Assert.Same(murderer.mainBodyChunk, daddy.tentacles[0].grabChunk);
        Assert.True(lizard.Grab(murderer, 0, 0, Creature.Grasp.Shareability.CanOnlyShareWithNonExclusive, 1f, false, false));
    }
}
