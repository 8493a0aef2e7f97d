/*
 * Serializable metadata for one level. Setting color to a new index looks that entry up in
 * ConfigDatabase bgColors and passes its Color to onColorChanged.
 */
using UnityEngine;

[System.Serializable]
public class GIULevelData {
    public delegate void OnColorChanged(Color color);

    public OnColorChanged onColorChanged;

    public string levelName;
    public int levelNumber;
    public string author;
    public int music;
    int _color;

    public int color
    {
        get { return _color; }
        set
        {
            // Setting the same index again raises nothing, and the bgColors lookup happens only
            // when a listener is attached.
            if (value != _color)
            {
                _color = value;
                if (onColorChanged != null)
                {
                    onColorChanged(ConfigDatabase.Instance.bgColors[value].color);
                }
            }
        }
    }

    [ReadOnly] public int numberOfPlatfroms;
    [ReadOnly] public int numberOfVials;
    [ReadOnly] public int numberOfCoins;
    [ReadOnly] public int numberOfRecipeSnippets;
    [ReadOnly] public string backPanel;
    public int worldIndex;
}
