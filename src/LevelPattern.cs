/*
 * Creates a named, clickable pattern thumbnail from a prefab. The copy gets the name on its
 * GameObject and its label, shows the texture in its RawImage, and passes its atlas to
 * LevelCanvas.SetPattern when clicked. If the atlas, the name or the prefab's label Text is null,
 * nothing is created and null is returned.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage), typeof(Button))]
public class LevelPattern : MonoBehaviour
{
    [SerializeField]
    Text name;

    [SerializeField]
    Button deleteButton;
    public Button DeleteButton => deleteButton;

    public static LevelPattern Create(LevelPattern prefab, DashAtlas atlas, string name, Texture2D texture, Transform parent = null)
    {
        if (atlas != null && name != null && prefab.name != null)
        {
            LevelPattern instance = Instantiate(prefab, parent);

            instance.gameObject.name = name;
            // name here is the serialized Text field, which hides Object.name.
            instance.name.text = name;
            instance.GetComponent<RawImage>().texture = texture;
            instance.GetComponent<Button>().onClick.AddListener(() =>
            {
                LevelCanvas.Instance.SetPattern(atlas);
            });

            instance.gameObject.SetActive(true);

            return instance;
        }

        return null;
    }
}
