/*
 * Serializable language entry: a SystemLanguage, a name and a text asset, set in the Inspector.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Language
{
    #region Editor
    /// <summary>
    /// SerializeField lets Unity save these private fields while the getters keep them read-only.
    /// </summary>
    [SerializeField]
    private SystemLanguage id;
    public SystemLanguage Id => id;

    [SerializeField]
    private string name;
    public string Name => name;

    [SerializeField]
    private TextAsset descriptiveAsset;
    public TextAsset DescriptiveAsset => descriptiveAsset;
    #endregion
}
