using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Screen-covering transition between scenes: Show covers the screen, Hide uncovers it, each
/// calling back when its fade is done. It survives scene loads, so the cover shown before a
/// load is taken away by the next scene. Fades run in unscaled time, because scenes are left
/// from a paused game too.
/// </summary>
public class TransitionEffectHandler : MonoBehaviour
{
    private static TransitionEffectHandler instance;

    public static TransitionEffectHandler Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Seconds a full fade takes.
    /// </summary>
    [SerializeField]
    private float fadeTime = 0.25f;

    /// <summary>
    /// How much the screen is covered: 0 clear, 1 covered.
    /// </summary>
    private float cover;

    private Coroutine fade;

    /// <summary>
    /// Callbacks of the running fade and of the fades it took over from, in calling order.
    /// </summary>
    private readonly List<Action> waiting = new List<Action>();

    /// <summary>
    /// True from a Show until the Hide after it has finished.
    /// </summary>
    public bool CurrentlyTransitioning { get; private set; }

    void Awake()
    {
        // The first handler wins and survives scene loads; later copies are destroyed at once.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// Covers the screen, then loads the scene. Without a handler the scene loads at once.
    /// </summary>
    public static void LoadSceneWithTransition(string scene)
    {
        if (instance == null)
        {
            SceneManager.LoadScene(scene);
            return;
        }
        instance.Show(() => SceneManager.LoadScene(scene));
    }

    public void Show(Action onDone)
    {
        CurrentlyTransitioning = true;
        StartFade(1, onDone);
    }

    public void Hide(Action onDone = null)
    {
        StartFade(0, onDone);
    }

    /// <summary>
    /// A new fade takes over from the running one at the current cover; the callbacks of the
    /// interrupted fade run when the new one is done, before its own.
    /// </summary>
    private void StartFade(float target, Action onDone)
    {
        if (onDone != null)
        {
            waiting.Add(onDone);
        }
        if (fade != null)
        {
            StopCoroutine(fade);
        }
        fade = StartCoroutine(Fade(target));
    }

    private IEnumerator Fade(float target)
    {
        do
        {
            yield return null;
            cover = Mathf.MoveTowards(cover, target, Time.unscaledDeltaTime / fadeTime);
        }
        while (cover != target);

        fade = null;
        if (target == 0)
        {
            CurrentlyTransitioning = false;
        }
        Action[] done = waiting.ToArray();
        waiting.Clear();
        foreach (Action callback in done)
        {
            callback();
        }
    }
}
