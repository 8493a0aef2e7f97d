/*
 * Moves this layer by a fraction, speed, of the main camera's displacement since Start, above a
 * row of randomly picked sprite tiles. Start scales the layer by zoomAmount and records where the
 * camera and layer began. It then creates tiles until their summed width, counted as size times
 * 100, reaches twice the screen width. Update recycles the leftmost tile once it passes x -20, and
 * re-bases the row when the layer lags its computed position by more than 5 units.
 * ResetMainCamDefY re-anchors the reference camera position.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParallaxScroller : MonoBehaviour {

    public int direction = 1;
    public float speed = 1;
    public float zoomAmount = 1;    

    public float distance = 1;

    [SerializeField]
    private GameObject[] Elems;

    public float offset = 0;
    public float ShortingOrder = 0;

    private float defY;
    private float defX;
    private float mainCamDefY;
    private float mainCamDefX;

    private float mainCamPreviousX;
    private Material mat;

    private List<GameObject> generatedObjects = new List<GameObject>();

    Vector3 defLocalScale;
    Camera mainCam;
    CameraFollowTarget followScript;

    void Start () {
        defLocalScale = transform.localScale;
        transform.localScale = transform.localScale * zoomAmount;
        mainCam = Camera.main;
        followScript = mainCam.GetComponent<CameraFollowTarget>();
        mainCamDefY = mainCam.transform.position.y;
        mainCamDefX = mainCam.transform.position.x;
        mainCamPreviousX = mainCam.transform.position.x;
        defY = transform.position.y;
        defX = transform.position.x;
		float x = 0;
        while(x < Screen.width * 2) {
            GameObject e = GenerateElem();
            // A 5-unit tile at scale 1 counts 500, so a 1920-pixel-wide screen gets eight tiles
            // (4000 ≥ 3840).
            x += e.GetComponent<SpriteRenderer>().size.x * 100 * e.transform.localScale.x;
        }
    }

    GameObject GenerateElem () {
        GameObject elem = Instantiate(Elems[Random.Range(0,Elems.Length)], transform);
        Vector3 pos = new Vector3(0,0,-ShortingOrder);
        if(generatedObjects.Count > 0) {
            float size = generatedObjects[generatedObjects.Count - 1].GetComponent<SpriteRenderer>().size.x;
            pos =  generatedObjects[generatedObjects.Count - 1].transform.position;
            // Each new tile starts from the last tile's world position, offset by 98% of that
            // tile's width times the new tile's scale; the first sits at world origin with z =
            // -ShortingOrder.
            pos.x += size * elem.transform.localScale.x * 0.98f;
        }
        generatedObjects.Add(elem);
        elem.transform.position = pos;
        return elem;
    }

    void OnEnable () {
        if(GameStateController.Instance)
            GameStateController.Instance.OnMirrorPickUp += InverseDirection;
    }

    void OnDisable () {
        if(GameStateController.Instance)
            GameStateController.Instance.OnMirrorPickUp -= InverseDirection;
    }

    public void ResetMainCamDefY () {
        mainCamDefY = mainCam.transform.position.y;
        mainCamDefX = mainCam.transform.position.x;
    }
    // Update is called once per frame
    void Update () {
        // With speed 0.5, a camera moved 10 units right of its recorded x puts the layer at defX -
        // 5.
        Vector3 pos = new Vector3(defX + (mainCamDefX - mainCam.transform.position.x) * speed, defY + (mainCamDefY - mainCam.transform.position.y) * speed,
            transform.position.z);
        if(pos.y < -5) pos.y = -5;
        // Moving the parent to the origin also moves its children. Each tile is then shifted so
        // the first sits at world x 0 with spacing kept. pos is not applied this frame.
        if(transform.position.x < pos.x - 5) {
            transform.position = Vector3.zero;
            float firstX = generatedObjects[0].transform.position.x;
            foreach(GameObject e in generatedObjects) {
                Vector3 vect = e.transform.position;
                vect.x -= firstX;
                e.transform.position = vect;
            }
        } else {
            transform.position = pos;
            // The number of tiles stays constant: one is destroyed and one appended after the
            // current last tile.
            if(generatedObjects[0].transform.position.x < -20) {
                Destroy(generatedObjects[0]);
                generatedObjects.RemoveAt(0);
                GenerateElem();
            }
        }
	}

    void InverseDirection () {
        direction = -direction;
    }
}
