using UnityEngine;


public class PulsingImageEffect : MonoBehaviour {
	public ApplyImgEffectToCam imgEffect;
	private const string beatT = "_BeatT";
	private float currentValue;
	private Material mat;
	

	void Start(){
		mat = imgEffect.mat = Instantiate (imgEffect.mat); //instantiated material only for this object to run different colors at once
	}
	

	// Update is called once per frame
	void Update () {
		if (AudioPeer.equalizerCurve!=null) {
			// The curve value at 0 is scaled into 0..1, e.g. 3 gives 0.5 and 9 gives 1.
			float value = Mathf.Clamp01 (AudioPeer.equalizerCurve.Evaluate (0)/6);
			

			// At 60 fps this moves about a sixth of the way to the target each frame.
			currentValue = Mathf.Lerp (currentValue, value, Time.deltaTime*10);
			mat.SetFloat (beatT, currentValue);
		}
	}
}
