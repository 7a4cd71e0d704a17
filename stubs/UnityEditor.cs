// A plain stand-in for the UnityEditor members that this project calls. Unity's editor is not on
// this machine and is not rebuilt: importers keep their settings for the run, and a bundle is a
// text file naming its target and the project paths of the models in it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace UnityEditor
{
    public enum ModelImporterMeshCompression { Off, Low, Medium, High }
    public enum MeshOptimizationFlags { Everything = -1, PolygonOrder = 1, VertexOrder = 2 }
    public enum ModelImporterNormals { Import, Calculate, None }
    public enum ModelImporterNormalCalculationMode { Unweighted_Legacy, Unweighted, AreaWeighted, AngleWeighted, AreaAndAngleWeighted }
    public enum ModelImporterNormalSmoothingSource { PreferSmoothingGroups, FromSmoothingGroups, FromAngle, None }
    public enum ModelImporterTangents { Import, CalculateLegacy, None, CalculateMikk, CalculateLegacyWithSplitTangents }
    public enum ModelImporterMaterialImportMode { None, ImportStandard, ImportViaMaterialDescription }
    [System.Flags]
    public enum BuildAssetBundleOptions
    {
        None = 0, UncompressedAssetBundle = 1 << 0, DisableWriteTypeTree = 1 << 3, DeterministicAssetBundle = 1 << 4,
        ForceRebuildAssetBundle = 1 << 5, IgnoreTypeTreeChanges = 1 << 6, AppendHashToAssetBundleName = 1 << 7,
        ChunkBasedCompression = 1 << 8, StrictMode = 1 << 9, DryRunBuild = 1 << 10, DisableLoadAssetByFileName = 1 << 12,
        DisableLoadAssetByFileNameWithExtension = 1 << 13
    }
    public enum BuildTarget { StandaloneWindows, StandaloneOSX }

    public class AssetImporter : Object
    {
        // One importer a file, by its full path, for the rest of the run.
        internal static readonly Dictionary<string, AssetImporter> importers = new Dictionary<string, AssetImporter>();
        internal string assetPath;

        // Unity keeps a bundle's name in lower case.
        string _assetBundleName;
        public string assetBundleName { get => _assetBundleName; set => _assetBundleName = value?.ToLowerInvariant(); }

        public static AssetImporter GetAtPath(string path)
        {
            var full = Path.GetFullPath(path);
            if (!File.Exists(full)) return null;
            if (!importers.TryGetValue(full, out var importer))
            {
                importers[full] = importer = new ModelImporter { assetPath = path };
            }
            return importer;
        }

        // Settings live on the instance, so there is nothing more to write.
        public void SaveAndReimport() { }
    }

    public class ModelImporter : AssetImporter
    {
        public float globalScale { get; set; } = 1;
        public bool bakeAxisConversion { get; set; }
        public bool importBlendShapes { get; set; }
        public bool importVisibility { get; set; }
        public bool importCameras { get; set; }
        public bool importLights { get; set; }
        public bool preserveHierarchy { get; set; }
        public bool sortHierarchyByName { get; set; }
        public ModelImporterMeshCompression meshCompression { get; set; }
        public MeshOptimizationFlags meshOptimizationFlags { get; set; }
        public bool addCollider { get; set; }
        public bool keepQuads { get; set; }
        public bool weldVertices { get; set; }
        public ModelImporterNormals importBlendShapeNormals { get; set; }
        public ModelImporterNormals importNormals { get; set; }
        public ModelImporterNormalCalculationMode normalCalculationMode { get; set; }
        public ModelImporterNormalSmoothingSource normalSmoothingSource { get; set; }
        public float normalSmoothingAngle { get; set; }
        public ModelImporterTangents importTangents { get; set; }
        public ModelImporterMaterialImportMode materialImportMode { get; set; }
    }

    public static class BuildPipeline
    {
        // Writes one file per assetBundleName set on the importers of this project's models, named
        // that (lower-case) name.
        public static void BuildAssetBundles(string outputPath, BuildAssetBundleOptions options, BuildTarget target)
        {
            var project = Application.dataPath + Path.DirectorySeparatorChar;
            var bundles = AssetImporter.importers.Where(i => i.Key.StartsWith(project) && File.Exists(i.Key) &&
                                                                 !string.IsNullOrEmpty(i.Value.assetBundleName))
                                   .GroupBy(i => i.Value.assetBundleName, i => i.Value.assetPath);
            foreach (var bundle in bundles)
            {
                File.WriteAllLines(Path.Combine(outputPath, bundle.Key),
                                   bundle.Prepend(AssetBundle.Header + target));
            }
        }
    }
}
