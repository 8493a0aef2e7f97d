/*
 * Moves this object up and down by the same amount as the main camera, measured from the heights
 * of both taken at Start.
 */
using UnityEngine;

public class backgroundCamera : MonoBehaviour
{
	public float distance = 1f;
	private float defY;
	private Camera mainCam;
	private float mainCamDefY;

	private void Start()
	{
		defY = transform.position.y;
		mainCam = Camera.main;
		mainCamDefY = mainCam.transform.position.y;
	}

	private void Update()
	{
		// For example, if the main camera started at 0 and is now at -3, this object sits at defY
		// - 3.
		Vector3 pos = new Vector3(transform.position.x, defY - (mainCamDefY - mainCam.transform.position.y), transform.position.z);
		transform.position = pos;
	}
	
	public void ResetMainCamDefY()
	{
		// The main camera's current height becomes the new baseline, so this object goes back to
		// defY.
		mainCamDefY = mainCam.transform.position.y;
	}
}
