/*
 * Scrolls the material's texture horizontally only during the light-speed boost, and mirror
 * pick-ups flip the scroll direction. Every frame the direction is also published as the global
 * shader float "_RunningDirection". When the boost ends, ResetOffset eases the offset back to zero
 * over half a second, and the Animator's "lightSpeed" bool follows the boost state.
 */
using UnityEngine;
using System.Collections;

public class OffsetScroller : MonoBehaviour {

    public int direction = 1;
    public float speed = 1;

    public float offset = 0;

    public Material mat;

    // Use this for initialization
    void Start () {
        mat = GetComponent<MeshRenderer>().material;
	}

    void OnEnable () {
        GameStateController.Instance.OnMirrorPickUp += InverseDirection;
        GameStateController.Instance.OnLightSpeedPickUp += LightSpeed;
    }

    void OnDisable () {
        if (GameStateController.Instance) {
            GameStateController.Instance.OnMirrorPickUp -= InverseDirection;
            GameStateController.Instance.OnLightSpeedPickUp -= LightSpeed;
        }
    }

    bool speeding;
    // Update is called once per frame
    void Update () {
        Shader.SetGlobalFloat("_RunningDirection", direction);
        if(speeding) {
            offset += Time.deltaTime * speed * direction;
            // Repeat wraps into [0, 1): offset 2.3 shows as 0.3, and -0.25 as 0.75.
            mat.mainTextureOffset = new Vector2(Mathf.Repeat(offset, 1), mat.mainTextureOffset.y);
        }
	}

    void InverseDirection () {
        direction = -direction;
    }

    void LightSpeed (bool entering) {
        SpeedUp(entering);
    }

    void SpeedUp (bool entering) {
        speeding = entering;
        if(!entering)
            StartCoroutine(ResetOffset());
        GetComponent<Animator>().SetBool("lightSpeed", entering);
    }

    private IEnumerator ResetOffset () {
        // Starting from the wrapped value keeps the ease within one texture width; Lerp clamps at
        // t ≥ 1, so offset ends exactly at 0.
        float defOffset = Mathf.Repeat(offset, 1);
        float timer = 0;
        while(timer < 0.5f) {
            timer += Time.deltaTime;
            offset = Mathf.Lerp(defOffset, 0, timer / 0.5f);
            mat.mainTextureOffset = new Vector2(offset, mat.mainTextureOffset.y);
            yield return null;
        }
    }
}
