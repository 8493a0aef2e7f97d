using UnityEngine;


public class PulsingBackground : MonoBehaviour {
	private SpriteRenderer sRenderer;
	private Material mat;

	private const string pulseT = "_PulseT";
	private float currentValue;

	void Awake(){
		sRenderer = GetComponent<SpriteRenderer> ();
		mat = sRenderer.material = Material.Instantiate (sRenderer.sharedMaterial); //instantiated material only for this object to run different colors at once
	}

	void OnDestroy(){
		// An instantiated material is not freed with the GameObject, so the copy is destroyed
		// here.
		Destroy (mat);
	}
	
	
	// Update is called once per frame
	void Update () {
		if (AudioPeer.equalizerCurve!=null) {
			// The curve value at 0 is scaled into 0..1, e.g. 3 gives 0.5 and 9 gives 1.
			float value = Mathf.Clamp01 (AudioPeer.equalizerCurve.Evaluate (0)/6);
			// This smooths the pulse. At 60 fps it moves about a sixth of the way to the target
			// each frame.
			currentValue = Mathf.Lerp (currentValue, value, Time.deltaTime*10);
			mat.SetFloat (pulseT, currentValue);
		}
	}
}
