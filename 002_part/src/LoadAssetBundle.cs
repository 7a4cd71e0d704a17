/*
 * Loads every .macasset or .winasset file from an AssetBundles folder resolved relative to the
 * application base directory. It instantiates each GameObject inside in a row along negative x, 10
 * units apart, and tags each one "3d_data" so CameraController can cycle through them. It then
 * lists bundle file names in a UI Text tagged "text" and lays checkered floor tiles along the row.
 */
using UnityEngine;

using System.IO;

using System;



public class LoadAssetBundle : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        string[] filenames = Directory.GetFiles(
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../Assets/AssetBundles"), "*");

        // count runs across all bundles and sets each instance's x; the third instance lands at x
        // = -20.
        int count = 0;
        string filenames_list = "";
        foreach (string name in filenames)
        {
            if (Path.GetExtension(name).ToLower() == ".macasset" || 
                Path.GetExtension(name).ToLower() == ".winasset" )
            {
                //Assetbundle読み込み
                AssetBundle assetBundle = AssetBundle.LoadFromFile(name);
                Debug.Log(name);
                if (assetBundle == null)
                {
                    Debug.Log("Failed to load AssetBundle!(" + name + ")");
                }
                else
                {
                    //表示
                    var assets = assetBundle.LoadAllAssets<GameObject>();
                    foreach (GameObject asset in assets)
                    {
                        GameObject obj = Instantiate(asset, new Vector3(-10 * count, 0, 0), Quaternion.identity);
                        count++;
                        obj.tag = "3d_data";
                        // The name is appended once per asset, so a bundle holding several objects
                        // is listed several times.
                        filenames_list += Path.GetFileName(name) + "\n";
                    }
                        
                    // Unload(false) releases the bundle but keeps its loaded assets, so the
                    // instances stay in the scene.
                    assetBundle.Unload(false);
                }
                
            }
        }

        GameObject.FindWithTag("text").GetComponent<UnityEngine.UI.Text>().text = filenames_list;
        
        
        //床の生成
        GameObject floor_white = (GameObject)Resources.Load("FloorWhite");
        GameObject floor_black = (GameObject)Resources.Load("FloorBlack");

        // Two tiles per instance, at z = 5 and z = -5 and x = -5 - 10*i, with colours swapping by
        // parity to form a checkerboard; i = 1 gives black at (-15, 0, 5) and white at (-15, 0,
        // -5).
        for (int i = 0; i < count; i++)
        {
            if (i % 2 == 0)
            {
                Instantiate(floor_white, new Vector3(-5-10*i, 0, 5), Quaternion.identity).tag = "floor";
                Instantiate(floor_black, new Vector3(-5-10*i, 0, -5), Quaternion.identity).tag = "floor";
            }
            else
            {
                Instantiate(floor_black, new Vector3(-5-10*i, 0, 5), Quaternion.identity).tag = "floor";
                Instantiate(floor_white, new Vector3(-5-10*i, 0, -5), Quaternion.identity).tag = "floor";
            }
        }
    }
}
