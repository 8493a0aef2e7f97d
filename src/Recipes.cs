/*
 * Builds the page-flipping recipe book from ConfigDatabase recipes. InitBook adds one Paper per
 * loop step, with a right page on the front and a left page on the back; the cover is the first
 * front and the end page the last back, so N recipes give N+1 papers. Left pages show recipe
 * details and a UI character. Each right page shows the recipe from the preceding left page and is
 * kept for ReinitPages. A flip counter in ProtectedPlayerPrefs hides the flip hint after three
 * flips.
 */
using System.Collections.Generic;
using UnityEngine;
using Hellmade.AssetsDownloader;

public class Recipes : MonoBehaviour
{
    [SerializeField]
    GameObject flipTutorial;

    Recipe[] mRecipes;

    public GameObject LpagePrefab;
    public GameObject RpagePrefab;
    public GameObject FirstPage;
    public GameObject LastPage;
    public BookPro book;

    private void Start()
    {
        // The hint stays hidden on later visits once more than two flips have been counted.
        if (Protection.ProtectedPlayerPrefs.GetInt("flips", 0) > 2)
        {
            flipTutorial.SetActive(false);
        }
    }

    List<PageRight> rightPages = new List<PageRight>(); 

    public void ReinitPages()
    {
        for (int i = 0; i < rightPages.Count; i++)
        {
            rightPages[i].InitPage();
        }
    }

    /// <summary>
    /// The counter grows by one per flip, so the hint is hidden on the third flip.
    /// </summary>
    public void BookFliped()
    {
        int current = Protection.ProtectedPlayerPrefs.GetInt("flips", 0);
        current++;
        Protection.ProtectedPlayerPrefs.SetInt("flips", current);
        if (current > 2)
        {
            flipTutorial.SetActive(false);
        }
    }
    public void InitBook()
    {
        mRecipes = ConfigDatabase.Instance.mRepices;
        rightPages.Clear();
        GameObject coverPage = Instantiate(FirstPage);
        GameObject endPage = Instantiate(LastPage);
        PageLeft lastLeft = null;
        // The loop runs Length + 1 times. With two recipes: step 0 pairs the cover with left page
        // 0, step 1 pairs right page 0 with left page 1, and step 2 pairs right page 1 with the
        // end page.
        for (int i = 0; i <= mRecipes.Length; i++)
        {
            GameObject left;
            GameObject right;
            if (i == 0)
                right = coverPage;
            else
                right = Instantiate(RpagePrefab);
            if (i == mRecipes.Length)
                left = endPage;
            else
                left = Instantiate(LpagePrefab);

            // Passing false keeps the prefabs' local layout under the book.
            left.transform.SetParent(book.transform, false);
            right.transform.SetParent(book.transform, false);


            PageLeft pLeft = left.GetComponent<PageLeft>();
            PageRight pRight = right.GetComponent<PageRight>();



            // The end page may have no PageLeft, so only real recipe pages are filled.
            if (i < mRecipes.Length && pLeft)
            {
                pLeft.energy.text = mRecipes[i].Energy.ToString();
                pLeft.blobName.text = mRecipes[i].LocalizedName;
                pLeft.blobIndex.text = "- " + (i + 1) + " -";
                pLeft.nickName.text = mRecipes[i].Name.ToString();
                pLeft.lifeTime.text = "Lifetime: " + mRecipes[i].LifeTimeInMinute.ToString() + " min";
                // The character is spawned under the positioner, shrunk to 70%, and then moved to
                // the prefab's own local position.
                pLeft.blob = Instantiate(mRecipes[i].UICharacter, pLeft.characterPositioner.transform.position, Quaternion.identity, pLeft.characterPositioner);
                pLeft.blob.transform.localScale *= 0.7f;
                pLeft.blob.transform.localPosition = mRecipes[i].UICharacter.transform.localPosition;
                pLeft.blob.ChangeState(UICharacterStates.Idle);

            }           

            // Right page i shows recipe i - 1, the recipe whose left page sits on the back of the
            // previous paper, so the two face each other when the book is open.
            if (i > 0 && pRight)
            {
                if (lastLeft)
                {

                    pRight.leftPage = lastLeft;
                }
                pRight.recipeID = i - 1;
                pRight.InitPage();
            }
            // lastLeft is updated even when this step had no PageLeft.
            lastLeft = pLeft;

            Paper newPaper = new Paper();
            newPaper.Front = right;
            newPaper.Back = left;

            // papers grows by copying into an array one element longer, and EndFlippingPaper is
            // then moved to the new last paper.
            Paper[] newPapers = new Paper[book.papers.Length + 1];

            for (int l = 0; l < book.papers.Length; l++)
            {
                newPapers[l] = book.papers[l];
            }

            newPapers[newPapers.Length - 1] = newPaper;
            book.papers = newPapers;
            book.EndFlippingPaper = book.papers.Length - 1;
            book.UpdatePages();

            // Any right page with a PageRight is kept so ReinitPages can refresh it.
            if (pRight)
                rightPages.Add(pRight);

        }

    }

    /// <summary>
    /// Assigns names to PageLeft children in transform order, starting from the last recipe and
    /// counting down, so the nth PageLeft found gets recipe Length - n. Finding more PageLeft
    /// children than there are recipes makes the index go below zero.
    /// </summary>
    public void RenameBlobs()
    {
       
        mRecipes = ConfigDatabase.Instance.mRepices;
        int mRecIndex = mRecipes.Length - 1;
        foreach (Transform t in book.transform)
        {
            if (t.GetComponent<PageLeft>())
            {
                t.GetComponent<PageLeft>().blobName.text = mRecipes[mRecIndex--].LocalizedName;
            }
        }

    }
}
