/*
 * A sprite platform whose visible height is counted in steps of LevelManager.GRID_SIZE. Height
 * changes go through Init, which either resizes the sliced sprite at once or, when moveing is set,
 * animates it in a coroutine. Both paths then move the top piece and refit the box collider and
 * select marker. SetActive lights a non-spike platform, reports the first lighting to
 * GameStateController, and plays a short dip by lowering baseheight for 0.1 seconds. Awake needs
 * topGameObject, a SpriteRenderer and LevelManager.Instance, and it counts each non-spike platform
 * into the current level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class Platform : MonoBehaviour
{
    [SerializeField] private bool isSpikePlatfrom;
    [SerializeField] private int height;
    [SerializeField] private GameObject topGameObject;
    [SerializeField] private GameObject effectObject;
    [SerializeField] private GameObject selectObject;
    private Vector3 effectStartPos;
    private SpriteRenderer render;
    private float yOffset = 0.8f;
    private float startheight = 1.6f;
    private float baseheight = 1.6f;
    public bool moveing; 
    private int startSize;
    public int scaleUpSize;
    private bool state;
    /// <summary>
    /// Setting Height calls Init, which may animate. Reading it returns the last value given, even
    /// while an animation is still running.
    /// </summary>
    public int Height { get => height;  set => Init(value); }

    private void Awake()
    {
        render = GetComponent<SpriteRenderer>();
        effectStartPos = topGameObject.transform.localPosition;

        // Example: if GRID_SIZE were 0.5 and height 2, the sprite would be 1.6 + 1.0 = 2.6 units
        // tall, and the top piece would sit 1.0 above its start.
        render.size = new Vector2(render.size.x, baseheight + LevelManager.GRID_SIZE * height);
        startSize = height;
        topGameObject.transform.localPosition = effectStartPos + new Vector3(0, LevelManager.GRID_SIZE * height, 0);

        if(!isSpikePlatfrom)
            LevelManager.Instance.ActualLevel.numberOfPlatfroms++;

        RecalculationColliderSize();
    }

    public void Init(int value)
    {        
        height = value;
        if (moveing)
        {
            StartCoroutine(scaleUp(value));
        }
        else
        {
            render.size = new Vector2(render.size.x, baseheight + LevelManager.GRID_SIZE * value);
            // While startheight equals baseheight, the subtracted term is zero and the top sits
            // GRID_SIZE * value above its start. During DownAndUp, baseheight is 0.1 lower, so the
            // top also sits 0.1 lower, which makes the dip visible.
            topGameObject.transform.localPosition = effectStartPos + new Vector3(0, render.size.y - baseheight - (startheight-baseheight)  , 0);
            RecalculationColliderSize();
        }
           
    }
    IEnumerator scaleUp(int value)
    {    
        float i = 0;
        Vector2 targetSize = new Vector2(render.size.x, baseheight + LevelManager.GRID_SIZE * value);
        Vector2 startSize = render.size;

        // i grows by ten times the frame time, so the resize takes about 0.1 seconds whatever the
        // distance. Min keeps the last step from overshooting the target.
        while (i < 1.0f)
        {
            i += Time.deltaTime* 10f;
            render.size = Vector2.Lerp(startSize, targetSize, Mathf.Min(1.0f, i));
            topGameObject.transform.localPosition = effectStartPos + new Vector3(0, render.size.y - baseheight - (startheight - baseheight), 0);
            yield  return null;  
        }
        topGameObject.transform.localPosition = effectStartPos + new Vector3(0, render.size.y - baseheight - (startheight - baseheight), 0);
        // The collider is refitted only when the animation ends, so it keeps its old size until
        // then.
        RecalculationColliderSize();

    }

    public void SetHeight(int newHeight)
    {
        // Negative heights are clamped to zero before they reach the Height setter.
        if (newHeight < 0)
        {
            newHeight = 0;
        }
        Height = newHeight;
    }

    public void SetActive(bool active = false, bool jump = false)
    {
        if (!isSpikePlatfrom)
        {
            // The highlight and the platform counter run only on the change from off to on, so
            // repeated active calls count a platform once.
            if (active && !state)
            {
                state = true;

                topGameObject.GetComponent<SpriteRenderer>().color = Color.green;
                effectObject.SetActive(true);

                GameStateController.Instance.ActualPlatforms++;
                GameStateController.Instance.OnPopulationChange(GameStateController.Instance.ActualPlatforms);

                StartCoroutine(DownAndUp());

            }
            else if (!active && !jump)
            {
                topGameObject.GetComponent<SpriteRenderer>().color = Color.white;
                if (moveing)
                {
                    // When turned off, a moving platform drops to height zero if LevelCanvas is
                    // hidden. Otherwise it returns to scaleUpSize.
                    if (!LevelCanvas.Instance.gameObject.activeSelf)
                    {
                        SetHeight(0);

                    }
                    else
                    {
                        SetHeight(scaleUpSize);
                    }
                        

                }

                effectObject.SetActive(false);

                state = false;
            }

        }
        else
        {
            StartCoroutine(DownAndUp());
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (moveing)
        {
            // ScaleY adds scaleUpSize to the height and stores the sum back in scaleUpSize.
            // Example: height 2 and scaleUpSize 1 give height 3 and scaleUpSize 3, and a second
            // entry then gives 6.
            ScaleY(scaleUpSize);
        }
    }

    public void RecalculationColliderSize()
    {
        var boxCol = GetComponent<BoxCollider2D>();

        // The collider centre and the select marker sit at half of the height less yOffset.
        // Example: a size.y of 2.6 puts both (2.6 - 0.8) / 2 = 0.9 above the pivot.
        selectObject.transform.position = this.transform.position + new Vector3(0, (render.size.y - yOffset) / 2, 0);

        boxCol.size = new Vector2(boxCol.size.x, render.size.y);
        boxCol.offset = new Vector2(0, (render.size.y - yOffset) / 2);
    }

    public void ScaleY(int number)
    {
        int result = Mathf.Max(height + number, 0);
        scaleUpSize = result;
        SetHeight(result);
    }

    private IEnumerator DownAndUp()
    {
        // Re-applying the same Height with baseheight 0.1 lower shortens the sprite and lowers the
        // top. The second Init restores them, and if moveing is set, both calls animate.
        baseheight -= 0.1f;
        Init(Height);

        yield return new WaitForSeconds(0.1f);

        baseheight += 0.1f;
        Init(Height);
    }

}
