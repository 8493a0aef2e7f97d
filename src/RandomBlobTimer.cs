/*
 * Drives a cooldown button that generates a random blob. The cooldown end time is kept in
 * protected player prefs as DateTime ticks. While the cooldown runs, Update shows an hh:mm:ss
 * countdown and keeps the button disabled. Once the cooldown is over, the button shows a localized
 * prompt and becomes clickable.
 */
using Protection;
using UnityEngine;
using UnityEngine.UI;

public class RandomBlobTimer : MonoBehaviour
{
    private const string counterFormat = "{0:00}:{1:00}:{2:00}";

    public int minutes = 2;

    public Text containerTimer;

    private long cooldown;

    private int previewSec = -1;

    private bool buttonAvailable;

	void Start ()
	{
        
	}

    public void OnClick()
    {
        BlobHolderManager.blobHolderManager.GenerateRandomBlob();
    }

    void OnEnable()
    {
        // The saved cooldown is reloaded so the timer survives restarts; a missing key gives 0,
        // which is in the past, so the button becomes available on the next Update.
        cooldown = ProtectedPlayerPrefs.GetLong("cooldown", 0);
    }

    void Update()
    {
        BlobGenerationUpdate();
    }

    public void NextBlobGeneration()
    {
        // DateTime ticks are 100 ns, so a second is 10,000,000 ticks; with minutes = 2 the end
        // time is now plus 1,200,000,000 ticks.
        cooldown = System.DateTime.Now.Ticks + 10000000L * 60 * minutes;
        buttonAvailable = false;
        ProtectedPlayerPrefs.SetLong("cooldown", cooldown);
    }

    public long TimeUpdate()
    {
        return cooldown - System.DateTime.Now.Ticks;
    }

    private void BlobGenerationUpdate()
    {
        // Once the button is available, the timer stops checking until NextBlobGeneration clears
        // the flag.
        if(!buttonAvailable)
        {
            long timeLeft = TimeUpdate();
            if (timeLeft <= 0)
            {
                containerTimer.text = LocalizationManager.Instance.GetString("ID_TRYRANDOM");
                gameObject.GetComponent<Button>().interactable = true;
                buttonAvailable = true;
                return;
            }


            // An hour is 36,000,000,000 ticks and a minute is 600,000,000 ticks. For example,
            // 754,000,000 ticks left gives h = 0, m = 1 and sec = 15, which displays as
            // "00:01:15".
            int sec = (int)((timeLeft % 36000000000) % 600000000 / 10000000);
            // The label is reformatted only when the whole second changes, not on every frame.
            if (sec != previewSec)
            {
                int h = (int)(timeLeft / 36000000000);
                int m = (int)((timeLeft % 36000000000) / 600000000);
                containerTimer.text = string.Format(counterFormat, h, m, sec);
                previewSec = sec;
            }
            gameObject.GetComponent<Button>().interactable = false;
        }
    }
}
