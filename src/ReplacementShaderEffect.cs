using UnityEngine;

/// <summary>
/// Enables a replacement shader on the camera it's attached to.
/// </summary>
[ExecuteInEditMode]
public class ReplacementShaderEffect : MonoBehaviour {
	// The shader to use as the replacement shader.
	public Shader replacement;           

	/// <summary>
	/// Objects draw only if their shader's RenderType tag matches a subshader in the replacement.
	/// </summary>
	void OnEnable() {
		if (replacement != null) {
			GetComponent<Camera>().SetReplacementShader(replacement, "RenderType");
		}
	}

	void OnDisable() {
		GetComponent<Camera>().ResetReplacementShader();
	}
}
