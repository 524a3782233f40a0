/*
 * Drives a murderer player through room updates to check bloodlust charging and its cost, death
 * cheating during bloodlust, and how spark and aura colours are chosen. The Murderer helper builds
 * a room with one player holding pickup and up, and returns the per-player state the assertions
 * read. Config values are changed through Host.Set inside using scopes, so each change is disposed
 * when its scope ends.
 */
using System.Linq;
using TheMurderer;
using UnityEngine;
using Xunit;

public class MurdererTests
{
    static (Room room, Player murderer, MurdererRef state) Murderer(int food)
    {
        var room = Host.Game();
        var murderer = Host.AddPlayer(room, food: food);
        // Pickup held with up (y = 1) is the input that charges bloodlust; it stays set for every
        // update.
        murderer.input[0] = new Player.InputPackage { pckp = true, y = 1 };
        return (room, murderer, Host.Murderer(murderer));
    }

    [Fact]
    public void J7_HoldingPickupAndUpStartsBloodlustThenTheCooldownBlocksCharging()
    {
        // A timer of 10 and a cooldown of 5 keep the frame counts below small.
        using var timer = Host.Set(MurderOptions.BloodlustTimerConfig, 10);
        using var cooldown = Host.Set(MurderOptions.BloodlustCooldownConfig, 5);
        var (room, murderer, state) = Murderer(food: 10);
        // After 79 frames bloodlust has not started, but after 81 it has, and it cost 4 food (10
        // down to 6).
        Host.Update(room, 79);
        Assert.False(murderer.TryGetBloodlust());

        Host.Update(room, 2);
        Assert.True(murderer.TryGetBloodlust());
        Assert.Equal(6, murderer.FoodInStomach);
        var stats = murderer.slugcatStats;
        // During bloodlust the stats rise to 2.5, 2, 2, 2.5, and a red light source joins the
        // room.
        Assert.Equal((2.5f, 2f, 2f, 2.5f), (stats.runspeedFac, stats.loudnessFac, stats.corridorClimbSpeedFac, stats.poleClimbSpeedFac));
        Assert.Contains(room.updateList.OfType<LightSource>(), light => light.color.Equals(Color.red));

        // Nine more frames end the 10-frame timer: stats drop back to 1.75, 1.35, 1.6, 1.8 and the
        // light is removed.
        Host.Update(room, 9);
        Assert.False(murderer.TryGetBloodlust());
        Assert.Equal((1.75f, 1.35f, 1.6f, 1.8f), (stats.runspeedFac, stats.loudnessFac, stats.corridorClimbSpeedFac, stats.poleClimbSpeedFac));
        Assert.Empty(room.updateList.OfType<LightSource>());
        int charge = state.bloodlustcharge;
        // For the 5-frame cooldown, four frames leave the charge unchanged and the fifth adds
        // exactly one.
        Host.Update(room, 4);
        Assert.Equal(charge, state.bloodlustcharge);
        Host.Update(room, 1);
        Assert.Equal(charge + 1, state.bloodlustcharge);
    }

    [Fact]
    public void J7_TooLittleFoodNeverCharges()
    {
        // With 3 food nothing happens over 100 frames: no bloodlust, charge 0, food still 3.
        var (room, murderer, state) = Murderer(food: 3);
        Host.Update(room, 100);

        Assert.Equal((false, 0, 3), (murderer.TryGetBloodlust(), state.bloodlustcharge, murderer.FoodInStomach));
    }

    [Fact]
    public void J8_InBloodlustEachChargeCheatsOneDeathWithAShortWindowAfter()
    {
        var (room, murderer, state) = Murderer(food: 0);
        state.bloodlusttimer = 100;
        // Health -1, drowning and stun are set so the test can show that a cheated death resets
        // all three.
        murderer.drown = 0.5f;
        murderer.stun = 20;
        ((HealthState)murderer.State).health = -1f;

        murderer.Die();
        Assert.False(murderer.dead);
        // Surviving restores health to 1, clears drown and stun, uses up the cheat count (left at
        // 0) and opens a 30-frame window.
        Assert.Equal((1f, 0f, 0, 0, 30), (((HealthState)murderer.State).health, murderer.drown, murderer.stun, state.cheatDeathCount, state.invtimer));
        // A second death inside that window is also survived, even with no count left.
        murderer.Die();
        Assert.False(murderer.dead);

        // Once the 30-frame window has passed, with the count at 0, the next death is final.
        Host.Update(room, 30);
        murderer.Die();
        Assert.True(murderer.dead);
    }

    [Fact]
    public void J8_OutsideBloodlustOrFallenOutOfTheRoomItDies()
    {
        var (_, calm, _) = Murderer(food: 0);
        calm.Die();
        Assert.True(calm.dead);

        var (_, fallen, state) = Murderer(food: 0);
        state.bloodlusttimer = 100;
        // A y of -600 puts the body below the room, and even during bloodlust death is not cheated
        // there.
        fallen.firstChunk.pos = new Vector2(0f, -600f);
        fallen.Die();
        Assert.True(fallen.dead);

        var (_, inShortcut, inShortcutState) = Murderer(food: 0);
        inShortcutState.bloodlusttimer = 100;
        // With no room, as while in a shortcut, the fall check still applies and the player dies.
        inShortcut.room = null;
        inShortcut.firstChunk.pos = new Vector2(0f, -600f);
        inShortcut.Die();
        Assert.True(inShortcut.dead);
    }

    [Fact]
    public void J17_ColoursAreThoseOfTheChosenPartAsTheCameraDrawsIt()
    {
        var (room, murderer, state) = Murderer(food: 0);
        using var spark = Host.Set(MurderOptions.SparkColorCorrespond, "Head");
        // Without a camera drawing the player, the Head choice gives white.
        Assert.Equal(Color.white, state.sparkColor);

        var camera = new RoomCamera(room.game, room);
        room.game.cameras = new[] { camera };
        var leaser = new RoomCamera.SpriteLeaser(murderer.graphicsModule, camera);
        camera.spriteLeasers.Add(leaser);
        // Sprite 3 is read for Head and sprite 9 for Face, taken from the camera's sprite leaser.
        leaser.sprites[3].color = new Color(0.1f, 0.2f, 0.3f);
        leaser.sprites[9].color = new Color(0.4f, 0.5f, 0.6f);
        Assert.Equal(leaser.sprites[3].color, state.sparkColor);
        using (Host.Set(MurderOptions.AuraColorCorrespond, "Face")) Assert.Equal(leaser.sprites[9].color, state.auraColor);

        // The None choice falls back to white sparks and a red aura.
        MurderOptions.SparkColorCorrespond.Value = "None";
        Assert.Equal((Color.white, Color.red), (state.sparkColor, state.auraColor));
    }
}
