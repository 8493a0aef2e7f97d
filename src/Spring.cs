/*
 * Counts Player-tagged objects entering its trigger and shows the count against
 * requiredNumberToJump in a UI text. The first entrant must be the controlled character, otherwise
 * the spring locks as used. SpringAway, once enough valid characters stand on it, lerps each of
 * them toward the target by coroutine and marks the spring used. Each arrival clears the list and
 * re-enables the body's physics and the character mover.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Spring : MonoBehaviour
{
    public int requiredNumberToJump = 2;

    public List<GameObject> charactersStanding = new List<GameObject>();
    public Text numberText;
    public float timeToSpring = 1f;
    public GameObject target;

    bool allCharactersInside = false;

    private bool alreadyUsed = false;
    
    void Awake()
    {
        // Shows the starting count, for example "0/2" with the defaults.
        numberText.text = charactersStanding.Count + "/" + requiredNumberToJump;
    }
    
    void OnTriggerEnter2D(Collider2D other)
    {
        if (!alreadyUsed)
        {
            // The Contains check keeps the same object from being counted twice.
            if (other.CompareTag("Player") && !charactersStanding.Contains(other.gameObject))
            {
                // A character other than the controlled one arriving first locks the spring for
                // good.
                if (charactersStanding.Count == 0 && other.gameObject != CharacterHandler.Instance.ActualCharacter.gameObject)
                {
                    alreadyUsed = true;
                    return;
                }
                
                charactersStanding.Add(other.gameObject);
                // The display caps at the required number, so a third character with the default
                // of 2 still shows "2/2".
                if (charactersStanding.Count <= requiredNumberToJump)
                {
                    numberText.text = charactersStanding.Count + "/" + requiredNumberToJump;
                }
                else
                {
                    numberText.text = requiredNumberToJump + "/" + requiredNumberToJump;
                }
            }
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// Once the required number stands on it, launches every standing character toward the target
    /// once, then marks the spring as used so later entries are ignored.
    /// </summary>
    void SpringAway()
    {
        // allin is true only with enough entries, and it turns false if any entry has since been
        // destroyed.
        var allin = charactersStanding.Count >= requiredNumberToJump;
        foreach (var character in charactersStanding)
        {
            allin = allin && character != null;
        }

        if (!allin)
        {
            return;
        }

        foreach (var character in charactersStanding)
        {
            StartCoroutine(SpringCharacterToTarget(character));
        }

        alreadyUsed = true;
    }

    IEnumerator SpringCharacterToTarget(GameObject obj)
    {
        while (Vector2.Distance(new Vector2(obj.transform.position.x, obj.transform.position.y), new Vector2(target.transform.position.x, target.transform.position.y)) > 1f)
        {
            // Each frame covers 5 * deltaTime of the remaining distance, so the motion slows as it
            // nears the target and stops within 1 unit.
            obj.transform.position = Vector2.Lerp(new Vector2(obj.transform.position.x, obj.transform.position.y), new Vector2(target.transform.position.x, target.transform.position.y), Time.deltaTime * 5f);
            yield return null;
        }
        
        // Clears the shared list on each arrival; other flights still in progress keep their own
        // object references.
        charactersStanding.Clear();
        obj.GetComponent<Rigidbody2D>().isKinematic = false;
        obj.GetComponent<CharacterMover>().enabled = true;
    }
}
