/*
 * Shows and hides three HUD panels for the speed, jet pack and anti-gravity boosts. The speed and
 * jet pack panels follow pick-up events raised by GameStateController. The anti-gravity panel is
 * instead polled each frame from the current character's gravityInversed flag. Turning a panel on
 * is immediate, while turning it off goes through DisablePanel, which plays a "Disappear"
 * animation for one second before deactivating the object.
 */
using UnityEngine;
using System.Collections;


public class BoostIndicatorPanel : MonoBehaviour {

    public GameObject antiGravityPanel;
    public GameObject jetPackPAnel;
    public GameObject speedPanel;

    bool antiGravityActivated;
    /// <summary>
    /// Remembers whether the anti-gravity panel was last switched on, so Update calls
    /// AntiGravityActivation once per transition rather than every frame.
    /// </summary>
    bool antiGravityIndicatorShown;

    void OnEnable () {
		GameStateController.Instance.OnLightSpeedPickUp += SpeedActivation;
		GameStateController.Instance.OnJetPackPickUp += JetPackActivation;

        
	}	

    void OnDisable () {
		// Unsubscribing is skipped when the controller instance no longer exists, for example
		// during scene teardown.
		if (GameStateController.Instance) {
			GameStateController.Instance.OnLightSpeedPickUp -= SpeedActivation;
			GameStateController.Instance.OnJetPackPickUp -= JetPackActivation;
		}
	}
	
	// Use this for initialization
	void Start () {
        antiGravityPanel.gameObject.SetActive(false);
        jetPackPAnel.gameObject.SetActive(false);
        speedPanel.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
        // When no character exists, the previous flag value is kept.
        if (CharacterHandler.Instance.ActualCharacter != null) antiGravityActivated = CharacterHandler.Instance.ActualCharacter.gravityInversed;
        
        if (antiGravityActivated && !antiGravityIndicatorShown)
        {
            antiGravityIndicatorShown = true;
            AntiGravityActivation(true);

        }

        if (!antiGravityActivated && antiGravityIndicatorShown)
        {
            antiGravityIndicatorShown = false;
            AntiGravityActivation(false);
        }


    }

    void SpeedActivation (bool onoff)
    {
        if (onoff == true)
        {
            speedPanel.SetActive(true);

        } 
        else
        {
            StartCoroutine(DisablePanel(speedPanel));
        }
    }

    void JetPackActivation(bool onoff)
    {
        if (onoff == true)
        {
            jetPackPAnel.SetActive(true);

        }  
        else
        {
            StartCoroutine(DisablePanel(jetPackPAnel));
        }
    }

    void AntiGravityActivation(bool onoff)
    {
        if (onoff == true)
        {
            antiGravityPanel.SetActive(true);

        } 
        else
        {
            StartCoroutine(DisablePanel(antiGravityPanel));
        }
    }


    /// <summary>
    /// The panel needs an Animator. "Disappear" is cleared again after the wait so the panel shows
    /// normally next time. A SetActive(true) made during that second is still undone when the wait
    /// ends.
    /// </summary>
    IEnumerator DisablePanel (GameObject panel)
    {
        Animator anim = panel.GetComponent<Animator>();
        anim.SetBool("Disappear", true);
        
        yield return new WaitForSeconds(1f);
        anim.SetBool("Disappear", false);
        panel.SetActive(false);

    }
}
