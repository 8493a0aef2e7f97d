using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Register a colorable object
/// Changes its color in game
/// </summary>
public class Colorer : MonoBehaviour
{
    // ---------------------------------------------------------- PROPERTIES -----------------------------------------------------------
    [SerializeField] fColors colors;
    [SerializeField] GameObject[] gos;

    // ------------------------------------------------------- MEHTODS & FUNCTIONS -------------------------------------------------------

    /// <summary> First set of color of an object </summary>
    void Awake()
    {
        // Applies the serialized colour as soon as the object wakes.
        SetColor(colors);
    }

    /// <summary> Set color of object with colors </summary>
    public void SetColor(fColors _colors)
    {
        colors = _colors;
        Set(_colors, gameObject);
        // Extra targets are tinted too, and null entries in the array are skipped.
        if (gos != null && gos.Length > 0)
        foreach(GameObject g in gos)
        {
            if (g != null) Set(_colors, g);
        }
    }

    void Set(fColors _colors, GameObject _go)
    {
        Image img = _go.GetComponent<Image>();
        if (img != null)
        {
            // Looking up a colour that is not in the dictionary throws KeyNotFoundException.
            img.color = Profile.Instance.DictfluidColors[_colors];
        }

        SpriteRenderer sprite = _go.GetComponent<SpriteRenderer>();
        if (sprite != null)
        {
            sprite.color = Profile.Instance.DictfluidColors[_colors];
        }

        ParticleSystemRenderer particle = _go.GetComponent<ParticleSystemRenderer>();
        if (particle != null)
        {
            // Renderer.material returns a per-renderer instance, so the tint does not change other
            // particle systems that share the material.
            particle.material.color = Profile.Instance.DictfluidColors[_colors];
        }
    } // end of Set()

} // end of Colorer
