// The host's part in one short program. As BepInEx does, it finds the [BepInPlugin] class, creates it and enables it;
// as the game does, it initialises the mods, then starts a story session in a shelter with one player for each
// slugcat named on the command line (default: one Murderer), each with five food, and runs the game's updates for
// five seconds (40 a second) with the first player holding pickup and up.
using System;
using System.Linq;
using System.Reflection;
using BepInEx;
using TheMurderer;

var pluginType = typeof(Plugin).Assembly.GetTypes().First(t => t.GetCustomAttribute<BepInPlugin>() != null);
var plugin = Activator.CreateInstance(pluginType);
pluginType.GetMethod("OnEnable").Invoke(plugin, null);

var rainWorld = new RainWorld();
rainWorld.OnModsInit();
rainWorld.PostModsInit();

var slugcats = args.Length > 0 ? args : new[] { "Murderer" };
var game = new RainWorldGame(new ProcessManager(rainWorld) { storyCharacter = new SlugcatStats.Name(slugcats[0]) });
var shelter = new AbstractRoom("SU_S01", game.world, true);
shelter.RealizeRoom(game.world, game);
for (int i = 0; i < slugcats.Length; i++)
{
    var abstractPlayer = new AbstractCreature(game.world, new WorldCoordinate(shelter.index, 10 + i, 5, -1), game.GetNewID())
    {
        state = new PlayerState(i, new SlugcatStats.Name(slugcats[i])) { foodInStomach = 5 }
    };
    game.Players.Add(abstractPlayer);
    new Player(abstractPlayer, game.world).PlaceInRoom(shelter.realizedRoom);
}

var first = (Player)game.Players[0].realizedCreature;
for (int update = 0; update < 200; update++)
{
    first.input[0] = new Player.InputPackage { pckp = true, y = 1 };
    game.Update();
}

foreach (var player in game.Players.Select(p => (Player)p.realizedCreature))
{
    string holds = string.Join(", ", player.grasps.Select(g => g?.grabbed.GetType().Name ?? "nothing"));
    Console.WriteLine($"Player {player.playerState.playerNumber} ({player.SlugCatClass}): holds {holds}; on its back: {player.spearOnBack.spear?.GetType().Name ?? "nothing"}; food: {player.FoodInStomach}; bloodlust: {(player.TryGetBloodlust() ? "on" : "off")}");
}
