/*
 * Builds small Unity projects through Project and checks CreateAssetBundle's three entry points.
 * Create must write one Windows and one Mac bundle for each model file, and
 * MyGetBuildAssetBundleOptions must turn the true entries of BuildAssetBundleOptions.json into
 * flags. MyImporter must put ModelImporter.json onto the model's importer and write the result to
 * ModelImporterLatest.json. Every call runs inside Project.Run, because the code under test finds
 * its files from the current folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

public class CreateAssetBundleTests
{
    [Fact]
    public void CreateBuildsAWindowsAndAMacBundlePerModel()
    {
        // readme.txt is not a model and Ball.fbx sits in a subfolder, yet the expected list has no
        // readme bundle and names Ball by its file name alone.
        Project.Build("Cube.obj", "sub/Ball.fbx", "Island.dae", "readme.txt");
        // Again, over the bundles of the first run, where lower case turns I into a dotless i.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
        try { Project.Run(() => { CreateAssetBundle.Create(); return 0; }); }
        finally { CultureInfo.CurrentCulture = culture; }
        var bundles = Directory.GetFiles(Path.Combine(Project.Root, "Assets/AssetBundles")).Select(Path.GetFileName);
        // Ordinal order makes the check independent of listing order and of the culture, and
        // exactly six names means the second run left no extra files beside the first run's
        // bundles.
        Assert.Equal(new[] { "Ball.MacAsset", "Ball.WinAsset", "Cube.MacAsset", "Cube.WinAsset", "Island.MacAsset", "Island.WinAsset" },
                     bundles.OrderBy(n => n, StringComparer.Ordinal));
        Assert.True(File.Exists(Path.Combine(Project.Root, "ModelImporterLatest.json")));
    }

    [Fact]
    public void OptionsAreTheBitsSetInTheJsonOrNone()
    {
        Project.Make();
        // Make deletes BuildAssetBundleOptions.json, so with no file the options come out as 0,
        // which is None.
        Assert.Equal(0, (int)Project.Run(CreateAssetBundle.MyGetBuildAssetBundleOptions));
        File.WriteAllText(Path.Combine(Project.Root, "BuildAssetBundleOptions.json"),
            "{\"UncompressedAssetBundle\":true,\"ChunkBasedCompression\":true,\"DisableLoadAssetByFileNameWithExtension\":true}");
        // In the stub's enum these are bits 0, 8 and 13, so the expected value is 1 + 256 + 8192 =
        // 8449.
        Assert.Equal(1 << 0 | 1 << 8 | 1 << 13, (int)Project.Run(CreateAssetBundle.MyGetBuildAssetBundleOptions));
    }

    /// <summary>
    /// The stub keeps one importer per file for the whole run, so each call starts from the
    /// settings the previous call left, which is why Medium is still there after the unknown name.
    /// </summary>
    static JsonElement Import(string json)
    {
        File.WriteAllText(Path.Combine(Project.Root, "ModelImporter.json"), json);
        Project.Run(() => CreateAssetBundle.MyImporter("Assets/3d_data/Cube.fbx"));
        return JsonDocument.Parse(File.ReadAllText(Path.Combine(Project.Root, "ModelImporterLatest.json"))).RootElement;
    }

    [Fact]
    public void ImporterSettingsLandOnTheImporterAndAreSaved()
    {
        Project.Make("Cube.fbx");
        var settings = "{\"globalScale\":2.5,\"bakeAxisConversion\":true,\"importBlendShapes\":true,\"importVisibility\":true," +
            "\"importCameras\":true,\"importLights\":true,\"preserveHierarchy\":true,\"sortHierarchyByName\":true," +
            "\"meshCompression\":\"Medium\",\"meshOptimizationFlags\":\"Everything\",\"addCollider\":true,\"keepQuads\":true," +
            "\"weldVertices\":true,\"importBlendShapeNormals\":\"Calculate\",\"importNormals\":\"None\"," +
            "\"normalCalculationMode\":\"AngleWeighted\",\"normalSmoothingSource\":\"FromAngle\",\"normalSmoothingAngle\":60," +
            "\"importTangents\":\"CalculateMikk\",\"materialImportMode\":\"ImportViaMaterialDescription\"}";
        var latest = Import(settings);
        foreach (var setting in JsonDocument.Parse(settings).RootElement.EnumerateObject())
        {
            // Comparing raw JSON text checks the form as well as the value: enums must be saved as
            // names and numbers as written, such as 2.5 and 60.
            Assert.Equal(setting.Value.GetRawText(), latest.GetProperty(setting.Name).GetRawText());
        }
        // The old names of the material modes, and an unknown name that leaves the value as it was.
        latest = Import("{\"materialImportMode\":\"LegacyImport\",\"meshCompression\":\"Ultra\"}");
        Assert.Equal("ImportStandard", latest.GetProperty("materialImportMode").GetString());
        Assert.Equal("Medium", latest.GetProperty("meshCompression").GetString());
        Assert.Equal("ImportViaMaterialDescription", Import("{\"materialImportMode\":\"Import\"}").GetProperty("materialImportMode").GetString());
    }
}
