/*
 * Drives the viewer through Program.Play with scripted input lines. The tests check the line
 * printed after each frame (camera pose, shown model names, floor tile count) and the scene
 * objects left after loading. Each test builds a project first, because the viewer loads the
 * bundles under Assets/AssetBundles. The constructor empties the scene because GameObject.scene is
 * static and shared by every test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ViewerTests
{
    // Each test plays a scene of its own.
    public ViewerTests() => Clear();

    static void Clear()
    {
        // Passing true also finds inactive objects such as hidden tiles or unshown models, which
        // FindGameObjectsWithTag would miss.
        foreach (var o in UnityEngine.Object.FindObjectsOfType<GameObject>(true)) UnityEngine.Object.DestroyImmediate(o);
    }

    // The line printed after each frame.
    static string[] Play(string input)
    {
        var output = new StringWriter();
        Program.Play(new StringReader(input), output);
        // Play first prints the loader's file list, so only the lines starting with position are
        // kept, one for each input line that was played.
        return output.ToString().Split('\n').Where(l => l.StartsWith("position ")).ToArray();
    }

    static string Camera(string frame) => frame.Substring(0, frame.IndexOf(" models"));

    // The names of the shown models.
    static string Models(string frame) => frame.Substring(frame.IndexOf('[') + 1).Split(']')[0];

    [Fact]
    public void LoadingLaysOutEachWindowsModelOnACheckeredFloor()
    {
        Project.Build("Cube.obj", "Ball.fbx", "sub/Ball.obj");
        // This file has a bundle's extension but no header; the expected list shows that it is
        // neither listed nor loaded.
        File.WriteAllText(Path.Combine(Project.Root, "Assets/AssetBundles/broken.winasset"), "\0\x7fnot a bundle");
        Play("");
        var text = GameObject.FindWithTag("text").GetComponent<UnityEngine.UI.Text>().text;
        Assert.Equal(new[] { "Ball.WinAsset", "Ball.WinAsset", "Cube.WinAsset" },
                     text.Split('\n', StringSplitOptions.RemoveEmptyEntries).OrderBy(n => n, StringComparer.Ordinal));
        var models = GameObject.FindGameObjectsWithTag("3d_data");
        Assert.Equal(new[] { "Ball(Clone)", "Ball(Clone)", "Cube(Clone)" }, models.Select(m => m.name).OrderBy(n => n));
        // Models sit 10 units apart along negative x, starting at the origin: 0, -10, -20.
        Assert.Equal(new[] { "(-20.00, 0.00, 0.00)", "(-10.00, 0.00, 0.00)", "(0.00, 0.00, 0.00)" },
                     models.Select(m => m.transform.position).OrderBy(p => p.x).Select(p => p.ToString()));
        // Each model gets two tiles, at its x minus 5 and z of plus and minus 5, with colours
        // alternating so that neighbouring tiles differ.
        Assert.Equal(new[] { "FloorWhite(Clone) (-5.00, 0.00, 5.00)", "FloorBlack(Clone) (-5.00, 0.00, -5.00)",
                             "FloorBlack(Clone) (-15.00, 0.00, 5.00)", "FloorWhite(Clone) (-15.00, 0.00, -5.00)",
                             "FloorWhite(Clone) (-25.00, 0.00, 5.00)", "FloorBlack(Clone) (-25.00, 0.00, -5.00)" },
                     GameObject.FindGameObjectsWithTag("floor").Select(f => f.name + " " + f.transform.position));
    }

    [Fact]
    public void WMovesFiveTimesAsFarAsUpArrowAndOppositeKeysCancel()
    {
        Project.Build("Cube.obj");
        var frames = Play("W\nUpArrow\nW S UpArrow DownArrow\nD A RightArrow LeftArrow\nE Q PageUp PageDown");
        // W alone moves 0.25 forward. UpArrow then adds 0.05, a fifth as much, and the later
        // frames stay at 0.30 because each opposite pair cancels.
        Assert.Equal("position (0.00, 0.00, 0.25) eulerAngles (0.00, 0.00, 0.00)", Camera(frames[0]));
        Assert.All(frames.Skip(1), f => Assert.Equal("position (0.00, 0.00, 0.30) eulerAngles (0.00, 0.00, 0.00)", Camera(f)));
    }

    [Fact]
    public void MouseDragsTurnAndMoveFromThePressPointAndTheWheelRaises()
    {
        Project.Build("Cube.obj");
        var frames = Play("Mouse0 mouse=990,540\nMouse0 mouse=792,540\nMouse0\nscroll=10\n" +
                          "Mouse1 mouse=990,540\nMouse1 mouse=792,432\nMouse1\n\nMouse1 mouse=1980,540\nMouse1 mouse=0,540");
        // A Mouse0 drag 198 px left of the press point moves x by -0.03 in every held frame, even
        // without further pointer moves. Mouse1 angles are set from the press point, not summed:
        // 198 px and 108 px (a tenth of the screen) give 9 degrees each. A full 1980 px width
        // gives 90 degrees, so 9 + 90 = 99.
        Assert.Equal(new[] {
            "position (0.00, 0.00, 0.00) eulerAngles (0.00, 0.00, 0.00)",
            "position (-0.03, 0.00, 0.00) eulerAngles (0.00, 0.00, 0.00)",
            "position (-0.06, 0.00, 0.00) eulerAngles (0.00, 0.00, 0.00)",
            "position (-0.06, 0.30, 0.00) eulerAngles (0.00, 0.00, 0.00)",
            "position (-0.06, 0.30, 0.00) eulerAngles (0.00, 0.00, 0.00)",
            "position (-0.06, 0.30, 0.00) eulerAngles (9.00, 9.00, 0.00)",
            "position (-0.06, 0.30, 0.00) eulerAngles (9.00, 9.00, 0.00)",
            "position (-0.06, 0.30, 0.00) eulerAngles (9.00, 9.00, 0.00)",
            "position (-0.06, 0.30, 0.00) eulerAngles (9.00, 9.00, 0.00)",
            "position (-0.06, 0.30, 0.00) eulerAngles (9.00, 99.00, 0.00)" }, frames.Select(Camera));
    }

    [Fact]
    public void HAndFHideAndShowTheFloorAndNAndBStepThroughTheModels()
    {
        Project.Build("Cube.obj", "Ball.fbx", "Tree.dae");
        var frames = Play("H\nF\nN\nN\n\nN\n\nN\n\nN\nB\n\nB");
        // The floor count is 0 after H and 6 after F, two tiles for each of the three models.
        Assert.Equal(new[] { "0", "6" }, frames.Take(2).Select(f => f.Substring(f.LastIndexOf(' ') + 1)));
        var every = Models(frames[0]);
        var all = every.Split(", ");
        // N held over two frames steps only once. Stepping past the last model shows every model
        // again, and B steps back.
        Assert.Equal(new[] { all[0], all[0], all[0], all[1], all[1], all[2], all[2], every, all[2], all[2], all[1] },
                     frames.Skip(2).Select(Models));

        // With no models, N and B do nothing.
        Clear();
        Project.Build();
        Assert.All(Play("N\nB"), f => Assert.EndsWith("models [] floor 0", f));
    }

    [Fact]
    public void EscapeQuits()
    {
        Project.Build("Cube.obj");
        var quits = 0;
        Action count = () => quits++;
        Application.quitting += count;
        // Escape quits in the first frame, so the W line is never played and quitting is raised
        // once.
        var frames = Play("Escape\nW");
        Application.quitting -= count;
        Assert.Equal(1, quits);
        Assert.Single(frames);
    }
}
