// Builds the "loadingScene" scene: the LoadingScene with its texts, tap button and hint text.
using UnityEngine;
using UnityEngine.UI;

public static class LoadingSceneBuilder
{
    /// <summary>Hints ID_HINT_1 to ID_HINT_5 are shown (the upper bound is exclusive).</summary>
    private const int NumberOfHints = 6;

    public static void Build()
    {
        GameObject canvas = global::Build.Ui(null, "Canvas");
        global::Build.Add<LoadingScene>(canvas, loading =>
        {
            loading.hintText = global::Build.Ui<Text>(canvas.transform, "Hint").gameObject;
            global::Build.Set(loading, "numberOfHints", NumberOfHints);
        });
    }
}
