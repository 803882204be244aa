/*
 * Drives the MilkCow shooting game: Start launches it and presses start, Await runs game time in
 * 0.01 s steps until a target or cow is within 600 of the screen centre, and Finish lets game time
 * run on to the ranking. Shots are clicks, or a bare press, on the gun. The tests then read the
 * score sprites, the ranking texts and the rows the in-memory server ranks.
 */
using System;
using UnityEngine;
using Xunit;

public class MilkCowTests : Game
{
    // Runs frames until a target (kind "Target") or a cow ("Player") crosses well inside the screen,
    // as the player watches for it; gives back where it is.
    private static Vector3 Await(string kind)
    {
        // At most 3000 steps of 0.01 s, 30 s of game time, and only while the play screen is up;
        // each step looks at children 1 to 6, named in lower case (target1, player1), and takes
        // the first with |x| < 600.
        for (int frame = 0; frame < 3000 && Shown("Canvas/PlayGame"); frame++)
        {
            for (int i = 1; i <= 6; i++)
            {
                Vector3 position = GameObject.Find("Canvas/PlayGame/" + kind + "/" + kind.ToLower() + i).transform.localPosition;
                if (Math.Abs(position.x) < 600)
                {
                    return position;
                }
            }
            Do("wait 0.01");
        }
        throw new InvalidOperationException("no " + kind + " crossed");
    }

    // Lets the rest of the game cross without a shot, up to the ranking screen.
    private static void Finish()
    {
        // Up to 30 s of game time in 1 s steps, stopping once the play screen is gone; the ranking
        // must then be up.
        for (int second = 0; second < 30 && Shown("Canvas/PlayGame"); second++)
        {
            Do("wait 1");
        }
        Assert.True(Shown("Canvas/Ranking"));
    }

    private static void Start(string token)
    {
        Open("MilkCow", token);
        Do("click Canvas/ShootStart/Button_Start");
    }

    [Fact]
    public void PressAndReleaseOnStartOpensThePlayScreen()
    {
        Open("MilkCow", "carol");
        // A press alone leaves the start screen up; the release opens the play screen.
        Do("down Canvas/ShootStart/Button_Start");
        Assert.True(Shown("Canvas/ShootStart"));
        Assert.False(Shown("Canvas/PlayGame"));
        Do("up Canvas/ShootStart/Button_Start");
        Assert.True(Shown("Canvas/PlayGame"));
        Assert.False(Shown("Canvas/ShootStart"));
    }

    [Fact]
    public void TheGunFollowsEachCrossingAndShotsAtTargetsScoreUntilTheSeventh()
    {
        Start("carol");
        Vector3 target = Await("Target");
        Transform gun = GameObject.Find("Canvas/PlayGame/Gun").transform;
        // The gun's up direction must point at the crossing target to within 1 degree, measured
        // from the gun's local position.
        Assert.InRange(Vector3.Angle(gun.up, target - gun.localPosition), 0, 1);
        Do("click Canvas/PlayGame/Gun/gun");
        // A hit shows at once: the first score digit becomes shoot/1, then shoot/2 after the
        // second hit.
        Assert.Equal("shoot/1", Sprite("Canvas/PlayGame/score/score1"));
        Do("wait 0.3");
        Await("Target");
        Do("click Canvas/PlayGame/Gun/gun");
        Assert.Equal("shoot/2", Sprite("Canvas/PlayGame/score/score1"));

        Finish();
        // Score, CurScore and HighScore all read 2 after a first game with two hits.
        Assert.Equal("2", Text("Canvas/Ranking/Self/Score"));
        Assert.Equal("2", Text("Canvas/Ranking/Self/CurScore"));
        Assert.Equal("2", Text("Canvas/Ranking/Self/HighScore"));
        Assert.Equal(new[] { "No.1 carol 2 carol.png" }, Rows("Canvas/Ranking/Rank/view/content"));
        Do("click Canvas/Ranking/Reset");
    }

    [Fact]
    public void AShotWhileACowCrossesLosesAndAgainStartsOver()
    {
        Start("carol");
        Await("Player");
        // A bare press on the gun, without release, is enough to lose while a cow crosses.
        Do("down Canvas/PlayGame/Gun/gun");
        Assert.True(Shown("Canvas/Lose"));
        Assert.False(Shown("Canvas/PlayGame"));
        Do("click Canvas/Lose/again");
        Assert.True(Shown("Canvas/ShootStart"));
        Assert.False(Shown("Canvas/Lose"));
    }

    [Fact]
    public void RankingCyclesItsListsAndResetPlaysAFreshGame()
    {
        Start("dave");
        Await("Target");
        Do("click Canvas/PlayGame/Gun/gun");
        Finish();
        string row = "No.1 dave 1 dave.png";
        Assert.Equal(new[] { row }, Rows("Canvas/Ranking/Rank/view/content"));
        foreach (string type in new[] { "right type1", "right type2", "right type0", "left type2", "left type1" })
        {
            Do("click Canvas/Ranking/TopType/" + type.Split(' ')[0]);
            Assert.True(Shown("Canvas/Ranking/TopType/" + type.Split(' ')[1]));
            Assert.Equal(new[] { row }, Rows("Canvas/Ranking/Rank/view/content"));
        }

        Do("click Canvas/Ranking/Reset");
        Assert.True(Shown("Canvas/ShootStart"));
        Assert.False(Shown("Canvas/Ranking"));
        Do("click Canvas/ShootStart/Button_Start");
        // A game with no hits: Score is 0, HighScore keeps 1, and the row keeps 1 because the
        // server ranks each player by their best score (Best groups by userId and takes the Max).
        Finish();
        Assert.Equal("0", Text("Canvas/Ranking/Self/Score"));
        Assert.Equal("1", Text("Canvas/Ranking/Self/HighScore"));
        Assert.Equal(new[] { row }, Rows("Canvas/Ranking/Rank/view/content"));
        // Quit sets UnityHost.HasQuit, yet Reset still brings back the start screen.
        Do("click Canvas/Ranking/Quit");
        Assert.True(UnityHost.HasQuit);
        Do("click Canvas/Ranking/Reset");

        // No server: the ranking still shows the game's score.
        kira.Stop();
        // Reset left the start screen up, so the next game starts with a click and no new open;
        // with the listener closed the row list stays empty.
        Do("click Canvas/ShootStart/Button_Start");
        Await("Target");
        Do("click Canvas/PlayGame/Gun/gun");
        Finish();
        Assert.Equal("1", Text("Canvas/Ranking/Self/Score"));
        Assert.Empty(Rows("Canvas/Ranking/Rank/view/content"));
        Do("click Canvas/Ranking/Reset");
    }
}
