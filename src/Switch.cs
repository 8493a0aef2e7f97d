/*
 * A clickable toggle that shows OnObject when on and OffObject when off. A left click flips it and
 * then raises onSwitchClicked with the switch itself.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public class SwitchEvent : UnityEngine.Events.UnityEvent<Switch>
{

}

public class Switch : MonoBehaviour, IPointerClickHandler {
    [SerializeField]
    GameObject OnObject;

    [SerializeField]
    GameObject OffObject;

    [SerializeField]
    SwitchEvent _onSwitchClicked = new SwitchEvent();

    bool _isActive;

    public bool isOn
    {
        get
        {
            return _isActive;
        }
        set
        {
            // The setter also syncs both objects, so assigning isOn updates the visuals; Awake
            // relies on this to apply the initial state.
            _isActive = value;

            if(OnObject)
            {
                OnObject.SetActive(value);
            }
            
            if(OffObject)
            {
                OffObject.SetActive(!value);
            }
        }
    }

    public SwitchEvent onSwitchClicked
    {
        get
        {
            return _onSwitchClicked;
        }
    }

    private void Awake()
    {
        isOn = _isActive;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        isOn = !_isActive;
        onSwitchClicked.Invoke(this);
    }

}
