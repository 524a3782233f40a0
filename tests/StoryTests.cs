/*
 * Runs game updates with players of different slugcat classes and checks where the mod's knife is
 * created: on a murderer's back, in a free hand, or left in the room. It also checks that knives
 * are made once, that knives already in the room count, and the shelter and arena settings. The
 * save path is covered too: an abstract object of the knife type realizes as a MurderKnife, and
 * the registered fisob parses save data into a MurderKnifeAbstract.
 */
using System.Linq;
using Fisobs.Core;
using TheMurderer;
using Xunit;

public class StoryTests
{
    [Fact]
    public void J3_AStorySessionPutsOneKnifeOnTheMurderersBackOnce()
    {
        var room = Host.Game();
        var murderer = Host.AddPlayer(room);
        // Two updates run; Single below shows the second update did not add another knife.
        room.game.Update();
        room.game.Update();

        var knife = Assert.Single(room.physicalObjects[0].OfType<MurderKnife>());
        Assert.Same(knife, murderer.spearOnBack.spear);
        Assert.Equal(Weapon.Mode.OnBack, knife.mode);
    }

    [Fact]
    public void J3_OutsideAShelterOnlyWithTheSettingOn()
    {
        var room = Host.Game(shelter: false);
        Host.AddPlayer(room);
        // Outside a shelter, with the setting off, no knife appears; after the scoped setting is
        // disposed, the next update makes one.
        using (Host.Set(MurderOptions.MurderKnifeOutsideShelter, false)) room.game.Update();
        Assert.Empty(room.physicalObjects[0].OfType<MurderKnife>());

        room.game.Update();
        Assert.Single(room.physicalObjects[0].OfType<MurderKnife>());
    }

    [Fact]
    public void J3_KnivesInTheRoomCountAndOtherSlugcatsGetNone()
    {
        var room = Host.Game();
        var first = Host.AddPlayer(room);
        var survivor = Host.AddPlayer(room, "White");
        var second = Host.AddPlayer(room);
        // One knife already lies in the room, so with two murderers only one more is made (two in
        // total), and it goes to the first murderer; the survivor gets none.
        Host.Knife(room);
        room.game.Update();

        Assert.Equal(2, room.physicalObjects[0].OfType<MurderKnife>().Count());
        Assert.IsType<MurderKnife>(first.spearOnBack.spear);
        Assert.Null(survivor.spearOnBack.spear);
        Assert.Null(second.spearOnBack.spear);
    }

    [Fact]
    public void J3_WithTheBackTakenTheKnifeGoesToAHandElseStaysInTheRoom()
    {
        var room = Host.Game();
        var handed = Host.AddPlayer(room);
        var full = Host.AddPlayer(room);
        // Both backs hold a spear, so the knife goes to a free hand.
        foreach (var player in new[] { handed, full }) player.spearOnBack.SpearToBack(Host.Item(room, a => new Spear(a, room.world)));
        // This player's hands are both full, so its knife stays in the room, which makes two
        // knives in total.
        full.SlugcatGrab(Host.Item(room, a => new Weapon(a, room.world)), 0);
        full.SlugcatGrab(Host.Item(room, a => new Weapon(a, room.world)), 1);
        room.game.Update();

        Assert.IsType<MurderKnife>(handed.grasps[0].grabbed);
        Assert.Equal(2, room.physicalObjects[0].OfType<MurderKnife>().Count());
        Assert.DoesNotContain(full.grasps, g => g.grabbed is MurderKnife);
    }

    [Fact]
    public void J4_AnArenaSessionGivesEachMurdererAKnife()
    {
        var room = Host.Game(arena: true);
        var murderer = Host.AddPlayer(room);
        var survivor = Host.AddPlayer(room, "White");
        room.game.Update();

        Assert.IsType<MurderKnife>(murderer.spearOnBack.spear);
        Assert.Null(survivor.spearOnBack.spear);
    }

    [Fact]
    public void J4_NoArenaKnifeWithTheSettingOff()
    {
        // With the arena setting off, arena sessions create no knife.
        using var _ = Host.Set(MurderOptions.MurderKnifeArena, false);
        var room = Host.Game(arena: true);
        Host.AddPlayer(room);
        room.game.Update();

        Assert.Empty(room.physicalObjects[0].OfType<MurderKnife>());
    }

    [Fact]
    public void J5_AKnifeFromSaveDataIsRealizedAsARealKnife()
    {
        var room = Host.Game();
        // A saved knife entity with ID number 7 must keep that ID once realized.
        var saved = new AbstractPhysicalObject(room.world, MurderEnums.MurderKnifeType, null, Host.Pos(room), new EntityID(-1, 7));
        room.abstractRoom.AddEntity(saved);
        saved.Realize();

        var knife = Assert.Single(room.physicalObjects[0].OfType<MurderKnife>());
        Assert.Equal(saved.ID, knife.abstractPhysicalObject.ID);

        // Parsing save data at x = 3 with ID number 42 gives an abstract knife with that position
        // and ID.
        var parsed = Content.Registered[MurderEnums.MurderKnifeType].Parse(room.world, new EntitySaveData(Host.Pos(room, 3), new EntityID(-1, 42)), null);
        var abstractKnife = Assert.IsType<MurderKnifeAbstract>(parsed);
        Assert.Equal((3, 42), (abstractKnife.pos.x, abstractKnife.ID.number));
    }
}
