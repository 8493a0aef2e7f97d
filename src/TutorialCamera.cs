/*
 * Each time this component is enabled, replaces the camera's target texture with a new bilinear
 * RenderTexture with 16-bit depth, reduced by downSize halvings, and publishes it to all shaders
 * as "_GlobalTutorialTex".
 */
using UnityEngine;

public class TutorialCamera : MonoBehaviour {

    private string _globalTextureName = "_GlobalTutorialTex";

    [HideInInspector]
    [SerializeField]
    private Camera cam;
    public int downSize;

    void OnEnable() {
        GenerateRT();
    }

    void GenerateRT() {
        cam = GetComponent<Camera>();
        if(cam.targetTexture != null) {
            var rt = cam.targetTexture;
            cam.targetTexture = null; // prevent: "Destroying render texture that is still used as render target"
            DestroyImmediate(rt);
        }

        // Shifting right by downSize halves per step: 1920x1080 with downSize 1 gives 960x540.
        cam.targetTexture = new RenderTexture(cam.pixelWidth >> downSize, cam.pixelHeight >> downSize, 16); // create a new one
        cam.targetTexture.filterMode = FilterMode.Bilinear;
        Shader.SetGlobalTexture(_globalTextureName, cam.targetTexture);
    }

    void OnDestroy() {
        Destroy(cam.targetTexture);
    }
}
