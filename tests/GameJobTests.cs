/*
 * Plays the game end to end. Each test serves files through Server, restarts the program and runs
 * a script of taps and typed text through Play. It then checks the text screen that Play returns,
 * the Output log and the files saved under dir. Screen lines read like "name [button]: label", and
 * Line picks out the line for one label, so a StartsWith assert pins the first values on that
 * line. The player, the prefs and the parse folders outlive Restart, and the boot, continue and
 * settings tests depend on that. Where either of two questions may come first, a test reads from
 * the screen which one did.
 */
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

/// <summary>The game's jobs, played through the example's scenes as a user would.</summary>
public class GameJobTests : GameTest
{
    [Fact]
    public void BootAppliesTheFourDownloadedObjectsThenShowsTheMenu()
    {
        // All four files are served before the first boot. The asserts then find each one's
        // content: the event description in the GameEventChecker pref, Age 33, Health 60 and Cash
        // 700 on the Values line, and the one question.
        Server("GameValues.json", Values());
        Server("GameEvents.json", "{\"Suicide\":{\"typeEvent\":\"Suicide\",\"description\":\"Downloaded\"}}");
        Server("GameStartVal.json", "{\"Age\":33,\"Health\":60,\"Cash\":700}");
        Server("questions.json", "[[" + Question("Downloaded?") + "]]");
        Restart();
        Assert.Contains("btn_newGame [button]: New game", Program.Screen());
        Assert.Contains("Downloaded", PlayerPrefs.GetString("GameEventChecker"));
        var screen = Play("tap btn_newGame", "tap btn_ok", "tap btn_play");
        Assert.StartsWith("Values: Player | Age: 33 | Health: 60 | Money: $700", Line(screen, "Values"));
        Assert.StartsWith("Description: Fit | Rich", Line(screen, "Description"));
        Assert.Contains("Question: Downloaded? | <avatar_men>", screen);
    }

    [Fact]
    public void BootKeepsWhatTheGameHadWhenADownloadFailsOrIsMalformed()
    {
        // At first only Age and Health are served and the boot takes them. Age 33 still shows
        // after the later failing boots, which proves those boots kept the earlier download.
        Server("GameStartVal.json", "{\"Age\":33,\"Health\":60}");
        Restart();
        // Two stored rows in parse/JSONValues are rewritten to name missing.json, a file that is
        // never served. The other two files are served as malformed JSON.
        string rows = Path.Combine(dir, "parse", "JSONValues"), missing = "{\"json\":{\"__type\":\"File\",\"name\":\"missing.json\"}}";
        File.WriteAllText(Path.Combine(rows, "0wrdGzg9CZ.json"), missing);
        File.WriteAllText(Path.Combine(rows, "siwpboQWo8.json"), missing);
        Server("GameValues.json", "{bad");
        Server("GameEvents.json", "{bad");
        Restart();
        // Nothing from a malformed download may reach the saved prefs.
        Assert.DoesNotContain("{bad", File.ReadAllText(Path.Combine(dir, "data", "PlayerPrefs.json")));
        Restart();
        var screen = Play("tap btn_newGame", "tap btn_ok", "tap btn_play");
        Assert.StartsWith("Values: Player | Age: 33 | Health: 60", Line(screen, "Values"));
        // Some answer text still shows, so the questions stay usable after the failed downloads.
        Assert.Matches("answer1 \\[button\\]: \\w", screen);
        // A whole row is removed, and the next boot must still log no exception.
        File.Delete(Path.Combine(rows, "WwiBqeh1bD.json"));
        Restart();
        Assert.DoesNotContain("[exception]", Output);
    }

