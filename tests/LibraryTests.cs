/*
 * Exercises helpers outside the game rules: the looping vertical scroll list, the rainbow colour
 * function, the material factory, the example wheel controller and the leaderboard upload. Scroll
 * builds its scene in code and sets list when the scene loads, so list can be used only after
 * Scroll. Cells steps a frame before it counts the children, so the last scroll's layout is in
 * place.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class LibraryTests : GameTest
{
    LoopVerticalScrollRect list;

    // A 300 high view about y 0; content's top edge at the view's top; 100 high cells.
    void Scroll(GridLayoutGroup.Constraint? grid = null)
    {
        Host.AddScene("Scroll", () =>
        {
            var view = (RectTransform)new GameObject("View", typeof(RectTransform)).transform;
            view.sizeDelta = new Vector2(100, 300);
            var content = new GameObject("Content", typeof(RectTransform));
            content.transform.position = new Vector3(0, 150, 0);
            if (grid != null)
            {
                var g = content.AddComponent<GridLayoutGroup>();
                g.constraint = grid.Value;
                g.cellSize = new Vector2(100, 100);
            }
            var cell = Host.Prefab("Cell", typeof(RectTransform));
            ((RectTransform)cell.transform).sizeDelta = new Vector2(100, 100);
            cell.AddComponent<ScrollIndexCallback1>();
            list = new GameObject("List").AddComponent<LoopVerticalScrollRect>();
            list.viewport = view;
            list.content = (RectTransform)content.transform;
            list.prefab = cell;
        });
        Host.LoadScene("Scroll");
    }

    string Cells()
    {
        Host.Frame();
        var c = list.content;
        // Names are compared as strings, which keeps single-digit cell names in order.
        return string.Join(",", Enumerable.Range(0, c.childCount).Select(i => c.GetChild(i).name).OrderBy(n => n));
    }

    [Fact]
    public void ScrollListFillsAndRecyclesCells()
    {
        Scroll();
        list.FillView();
        Assert.Equal("Cell 0,Cell 1,Cell 2", Cells());
        // By half a cell: Cell 0 is still partly in view and stays.
        list.Scroll(50);
        Assert.Equal("Cell 0,Cell 1,Cell 2,Cell 3", Cells());
        // Scrolled 150 in all, the view covers 150..450 from the content's top. Cell 0 (0..100)
        // has left and is recycled, and Cell 4 (400..500) is partly in.
        list.Scroll(100);
        Assert.Equal("Cell 1,Cell 2,Cell 3,Cell 4", Cells());
        list.Scroll(-100);
        Assert.Equal("Cell 0,Cell 1,Cell 2,Cell 3", Cells());
    }

    [Fact]
    public void GridOnlyWithFixedColumnCount()
    {
        Scroll(GridLayoutGroup.Constraint.FixedColumnCount);
        // A fixed column count logs nothing; a fixed row count logs the error text checked below.
        Assert.Equal("", log.ToString());
        Scroll(GridLayoutGroup.Constraint.FixedRowCount);
        Assert.Contains("Error: [LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint", log.ToString());
    }

    [Fact]
    public void RainbowGoesRoundHueWheel()
    {
        // Rainbow goes round the hue wheel at full strength: 0 and 1 give red, 0.5 gives cyan, and
        // the quarters give the mixes between.
        Assert.Equal(new Color(1, 0, 0), ScrollIndexCallback1.Rainbow(0));
        Assert.Equal(new Color(0.5f, 1, 0), ScrollIndexCallback1.Rainbow(0.25f));
        Assert.Equal(new Color(0, 1, 1), ScrollIndexCallback1.Rainbow(0.5f));
        Assert.Equal(new Color(0.5f, 0, 1), ScrollIndexCallback1.Rainbow(0.75f));
        Assert.Equal(new Color(1, 0, 0), ScrollIndexCallback1.Rainbow(1));
    }

    [Fact]
    public void MaterialFactoryKeepsOnePerShader()
    {
        Host.LoadShader("Lib/A");
        var f = new MaterialFactory();
        var a = f.Get("Lib/A");
        Assert.Same(a, f.Get("Lib/A"));
        var name = "Lib/" + Guid.NewGuid();
        // A GUID keeps the name from matching any loaded shader, and a shader that isn't loaded
        // throws ArgumentException.
        Assert.Throws<ArgumentException>(() => f.Get(name));
        Host.LoadShader(name);
        var b = f.Get(name);
        Assert.True(b != null);
        // Dispose destroys every material made, which shows as Unity-null after a frame; a later
        // Get makes a new one.
        f.Dispose();
        Host.Frame();
        Assert.True(a == null && b == null);
        Assert.NotSame(a, f.Get("Lib/A"));
    }

    [Fact]
    public void WheelSpinsWithArrows()
    {
        Rigidbody shown = null, bare = null;
        SpriteRenderer r = null;
        Host.AddScene("Wheel", () =>
        {
            var go = new GameObject("Wheel");
            shown = go.AddComponent<Rigidbody>();
            r = go.AddComponent<SpriteRenderer>();
            var w = go.AddComponent<ExampleWheelController>();
            w.acceleration = 600;
            w.motionVectorRenderer = r;
            go = new GameObject("Bare");
            bare = go.AddComponent<Rigidbody>();
            go.AddComponent<ExampleWheelController>().acceleration = 600;
        });
        Host.LoadScene("Wheel");
        int id = Shader.PropertyToID("_MotionAmount");
        Host.Key(KeyCode.UpArrow, true);
        Host.Frame();
        // One frame adds 600 × 1/60 s = 10 to angular velocity x, negative for the up arrow.
        Assert.Equal(-10, shown.angularVelocity.x, 3);
        Assert.Equal(0.1f, r.material.GetFloat(id), 3);
        Host.Frames(20);
        // Twenty-one frames of 10 would give 210, but speed holds at 100 and the motion amount at
        // 0.25.
        Assert.Equal(-100, shown.angularVelocity.x, 3);
        Assert.Equal(0.25f, r.material.GetFloat(id));
        Host.Key(KeyCode.UpArrow, false);
        Host.Key(KeyCode.DownArrow, true);
        Host.Frames(30);
        // Down arrow: velocity climbs from -100 to +100 in 20 of the 30 frames and holds there,
        // even on the wheel with no renderer.
        Assert.Equal(100, shown.angularVelocity.x, 3);
        Assert.Equal(-0.25f, r.material.GetFloat(id));
        Assert.Equal(100, bare.angularVelocity.x, 3);
        Assert.DoesNotContain("Error", log.ToString());
    }

    [Fact]
    public async Task AddNewHighscoreReachesTheLeaderboard()
    {
        int port = FreePort();
        using var server = HighscoreServer.Start(port);
        Boot("http://localhost:" + port);
        Highscores.Instance.AddNewHighscore("ann", 5);
        Host.Frames(3);
        // Three frames are enough for the upload to reach the server, whose list then reads
        // name|score.
        Assert.Equal("ann|5", await new HttpClient().GetStringAsync("http://localhost:" + port + "/list"));
        server.Stop();
    }

    [Fact]
    public void LeaderboardUnreachableLogsError()
    {
        Boot();
        Highscores.Instance.AddNewHighscore("ann", 5);
        Host.Frames(3);
        Assert.Contains("Error uploading the score", log.ToString());
    }
}
