/*
 * Checks the knife's part in play: which item a murderer picks up and may pick up under each
 * pickup setting, how a thrown knife comes back to a free hand or the back, the damage and sprite
 * each setting gives, and what Fisobs is handed for the knife. Each test builds its own room
 * through Host, and settings changed with Host.Set return to their earlier value when the using
 * ends. Whether a throw is remembered for the return is read from MurderEnums.KnifeCWT.
 */
using System.Linq;
using Fisobs.Core;
using MoreSlugcats;
using RWCustom;
using TheMurderer;
using UnityEngine;
using Xunit;

public class KnifeTests
{
    [Fact]
    public void J6_AMurdererPicksTheKnifeBeforeANearerRock()
    {
        var room = Host.Game();
        var murderer = Host.AddPlayer(room);
        var rock = Host.Item(room, a => new Weapon(a, room.world));
        // The rock lies at the players' x of 10 and the knife at 11, so the murderer's choice is
        // not down to distance; the White player takes the rock.
        var knife = Host.Knife(room, x: 11);

        Assert.Same(knife, murderer.PickupCandidate(0f));
        Assert.Same(rock, Host.AddPlayer(room, "White").PickupCandidate(0f));
    }

    [Fact]
    public void J6_PickupRulesForSpearsOtherWeaponsAndOtherSlugcats()
    {
        var room = Host.Game();
        var murderer = Host.AddPlayer(room);
        var survivor = Host.AddPlayer(room, "White");
        var knife = Host.Knife(room);
        var spear = Host.Item(room, a => new Spear(a, room.world));
        var rock = Host.Item(room, a => new Weapon(a, room.world));

        // Each setting is changed for one assert only, so the lines that follow see the defaults
        // again: spears and the knife refused where shown, rocks allowed.
        Assert.True(murderer.CanIPickThisUp(knife));
        Assert.False(murderer.CanIPickThisUp(spear));
        using (Host.Set(MurderOptions.MurderOnlyUseKnife, false)) Assert.True(murderer.CanIPickThisUp(spear));
        Assert.True(murderer.CanIPickThisUp(rock));
        using (Host.Set(MurderOptions.MurderOtherWeapons, false)) Assert.False(murderer.CanIPickThisUp(rock));
        Assert.False(survivor.CanIPickThisUp(knife));
        using (Host.Set(MurderOptions.ExclusiveKnife, false)) Assert.True(survivor.CanIPickThisUp(knife));
    }

    static (Room room, Player murderer, MurderKnife knife) Throw()
    {
        var room = Host.Game();
        var murderer = Host.AddPlayer(room);
        var knife = Host.Knife(room);
        // The knife goes into hand 0 and is thrown at once, leaving that hand empty.
        murderer.SlugcatGrab(knife, 0);
        murderer.ThrowObject(0, false);
        return (room, murderer, knife);
    }

    [Fact]
    public void J9_AMurderersThrownKnifeComesBackIntoAFreeHandWithinTheReturnTime()
    {
        // With this rule off the return does not wait for bloodlust, which this test never starts.
        using var always = Host.Set(MurderOptions.KnifeReturnOnlyBloodlust, false);
        var (room, murderer, knife) = Throw();
        Assert.Null(murderer.grasps[0]);

        int updates = 0;
        // The cap of 200 stops a knife that never comes back; the loop then ends at 200 and the
        // range check fails.
        while (knife.mode != Weapon.Mode.Carried && updates < 200) { room.Update(); updates++; }
        Assert.InRange(updates, MurderOptions.MinKnifeReturnTime.Value + 1, MurderOptions.MaxKnifeReturnTime.Value + 1);
        Assert.Same(knife, murderer.grasps[0].grabbed);
        Assert.False(MurderEnums.KnifeCWT.TryGetValue(knife, out _));
    }

    [Fact]
    public void J9_TheKnifeReturnsToTheBackNotAcrossRoomsAndNotFromAWallWithThatSetting()
    {
        using var always = Host.Set(MurderOptions.KnifeReturnOnlyBloodlust, false);
        using var stuck = Host.Set(MurderOptions.NoReturnStuckInWall, true);
        var (room, murderer, knife) = Throw();
        var otherRoom = new AbstractRoom("SU_A01", room.world, false);
        otherRoom.RealizeRoom(room.world, room.game);
        room.RemoveObject(murderer);
        otherRoom.realizedRoom.AddObject(murderer);
        // While the murderer is in the other room, 130 updates leave the knife in flight.
        Host.Update(room, 130);
        Assert.Equal(Weapon.Mode.Thrown, knife.mode);

        otherRoom.realizedRoom.RemoveObject(murderer);
        room.AddObject(murderer);
        knife.stuckInWall = knife.firstChunk.pos;
        knife.ChangeMode(Weapon.Mode.StuckInWall);
        room.Update();
        // One update after sticking in the wall with NoReturnStuckInWall on, the table holds a
        // cooldown of 60; a missing entry reads as 0 and fails.
        Assert.Equal(60, MurderEnums.KnifeCWT.TryGetValue(knife, out var knifeRef) ? knifeRef.knifereturncooldown : 0);

        // Set directly, yet the using var above still writes back the value it saved at the start.
        MurderOptions.NoReturnStuckInWall.Value = false;
        // Rocks in both hands leave no free hand, so after 61 updates, one past the cooldown of
        // 60, the knife ends on the back.
        murderer.SlugcatGrab(Host.Item(room, a => new Weapon(a, room.world)), 0);
        murderer.SlugcatGrab(Host.Item(room, a => new Weapon(a, room.world)), 1);
        Host.Update(room, 61);
        Assert.Same(knife, murderer.spearOnBack.spear);
        Assert.Equal(Weapon.Mode.OnBack, knife.mode);
    }

