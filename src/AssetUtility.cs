using UnityEngine;

public static class AssetUtility {
    /// <summary>
    /// absolutePath must start with Application.dataPath: ".../Project/Assets/Art/a.png" gives
    /// "Assets/Art/a.png". A shorter path throws.
    /// </summary>
    public static string AbsoluteToRelativePath(string absolutePath)
    {
        string relativePath = absolutePath.Substring(Application.dataPath.Length).Replace('\\', '/');
        relativePath = "Assets" + relativePath;
        return relativePath;
    }

    /// <summary>
    /// Generates instance from prefab, you must give caution to use wrong asset path.
    /// </summary>
    /// <typeparam name="T">Type of prefab</typeparam>
    /// <param name="assetPath">Asset path (cutoffExtension is not support.)</param>
    /// <returns></returns>
    public static T CreateInstance<T>(string assetPath) where T : Object
    {
        // The path is relative to a Resources folder, without extension. A missing asset or wrong
        // type returns null.
        var prefab = Resources.Load<T>(assetPath);
        if (prefab == null)
        {
            return null;
        }

        var obj = Object.Instantiate(prefab);
        // Drops "(Clone)" so the instance keeps the prefab's name.
        obj.name = obj.name.Replace("(Clone)", "");
        return obj;
    }

    public static T CreateInstance<T>(string assetPath, Vector3 position, Quaternion rotation) where T : Object
    {
        var prefab = Resources.Load<T>(assetPath);
        if (prefab == null)
        {
            return null;
        }

        var obj = Object.Instantiate(prefab, position, rotation);
        obj.name = obj.name.Replace("(Clone)", "");
        return obj;
    }
}
