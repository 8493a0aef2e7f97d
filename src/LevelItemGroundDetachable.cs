/*
 * A ground block that also repeats each inspector-assigned decoration once per column. Awake
 * records each template's original local position. After every resize, the copies made last time
 * are destroyed and width - 1 new copies of each template are laid out one gridSize apart.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelItemGroundDetachable : LevelItemGround {

    [SerializeField]
    RandomScaleGameObject[] randomScales;

    protected List<RandomScaleGameObject> copies;
    Vector3[] origpos;

    protected override void Awake()
    {
        base.Awake();
        // With no templates configured, origpos stays null and SetWidth returns at once, so the
        // two stay in step.
        if (randomScales == null || randomScales.Length < 1)
        {
            return;
        }
        origpos = new Vector3[randomScales.Length];
        for(int i = 0; i < randomScales.Length; i++)
        {
            origpos[i] = randomScales[i].transform.localPosition;
        }
    }

    public override void SetSize(int width, int height)
    {
        base.SetSize(width, height);
        SetWidth(width, height);
    }

    public void SetWidth(int width, int height)
    {
        if (randomScales == null || randomScales.Length < 1)
        {
            return;
        }
        if (copies == null)
        {
            copies = new List<RandomScaleGameObject>();
        }
        else
        {
            for (int i = 0; i < copies.Count; i++)
            {
                Destroy (copies[i].gameObject);
            }
            copies = new List<RandomScaleGameObject>();
        }
        for (int i = 0; i < randomScales.Length; i++)
        {
            // The template moves left by half of the extra width, and it is always measured from
            // the recorded position, so repeated resizes do not pile up shifts.
            randomScales[i].transform.localPosition = origpos[i] + Vector3.left * DashAtlas.gridSize * (width - 1) / 2;
            for (int j = 0; j < width - 1; j++)
            {
                RandomScaleGameObject sc = Instantiate(randomScales[i]);
                copies.Add(sc);
                sc.transform.SetParent(randomScales[i].transform.parent);
                // For width 3 the template sits at the original position minus gridSize, and its
                // copies at the original position and plus gridSize.
                sc.transform.localPosition = randomScales[i].transform.localPosition + Vector3.right * DashAtlas.gridSize * (j + 1);
            }
        }
    }
}
