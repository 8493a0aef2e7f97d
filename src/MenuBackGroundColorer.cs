/*
 * Drives a background shader that colors up to twelve screen sections. Start copies twelve colors
 * from ConfigDatabase.bgColors into the material. On every frame while LevelSelectorPanel is the
 * open panel, the gate positions are turned into screen-relative boundaries and packed into three
 * Vector4 properties. When any other panel is open, section coloring is switched off. The static
 * Instance is set in Start and cleared in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ALLETOR.GuiManager;

public class MenuBackGroundColorer : MonoBehaviour
{
    private static MenuBackGroundColorer instance;
    public static MenuBackGroundColorer Instance { get { return instance; } }

    private List<float> sectionPositions;
    public Image composedBackground;
    private float[] sectionScreenPositions;
    private Color currentTargetColor;

    private Material mat;

    const string sectionColoringEnabledProperty = "_EnableSectionColoring";
    const string first4SectionProperty = "_SectionScreenPositionsZeroToFour";
    const string second4SectionProperty = "_SectionScreenPositionsFourToEight";
    const string third4SectionProperty = "_SectionScreenPositionsEightToTwelve";

    const string firstColProperty = "_FirstSectionColor";
    const string secondColProperty = "_SecondSectionColor";
    const string thirdColProperty = "_ThirdSectionColor";
    const string fourthColProperty = "_FourthSectionColor";
    const string fifthColProperty = "_FifthSectionColor";
    const string sixthColProperty = "_SixthSectionColor";
    const string seventhColProperty = "_SeventhSectionColor";
    const string eighthColProperty = "_EighthSectionColor";
    const string ninthColProperty = "_NinthSectionColor";
    const string tenthColProperty = "_TenthSectionColor";
    const string eleventhColProperty = "_EleventhSectionColor";
    const string twelvfthColProperty = "_TwelvfthSectionColor";

    void Start()
    {
        // Instance stays null until this object's Start has run.
        instance = this;
        mat = composedBackground.material;

        // bgColors needs at least twelve entries, or indexing throws.
        mat.SetColor(firstColProperty, ConfigDatabase.Instance.bgColors[0].color);
        mat.SetColor(secondColProperty, ConfigDatabase.Instance.bgColors[1].color);
        mat.SetColor(thirdColProperty, ConfigDatabase.Instance.bgColors[2].color);
        mat.SetColor(fourthColProperty, ConfigDatabase.Instance.bgColors[3].color);
        mat.SetColor(fifthColProperty, ConfigDatabase.Instance.bgColors[4].color);
        mat.SetColor(sixthColProperty, ConfigDatabase.Instance.bgColors[5].color);
        mat.SetColor(seventhColProperty, ConfigDatabase.Instance.bgColors[6].color);
        mat.SetColor(eighthColProperty, ConfigDatabase.Instance.bgColors[7].color);
        mat.SetColor(ninthColProperty, ConfigDatabase.Instance.bgColors[8].color);
        mat.SetColor(tenthColProperty, ConfigDatabase.Instance.bgColors[9].color);
        mat.SetColor(eleventhColProperty, ConfigDatabase.Instance.bgColors[10].color);
        mat.SetColor(twelvfthColProperty, ConfigDatabase.Instance.bgColors[11].color);



    }
    void OnDestroy()
    {
        instance = null;
    }

    public void SetColor(Color color)
    {
        if (currentTargetColor != color)
        {
            currentTargetColor = color;
        }
    }
    void Update()
    {
        bool levelSelectorOpen = GuiPanelManager.Instance.GetCurrentlyOpenPanelID() == "LevelSelectorPanel";
        // Convert gives 1 when the selector is open and 0 otherwise, so the shader flag is 0 or 1.
        mat.SetInt(sectionColoringEnabledProperty, Mathf.Min(System.Convert.ToInt32(levelSelectorOpen), 1));

        if (levelSelectorOpen)
        {
            // Positions are fetched and the array is rebuilt every frame, so the boundaries follow
            // scrolling.
            sectionPositions = LevelSelectorPanel.Instance.GetGatePositions();

            sectionScreenPositions = new float[sectionPositions.Count];

            RectTransform levelSelectorTransform = LevelSelectorPanel.Instance.scrollTransform;

            for (int i = 0; i < sectionPositions.Count; i++)
            {
                // Subtracts the scroll offset and a fixed 1024. For example, a gate at 1500 with
                // an anchored x of -300 gives 1500 - 300 - 1024 = 176.
                sectionScreenPositions[i] = sectionPositions[i] - levelSelectorTransform.anchoredPosition.x * -1 - 1024f;
            }

            float[] gatePositions = new float[12];
            // Slot 0 is always 0, and slot i holds gate i-1. For example, with 3 gates, slots 1 to
            // 3 are filled and slots 4 to 11 get 90000.
            gatePositions[0] = 0;

            // At most 11 gates fit, and any gates beyond that are left out.
            for (int i = 1; i < 12; i++)
            {
                if (i < sectionScreenPositions.Length + 1)
                    gatePositions[i] = sectionScreenPositions[i - 1];
                else
                    gatePositions[i] = 90000.0f;
            }

            // Slots 0-3, 4-7 and 8-11 go to the three vector properties in that order.
            mat.SetVector(first4SectionProperty, new Vector4(gatePositions[0], gatePositions[1], gatePositions[2], gatePositions[3]));
            mat.SetVector(second4SectionProperty, new Vector4(gatePositions[4], gatePositions[5], gatePositions[6], gatePositions[7]));
            mat.SetVector(third4SectionProperty, new Vector4(gatePositions[8], gatePositions[9], gatePositions[10], gatePositions[11]));
        }
    }

}
