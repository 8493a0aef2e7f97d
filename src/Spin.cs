/*
 * A wheel-of-fortune panel whose sectors come from the Pie array. Awake builds one filled Image
 * and one rotated label per sector, and Start integrates the speed curve and sorts sector indices
 * by chance. A spin starts either on the tutorial path or after a rewarded video with a sector
 * picked by weighted chance. The winner is fixed before the wheel moves, and CalculateSpinSpeed
 * sets the speed so the eased rotation ends inside it. Afterwards the reward multiplier is
 * applied, the sector flashes, the panel closes, RunAfterReward runs and the buttons are
 * re-enabled. alreadySpinned allows one video spin per enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class Spin : MonoBehaviour
{
    private const float FULL_CIRCLE = 360;
    /// <summary>
    /// Pairs of Pie index and chancePercent, sorted by ascending chance in Init, so
    /// GetRandomSectorByChance starts from the least likely sector.
    /// </summary>
    private List<KeyValuePair<int, double>> sectorIDWithChance = new List<KeyValuePair<int, double>>();
    private List<GameObject> SectorObjects = new List<GameObject>();
    [SerializeField] private Sector[] Pie;

    private float actualSpeed;

    private float curveIntegral;
    [SerializeField] private float spinSpeed = 4;
    [SerializeField] private float spinTime = 4;
    [SerializeField] private AnimationCurve animCurve;
    [SerializeField] private GameObject SpiningObject;
    [SerializeField] private GameObject SectorPrefab;
    [SerializeField] private GameObject TextPrefab;
    [SerializeField] private Transform SectorHolder;
    [SerializeField] private Transform TextHolder;

    [SerializeField] private Button[] buttons;

    public delegate void EndDelegate();
    /// <summary>
    /// Invoked after the win flashes, once the panel has been told to close and before the buttons
    /// are re-enabled.
    /// </summary>
    public EndDelegate RunAfterReward;

    public Animator spinAnim;
    private bool alreadySpinned;

    private void Awake()
    {
        GenerateSections();
    }

    private void Start()
    {
        Init();
    }

    private void OnEnable()
    {
        alreadySpinned = false;
    }

    void Init()
    {
        // The curve's area over 0 to 1 turns a peak speed into the total angle covered during one
        // spin of spinTime seconds.
        curveIntegral = animCurve.Integrate(0, 1, 100);

        int i = 0;
        foreach (var s in Pie)
        {
            sectorIDWithChance.Add(new KeyValuePair<int, double>(i, s.chancePercent));
            i++;
        }
        sectorIDWithChance.Sort((x, y) => { return x.Value.CompareTo(y.Value); });
    }

    void GenerateSections()
    {
        SectorObjects.Clear();

        // Old sectors under SectorHolder are removed before rebuilding, and Destroy takes effect
        // at the end of the frame.
        foreach (Transform child in SectorHolder)
            Destroy(child.gameObject);

        float current = 0;

        foreach (Sector s in Pie)
        {
            var sectorObject = Instantiate(SectorPrefab, SectorHolder);

            var sectorTransform = sectorObject.GetComponent<RectTransform>();

            Vector3 angles = sectorTransform.localEulerAngles;
            // Each sector is rotated clockwise by the degrees already used, and its fill covers
            // degree / 360 of the circle. Example: degrees 90, 90 and 180 start at 0, -90 and
            // -180, with fills 0.25, 0.25 and 0.5.
            angles.z = -current;
            sectorTransform.localEulerAngles = angles;

            SectorObjects.Add(sectorTransform.gameObject);

            Image img = sectorTransform.GetComponent<Image>();
            img.fillAmount = s.degree / FULL_CIRCLE;
            img.color = s.color;

            var textObj = Instantiate(TextPrefab, TextHolder);
            var text = textObj.GetComponent<RectTransform>();
            angles = text.localEulerAngles;
            // The label sits at the sector's middle angle, for example -135 for the second sector
            // above.
            angles.z = -(current + s.degree / 2);
            text.localEulerAngles = angles;
            text.GetComponentInChildren<Text>().text = s.text;

            current += s.degree;
        }
    }

    public void SpinButton()
    {
        if (Profile.Instance.tutorialState == TutorailStates.levlup)
        {
            // During the level-up tutorial, no ad is shown and the sector is 2 or 3 (upper
            // bound excluded).
            StartSpin(Random.Range(2, 4));
        }
        else VideoSpin();
 
    }

    public void VideoSpin()
    {
        if (alreadySpinned == false)
        {

            PluginManager.ads.ShowVideoAd(eAdNetwork.SuperSonic, (res) =>
            {
                if (res)
                {
                    int sec = GetRandomSectorByChance();

                    StartSpin(sec);
                    Dictionary<string, object> videoAdWatchedParams = new Dictionary<string, object>();
                    videoAdWatchedParams.Add("spin sector ", sec);

                    AnalyticsManager.LogEvent("video-ad-watched", videoAdWatchedParams);
                }
            });
        }
    }

    public void CloseSpin()
    {
        spinAnim.SetBool("open", false);
    }

    public void StartSpin(int sector)
    {
        spinAnim.SetBool("open", true);
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = false;
        }

        alreadySpinned = true;
        CalculateSpinSpeed(sector);

        StartCoroutine(Spining(sector));

    }

    private int GetRandomSectorByChance()
    {
        // The int overload gives a whole number from 0 to 99, and the first sector whose running
        // total of chances exceeds it wins. Example: chances 10, 30 and 60 map rolls 0 to 9, 10 to
        // 39 and 40 to 99. If the chances sum below 100, higher rolls return Pie index 0.
        double randomPercent = Random.Range(0, 100);
        double sumChance = 0;

        for (int i = 0; i < sectorIDWithChance.Count; i++)
        {
            sumChance += sectorIDWithChance[i].Value;
            if (randomPercent < sumChance)
            {
                return sectorIDWithChance[i].Key;
            }

        }

        return 0;
    }

    IEnumerator Spining(int sector)
    {
        float t = 0;
        // counter tracks the degrees turned since the last tick sound. It starts at 180, plays a
        // sound whenever its magnitude reaches 360, and then restarts from 0.
        float counter = 180f;

        

        while (t < 1)
        {

            t += Time.deltaTime / spinTime;

            // Each frame turns the wheel by actualSpeed scaled by the curve and the frame time.
            // Over spinTime this adds up to about actualSpeed * spinTime * curveIntegral, the
            // distance that CalculateSpinSpeed aimed for.
            float speedNow = -actualSpeed * animCurve.Evaluate(t) *  Time.deltaTime;
            counter += speedNow;
            SpiningObject.transform.Rotate(Vector3.forward, speedNow);
            if (Mathf.Abs(counter) >= 360)
            {
                SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.spinnerSpin);
                counter = 0;
            }

            yield return null;
        }

        // The reward uses the sector chosen before the spin, not one read from the wheel's final
        // angle.
        var winSec = Pie[sector];

        GameStateController.Instance.MultiplyRewards(winSec.multiplyAmount);

        StartCoroutine(ScaleSector(sector));
    }

    IEnumerator ScaleSector(int sector)
    {
        float t = 0;
        // Three flashes towards white and 1.1 scale and back, each half taking about 1 / 7.5
        // seconds.
        Image winningSectorImage = SectorObjects[sector].GetComponent<Image>();
        Color defaultColor = winningSectorImage.color;
        Color invertedColor = Color.white;
        float speed = 7.5f;

        int n = 3;

        SoundManager.Instance.CreateOneShot(AudioConfigDatabase.Instance.spinnerWin);
        for (int i = 0; i < n; i++)
        {
            while (t < 1)
            {
                t += Time.deltaTime * speed;
                winningSectorImage.color = Color.Lerp(defaultColor, invertedColor, Mathf.Min(t, 1.0f));
                SectorObjects[sector].transform.localScale = Vector3.Lerp(new Vector3(1, 1, 1), new Vector3(1.1f, 1.1f, 1), Mathf.Min(t, 1.0f));
                yield return null;
            }

            t = 0;
            while (t < 1)
            {
                t += Time.deltaTime * speed;
                winningSectorImage.color = Color.Lerp(invertedColor, defaultColor, Mathf.Min(t, 1.0f));
                SectorObjects[sector].transform.localScale = Vector3.Lerp(new Vector3(1.1f, 1.1f, 1), new Vector3(1, 1, 1), Mathf.Min(t, 1.0f));
                yield return null;
            }

            t = 0;
        }

        // The panel closes and the callback runs first, and the buttons stay disabled until 0.1
        // seconds later.
        yield return new WaitForSeconds(1);
        
        spinAnim.SetBool("open", false);

        RunAfterReward?.Invoke();

        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = true;
        }
    }

    /// <summary>
    /// Picks actualSpeed so the curve-shaped spin stops at a random angle inside targetSector.
    /// degreesBefore sums the degrees of the sectors before it.
    /// </summary>
    public void CalculateSpinSpeed( int targetSector = 0)
    {
        // The angle turned equals the peak speed times spinTime times the curve's area, so this is
        // the distance covered at peak speed spinSpeed.
        float totalSpinSpeed = curveIntegral * spinTime * spinSpeed;

        float degreesBefore = 0;
        for (int i = 0; i < targetSector; i++)
        {
            degreesBefore += Pie[i].degree;
        }

        // Both bounds are ints, so the int overload runs and the top end is left out.
        float randOffset = Random.Range(0, Pie[targetSector].degree);

        float targetAngle = degreesBefore + randOffset;

        int circles = (int)(totalSpinSpeed / FULL_CIRCLE);

        // Total 1000 gives 2 circles with remainder 280. With targetAngle 100 and z 0, the
        // distance is 1000 + (100 - 280) = 820, which is two turns plus 100.
        actualSpeed = (totalSpinSpeed + ( targetAngle - (totalSpinSpeed - circles* FULL_CIRCLE)) + SpiningObject.transform.eulerAngles.z) / spinTime / curveIntegral;

    }
}
