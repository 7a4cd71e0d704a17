#if UNITY_EDITOR
using UnityEngine;
using UnityEditor;

public class CreateAssetBundle {
    [System.Serializable]
    public class BuildAssetBundleOptionsJson {
        public bool UncompressedAssetBundle = false;
        public bool DisableWriteTypeTree = false;
        public bool DeterministicAssetBundle = false;
        public bool ForceRebuildAssetBundle = false;
        public bool IgnoreTypeTreeChanges = false;
        public bool AppendHashToAssetBundleName = false;
        public bool ChunkBasedCompression = false;
        public bool StrictMode = false;
        public bool DryRunBuild = false;
        public bool DisableLoadAssetByFileName = false;
        public bool DisableLoadAssetByFileNameWithExtension = false;
    }
    public static BuildAssetBundleOptions MyGetBuildAssetBundleOptions() {
        var build_assetbundle_options = BuildAssetBundleOptions.None;
        var ba_path = System.IO.Path.Combine(Application.dataPath, "../BuildAssetBundleOptions.json");
        if (System.IO.File.Exists(ba_path)) {
            BuildAssetBundleOptionsJson ba_param = JsonUtility.FromJson<BuildAssetBundleOptionsJson>(
                System.IO.File.ReadAllText(ba_path));
            Debug.Log(
                $"BuildAssetBundleOptions.UncompressedAssetBundle:{(ba_param.UncompressedAssetBundle?"ON":"OFF")}\n"+
                $"BuildAssetBundleOptions.DisableWriteTypeTree:{(ba_param.DisableWriteTypeTree ? "ON" : "OFF")}\n"+
                $"BuildAssetBundleOptions.DeterministicAssetBundle:{(ba_param.DeterministicAssetBundle ? "ON" : "OFF")}\n"+
                $"BuildAssetBundleOptions.ForceRebuildAssetBundle:{(ba_param.ForceRebuildAssetBundle ? "ON" : "OFF")}\n"+
                $"BuildAssetBundleOptions.IgnoreTypeTreeChanges:{(ba_param.IgnoreTypeTreeChanges ? "ON" : "OFF")}\n"+
                $"BuildAssetBundleOptions.AppendHashToAssetBundleName:{(ba_param.AppendHashToAssetBundleName ? "ON" : "OFF")}\n"+
                $"BuildAssetBundleOptions.ChunkBasedCompression:{(ba_param.ChunkBasedCompression ? "ON" : "OFF")}\n"+
                $"BuildAssetBundleOptions.StrictMode:{(ba_param.StrictMode ? "ON" : "OFF")}\n"+
                $"BuildAssetBundleOptions.DryRunBuild:{(ba_param.DryRunBuild ? "ON" : "OFF")}\n"+
                $"BuildAssetBundleOptions.DisableLoadAssetByFileName:{(ba_param.DisableLoadAssetByFileName ? "ON" : "OFF")}\n"+
                $"BuildAssetBundleOptions.DisableLoadAssetByFileNameWithExtension:{(ba_param.DisableLoadAssetByFileNameWithExtension ? "ON" : "OFF")}\n");
            if (ba_param.UncompressedAssetBundle) {
                build_assetbundle_options |= BuildAssetBundleOptions.UncompressedAssetBundle; }
            if (ba_param.DisableWriteTypeTree) {
                build_assetbundle_options |= BuildAssetBundleOptions.DisableWriteTypeTree; }
            if (ba_param.DeterministicAssetBundle) {
                build_assetbundle_options |= BuildAssetBundleOptions.DeterministicAssetBundle; }
            if (ba_param.ForceRebuildAssetBundle) {
                build_assetbundle_options |= BuildAssetBundleOptions.ForceRebuildAssetBundle; }
            if (ba_param.IgnoreTypeTreeChanges) {
                build_assetbundle_options |= BuildAssetBundleOptions.IgnoreTypeTreeChanges; }
            if (ba_param.AppendHashToAssetBundleName) {
                build_assetbundle_options |= BuildAssetBundleOptions.AppendHashToAssetBundleName; }
            if (ba_param.ChunkBasedCompression) {
                build_assetbundle_options |= BuildAssetBundleOptions.ChunkBasedCompression; }
            if (ba_param.StrictMode) {
                build_assetbundle_options |= BuildAssetBundleOptions.StrictMode; }
            if (ba_param.DryRunBuild) {
                build_assetbundle_options |= BuildAssetBundleOptions.DryRunBuild; }
            if (ba_param.DisableLoadAssetByFileName) {
                build_assetbundle_options |= BuildAssetBundleOptions.DisableLoadAssetByFileName; }
            if (ba_param.DisableLoadAssetByFileNameWithExtension) {
                build_assetbundle_options |= BuildAssetBundleOptions.DisableLoadAssetByFileNameWithExtension; }
        }
        return build_assetbundle_options;
    }
    [System.Serializable]
    public class ModelImporterJson {
        public float globalScale;
        public bool bakeAxisConversion = false;
        public bool importBlendShapes;
        public bool importVisibility = false;
        public bool importCameras = false;
        public bool importLights = false;
        public bool preserveHierarchy = false;
        public bool sortHierarchyByName = false;
        public string meshCompression;
        public string meshOptimizationFlags;
        public bool addCollider = false;
        public bool keepQuads = false;
        public bool weldVertices;
        public string importBlendShapeNormals;
        public string importNormals;
        public string normalCalculationMode;
        public string normalSmoothingSource;
        public float normalSmoothingAngle;
        public string importTangents;
        public string materialImportMode;
    }
    public static ModelImporter MyImporter(string file) {
        var importer = (ModelImporter)AssetImporter.GetAtPath(file);
        var im_path = System.IO.Path.Combine(Application.dataPath, "../ModelImporter.json");
        if (System.IO.File.Exists(im_path)) {
            ModelImporterJson im_param = JsonUtility.FromJson<ModelImporterJson>(
                System.IO.File.ReadAllText(im_path));
            Debug.Log(
                  $"ModelImporter.globalScale:{im_param.globalScale}\n"+
                  $"ModelImporter.bakeAxisConversion:{(im_param.bakeAxisConversion ? "ON" : "OFF")}\n"+
                  $"ModelImporter.importBlendShapes:{(im_param.importBlendShapes ? "ON" : "OFF")}\n"+
                  $"ModelImporter.importVisibility:{(im_param.importVisibility ? "ON" : "OFF")}\n"+
                  $"ModelImporter.importCameras:{(im_param.importCameras ? "ON" : "OFF")}\n"+
                  $"ModelImporter.importLights:{(im_param.importLights ? "ON" : "OFF")}\n"+
                  $"ModelImporter.preserveHierarchy:{(im_param.preserveHierarchy ? "ON" : "OFF")}\n"+
                  $"ModelImporter.sortHierarchyByName:{(im_param.sortHierarchyByName ? "ON" : "OFF")}\n"+
                  $"ModelImporter.meshCompression:{im_param.meshCompression}\n"+
                  $"ModelImporter.meshOptimizationFlags:{im_param.meshOptimizationFlags}\n"+
                  $"ModelImporter.addCollider:{(im_param.addCollider ? "ON" : "OFF")}\n"+
                  $"ModelImporter.keepQuads:{(im_param.keepQuads ? "ON" : "OFF")}\n"+
                  $"ModelImporter.weldVertices:{(im_param.weldVertices ? "ON" : "OFF")}\n"+
                  $"ModelImporter.importBlendShapeNormals:{im_param.importBlendShapeNormals}\n"+
                  $"ModelImporter.importNormals:{im_param.importNormals}\n"+
                  $"ModelImporter.normalCalculationMode:{im_param.normalCalculationMode}\n"+
                  $"ModelImporter.normalSmoothingSource:{im_param.normalSmoothingSource}\n"+
                  $"ModelImporter.normalSmoothingAngle:{im_param.normalSmoothingAngle}\n"+
                  $"ModelImporter.importTangents:{im_param.importTangents}\n"+
                  $"ModelImporter.materialImportMode:{im_param.materialImportMode}\n");
            importer.globalScale = im_param.globalScale;
            importer.bakeAxisConversion = im_param.bakeAxisConversion;
            importer.importBlendShapes = im_param.importBlendShapes;
            importer.importVisibility = im_param.importVisibility;
            importer.importCameras = im_param.importCameras;
            importer.importLights = im_param.importLights;
            importer.preserveHierarchy = im_param.preserveHierarchy;
            importer.sortHierarchyByName = im_param.sortHierarchyByName;
            switch (im_param.meshCompression) {
            case "Off":		importer.meshCompression = ModelImporterMeshCompression.Off; break;
            case "Low":		importer.meshCompression = ModelImporterMeshCompression.Low; break;
            case "Medium":	importer.meshCompression = ModelImporterMeshCompression.Medium; break;
            case "High":	importer.meshCompression = ModelImporterMeshCompression.High; break;
            default: break;
            }
            switch (im_param.meshOptimizationFlags) {
            case "Everything":		importer.meshOptimizationFlags = MeshOptimizationFlags.Everything; break;
            case "PolygonOrder":	importer.meshOptimizationFlags = MeshOptimizationFlags.PolygonOrder; break;
            case "VertexOrder":		importer.meshOptimizationFlags = MeshOptimizationFlags.VertexOrder; break;
            default: break;
            }
            importer.addCollider = im_param.addCollider;
            importer.keepQuads = im_param.keepQuads;
            importer.weldVertices = im_param.weldVertices;
            switch (im_param.importBlendShapeNormals) {
            case "Import":		importer.importBlendShapeNormals = ModelImporterNormals.Import; break;
            case "Calculate":	importer.importBlendShapeNormals = ModelImporterNormals.Calculate; break;
            case "None":		importer.importBlendShapeNormals = ModelImporterNormals.None; break;
            default: break;
            }
            switch (im_param.importNormals) {
            case "Import":		importer.importNormals = ModelImporterNormals.Import; break;
            case "Calculate":	importer.importNormals = ModelImporterNormals.Calculate; break;
            case "None":		importer.importNormals = ModelImporterNormals.None; break;
            default: break;
            }
            switch (im_param.normalCalculationMode) {
            case "Unweighted_Legacy":	importer.normalCalculationMode = ModelImporterNormalCalculationMode.Unweighted_Legacy; break;
            case "Unweighted":			importer.normalCalculationMode = ModelImporterNormalCalculationMode.Unweighted; break;
            case "AreaWeighted":		importer.normalCalculationMode = ModelImporterNormalCalculationMode.AreaWeighted; break;
            case "AngleWeighted":		importer.normalCalculationMode = ModelImporterNormalCalculationMode.AngleWeighted; break;
            case "AreaAndAngleWeighted":importer.normalCalculationMode = ModelImporterNormalCalculationMode.AreaAndAngleWeighted; break;
            default: break;
            }
            switch (im_param.normalSmoothingSource) {
            case "PreferSmoothingGroups":	importer.normalSmoothingSource = ModelImporterNormalSmoothingSource.PreferSmoothingGroups; break;
            case "FromSmoothingGroups":		importer.normalSmoothingSource = ModelImporterNormalSmoothingSource.FromSmoothingGroups; break;
            case "FromAngle":				importer.normalSmoothingSource = ModelImporterNormalSmoothingSource.FromAngle; break;
            case "None":					importer.normalSmoothingSource = ModelImporterNormalSmoothingSource.None; break;
            default: break;
            }
            importer.normalSmoothingAngle = im_param.normalSmoothingAngle;
            switch (im_param.importTangents) {
            case "Import":							importer.importTangents = ModelImporterTangents.Import; break;
            case "CalculateLegacy":					importer.importTangents = ModelImporterTangents.CalculateLegacy; break;
            case "None":							importer.importTangents = ModelImporterTangents.None; break;
            case "CalculateMikk":					importer.importTangents = ModelImporterTangents.CalculateMikk; break;
            case "CalculateLegacyWithSplitTangents":importer.importTangents = ModelImporterTangents.CalculateLegacyWithSplitTangents; break;
            default: break;
            }
            switch (im_param.materialImportMode) {
            case "None":							importer.materialImportMode = ModelImporterMaterialImportMode.None; break;
            case "ImportStandard":
            case "LegacyImport":					importer.materialImportMode = ModelImporterMaterialImportMode.ImportStandard; break;
            case "Import":
            case "ImportViaMaterialDescription":	importer.materialImportMode = ModelImporterMaterialImportMode.ImportViaMaterialDescription; break;
            default: break;
            }
        }
        ModelImporterJson param = new ModelImporterJson {
            globalScale = importer.globalScale,
            bakeAxisConversion = importer.bakeAxisConversion,
            importBlendShapes = importer.importBlendShapes,
            importVisibility = importer.importVisibility,
            importCameras = importer.importCameras,
            importLights = importer.importLights,
            preserveHierarchy = importer.preserveHierarchy,
            sortHierarchyByName = importer.sortHierarchyByName,
            meshCompression = importer.meshCompression.ToString(),
            meshOptimizationFlags = importer.meshOptimizationFlags.ToString(),
            addCollider = importer.addCollider,
            keepQuads = importer.keepQuads,
            weldVertices = importer.weldVertices,
            importBlendShapeNormals = importer.importBlendShapeNormals.ToString(),
            importNormals = importer.importNormals.ToString(),
            normalCalculationMode = importer.normalCalculationMode.ToString(),
            normalSmoothingSource = importer.normalSmoothingSource.ToString(),
            normalSmoothingAngle = importer.normalSmoothingAngle,
            importTangents = importer.importTangents.ToString(),
            materialImportMode = importer.materialImportMode.ToString()
        };
        string jsonText = JsonUtility.ToJson(param,true);
        im_path = System.IO.Path.Combine(Application.dataPath, "../ModelImporterLatest.json");
        System.IO.File.WriteAllText(im_path, jsonText);
        return importer;
    }

