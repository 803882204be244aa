/*
 * Checks that open launches the game named by targetId (Snake shows SmallInTo, HiteFinger and
 * MilkCow their start screens) and saves the open JSON under the PlayerPrefs key "game".
 */
using UnityEngine;
using Xunit;

public class LauncherTests : Game
{
    [Fact]
    public void OpenGameOpensTheGameNamedByItsTargetId()
    {
        Open("Snake", "alice");
        Assert.True(Shown("SmallInTo"));
        Assert.False(Shown("Canvas"));

        Open("HiteFinger", "alice");
        Assert.False(Shown("SmallInTo"));
        Assert.True(Shown("Canvas/UIStart"));
        Assert.False(Shown("Canvas/PlayGame"));
        Assert.Contains("\"X-ACCESS-TOKEN\":\"alice\"", PlayerPrefs.GetString("game"));

        Program.Start(server);
        Open("MilkCow", "bob");
        Assert.True(Shown("Canvas/ShootStart"));
        Assert.False(Shown("Canvas/PlayGame"));
        Assert.Contains("\"X-ACCESS-TOKEN\":\"bob\"", PlayerPrefs.GetString("game"));
    }
}
