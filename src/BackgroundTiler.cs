/*
 * Scrolls the background image by writing a time-driven value into a shader property on its
 * material each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundTiler : MonoBehaviour
{
	public Image composedBackground;
	public float speed = 1;
	private const string scrollName = "_ScrollT";
	private const int startingOffset = 10;
	private Material mat;
		
	void Awake()
	{
		// Each Image gets its own copy of the material, so only this Image scrolls.
		mat = composedBackground.material = Instantiate(composedBackground.material);
	}

	// Update is called once per frame
	void Update()
	{
		// Real time ignores timeScale; for example, speed 2 at 5 seconds gives (10+5)*2 = 30.
		mat.SetFloat(scrollName, (startingOffset + Time.realtimeSinceStartup) * speed);
	}
}