    public static void Create() {
        string[] patterns = { "*.fbx", "*.dae", "*.3ds", "*.dxf", "*.obj" };
        var paths = new System.Collections.Generic.HashSet<string>();
        var build_assetbundle_options = MyGetBuildAssetBundleOptions();
        Debug.Log($"BuildAssetBundleOptions=0x{build_assetbundle_options.ToString("X")}");
        Debug.Log($"CreateAssetBundle for Windows.");
        foreach (var pattern in patterns) {
            var source = System.IO.Path.Combine(Application.dataPath, "3d_data");
            foreach (var file in System.IO.Directory.GetFiles(
                                     source, 
                                     pattern,
                                     System.IO.SearchOption.AllDirectories)) {
                string relfile = file.Substring(source.Length + 1);
                var importer = MyImporter("Assets/3d_data/" + relfile);
                string base_name = System.IO.Path.GetFileNameWithoutExtension(file) + ".WinAsset";
                importer.assetBundleName = base_name;
                importer.SaveAndReimport();
                paths.Add(base_name);
            }
        }
        var assetBundleDirectory = "Assets/AssetBundles";
        Debug.Log($"[CreateAssetBundle.assetBundleDirectory(Windows)->{assetBundleDirectory}]");
        if (!System.IO.Directory.Exists(assetBundleDirectory)) {
            System.IO.Directory.CreateDirectory(assetBundleDirectory); }
        Debug.Log($"CreateAssetBundle.BuildAssetBundles(Windows)");
        BuildPipeline.BuildAssetBundles(assetBundleDirectory,
        								build_assetbundle_options,
        								BuildTarget.StandaloneWindows);
        foreach (var path in paths) {
            var new_path = System.IO.Path.Combine(assetBundleDirectory, path);
            var built_file = new System.IO.FileInfo(System.IO.Path.Combine(assetBundleDirectory, path.ToLowerInvariant()));
            built_file.MoveTo(new_path, true);
        }

        Debug.Log($"CreateAssetBundle for OSX.");
        paths.Clear();
        foreach (var pattern in patterns) {
            var source = System.IO.Path.Combine(Application.dataPath, "3d_data");
            foreach (var file in System.IO.Directory.GetFiles(
                                     source, 
                                     pattern,
                                     System.IO.SearchOption.AllDirectories)) {
                string relfile = file.Substring(source.Length + 1);
                var importer = MyImporter("Assets/3d_data/" + relfile);
                string base_name = System.IO.Path.GetFileNameWithoutExtension(file) + ".MacAsset";
                importer.assetBundleName = base_name;
                importer.SaveAndReimport();
                paths.Add(base_name);
            }
        }
        Debug.Log($"CreateAssetBundle.BuildAssetBundles(OSX)");
        BuildPipeline.BuildAssetBundles(assetBundleDirectory,
        								build_assetbundle_options,
        								BuildTarget.StandaloneOSX);
        foreach (var path in paths) {
            var new_path = System.IO.Path.Combine(assetBundleDirectory, path);
            var built_file = new System.IO.FileInfo(System.IO.Path.Combine(assetBundleDirectory, path.ToLowerInvariant()));
            built_file.MoveTo(new_path, true);
        }

        Debug.Log($"CreateAssetBundle.Exit");
    }
}
#endif
