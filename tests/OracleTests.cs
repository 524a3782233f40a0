/*
 * Builds Moon and Pebbles behaviours in host games and reads the text events of the conversations
 * they produce. The mod's lines must appear only for its knife, its story, the SS oracle and the
 * Pebbles_White conversation. The Lines helper keeps text events only, so pauses are skipped. When
 * the game's own conversation is used, it yields a single line equal to the ID's name, which the
 * fallthrough checks compare against.
 */
using System.Linq;
using TheMurderer;
using Xunit;

public class OracleTests
{
    static string[] Lines(Conversation conversation) => conversation.events.OfType<Conversation.TextEvent>().Select(e => e.text).ToArray();

    [Fact]
    public void J13_MoonHasHerOwnLinesForTheKnifeAndTwoMoreForTheMurderer()
    {
        var room = Host.Game();
        var moon = new SLOracleBehaviorHasMark(new Oracle(Oracle.OracleID.SL, room));
        // The knife object must map to the mod's own dialogue item rather than one of the game's
        // item types.
        var item = moon.TypeOfMiscItem(Host.Knife(room));
        Assert.Same(MurderEnums.MurderKnifeDialogue, item);

        var lines = Lines(new SLOracleBehaviorHasMark.MoonConversation(Conversation.ID.Moon_Misc_Item, moon, item));
        // In the Murderer story Moon says 10 lines about the knife; in the White story she says 8,
        // so two lines are kept for the murderer only.
        Assert.Equal(10, lines.Length);
        Assert.Equal("Um, where did you find this?", lines[0]);
        Assert.Equal("These old circuits of mine just aren't what they used to be...", lines[9]);

        var survivorRoom = Host.Game("White");
        var survivorsMoon = new SLOracleBehaviorHasMark(new Oracle(Oracle.OracleID.SL, survivorRoom));
        Assert.Equal(8, Lines(new SLOracleBehaviorHasMark.MoonConversation(Conversation.ID.Moon_Misc_Item, survivorsMoon, item)).Length);
    }

    [Fact]
    public void J13_OtherItemsKeepMoonsOwnWords()
    {
        var room = Host.Game();
        var moon = new SLOracleBehaviorHasMark(new Oracle(Oracle.OracleID.SL, room));
        // A spear still maps to the game's own Spear type and gets Moon's usual line.
        var item = moon.TypeOfMiscItem(Host.Item(room, a => new Spear(a, room.world)));

        Assert.Same(SLOracleBehaviorHasMark.MiscItemType.Spear, item);
        Assert.Equal(new[] { "It is a Spear." }, Lines(new SLOracleBehaviorHasMark.MoonConversation(Conversation.ID.Moon_Misc_Item, moon, item)));
    }

    /// <summary>
    /// Defaults to the Murderer story and the SS oracle, so each test can change one of them.
    /// </summary>
    static (Room room, SSOracleBehavior pebbles) Pebbles(string story = "Murderer", Oracle.OracleID oracle = Oracle.OracleID.SS)
    {
        var room = Host.Game(story);
        return (room, new SSOracleBehavior(new Oracle(oracle, room)));
    }

    /// <summary>
    /// Builds a Pebbles conversation, Pebbles_White unless another ID is passed.
    /// </summary>
    static Conversation Talk(SSOracleBehavior pebbles, Conversation.ID id = Conversation.ID.Pebbles_White) => new SSOracleBehavior.PebblesConversation(pebbles, new SSOracleBehavior.ConversationBehavior(), id);

    [Fact]
    public void J14_PebblesGivesTheMurdererItsConversation()
    {
        var (_, pebbles) = Pebbles();
        var lines = Lines(Talk(pebbles));

        Assert.Equal(".  .  .", lines[0]);
        // The eighth line ends by mentioning the mark, which is only said when the player arrived
        // without one.
        Assert.EndsWith("The mark I gave you will let you through.", lines[7]);
        Assert.Equal("Best of luck to you, little murderer. I must resume my work.", lines.Last());

        // Arriving already marked starts the talk with a 210-frame pause and drops the mark line.
        pebbles.playerEnteredWithMark = true;
        var conversation = Talk(pebbles);
        Assert.Equal(210, Assert.IsType<SSOracleBehavior.PebblesConversation.PauseAndWaitForStillEvent>(conversation.events[0]).pauseFrames);
        Assert.DoesNotContain(Lines(conversation), line => line.Contains("The mark I gave you"));
    }

    [Fact]
    public void J14_PebblesEndsOnFrolickingSlugpupsOrAStrayCreature()
    {
        var (room, pebbles) = Pebbles();
        // With MSC on, a Slugpup player present switches the farewell to the family line.
        using (Host.Set(v => ModManager.MSC = v, true))
        {
            Host.AddPlayer(room, "Slugpup").SlugCatClass = MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Slugpup;
            Assert.Contains("Best of luck to you, and your family. There is nothing else I can do.", Lines(Talk(pebbles)));

            // When the memory arrays were frolicked in, the last line instead mentions frolicking.
            room.game.GetStorySession.saveState.miscWorldSaveData.memoryArraysFrolicked = true;
            Assert.Contains("frolicking in my memory arrays", Lines(Talk(pebbles)).Last());
        }

        var (strayRoom, strayPebbles) = Pebbles();
        // A lizard alone keeps the default farewell; with MMF on it gives the companion line.
        Host.Add(strayRoom, (a, w) => new Lizard(a, w));
        Assert.Equal("Best of luck to you, little murderer. I must resume my work.", Lines(Talk(strayPebbles)).Last());
        using (Host.Set(v => ModManager.MMF = v, true)) Assert.Contains("Best of luck to you, and your companion. There is nothing else I can do.", Lines(Talk(strayPebbles)));
    }

    [Fact]
    public void J14_OtherStoriesOraclesAndConversationsKeepTheGamesOwn()
    {
        // A White story, a Moon oracle or a Moon conversation ID each fall back to the game's own
        // conversation.
        Assert.Equal(new[] { "Pebbles_White" }, Lines(Talk(Pebbles("White").pebbles)));
        Assert.Equal(new[] { "Pebbles_White" }, Lines(Talk(Pebbles(oracle: Oracle.OracleID.SL).pebbles)));
        Assert.Equal(new[] { "Moon_Misc_Item" }, Lines(Talk(Pebbles().pebbles, Conversation.ID.Moon_Misc_Item)));
    }
}