    [Fact]
    public void J9_WithReturnOnlyInBloodlustAThrowOutsideItIsNotRemembered()
    {
        // At its default KnifeReturnOnlyBloodlust leaves this throw out of the table; the same
        // throw with the timer at 100 is recorded.
        var (_, murderer, knife) = Throw();
        Assert.False(MurderEnums.KnifeCWT.TryGetValue(knife, out _));

        Host.Murderer(murderer).bloodlusttimer = 100;
        murderer.SlugcatGrab(knife, 0);
        murderer.ThrowObject(0, false);
        Assert.True(MurderEnums.KnifeCWT.TryGetValue(knife, out _));
    }

    [Fact]
    public void J10_AKnifeHitDealsTheConfiguredDamage()
    {
        var room = Host.Game();
        var knife = Host.Knife(room);
        var scavenger = Host.Add(room, (a, w) => new Scavenger(a, w));
        var health = (HealthState)scavenger.State;

        knife.HitSomething(new SharedPhysics.CollisionResult(scavenger, scavenger.mainBodyChunk, null), false);
        Assert.Equal(1f - 3f, health.health);
        // With KnifeDamageConfig at 0.5 this hit takes 0.5: -2 becomes -2.5, which is 1 - 3.5.
        using (Host.Set(MurderOptions.KnifeDamageConfig, 0.5f)) knife.HitSomething(new SharedPhysics.CollisionResult(scavenger, scavenger.mainBodyChunk, null), false);
        Assert.Equal(1f - 3.5f, health.health);
    }

    [Fact]
    public void J10_TheSpriteFollowsTheSkinAndThePaletteLeavesItWhite()
    {
        var room = Host.Game();
        var knife = Host.Knife(room);
        var camera = new RoomCamera(room.game, room);

        // Huge gives the same sprite as Normal; each skin is set only for its own assert.
        foreach (var (skin, sprite) in new[] { ("Normal", "MurderKnife"), ("Large", "MurderKnifeComic"), ("Small", "MurderKnifeSmall"), ("Huge", "MurderKnife") })
        {
            using (Host.Set(MurderOptions.SelectedKnifeSkin, skin)) Assert.Equal("atlases/" + sprite, new RoomCamera.SpriteLeaser(knife, camera).sprites.Single().element);
        }
        Assert.Equal(Color.white, knife.color);
    }

    [Fact]
    public void J16_WhatFisobsHandsTheGameForTheKnife()
    {
        var room = Host.Game();
        var knife = Host.Knife(room);
        var fisob = Content.Registered[MurderEnums.MurderKnifeType];
        var properties = fisob.Properties(knife);
        var scavenger = Host.Add(room, (a, w) => new Scavenger(a, w));

        // The ref values start at false and 0, so the expected tuple shows only what the
        // properties wrote.
        bool throwable = false, lethal = false;
        int pickup = 0, use = 0, collect = 0;
        properties.Throwable(Host.AddPlayer(room), ref throwable);
        properties.LethalWeapon(scavenger, ref lethal);
        properties.ScavWeaponPickupScore(scavenger, ref pickup);
        properties.ScavWeaponUseScore(scavenger, ref use);
        properties.ScavCollectScore(scavenger, ref collect);
        Assert.Equal((true, true, 5, 5, 8), (throwable, lethal, pickup, use, collect));

        int data = fisob.Icon.Data(knife.abstractPhysicalObject);
        Assert.Equal((Color.red, "atlases/MurderKnifeIcon"), (fisob.Icon.SpriteColor(data), fisob.Icon.SpriteName(data)));
        var unlock = Assert.Single(fisob.SandboxUnlocks);
        Assert.Same(MurderEnums.MurderKnifeUnlock, unlock.Type);
        Assert.Same(MultiplayerUnlocks.SandboxUnlockID.Slugcat, unlock.Parent);
    }

    [Fact]
    public void J16_OneHandedForSpearmasterWithMoreSlugcatsOrWithTheDualWieldUnlock()
    {
        var room = Host.Game();
        var properties = Content.Registered[MurderEnums.MurderKnifeType].Properties(Host.Knife(room));
        var spearmaster = Host.AddPlayer(room);
        spearmaster.SlugCatClass = MoreSlugcatsEnums.SlugcatStatsName.Spear;
        Player.ObjectGrabability Grabability()
        {
            // Starting from CantGrab, any other result is what Grabability wrote.
            var grabability = Player.ObjectGrabability.CantGrab;
            properties.Grabability(spearmaster, ref grabability);
            return grabability;
        }

        Assert.Equal(Player.ObjectGrabability.BigOneHand, Grabability());
        // Host.Set for a flag undoes by writing the opposite value, so MSC ends false, not at what
        // it held before.
        using (Host.Set(v => ModManager.MSC = v, true)) Assert.Equal(Player.ObjectGrabability.OneHand, Grabability());

        spearmaster.SlugCatClass = new SlugcatStats.Name("White");
        using var expedition = Host.Set(v => ModManager.Expedition = v, true);
        using var mode = Host.Set(v => Custom.rainWorld.ExpeditionMode = v, true);
        Assert.Equal(Player.ObjectGrabability.BigOneHand, Grabability());
        Expedition.ExpeditionGame.activeUnlocks.Add("unl-dualwield");
        Assert.Equal(Player.ObjectGrabability.OneHand, Grabability());
        // activeUnlocks is static and Host.Set does not cover it, so the unlock is removed by hand
        // for later tests.
        Expedition.ExpeditionGame.activeUnlocks.Clear();
    }
}
