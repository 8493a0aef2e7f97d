/*
 * Launch platform that throws the character in an arc to its linked child target. Entering the
 * trigger records a SpringPoint with the character's centre x and sets the mover's springActivated
 * flag. SpringCharToTarget runs the flight: it makes the body kinematic, lerps toward a point
 * beside the target, adds a curve offset scaled by the height gap and gravity sign, then restores
 * physics. In edit mode LateUpdate draws a 21-point preview arc.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TargetSpring : LevelItemPlatform
{
    private Animator anim;
    /// <summary>
    /// Static, so it is shared by all springs and cleared whenever any spring runs Awake.
    /// </summary>
    public static LevelItem lastSpringTarget;
    [SerializeField] private AnimationCurve springAnimationCurve;
    [SerializeField] private Material editorLineMaterial;

    public bool shouldWorkMoreThanOnce;

    public override ItemType Type => inverse ? ItemType.PlatformThrowUpInverse : ItemType.PlatformThrowUp;
    
    protected override void Awake()
    {
        base.Awake();
        lastSpringTarget = null;
        anim = GetComponent<Animator>();
    }
    
    public override void Init(DashAtlas atlas, int x, int y, int w, int h)
    {
        base.Init(atlas, x, y, w, h);
        if (GameStateController.Instance.SceneMode == SceneMode.Edit)
        {
            line = this.gameObject.GetComponent<LineRenderer>();
            if (!line)
            {
                line = this.gameObject.AddComponent<LineRenderer>();
            }
            line.startColor = Color.red;
            line.endColor = Color.red;
            line.startWidth = 0.2f;
            line.endWidth = 0.2f;
            // Matches the 21 samples, 0 through 20, that LateUpdate writes.
            line.positionCount = 21;
            line.material = editorLineMaterial;
        } else if (line)
        {
            Destroy(line);
            line = null;
        }
    }

    private LineRenderer line;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            var mover = other.GetComponent<CharacterMover>();
            
            // Records where the character hit the spring; the launch itself waits until
            // SpringCharToTarget is called.
            SpringPoint point = new SpringPoint(mover.physicalCollider.bounds.center.x, this);
            CharacterHandler.Instance.springPoint = point;
            mover.springActivated = true;
        }
    }

    public void SpringCharToTarget(float springTime, GameObject charObj)
    {
        StartCoroutine(SpringCharacterToTarget(springTime, charObj));
    }

    IEnumerator SpringCharacterToTarget(float springTime, GameObject charObj)
    {
        if (anim.gameObject.activeInHierarchy)
        {
            anim.SetBool("Active", true);  
        }
        
        var mover = charObj.GetComponent<CharacterMover>();
        var rBody = charObj.GetComponent<Rigidbody2D>();
        // Evaluates to +1 under normal gravity and -1 when inverted, which flips the arc.
        var gravitySign = Convert.ToInt32(!mover.gravityInversed) * 2 - 1;
        
        rBody.isKinematic = true;
        mover.springing = true;
        var springCurve = springAnimationCurve;
        var defPos = charObj.transform.position;

        float timer = 0f;
        // The landing point is one unit left of the child and one unit above it, or below it when
        // inverse.
        Vector3 tarPos = new Vector3((child.transform.position.x - 1f), child.transform.position.y + (inverse ? -1 : 1),
            charObj.transform.position.z);
        // Arc height grows with the vertical gap plus 10. A target 4 above the spring gives an
        // offset of 14, so the curve is scaled by 10.5.
        float offset = inverse ? ((transform.position.y - tarPos.y) + 10f) : ((tarPos.y - transform.position.y) + 10f);
        
        while (timer <= springTime)
        {
            // Ends the flight if the character object has been destroyed.
            if (!charObj)
            {
                yield break;
            }
            // Time advances at double speed, so a springTime of 1 finishes in about half a second.
            timer += (Time.deltaTime * 2f);
            Vector3 newPos = Vector3.Lerp(defPos, tarPos, timer / springTime);
            charObj.transform.position = new Vector3(newPos.x, newPos.y + (springCurve.Evaluate(timer/springTime) * offset * 0.75f * gravitySign), newPos.z);
            yield return null;
        }
        
        rBody.isKinematic = false;
        mover.springing = false;
        if (anim.gameObject.activeInHierarchy)
        {
            anim.SetBool("Active", false);   
        }
    }

    private void LateUpdate()
    {
        if (line)
        {
            var defPos = this.transform.position;
            var tarPos = child.transform.position;
            // The preview runs from the spring to the child itself, sampling the curve at 21 even
            // steps; inverse negates the offset.
            float offset = inverse ? -((transform.position.y - tarPos.y) + 10f) : ((tarPos.y - transform.position.y)  + 10f);
            for (int i = 0; i <= 20; i++)
            {
                Vector3 pos = Vector3.Lerp(defPos, tarPos, (float)i / 20);
                pos = new Vector3(pos.x, pos.y + (springAnimationCurve.Evaluate((float)i/20) * offset * 0.75f), pos.z);
                line.SetPosition(i, pos);
            }
        }
    }
}
