/*
 * Drives the HiteFinger game through the player's commands against the in-memory server. Play
 * launches a game, presses start and runs three rounds with Round, which holds the finger through
 * the countdown and reads the reaction time back from the three digit sprites. Play gives back the
 * score the ranking should show, and the tests compare it with the ranking screen's texts and
 * rows. Timings mix game time ("wait" commands) with real Thread.Sleep pauses, so a round's
 * reaction is never shorter than the sleep.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class HiteFingerTests : Game
{
    // One round: hold the finger through the countdown, let go reactionMs after the bite (well, at least);
    // the reaction time as the three digit sprites show it. acrossAMinute: the bite in a minute's last moments.
    private static int Round(int reactionMs, bool acrossAMinute)
    {
        // Sleeps in 5 ms steps until the clock reads between 59.850 and 59.999 seconds past a
        // minute, so the round begins just before the minute turns; without acrossAMinute the loop
        // is skipped.
        while (acrossAMinute && (DateTime.Now.Second != 59 || DateTime.Now.Millisecond < 850))
        {
            Thread.Sleep(5);
        }
        Do("down Canvas/PlayGame/finger", "wait 5.1");
        // The real sleep, not a game wait, sets how long the finger stays down after the bite.
        Thread.Sleep(reactionMs);
        Do("up Canvas/PlayGame/finger");
        int shown = 0;
        for (int i = 1; i <= 3; i++)
        {
            // Each digit sprite is named shoot/<digit>; cutting the prefix and folding left builds
            // the number, e.g. shoot/2, shoot/0, shoot/5 give 2, 20, 205.
            shown = shown * 10 + int.Parse(Sprite("Canvas/PlayGame/Score/score" + i).Substring("shoot/".Length));
        }
        return shown;
    }

    // A whole game from the launch; gives back the score that the ranking should show.
    private static int Play(string token, int reactionMs, bool lastRoundAcrossAMinute = false)
    {
        Open("HiteFinger", token);
        Do("click Canvas/UIStart/Button_Start", "wait 3");
        int sum = 0;
        // Null marks the last round: after it no next label is checked, and only it can be timed
        // across a minute.
        foreach (string next in new[] { "Two", "Three", null })
        {
            int reaction = Round(reactionMs, lastRoundAcrossAMinute && next == null);
            // The shown reaction can't be below the real sleep, and the game is expected to show
            // it under 500 ms.
            Assert.InRange(reaction, reactionMs, 499);
            sum += reaction;
            if (next != null)
            {
                // After 1.8 s the next round's label ("Two", then "Three") must have slid to x =
                // 0; another 1.2 s follows before the next round or the ranking.
                Do("wait 1.8");
                Assert.Equal(0, GameObject.Find("Canvas/PlayGame/" + next).transform.localPosition.x);
            }
            Do("wait 1.2");
        }
        Assert.True(Shown("Canvas/Ranking"));
        Assert.False(Shown("Canvas/PlayGame"));
        // Integer average taken from 500: reactions 205, 210 and 212 sum to 627, average 209,
        // score 291.
        return 500 - sum / 3;
    }

    [Fact]
    public void StartScreenPlaysTheBiteAndItsButtonOpensThePlayScreen()
    {
        Open("HiteFinger", "alice");
        Do("wait 1");
        // At 1 s the tooth is still below -600 and the hint hidden; by 3.8 s the tooth rests at
        // exactly -600 and the hint shows.
        Assert.False(Shown("Canvas/UIStart/hint"));
        Assert.True(GameObject.Find("Canvas/UIStart/Tooth_Down").transform.localPosition.y < -600);
        Do("wait 2.8");
        Assert.True(Shown("Canvas/UIStart/hint"));
        Assert.Equal(-600, GameObject.Find("Canvas/UIStart/Tooth_Down").transform.localPosition.y);

        Do("click Canvas/UIStart/Button_Start");
        Assert.True(Shown("Canvas/PlayGame"));
        Assert.False(Shown("Canvas/UIStart"));
    }

    [Fact]
    public void ThreeRoundsPostTheScoreAndEveryPlayerIsRankedBestFirst()
    {
        // Bob plays alone first, with a 200 ms reaction and the last bite across a minute, so his
        // is the only row.
        int bob = Play("bob", 200, true);
        Assert.Equal(bob.ToString(), Text("Canvas/Ranking/Self/curscore"));
        Assert.Equal(new[] { "No.1 bob " + bob + " bob.png" }, Rows("Canvas/Ranking/Rank/View/rank"));
        Do("click Canvas/Ranking/again");

        // The player is started afresh, as the Game constructor does, before the second launch in
        // the same test.
        Program.Start(server);
        // With 50 ms against 200 ms, Alice's average reaction should be shorter and her score
        // higher, so she ranks first; it is also her only score of the day and of all time.
        int alice = Play("alice", 50);
        Assert.Equal(alice.ToString(), Text("Canvas/Ranking/Self/curscore"));
        Assert.Equal(alice.ToString(), Text("Canvas/Ranking/Self/dayscore"));
        Assert.Equal(alice.ToString(), Text("Canvas/Ranking/Self/highscore"));
        Assert.Equal(new[] { "No.1 alice " + alice + " alice.png", "No.2 bob " + bob + " bob.png" }, Rows("Canvas/Ranking/Rank/View/rank"));
        // The head picture for her row is saved under the persistent data path as alice.png, the
        // file name the server's headPath gives.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "alice.png")));
        Do("click Canvas/Ranking/again");
    }

    [Fact]
    public void LettingGoBeforeTheBiteOrReactingTooSlowlyLoses()
    {
        Open("HiteFinger", "alice");
        // Letting go 1 s into the hold, before the bite, loses at once.
        Do("click Canvas/UIStart/Button_Start", "wait 3", "down Canvas/PlayGame/finger", "wait 1", "up Canvas/PlayGame/finger");
        Assert.True(Shown("Canvas/Lose"));
        Assert.False(Shown("Canvas/PlayGame"));
        Do("click Canvas/Lose/again");
        Assert.True(Shown("Canvas/UIStart"));
        Assert.False(Shown("Canvas/Lose"));

        Do("click Canvas/UIStart/Button_Start", "wait 3", "down Canvas/PlayGame/finger", "wait 5.1");
        // Held 600 ms of real time past the bite, beyond the 499 ms Play accepts, the release
        // loses.
        Thread.Sleep(600);
        Do("up Canvas/PlayGame/finger", "wait 0.5");
        Assert.True(Shown("Canvas/Lose"));
        Assert.False(Shown("Canvas/PlayGame"));
        Do("click Canvas/Lose/again");
        Assert.True(Shown("Canvas/UIStart"));
    }

    [Fact]
    public void RankingCyclesTodayFriendsAndAllThenStartsOverOrQuits()
    {
        int score = Play("alice", 50);
        string row = "No.1 alice " + score + " alice.png";
        Assert.True(Shown("Canvas/Ranking/TopType/type0"));
        Assert.Equal(new[] { row }, Rows("Canvas/Ranking/Rank/View/rank"));
        // right steps type0, type1, type2, type0 and left steps back, so the run ends on type1
        // with type0 hidden; every list shows the same row because the server builds the day,
        // friend and all lists from the same scores.
        foreach (string type in new[] { "right type1", "right type2", "right type0", "left type2", "left type1" })
        {
            Do("click Canvas/Ranking/TopType/" + type.Split(' ')[0]);
            Assert.True(Shown("Canvas/Ranking/TopType/" + type.Split(' ')[1]));
            Assert.Equal(new[] { row }, Rows("Canvas/Ranking/Rank/View/rank"));
        }
        Assert.False(Shown("Canvas/Ranking/TopType/type0"));

        // After quit sets UnityHost.HasQuit, the ranking screen still takes the again click.
        Do("click Canvas/Ranking/quit");
        Assert.True(UnityHost.HasQuit);
        Do("click Canvas/Ranking/again");
        Assert.True(Shown("Canvas/UIStart"));
        Assert.False(Shown("Canvas/Ranking"));
    }

    [Fact]
    public void AServerAnswerThatIsNot200ShowsItsMessage()
    {
        // An empty token makes the server answer 401 with "token invalid"; the ranking shows that
        // message in Tips and lists no rows.
        Play("", 50);
        Assert.True(Shown("Canvas/Ranking/Tips"));
        Assert.Equal("token invalid", Text("Canvas/Ranking/Tips/yuanyin"));
        Assert.Empty(Rows("Canvas/Ranking/Rank/View/rank"));
        Do("click Canvas/Ranking/again");

        // No server: the failed requests show their message, and the next game starts.
        kira.Stop();
        Program.Start(server);
        Play("alice", 50);
        // With the listener closed, the message shown is the player's own one for a failed
        // request, not one from the server.
        Assert.Equal("请求出错!", Text("Canvas/Ranking/Tips/yuanyin"));
        Do("click Canvas/Ranking/again", "click Canvas/UIStart/Button_Start");
        Assert.True(Shown("Canvas/PlayGame"));
    }
}
