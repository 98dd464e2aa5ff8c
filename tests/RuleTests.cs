/*
 * Checks GameChecker's rules directly against game-value tables, mostly built by GameTest.Values.
 * Those tables give each stat a single interval and a fixed chance, so every outcome is certain.
 * The last test plays one answer through the booted game and reads the colour-coded result table.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: GameChecker's values, chances and events, and the result table's formats.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Loads the JSON into the shared checker and returns it. Each call replaces the loaded values,
    /// so one test can switch tables partway through.
    /// </summary>
    static GameChecker Checker(string values)
    {
        GameChecker.Instance.UpdateValueFromJSON(values);
        return GameChecker.Instance;
    }

    static Player NewPlayer(Values values)
    {
        var player = Player.Create();
        player.value = values;
        return player;
    }

    [Fact]
    public void BracketsAndDescriptionsClampToTheirRange()
    {
        var checker = Checker(System.IO.File.ReadAllText("Resources/GameValues.json"));
        // Bracket upper bounds are inclusive: 30 stays in 0 and 31 moves to 1. Values outside the
        // table clamp, so -5 gives 0 and 500 gives the last bracket.
        Assert.Equal(new[] { 0, 0, 1, 2, 2 }, new[] { -5f, 30, 31, 60, 500 }.Select(checker.QuestionsArrayIndex));
        Assert.Equal("Sickly", checker.DescriptionValue("Health", -10));
        Assert.Equal("Sickly", checker.DescriptionValue("Health", 30));
        Assert.Equal("Fit", checker.DescriptionValue("Health", 31));
        Assert.Equal("In great shape", checker.DescriptionValue("Health", 1000));
    }

    [Fact]
    public void TheChanceToDieFollowsAgeAndTheMaximumAgeAlwaysEnds()
    {
        // The age entry is replaced so that the chance of death is 0 up to 50 and 1 from 50 to
        // 100.
        var checker = Checker(Values().Replace("[[0,100],[0,30,50,100],[0]]", "[[0,50,100],[0,30,50,100],[0,1]]"));
        Assert.False(checker.IsGameOver(new Values { Age = 49 }));
        Assert.True(checker.IsGameOver(new Values { Age = 51 }));
        checker = Checker(Values());
        Assert.False(checker.IsGameOver(new Values { Age = 99 }));
        // With every chance at 0, age 99 survives but age 100 still ends the game.
        Assert.True(checker.IsGameOver(new Values { Age = 100 }));
    }

    [Fact]
    public void AnAnswerGetsTheYearsOfHealthAndOnlyGainsAreMultipliedByCareer()
    {
        var checker = Checker(Values(years: "7", career: "2"));
        var player = NewPlayer(new Values());
        var gain = new Values { Cash = 100 };
        var loss = new Values { Cash = -100 };
        // The answer's values are changed in place. Age gains the 7 health years, and the positive
        // cash is doubled by career 2.
        checker.UpdateValues(player, gain);
        checker.UpdateValues(player, loss);
        Assert.Equal(7, gain.Age);
        Assert.Equal(200, gain.Cash);
        // The loss is left as it is and not multiplied.
        Assert.Equal(-100, loss.Cash);
    }

    [Fact]
    public void WithoutAnAnswerSocialLifeSetsTheScoreFactorAndNegativesBecomeZero()
    {
        var player = NewPlayer(new Values { Cash = -5, Health = -1, Emotion = 3, SocialLife = 10 });
        // With no answer passed, the social factor of 1.5 becomes sMultiplier, and negative stats
        // are set to 0.
        Checker(Values(social: "1.5")).UpdateValues(player);
        Assert.Equal(1.5f, player.sMultiplier);
        Assert.Equal(0, player.value.Cash);
        Assert.Equal(0, player.value.Health);
        Assert.Equal(3, player.value.Emotion);
        // One factor of the score is a clamped stat, so the expected score is 0.
        Assert.Equal(1.5f * 3 * 0, player.Score);
    }

    [Fact]
    public void EventsComeByEmotionFirstThenByTheSignOfReputation()
    {
        var player = NewPlayer(new Values());
        // A suicide chance of 1 wins even when reputation would also trigger an event.
        Assert.Equal(GameEvent.Type.Suicide, Checker(Values(suicide: "1", reputation: "1")).CheckEvent(player).typeEvent);
        Assert.Equal(GameEvent.Type.Jail, Checker(Values(reputation: "1")).CheckEvent(player).typeEvent);
        Assert.Equal(GameEvent.Type.GoodCitizenship, Checker(Values(reputation: "-1")).CheckEvent(player).typeEvent);
        // With every chance at 0, no event is returned.
        Assert.Null(Checker(Values()).CheckEvent(player));
    }

    [Fact]
    public void TheResultTableColoursGainsGreenLossesRedAndTheRestInTheBaseColour()
    {
        Server("GameValues.json", Values());
        Server("questions.json", "[[" + Question("One?", "{\"Cash\":200,\"Health\":-5}") + "]]");
        Restart();
        Play("tap btn_newGame", "tap btn_ok", "tap btn_play", "tap answer1");
        var rows = Find<M2dResult>().GetComponentsInChildren<tk2dTextMesh>().Select(t => t.text).ToArray();
        // Each group of three is the old value, the change and the new value, with inline colour
        // codes RRGGBBAA. A loss is red and a zero change is white. The new value is green in all
        // three groups.
        Assert.Equal(new[] { "^CFFFFFFFF60", "^CFF0000FF-5", "^C00FF00FF55" }, rows.Take(3));
        Assert.Equal(new[] { "^CFFFFFFFF$500", "^C00FF00FF+$200", "^C00FF00FF$700" }, rows.Skip(3).Take(3));
        Assert.Equal(new[] { "^CFFFFFFFF40", "^CFFFFFFFF0", "^C00FF00FF40" }, rows.Skip(6).Take(3));
    }
}
