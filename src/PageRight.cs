/*
 * Right-hand recipe page. InitPage reads the recipe at recipeID from ConfigDatabase, shows its
 * five resource counts and DNA price, and shows the locked or unlocked panel based on Owned.
 * Unlock and AddPieces change the recipe's fragments, save, and refresh the page.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageRight : MonoBehaviour
{
    public delegate void pageUnlock();

    [SerializeField] private Text   Vial1;
    [SerializeField] private Text   Vial2;
    [SerializeField] private Text   Black;
    [SerializeField] private Text   Vial4;
    [SerializeField] private Text   Vial5;
    [SerializeField] private Text   Pieces;
    [SerializeField] private Text   Price;
    [SerializeField] private GameObject lockedPage;
    [SerializeField] private GameObject unlockedPage;
    public int                          recipeID;
    public GameObject                   unlockButton;
    public pageUnlock                   pageUnlocked; 
    public PageLeft                     leftPage;

    public void SetPageState(bool locked)
    {
        lockedPage.SetActive(locked);
        // activeSelf reflects the value just set, so the two panels are always in opposite states.
        unlockedPage.SetActive(!lockedPage.activeSelf);
    }
    
    public void Unlock()
    {               
        // Spends maxRecipeSnippet DNA, then sets the fragments to the maximum and raises
        // pageUnlocked. InitPage refreshes the page even when the spend fails.
        if (Profile.Instance.UseDNA(ConfigDatabase.Instance.mRepices[recipeID].maxRecipeSnippet))
        {
            ConfigDatabase.Instance.mRepices[recipeID].ActualRecipeFramgnet = ConfigDatabase.Instance.mRepices[recipeID].maxRecipeSnippet;
            ConfigDatabase.Instance.mRepices[recipeID].Save();
            if (pageUnlocked != null)
                pageUnlocked();
        }
        InitPage();
    }  

    public void InitPage()
    {
        // resourcesCount needs at least five comma-separated parts, for example "2,0,1,3,0"; with
        // fewer, the indexing throws.
        string[] tempResourceCount = ConfigDatabase.Instance.mRepices[recipeID].resourcesCount.Split(
        new char[] { ',' });
        Vial1.text = tempResourceCount[0];
        Vial2.text = tempResourceCount[1];
        Black.text = tempResourceCount[2];
        Vial4.text = tempResourceCount[3];
        Vial5.text = tempResourceCount[4];
        Price.text = ConfigDatabase.Instance.mRepices[recipeID].maxRecipeSnippet.ToString();

        SetPageState(!ConfigDatabase.Instance.mRepices[recipeID].Owned); 
    }

    public void AddPieces()
    {
        // Adds exactly one fragment per call and saves it straight away.
        ConfigDatabase.Instance.mRepices[recipeID].ActualRecipeFramgnet++;
        ConfigDatabase.Instance.mRepices[recipeID].Save();
        InitPage();
    }
}
