/*
 * Builds a horizontal strip of randomly chosen sprite tiles under this transform and keeps it
 * covering renderCamera's visible area as the main camera moves. Start computes that area once,
 * places this transform at its bottom-left corner and fills tiles to the right edge. On each
 * camera move reported by CameraFollowTarget, DoScroll shifts the strip against the camera by the
 * movement divided by distance. It then drops at most one tile that left the view on one side and
 * adds tiles on the other. Tiles take the level's current background colour and follow later
 * colour changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParallaxScroll : MonoBehaviour
{
	[SerializeField]
	private Camera renderCamera;

	[SerializeField]
	private int distance;

	[SerializeField]
	private GameObject[] Elems;

	/// <summary>
	/// World-space rectangle fixed in Start; tile world positions are compared against it.
	/// </summary>
	private Rect visibleArea;

    private List<SpriteRenderer> generatedObjects = new List<SpriteRenderer>();

	private Vector3 previousPos;

    private Transform camera;
    CameraFollowTarget followTarget;
    /// <summary>
    /// Starts at infinity so the first tile height always replaces it; after Start it is the lower
    /// clamp for the strip's y.
    /// </summary>
    private float sizeY = Mathf.Infinity;
    private Vector3 velocity;
    public void Awake ()
	{
        camera = Camera.main.transform;
		previousPos = camera.position;
        followTarget = camera.GetComponent <CameraFollowTarget>();
    }
	public void Start ()
	{
        actualColor = ConfigDatabase.Instance.bgColors[LevelManager.Instance.ActualLevel.color].color;
        float height = renderCamera.orthographicSize * 2;  
		Vector2 frustumSize = new Vector2(height * renderCamera.aspect, height); 
		Vector2 visibleAreaPos = renderCamera.transform.position; 
		visibleAreaPos.x -= frustumSize.x * 0.5f;
		visibleAreaPos.y -= frustumSize.y * 0.5f;

        foreach (GameObject elem in Elems)
        {
            float newSizeY = elem.GetComponent<SpriteRenderer>().size.y * elem.transform.lossyScale.y;   
            if (newSizeY < sizeY)
            {
                sizeY = newSizeY;
            }            
        }
        

        // With the smallest tile 30 units tall and the view 20, sizeY ends at -10, so the strip's
        // y is held between -10 and 0.
        sizeY -= frustumSize.y;
        sizeY = -sizeY;
		visibleArea = new Rect(visibleAreaPos, frustumSize);


        transform.position = new Vector3(visibleArea.xMin, visibleArea.yMin, 0);
        // Elems must be non-empty; Random.Range with int bounds excludes the upper bound, so every
        // index can be picked.
        CreateBgForward(0f);
	}

    void OnEnable()
    {
        followTarget.OnCameraTransformChanged += DoScroll;
        LevelManager.Instance.ActualLevel.onColorChanged += ChangeColor;
    }

   

    void OnDisable()
    {
        followTarget.OnCameraTransformChanged -= DoScroll;
        LevelManager.Instance.ActualLevel.onColorChanged -= ChangeColor;
    }

    Color actualColor = Color.white;

    void ChangeColor(Color color)
    {
        actualColor = color;
        foreach (SpriteRenderer sr in generatedObjects)
        {
            sr.color = color;
        }
    }
    
    private void CreateBgForward (float x)
	{
		float maxdist = visibleArea.xMax - transform.position.x;
		// x is local to this transform; tiles are laid end to end by their scaled width until the
		// right edge of the visible area is reached.
		while (x < maxdist) {
			SpriteRenderer elem = Instantiate(Elems[Random.Range(0,Elems.Length)], transform).GetComponent<SpriteRenderer>();
            elem.color = actualColor;
			elem.transform.localPosition = new Vector2(x, 0.0f);
            elem.sortingOrder = -distance;
			x += elem.size.x * elem.transform.localScale.x;

			generatedObjects.Add(elem);
		}
	}
    
	private void CreateBgBackward (float x)
	{
		SpriteRenderer elem;
		float mindist = visibleArea.xMin - transform.position.x;

		do {
			elem = Instantiate (Elems[Random.Range(0,Elems.Length)], transform).GetComponent<SpriteRenderer>();
            elem.color = actualColor;
			elem.sortingOrder = -distance;
			// Stepping by 99% of the width makes neighbours overlap slightly; do-while always adds
			// at least one tile.
			x -= elem.size.x * elem.transform.localScale.x * 0.99f;
			elem.transform.localPosition = new Vector2(x, 0.0f);
			generatedObjects.Insert(0, elem);
		} while (x > mindist);

	}
    
	private void DoScroll (Transform camera)
	{
		
		Vector3 cameraPos = camera.position;
		// The strip moves opposite the camera: camera +8 in x with distance 4 shifts it -2. The
		// SmoothDamp time of 0.005 makes it nearly a snap.
		Vector3 pos = (previousPos - cameraPos) / distance;
        Vector3 targetPos = transform.position + pos;
        targetPos.y = Mathf.Clamp(targetPos.y, sizeY, 0);
        transform.position = Vector3.SmoothDamp(transform.position, targetPos,ref velocity,0.005f);
        SpriteRenderer firstElem = generatedObjects[0];
		SpriteRenderer lastElem = generatedObjects[generatedObjects.Count-1];

        // Positive x means the camera moved left: a tile past the right edge is destroyed and new
        // ones are prepended at the left.
        if (pos.x > 0) {
			float firstElemPos = firstElem.transform.position.x;
			if (lastElem.transform.position.x > visibleArea.xMax) {
				generatedObjects.RemoveAt(generatedObjects.Count-1);
				Destroy (lastElem.gameObject);
			}
			if (firstElemPos > visibleArea.xMin) {
				CreateBgBackward (firstElem.transform.localPosition.x);
			}
		} else if (pos.x < 0) {
			float firstElemPos = firstElem.transform.position.x + (firstElem.size.x * firstElem.transform.localScale.x * 0.99f);
			float lastElemPos = lastElem.transform.position.x + (lastElem.size.x * lastElem.transform.localScale.x* 0.99f);

			if (firstElemPos < visibleArea.xMin) {
				generatedObjects.RemoveAt (0);
				Destroy (firstElem.gameObject);
			}
			if (lastElemPos < visibleArea.xMax) {
				CreateBgForward (lastElem.transform.localPosition.x + (lastElem.size.x * lastElem.transform.localScale.x* 0.99f));
			}
		}

		previousPos = cameraPos;
	}
}
