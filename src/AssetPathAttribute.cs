using System;
using UnityEngine;

/// <summary>
/// Path attribute of asset file be referenced in Resources load API.
/// </summary>
public sealed class AssetPathAttribute : PropertyAttribute
{
    #region Properties

    internal string filter;
    internal bool cutoffExtension;
    /// <summary>
    /// One slot; the constructor fills only index 0.
    /// </summary>
    internal string[] searchInFolders = new string[1];

    #endregion //Properties


    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="AssetPathAttribute"/> class.
    /// </summary>
    /// <param name="filter">Filter string. (See <see cref="UnityEditor.EditorGUIUtility.ObjectContent(UnityEngine.Object, Type)"/> about filter.)</param>
    public AssetPathAttribute(string filter, string searchInFolder, bool cutoffExtension = true)
    {
        // The extension is cut off by default.
        this.filter = filter;
        this.searchInFolders[0] = searchInFolder;
        this.cutoffExtension = cutoffExtension;
    }

    #endregion //Constructor
}
