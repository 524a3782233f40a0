// The host's part for the tests: the plug-in loaded once for the whole run, as BepInEx and the game load it (with
// DressMySlugcat among the active mods), and the world a test builds for a session. The plug-in's state is static,
// so no two tests run at once.
using System;
using System.Runtime.CompilerServices;
using TheMurderer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Host
{
    public static readonly RainWorld RainWorld = new();
    public static readonly Plugin Plugin = new();

    [ModuleInitializer]
    public static void Load()
    {
        ModManager.ActiveMods.Add(new ModManager.Mod { id = "dressmyslugcat" });
        Plugin.OnEnable();
        RainWorld.OnModsInit();
        RainWorld.PostModsInit();
    }

    // A game of the given kind, with one realized room where it plays.
    public static Room Game(string story = "Murderer", bool arena = false, bool shelter = true)
    {
        var game = new RainWorldGame(new ProcessManager(RainWorld) { arenaSitting = arena, storyCharacter = new SlugcatStats.Name(story) });
        var abstractRoom = new AbstractRoom("SU_S01", game.world, shelter);
        abstractRoom.RealizeRoom(game.world, game);
        return abstractRoom.realizedRoom;
    }

    public static WorldCoordinate Pos(Room room, int x = 10) => new(room.abstractRoom.index, x, 5, -1);

    public static Player AddPlayer(Room room, string slugcat = "Murderer", int food = 5)
    {
        var player = Add(room, (abstractPlayer, world) =>
        {
            abstractPlayer.state = new PlayerState(room.game.Players.Count, new SlugcatStats.Name(slugcat)) { foodInStomach = food };
            return new Player(abstractPlayer, world);
        });
        room.game.Players.Add(player.abstractCreature);
        return player;
    }

    public static T Add<T>(Room room, Func<AbstractCreature, World, T> make, int x = 10) where T : Creature
    {
        var creature = make(new AbstractCreature(room.world, Pos(room, x), room.game.GetNewID()), room.world);
        creature.PlaceInRoom(room);
        return creature;
    }

    public static MurderKnife Knife(Room room, int x = 10)
    {
        var knife = new MurderKnifeAbstract(room.world, null, Pos(room, x), room.game.GetNewID());
        room.abstractRoom.AddEntity(knife);
        knife.RealizeInRoom();
        return (MurderKnife)knife.realizedObject;
    }

    public static T Item<T>(Room room, Func<AbstractPhysicalObject, T> make, int x = 10) where T : PhysicalObject
    {
        var item = make(new AbstractPhysicalObject(room.world, null, null, Pos(room, x), room.game.GetNewID()));
        item.PlaceInRoom(room);
        return item;
    }

    public static MurdererRef Murderer(Player player) => player.TryGetMurderer(out var murderer) ? murderer : null;

    public static void Update(Room room, int times)
    {
        for (int i = 0; i < times; i++) room.Update();
    }

    // Sets a Remix setting, or turns on a flag of the game that is off, for the length of a using block.
    public static IDisposable Set<T>(Configurable<T> setting, T value)
    {
        var old = setting.Value;
        setting.Value = value;
        return new Undo(() => setting.Value = old);
    }

    public static IDisposable Set(Action<bool> flag, bool value)
    {
        flag(value);
        return new Undo(() => flag(!value));
    }

    class Undo(Action undo) : IDisposable
    {
        public void Dispose() => undo();
    }
}
