/*
 * Shows one blueprint item in the UI: a preview sprite looked up in ConfigDatabase by the item
 * type, and an overlay object that is switched on when saved progress says the blueprint was
 * collected. Assigning the type or collected property updates the visuals at once, and Start does
 * both from the stored values.
 */
using UnityEngine;
using UnityEngine.UI;

public class Blueprint_UI : MonoBehaviour
{
    private bool _collected;
    public bool collected
    {
        set
        {
            _collected = value;
            SetCollectedImage(value);
        }
        get
        {
            return _collected;
        }
    }

    public UnlockableItems type_;
    public UnlockableItems type
    {
        set
        {
            type_ = value;
            SetPreviewImage();
        }
        get
        {
            return type_;
        }

    }

    [SerializeField]
    Image previewImage;
    [SerializeField]
    GameObject collectedObject;

    ConfigDatabase config;

    void Awake()
    {
        config = ConfigDatabase.Instance;
    }

    void Start()
    {
        SetPreviewImage();
        // A stored value above zero under the key Blueprint_ plus the numeric type counts as
        // collected. A missing key defaults to 0, which means not collected.
        collected = Protection.ProtectedPlayerPrefs.GetInt("Blueprint_" + (int)type, 0) > 0;
    }

    void SetPreviewImage()
    {
        int _packId = -1;
        int _id = config.GetBlueprintByType(type, out _packId);
        // A negative id means the type has no blueprint, and the sprite is left unchanged. The
        // pack id is used minus one as the array index, so it starts at 1.
        if (_id >= 0)
            previewImage.sprite = config.Blueprints[_packId - 1].blueprints[_id].itemSprite;
    }

    void SetCollectedImage(bool enable)
    {
        collectedObject.SetActive(enable);
    }
}
