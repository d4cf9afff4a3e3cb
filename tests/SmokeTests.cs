using UnityEngine;
using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void TapMatch()
    {
        Arcade();
        var (a, b) = Pair(true);
        Tap(a);
        Tap(b);
        Assert.Equal(1, GM.score);
        Assert.Equal(1, PlayerPrefs.GetInt("matchedYuerFs"));
        Assert.Null(a ? a : null);
    }
}
