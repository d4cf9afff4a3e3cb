/*
 * Checks chill mode and the menu's moving parts: falling boards, colour picks and their clearing,
 * camera shake, background shapes, spinning menu pieces and score rows. Chill boots in tap mode
 * and enters chill mode. The tests then find objects by exact name through Named, and the face on
 * top at each spawn point through TopFaces. Boards stack nine faces each, so three boards make 27
 * faces.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ChillAndEffectsTests : GameTest
{
    void Chill()
    {
        Boot("http://localhost:1", ("update2", 1), ("playerName", "tester"), ("selectingMode", 1));
        Assert.True(Host.Press("Chill"));
        Host.Frame();
    }

    static List<GameObject> Named(string name) => Host.Objects().Where(o => o.name == name).ToList();

    // The face a click at each spawn point reaches: the newest there.
    static List<GameObject> TopFaces() =>
        GM.SpawnPoints.Select(p => Named("YuerF(Clone)").Last(f => f.transform.position.x == p.transform.position.x && f.transform.position.y == p.transform.position.y)).ToList();

    static Color Colour(GameObject face) => face.GetComponent<SpriteRenderer>().color;

    [Fact]
    public void BoardsFallInWaitTimeApart()
    {
        Chill();
        Assert.Single(Named("YuerFBoard(Clone)"));
        // The first board comes at once with the chill-mode entry animation; the next two arrive
        // within 0.5 s and 1.5 s.
        Assert.Equal("YuerFBoardEnterGameMode2", Named("YuerFBoard(Clone)")[0].GetComponent<Animator>().state);
        Host.Wait(0.5f);
        Assert.Equal(2, Named("YuerFBoard(Clone)").Count);
        Host.Wait(1f);
        Assert.Equal(3, Named("YuerFBoard(Clone)").Count);
        Assert.Equal(27, Named("YuerF(Clone)").Count);
        // No clock runs here: the music keeps its pitch.
        Assert.Equal(1f, GameObject.Find("Music(Clone)").GetComponent<AudioSource>().pitch);
    }

    [Fact]
    public void PicksOfOneColourAreHighlightedAndAnyOtherPickClearsThem()
    {
        Chill();
        Host.Wait(1.5f);
        var top = TopFaces();
        // a is the first top face whose colour appears on two or more top faces, so b exists;
        // other is any top face of a different colour.
        var a = top.First(f => top.Count(g => Colour(g) == Colour(f)) >= 2);
        var b = top.First(f => f != a && Colour(f) == Colour(a));
        var other = top.First(f => Colour(f) != Colour(a));
        Tap(a);
        Tap(b);
        // Same-colour taps pile up in tap order, and each pick lights its highlight, the first
        // child's first child.
        Assert.Equal(new[] { a, b }, GM.selectedYuerFs);
        Assert.True(a.transform.GetChild(0).GetChild(0).gameObject.activeSelf);

        // A pick of another colour empties the list, turns the highlights off and shakes the
        // camera below size 5.
        Tap(other);
        Assert.Empty(GM.selectedYuerFs);
        Assert.False(a.transform.GetChild(0).GetChild(0).gameObject.activeSelf);
        Assert.True(Camera.main.orthographicSize < 5f);

        Tap(a);
        Tap(a);
        Assert.Empty(GM.selectedYuerFs);
    }

    [Fact]
    public void ClearExplodesThePicksRefillsAndChangesTheBackground()
    {
        Chill();
        Host.Wait(1.5f);
        var oldBackground = Named("BGMain(Clone)").Single();
        var top = TopFaces();
        var picks = top.Where(f => Colour(f) == Colour(top[0])).ToList();
        foreach (var face in picks) Tap(face);

        // At 2.5 s the clear has begun and ClearBG is sliding, but the picks are still listed; 1.1
        // s later they are destroyed, one explosion each.
        Host.Wait(2.5f);
        Assert.Equal("SwipeRight", Named("ClearBG")[0].GetComponent<Animation>().playing);
        Assert.Equal(picks.Count, GM.selectedYuerFs.Count);
        Host.Wait(1.1f);
        Assert.All(picks, f => Assert.True(f == null));
        Assert.Equal(picks.Count, Named("Explosion(Clone)").Count);
        // Faces are back to 27 with a fourth board. Exactly one new background replaces the old
        // one.
        Assert.Equal(27, Named("YuerF(Clone)").Count);
        Assert.Equal(4, Named("YuerFBoard(Clone)").Count);
        Assert.True(oldBackground == null);
        Assert.Single(Named("BGMain(Clone)"));
        Host.Wait(0.5f);
        Assert.Empty(Named("Explosion(Clone)"));
    }

    [Fact]
    public void CameraShakeDipsTwiceAndRestoresExactly()
    {
        Chill();
        Host.Wait(1.5f);
        var top = TopFaces();
        Tap(top[0]);
        var sizes = new List<float>();
        Tap(top.First(f => Colour(f) != Colour(top[0])));
        for (int i = 0; i < 20; i++)
        {
            sizes.Add(Camera.main.orthographicSize);
            Host.Frame();
        }
        // A dip is a frame below 5 that is the first frame or follows a frame at exactly 5: sizes
        // 4.8, 4.9, 5, 4.8, 5 hold two dips, at frames 0 and 3.
        int dips = sizes.Where((s, i) => s < 5f && (i == 0 || sizes[i - 1] == 5f)).Count();
        Assert.Equal(2, dips);
        Assert.Equal(4.8f, sizes.Min(), 3);
        Assert.Equal(5f, Camera.main.orthographicSize);
    }

    [Fact]
    public void BackgroundIsOneMainShapeAndItsShapesInPaletteColoursWithinBounds()
    {
        Chill();
        var palette = GM.myColors;
        Assert.Single(Named("BGMain(Clone)"));
        var shapes = Host.Objects().Where(o => o.name.StartsWith("BGShape")).ToList();
        Assert.Equal(4, shapes.Count);
        foreach (var shape in shapes.Append(Named("BGMain(Clone)")[0]))
        {
            Assert.Contains(Colour(shape), palette);
            Assert.InRange(shape.transform.position.x, -2.5f, 2.5f);
            Assert.InRange(shape.transform.position.y, -4.5f, 4.5f);
        }
    }

    [Fact]
    public void MenuShapesSpinAndOffScreenScoreRowsHide()
    {
        Boot("http://localhost:1", ("update2", 1), ("playerName", "tester"));
        var shape = GameObject.Find("SpinningShape").transform;
        float z = shape.localEulerAngles.z;
        Host.Frames(10);
        // Ten frames turn the shape 10 degrees about z, one per frame; Abs accepts either
        // direction.
        Assert.Equal(10f, System.Math.Abs(shape.localEulerAngles.z - z), 3);
        float y = GameObject.Find("SpinningIcon").transform.localEulerAngles.y;
        Host.Wait(1f);
        Assert.Equal(90f, GameObject.Find("SpinningIcon").transform.localEulerAngles.y - y, 1);

        Assert.True(Shown("ScoreRow2"));
        Assert.False(Shown("ScoreRow3"));
        // Rows show only while on screen: lifted 2000 units, row 1 is gone and rows 3 and 4 appear
        // after one frame.
        GameObject.Find("ScoreRows").transform.position += new Vector3(0, 2000, 0);
        Host.Frame();
        Assert.True(Shown("ScoreRow3"));
        Assert.True(Shown("ScoreRow4"));
        Assert.False(Shown("ScoreRow1"));
    }
}
