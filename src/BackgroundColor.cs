using System;
using UnityEngine;

/// <summary>
/// One background colour of ConfigDatabase.bgColors: the menu's section colour and a level's
/// background. name is the localization key the editor's colour selector shows.
/// </summary>
[Serializable]
public class BackgroundColor
{
    [LocalizationKey]
    public string name;

    public Color color;
}