    [Fact]
    public void MenuStartsTheMusicAndItsButtonsShareAndRate()
    {
        Restart();
        // On a fresh start there is nothing to continue, so the button is shown disabled.
        Assert.Contains("btn_continue [disabled button]: Continue", Program.Screen());
        Assert.Contains("[sound] play music", Output);
        Play("tap btn_Leaderboard", "tap btn_back", "tap btn_shareFb", "tap btn_shareTw", "tap btn_star");
        // Single fails if a share posts or confirms twice, for example when a handler is attached
        // more than once.
        Assert.Single(Output.Split('\n'), l => l.StartsWith("[facebook] post \"I make all the right decisions"));
        Assert.Single(Output.Split('\n'), l => l.StartsWith("[dialog] : Posting complete"));
        Assert.Contains("[share] I make all the right decisions", Output);
        Assert.Contains("[url] http://bit.ly/1Msbq5f", Output);
    }

    [Fact]
    public void NewGameRefusesAnEmojiThenCreatesThePlayer()
    {
        Restart();
        // The name mixes letters with emoji. Tapping female brings up the dialog, and the field
        // keeps only the letters, Bob.
        var screen = Play("tap btn_newGame", "type inputName B☀o🌀b😀", "tap female");
        Assert.Contains("[dialog] Sorry: Please, don't use emoji’s [Ok]", Output);
        Assert.Contains("inputName [input]: Bob", screen);
        screen = Play("tap btn_ok", "tap btn_play");
        // After Play the new-game panel is gone, the player starts at Age 18 and the female choice
        // shows <avatar_girl>.
        Assert.DoesNotContain("NewGame(Clone)", screen);
        Assert.StartsWith("Values: Bob | Age: 18", Line(screen, "Values"));
        Assert.Contains("<avatar_girl>", screen);
    }

    [Fact]
    public void NewGameCancelCreatesNoPlayerAndAnEmptyNameIsPlayer()
    {
        Restart();
        // Cancel closes the panel and must not create a player.
        Assert.DoesNotContain("NewGame(Clone)", Play("tap btn_newGame", "tap btn_cancel"));
        Assert.Null(Player.Instance);
        ClearOutput();
        // Typing with no text empties the field, and OK gives no dialog. The name then falls back
        // to Player.
        var screen = Play("tap btn_newGame", "type inputName", "tap btn_ok");
        Assert.DoesNotContain("[dialog]", Output);
        Assert.StartsWith("Values: Player |", Line(screen, "Values"));
    }

    [Fact]
    public void ATurnShowsTheQuestionTheResultCountingUpAndTheNextQuestion()
    {
        Server("GameValues.json", Values(career: "2"));
        Server("questions.json", "[[" + Question("One?", "{\"Cash\":200,\"Health\":-5}") + "," + Question("Two?", "{\"Cash\":200,\"Health\":-5}") + "]]");
        Restart();
        var screen = Play("tap btn_newGame", "tap btn_ok", "tap btn_play");
        // Both questions carry the same answer values, so whichever comes first the numbers below
        // hold.
        string first = Line(screen, "Question").Contains("One?") ? "One?" : "Two?", second = first == "One?" ? "Two?" : "One?";
        Assert.Contains("Background: <back_iphone_0>", screen);
        Assert.Contains("answer1 [button]: " + first + " answer 1", screen);
        screen = Play("tap answer1");
        Assert.Contains("Question: " + first + " comment 1", screen);
        // Health goes 60 - 5 = 55. The answer's Cash 200 is shown as +$400 with career "2", taking
        // Money from $500 to $900.
        Assert.Contains("Health: 60 | -5 | 55", screen);
        Assert.Contains("Money: $500 | +$400 | $900", screen);
        Assert.StartsWith("Values: Player | Age: 28 | Health: 55 | Money: $900", Line(screen, "Values"));
        Assert.Contains("btn_next [button]: Next", screen);
        Assert.Contains("Question: " + second, Play("tap btn_next"));
    }

