/*
 * On the transition effect handler's object only, renders this camera into a fixed-size bilinear
 * ARGB32 texture published globally as _TransitionTexture, and passes each rendered image through
 * mat.
 */
using UnityEngine;

public class CreateTransitionRT : MonoBehaviour
{
    public Material mat;

    private RenderTexture rt;

    private Camera cam;

    public int effectRTWidth = 1000;

    public int effectRTHeight = 800;

    void Awake()
    {
        // On any other object Awake stops here and leaves cam and rt unset, but OnRenderImage
        // still blits through mat.
        if (TransitionEffectHandler.Instance.gameObject != gameObject)
        {
            return;
        }
        cam = GetComponent<Camera>();
        rt = new RenderTexture(effectRTWidth, effectRTHeight, 0, RenderTextureFormat.ARGB32);
        rt.filterMode = FilterMode.Bilinear;
        cam.targetTexture = rt;
        Shader.SetGlobalTexture("_TransitionTexture", rt);
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, mat);
    }
}
