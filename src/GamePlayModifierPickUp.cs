/*
 * Toggles gameplay modifiers (inverted gravity, jet pack, light speed) when the controlled
 * character touches a pickup or its linked child. An Activator tags the pickup "ActivatedPickUp",
 * applies the effect and disables its own collider and activator visual. Deactivators and
 * Notifiers act only once that tag is present. Notify starts a looping shader brightness blink
 * whose period shrinks as the character's distance grows. DeActivate stops the blinks, fades
 * brightness to zero and reverses the effect. In edit mode a red line joins the pickup to its
 * child.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePlayModifierPickUp : LevelItem
{
    public delegate void DeactivateCallBack(bool onoff);

    public GamePlayModifierPickUpTypes pickUpType;
    public ModifierFunctionality functionality;

    [ComponentInHierarchy]
    [SerializeField] private GameObject activatorObject;
    [SerializeField] private Material editorLineMaterial;

    private float brightnessValue;
    private LineRenderer line;
    private Coroutine pulse;

    public override ItemType Type
    {
        // Only AntiGravity and JetPack map to item types; any other pickup type reaching this
        // getter throws.
        get
        {
            switch (pickUpType)
            {
                case GamePlayModifierPickUpTypes.AntiGravity:
                    return ItemType.PickupAntiGravity;
                case GamePlayModifierPickUpTypes.JetPack:
                    return ItemType.PickupJetPack;
                default:
                    throw new System.NotImplementedException();
            }
        }
    }

    public override void SetPosition(int x, int y)
    {
        base.SetPosition(x, y);
        transform.position = new Vector3(x * LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE, y * LevelManager.GRID_SIZE + LevelManager.GRID_HALF_SIZE, 0f);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only the currently controlled character counts; other Player-tagged objects pass through
        // without effect.
        if (other.CompareTag("Player") && other.gameObject == CharacterHandler.Instance.ActualCharacter.gameObject)
        {
            if (functionality == ModifierFunctionality.Activator)
            {
                Activate(other.GetComponent<CharacterMover>().runningDirection, other);
            }

            // A Deactivator placed as a child fires only once its parent pickup carries the tag
            // that Activate sets.
            if (functionality == ModifierFunctionality.Deactivator && transform.parent.CompareTag("ActivatedPickUp"))
            {
                DeActivate(other.GetComponent<CharacterMover>().runningDirection);
            }

            // A Notifier sits two levels below the activated pickup, so the tag is checked on the
            // grandparent.
            if (functionality == ModifierFunctionality.Notifier && transform.parent.parent.CompareTag("ActivatedPickUp"))
            {
                Notify();
            }
        }
    }

    public void Activate(int runningDirection, Collider2D other)
    {
        // Deactivator and Notifier checks look for exactly this tag on the pickup.
        tag = "ActivatedPickUp";
        switch (pickUpType)
        {
            case GamePlayModifierPickUpTypes.AntiGravity:
                CharacterHandler.Instance.ActualCharacter.InverseGravity(true);
                break;
            case GamePlayModifierPickUpTypes.JetPack:
                GameStateController.Instance.OnJetPackPickUp.Invoke(true);
                break;
            case GamePlayModifierPickUpTypes.LightSpeed:
                GameStateController.Instance.OnLightSpeedPickUp.Invoke(true);
                break;
        }

        // Turning the collider off stops the same pickup from activating again until ResetItem
        // re-enables it.
        GetComponent<Collider2D>().enabled = false;
        activatorObject.SetActive(false);

        if (child)
        {
            ((GamePlayModifierPickUpChild)child).Activate(true);
        }
    }

    /// <summary>
    /// Re-arms the pickup; the child is left visible only in edit mode, matching what Init does.
    /// </summary>
    public void ResetItem()
    {
        GetComponent<Collider2D>().enabled = true;
        activatorObject.SetActive(true);
        if (child)
        {
            ((GamePlayModifierPickUpChild)child).Activate(GameStateController.Instance.SceneMode == SceneMode.Edit);
        }
    }

    public void DeActivate(int runningDirection)
    {
        // The blink that a notifier of this pickup (this one or one below it) started ends here.
        foreach (GamePlayModifierPickUp notifier in GetComponentsInChildren<GamePlayModifierPickUp>())
        {
            // Each notifier holds its own pulse handle, so the coroutine has to be stopped on the
            // object that started it.
            if (notifier.pulse != null)
            {
                notifier.StopCoroutine(notifier.pulse);
            }
        }
        switch (pickUpType)
        {
            case GamePlayModifierPickUpTypes.AntiGravity:
                // ZeroBrightness fades from this instance's own brightnessValue over about 0.25
                // seconds.
                StartCoroutine(ZeroBrightness());
                CharacterHandler.Instance.ActualCharacter.InverseGravity(false);
                break;
            case GamePlayModifierPickUpTypes.JetPack:
                StartCoroutine(ZeroBrightness());
                GameStateController.Instance.OnJetPackPickUp.Invoke(false);
                break;
            case GamePlayModifierPickUpTypes.LightSpeed:
                StartCoroutine(ZeroBrightness());
                GameStateController.Instance.OnLightSpeedPickUp.Invoke(false);
                break;
        }
    }

    public void Notify()
    {
        if (pulse != null)
        {
            StopCoroutine(pulse);
        }
        // Restarting keeps a single blink per pickup; entering the trigger again restarts it from
        // the beginning.
        pulse = StartCoroutine(PulseCharacter());
    }

    /// <summary>
    /// Blinks the character brightness between 0 and 0.8, looping until no character is under
    /// control or the pickup is deactivated.
    /// </summary>
    IEnumerator PulseCharacter()
    {
        // tarValue alternates between 0 and 0.8 each round, so brightness swings back and forth
        // between those two values.
        float tarValue = 0.8f;
        float period = ConfigDatabase.Instance.GravityPickUpBlinkingPeriod;
        // The starting horizontal offset from the parent is the reference distance used to scale
        // the period.
        float defDistance = transform.localPosition.x;
        while (true)
        {
            tarValue = 0.8f - tarValue;
            float timer = 0f;
            while (timer < period)
            {
                timer += Time.deltaTime;
                // Lerp clamps its factor, so brightness reaches its end value after 0.25 seconds
                // and holds there for the rest of the period.
                brightnessValue = Mathf.Lerp(tarValue, 0.8f-tarValue, timer/0.25f);
                Shader.SetGlobalFloat("_CharacterBrightness", brightnessValue);
                yield return null;
            }

            if (CharacterHandler.Instance.ActualCharacter != null)
            {
                // With a base period of 1 and the character at the reference distance, the period
                // becomes 1 - 0.4 = 0.6. At three times that distance it would be -0.2, and the
                // clamp below raises it to 0.1.
                period = ConfigDatabase.Instance.GravityPickUpBlinkingPeriod -
                         ConfigDatabase.Instance.GravityPickUpBlinkingPeriod *
                         0.4f *
                         (Vector2.Distance(
                              CharacterHandler.Instance.ActualCharacter.transform.position, transform.position) /
                          Mathf.Abs(defDistance));
                // The lower bound is 10% of the base period; there is no upper bound.
                period = Mathf.Clamp(period, ConfigDatabase.Instance.GravityPickUpBlinkingPeriod * 0.1f, float.PositiveInfinity);
            }
            else
            {
                // The blink ends once no character is under control.
                break;
            }
        }
    }

    IEnumerator ZeroBrightness()
    {
        var timer = 0f;
        // Starting from the current value lets the fade continue smoothly from wherever the blink
        // left off.
        var defValue = brightnessValue;
        while (timer <= 0.25f)
        {
            timer += Time.deltaTime;
            brightnessValue = Mathf.Lerp(defValue, 0f, timer / 0.25f);
            Shader.SetGlobalFloat("_CharacterBrightness", brightnessValue);
            yield return null;
        }
    }

    public enum GamePlayModifierPickUpTypes
    {
        AntiGravity,
        LightSpeed,
        JetPack
    }

    public enum ModifierFunctionality
    {
        Activator,
        Deactivator,
        Notifier
    }

    public override void Init(DashAtlas atlas, int x, int y, int w = 1, int h = 1)
    {
        base.Init(atlas, x, y, w, h);
        line = gameObject.GetComponent<LineRenderer>();

        // In edit mode a missing LineRenderer is added and styled as a two-point red line. In play
        // mode the renderer is removed, so LateUpdate draws nothing.
        if (GameStateController.Instance.SceneMode == SceneMode.Edit)
        {
            if (!line)
            {
                line = this.gameObject.AddComponent<LineRenderer>();
            }

            line.sortingOrder = 100;
            line.startColor = Color.red;
            line.endColor = Color.red;
            line.startWidth = 0.2f;
            line.endWidth = 0.2f;
            line.positionCount = 2;
            line.material = editorLineMaterial;

            if (child)
            {
                ((GamePlayModifierPickUpChild)child).Activate(true);
            }
        }
        else
        {
            if (line)
            {
                Destroy(line);
                line = null;
            }

            // In play mode the child stays hidden until Activate turns it on, so its deactivator
            // or notifier trigger exists only after pickup.
            if (child)
            {
                ((GamePlayModifierPickUpChild)child).Activate(false);
            }
        }
    }

    private void LateUpdate()
    {
        // Runs after movement, so the line's ends match the pickup's and child's final positions
        // for the frame.
        if (line && child)
        {
            line.SetPosition(0, transform.position);
            line.SetPosition(1, child.transform.position);
        }
    }
}
