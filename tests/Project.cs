using System;
using System.IO;

// The tests change the current folder and share Unity's scene, so none runs beside another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// A Unity project in the folder above the test program: the viewer reads ../Assets/AssetBundles
// from there.
static class Project
{
    public static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, ".."));

    // A new project holding these files, empty, under Assets/3d_data.
    public static void Make(params string[] models)
    {
        if (Directory.Exists(Path.Combine(Root, "Assets"))) Directory.Delete(Path.Combine(Root, "Assets"), true);
        File.Delete(Path.Combine(Root, "ModelImporter.json"));
        File.Delete(Path.Combine(Root, "BuildAssetBundleOptions.json"));
        Directory.CreateDirectory(Path.Combine(Root, "Assets/3d_data"));
        foreach (var model in models)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Root, "Assets/3d_data", model)));
            File.WriteAllText(Path.Combine(Root, "Assets/3d_data", model), "");
        }
    }

    // Runs a job in the project folder, as Unity's editor does.
    public static T Run<T>(Func<T> job)
    {
        var before = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(Root);
        try { return job(); }
        finally { Directory.SetCurrentDirectory(before); }
    }

    public static void Build(params string[] models)
    {
        Make(models);
        Run(() => { CreateAssetBundle.Create(); return 0; });
    }
}