    [Fact]
    public void ABracketsQuestionsComeRoundAgainAndANewGameHasThemAll()
    {
        Server("GameValues.json", Values(years: "0"));
        Server("questions.json", "[[" + Question("One?") + "," + Question("Two?") + "]]");
        Restart();
        // A first game answers one question and then leaves through back and yes. The new game
        // must still offer both questions.
        Play("tap btn_newGame", "tap btn_ok", "tap btn_play", "tap answer1", "tap btn_back", "tap btn_yes");
        var screen = Play("tap btn_newGame", "tap btn_ok", "tap btn_play");
        // This takes the first question plus three more, one after each answer and Next. With only
        // two questions, the third and fourth must come round again.
        var asked = new[] { Line(screen, "Question") }.Concat(Enumerable.Range(0, 3).Select(i => Line(Play("tap answer1", "tap btn_next"), "Question"))).ToList();
        Assert.DoesNotContain("[exception]", Output);
        // The first two asked must be different questions.
        Assert.Equal(2, asked.Take(2).Distinct().Count());
        Assert.All(asked, q => Assert.Matches("^Question: (One|Two)\\?", q));
    }

    [Fact]
    public void AnEventAfterTheResultAppliesItsValues()
    {
        var screen = AnswerOnce(Values(reputation: "-1"));
        Assert.Contains("Event: The city honours you as a good citizen. | +$500, +10 social life, +10 emotion | <Good citizenship>", screen);
        Assert.Contains("[sound] play once good citizenship", Output);
        screen = Play("tap btn_eventOk");
        // After the event is closed, the result line adds the event's +$500 to $500, giving $1000.
        Assert.Contains("Money: $500 | +$500 | $1000", screen);
        Assert.StartsWith("Values: Player | Age: 28 | Health: 60 | Money: $1000 | Social Life: 50 | Emotion: 60", Line(screen, "Values"));
        // After the event, Next leads to the next question.
        Assert.Contains("answer1 [button]", Play("tap btn_next"));
    }

    [Fact]
    public void GameOverByAgeShowsTheScoreSendsItAndDeletesThePlayer()
    {
        // Values() is served with one nested table replaced. Per the asserts, this lets the first
        // answer through and makes the second end the game by old age.
        var screen = AnswerOnce(Values().Replace("[[0,100],[0,30,50,100],[0]]", "[[0,30,100],[0,30,50,100],[0,1]]"));
        Assert.Contains("answer1 [button]", screen);
        screen = Play("tap answer1", "tap btn_next");
        Assert.Contains("GameOver: You have died because of old age", screen);
        Assert.EndsWith("Total: 110,000", Line(screen, "Stats"));
        Assert.Contains("[sound] play once game over", Output);
        // Exactly one score reaches the Leaderboard folder. The player is then deleted, so
        // Continue is disabled again.
        Assert.Single(Directory.GetFiles(Path.Combine(dir, "parse", "Leaderboard")));
        Assert.Null(Player.Instance);
        Assert.Contains("btn_continue [disabled button]", Play("tap btn_mainMenu"));
    }

    [Fact]
    public void GameOverBySuicideComesThroughItsEvent()
    {
        var screen = AnswerOnce(Values(suicide: "1"));
        Assert.Contains("Event: Life got too heavy to bear.", screen);
        // While the event is shown, back is disabled, so the game can only go on to game over.
        Assert.Contains("btn_back [disabled button]", screen);
        Assert.Contains("GameOver: You have died because of suicide", Play("tap btn_eventOk"));
    }

    [Fact]
    public void ALaterRunContinuesTheSavedPlayerAndItsQuestions()
    {
        Server("GameValues.json", Values());
        Server("questions.json", "[[" + Question("One?") + "," + Question("Two?") + "," + Question("Three?") + "]]");
        Restart();
        var screen = Play("tap btn_newGame", "type inputName Ann", "tap btn_ok", "tap btn_play", "tap answer1", "tap btn_next");
        // This keeps the question shown after Next. A later run that continues the player must ask
        // that same one.
        string next = Line(screen, "Question");
        Restart();
        screen = Play("tap btn_continue");
        Assert.Contains("btn_play [button]: Play | <btn_play>", screen);
        Assert.StartsWith("Values: Ann | Age: 28", Line(screen, "Values"));
        Assert.Equal(next, Line(Play("tap btn_play"), "Question"));
    }

