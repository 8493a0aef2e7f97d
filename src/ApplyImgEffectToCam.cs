/*
 * Each frame, renders the camera into a temporary screen-sized texture, then blits that texture
 * through mat to the screen and releases it, in edit mode as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ApplyImgEffectToCam : MonoBehaviour
{
    public Material mat;

    private RenderTexture rt;

    private Camera cam;

    void Start()
    {
        cam = GetComponent<Camera>();
    }

    void OnPreRender()
    {
        rt = RenderTexture.GetTemporary(Screen.width, Screen.height, 16);
        cam.targetTexture = rt;
    }

    void OnPostRender()
    {
        cam.targetTexture = null;
        Graphics.Blit(rt, null, mat);
        RenderTexture.ReleaseTemporary(rt);
    }
}
