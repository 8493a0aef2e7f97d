/*
 * Makes groups of transforms pulse in size at random intervals. Each Scaler waits a random gap,
 * then lerps over a random duration either from its original scale to that scale multiplied per
 * axis by scaleSize, or back again. Start records every original scale and sets every scaler
 * waiting, and Update then drives all of them each frame. SetSize clones every existing group
 * width - 1 times and places the copies along the right in grid steps.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomScaleGameObject : MonoBehaviour
{
    [SerializeField]
    private Vector2 timeGap = new Vector2(3, 3);
    [SerializeField]
     private Vector2 scaleTime = new Vector2(1, 1);
    [SerializeField]
    private Vector3 scaleSize = new Vector2(1, 2);


    [SerializeField]
    private List<ScalerGroup> _scalers;

    [SerializeField]
    private List<ScalerGroup> _scalersTemp;

    private bool inited;

    private void Start()
    {
        inited = false;

        for (int i = 0; i < _scalers.Count; i++)
        {
            var groupScalers = _scalers[i].scalers;
            for(int j = 0; j < groupScalers.Length; j++)
            {
                // The recorded origScale decides the direction later: a scaler away from this
                // scale heads back to it, and one at it grows.
                groupScalers[j].origScale = groupScalers[j].transforms.localScale;
                groupScalers[j].timeGap = VectorExtension.RandomVec(timeGap);
                groupScalers[j].delay = true;
            }
        }

        inited = true;
    }

    public void SetSize(int width, int height)
    {
        if(width <= 1)
        {
            return;
        }

        inited = false;
        // The groups are copied first so the loop clones only the original groups, not the copies
        // appended below.
        var originalGroups = new ScalerGroup[_scalers.Count];
        _scalers.CopyTo(originalGroups);

        for (int j = 0; j < originalGroups.Length; j++)
        {
            for (int i = 0; i < width - 1; i++)
            {
                var scaler = new ScalerGroup(_scalers[j]);
                _scalers.Add(scaler);
                // Copy i sits i grid steps to the right of its source. Example: width 3 adds two
                // copies per group, at 0 and 1 grid steps.
                scaler.parent.position = _scalers[j].parent.position + Vector3.right * LevelManager.GRID_SIZE * i;
            }
        }
        inited = true;
    }



    private void Update()
    {
        if (!inited)
        {
            return;
        }
        for (int i = 0; i < _scalers.Count; i++)
        {
            var groupScalers = _scalers[i].scalers;
            foreach (var scaler in groupScalers)
            {
                // Each scaler cycles through three phases: counting down timeGap, lerping while
                // _scaleTime is below 1, then snapping to the target and drawing a new gap.
                if (scaler.delay)
                {
                    if (scaler.timeGap > 0)
                    {
                        scaler.timeGap -= Time.deltaTime;
                    }
                    else
                    {
                        scaler.scaleTime = VectorExtension.RandomVec(scaleTime);
                        if (scaler.transforms.localScale != scaler.origScale)
                        {
                            scaler.from = scaler.transforms.localScale;
                            scaler.to = scaler.origScale;
                                
                        }
                        else
                        {
                            scaler.from = scaler.origScale;
                            scaler.to = new Vector3(scaler.origScale.x * scaleSize.x, scaler.origScale.y * scaleSize.y, scaler.origScale.z * scaleSize.z);
                        }
                        scaler._scaleTime = 0;
                        scaler.delay = false;
                    }
                }
                else if (scaler._scaleTime < 1)
                {
                    // _scaleTime advances as a fraction of scaleTime, so a scaleTime of 2 takes
                    // about two seconds. The snap in the last phase covers any shortfall on the
                    // final frame.
                    scaler._scaleTime += Time.deltaTime / scaler.scaleTime;
                    scaler.transforms.localScale = Vector3.Lerp(scaler.from, scaler.to, scaler._scaleTime);
                }
                else
                {

                    scaler.transforms.localScale = scaler.to;
                    scaler.timeGap = VectorExtension.RandomVec(timeGap);
                    scaler.delay = true;
                }
            }

        }
    }

    [System.Serializable]
    public class Scaler
    {
        public Vector3 origScale;
        public Transform transforms;
        public float timeGap;
        public float scaleTime;
        public float scaleSize;
        public float _timeGap;
        public float _scaleTime;
        public Vector3 from;
        public Vector3 to;
        public bool delay;
        public bool _out;

        /// <summary>
        /// The copy instantiates a new GameObject from the source's and copies its transform values
        /// and origScale. Timers, targets and flags keep their defaults.
        /// </summary>
        public Scaler(Scaler orig)
        {
            var obj =  GameObject.Instantiate( orig.transforms.gameObject); 
            transforms = obj.transform;
            transforms.position = orig.transforms.position;
            transforms.localRotation = orig.transforms.localRotation;
            transforms.localScale = orig.transforms.localScale;

            origScale = orig.origScale;
        }
    }

    [System.Serializable]
    public class ScalerGroup
    {
        public Transform parent;
        public Scaler[] scalers;
        public ScalerGroup(ScalerGroup orig)
        {
            var obj = new GameObject();
            parent = obj.transform;
            // The new parent is placed beside the source group's parent, and each cloned scaler is
            // moved under it.
            parent.SetParent(orig.parent.parent);
            parent.position = orig.parent.position;
            parent.localScale = orig.parent.localScale;
            scalers = new Scaler[orig.scalers.Length];
            for (int i = 0; i < scalers.Length; i++)
            {
                scalers[i] = new Scaler(orig.scalers[i]);
                scalers[i].transforms.SetParent(parent);
            }
        }
    }
}