    [Fact]
    public void BackAsksFirstAndOnlyYesGoesToTheMenu()
    {
        Restart();
        var screen = Play("tap btn_newGame", "tap btn_ok", "tap btn_back");
        Assert.Contains("Confirm(Clone): Leave the game?", screen);
        screen = Play("tap btn_no");
        // Tapping no closes the confirm dialog and leaves the play screen in place.
        Assert.DoesNotContain("Confirm(Clone)", screen);
        Assert.Contains("btn_play [button]", screen);
        screen = Play("tap btn_back", "tap btn_yes");
        // Tapping yes goes to the menu, where Continue is enabled because the player exists.
        Assert.Contains("btn_continue [button]: Continue", screen);
        Assert.DoesNotContain("btn_play", screen);
    }

    [Fact]
    public void LeaderboardShowsTheNeighboursAndTheTopSortedWithTheOwnRowMarked()
    {
        Restart();
        Play("tap btn_Leaderboard", "tap btn_back");
        // Twenty results are sent before the board opens. P1 to P19 have i thousand in cash, and
        // P20 has 1,200,000.
        for (int i = 1; i <= 20; i++)
        {
            var player = Player.Create();
            player.Name = "P" + i;
            player.value = new Values { Cash = i == 20 ? 1200000 : i * 1000, Health = 1 };
            ParseController.Instance.SendResult(player);
        }
        var own = Player.Create();
        own.Name = "Me";
        own.value = new Values { Cash = 2750, Health = 1 };
        // The own player is not sent. With Cash 2750 and sMultiplier 2, the expected order places
        // it between P6 at 6000 and P5 at 5000.
        own.sMultiplier = 2;
        var screen = Play("tap btn_Leaderboard");
        var rows = screen.Split('\n').Where(l => l.StartsWith("row")).ToList();
        // The board shows the top ten, P20 down to P11, then the own row with two neighbours above
        // it and two below it.
        var names = new[] { 20, 19, 18, 17, 16, 15, 14, 13, 12, 11, 7, 6, 0, 5, 4 }.Select(i => i == 0 ? "Me" : "P" + i);
        Assert.Equal(names, rows.Select(r => r.Split(' ')[1]));
        // 1,200,000 is shown as $1M and 19,000 as $19K, both in the cash column and in the last
        // score column.
        Assert.Equal("row1: P20 | 0 | 1 | $1M | 0 | 0 | 0 | 0 | 1M | [off]", rows[0]);
        Assert.Equal("row2: P19 | 0 | 1 | $19K | 0 | 0 | 0 | 0 | 19K | [off]", rows[1]);
        // Row 13 is the own row, the only one marked on.
        Assert.EndsWith("| [on]", rows[12]);
        Assert.DoesNotContain("Loading...", screen);
        Assert.Contains("btn_newGame [button]", Play("tap btn_back"));
    }

    [Fact]
    public void SettingsAreKeptAcrossRunsAndGateMusicAndSound()
    {
        Restart();
        // Music and sound are switched off, and closing settings stops the music.
        Play("tap btn_settings", "tap tgl_music", "tap tgl_sound", "tap btn_close");
        Assert.Contains("[sound] stop music", Output);
        ClearOutput();
        Restart();
        var screen = Play("tap btn_settings");
        Assert.Contains("tgl_music [button, off]: Music", screen);
        Assert.Contains("tgl_sound [button, off]: Sound", screen);
        // After a restart both toggles stay off. A whole turn then plays no sound at all.
        Play("tap btn_close", "tap btn_newGame", "tap btn_ok", "tap btn_play", "tap answer1");
        Assert.DoesNotContain("[sound] play", Output);
    }
}
