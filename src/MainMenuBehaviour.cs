using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;

/// <summary>
/// Main menu behaviour
/// </summary>
public class MainMenuBehaviour : MonoBehaviour {
	
	// *****************+ EXTERNAL REFERENCES ***********************+ //
	public GameObject featurePanel;
	public GameObject exitPanel;
	public GameObject openingPanel;
	public Button soundButton;
	public GameObject mainCanvas;
	public GameObject briefObject;
	public GameObject briefSound;
	public Sprite sound_On;
	public Sprite sound_Off;
	public AudioSource buttonAudioSource;
	public AudioClip buttonClip;

	public string AppFireWorks;

	public string AppAD;

	public string AppAudio;
	

	// *********************+ LOCAL REFERENCES +*********************** //
	int menustate = 1;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		menustate = 1;
		// Reads the saved level count; GetInt returns 0 when the key has never been stored.
		GlobalInfo.MainGameInfo.maxLevelIndex = PlayerPrefs.GetInt("MaxLevels");
		ConsoliAds.Instance.showAdmobBanner();
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		// The sprite is chosen every frame from soundFlag, so the button always matches the flag
		// even if another script changes it.
		if(GlobalInfo.MainGameInfo.soundFlag == true)
		{
			soundButton.GetComponent<Image>().sprite = sound_On;
		}
		else
		{
			soundButton.GetComponent<Image>().sprite = sound_Off;
		}
		if(Input.GetKeyUp(KeyCode.Escape))
		{

		}
		// Escape flips between two states: 1 opens the exit prompt, 0 closes it again. Any other
		// value makes Escape do nothing.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			switch(menustate)
			{
			case 0:
				menustate = 1;
				OnNoExitPressed();
				break;
			case 1:
				OnExitButtonPressed();
				menustate = 0;
				break;
			default:
				break;
			}
		}

		// AudioListener.volume mutes all sound at once, so the toggle needs no per-source
		// handling.
		if(GlobalInfo.MainGameInfo.soundFlag == true)
		{
			AudioListener.volume = 1;
		}
		else
		{
			AudioListener.volume = 0;
		}
	}

	/// <summary>
	/// Raises the sound button pressed event.
	/// </summary>
	public void OnSoundButtonPressed()
	{
		buttonAudioSource.PlayOneShot(buttonClip);
		GlobalInfo.MainGameInfo.soundFlag = !GlobalInfo.MainGameInfo.soundFlag;
	}

	/// <summary>
	/// Raises the exit button pressed event.
	/// </summary>
	public void OnExitButtonPressed()
	{
		// Setting menustate here keeps a tapped exit button and the Escape key in step.
		menustate = 0;
		buttonAudioSource.PlayOneShot(buttonClip);
		featurePanel.SetActive(false);
		exitPanel.SetActive(true);
	}

	/// <summary>
	/// Raises the more button pressed event.
	/// </summary>
	public void OnMoreButtonPressed()
	{
		buttonAudioSource.PlayOneShot(buttonClip);
		// The half-second wait lets the click sound play before the store page takes focus.
		StartCoroutine(MoreDelay());
	}

	/// <summary>
	/// Raises the rate button pressed event.
	/// </summary>
	public void OnRateButtonPressed()
	{
		buttonAudioSource.PlayOneShot(buttonClip);
		StartCoroutine(RateDelay());
	}

	/// <summary>
	/// Raises the Privacy Plicy Button event.
	/// </summary>
	public void OnPrivacyButtonPressed()
	{
		buttonAudioSource.PlayOneShot(buttonClip);
		StartCoroutine(PrivacyDelay());
	}

	IEnumerator PrivacyDelay()
	{
		yield return new WaitForSeconds(0.5f);
		// Same half-second delay as the other external links, so the click is heard first.
		Application.OpenURL("http://www.gamestudio.example/privacy-policy.php");
	}

	IEnumerator MoreDelay()
	{
		yield return new WaitForSeconds(0.5f);
		Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
	}

	IEnumerator RateDelay()
	{
		yield return new WaitForSeconds(0.5f);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.huntinggame");
	}

	/// <summary>
	/// Raises the play button pressed event.
	/// </summary>
	public void OnPlayButtonPressed()
	{
		buttonAudioSource.PlayOneShot(buttonClip);
		// The opening panel stays up for the five seconds Delay waits before scene 2 loads; the
		// interstitial is requested in the same frame.
		featurePanel.SetActive(false);
		openingPanel.SetActive(true);
		StartCoroutine(Delay());
		ConsoliAds.Instance.ShowAd(1);
		// The banner is hidden because the menu is being left; Start is where it is shown again.
		ConsoliAds.Instance.HideBanner();
	}

	IEnumerator Delay()
	{
		yield return new WaitForSeconds(5f);
		Application.LoadLevel(2);
	}

	/// <summary>
	/// Raises the yes exit pressed event.
	/// </summary>
	public void OnYesExitPressed()
	{
		buttonAudioSource.PlayOneShot(buttonClip);
		Application.Quit();	
	}

	/// <summary>
	/// Raises the no exit pressed event.
	/// </summary>
	public void OnNoExitPressed()
	{
		// Resetting menustate means the next Escape reopens the prompt instead of being ignored.
		menustate = 1;
		buttonAudioSource.PlayOneShot(buttonClip);
		exitPanel.SetActive(false);
		featurePanel.SetActive(true);
	}

	/// <summary>
	/// Raises the brief finished event.
	/// </summary>
	public void OnBriefFinished()
	{
		briefSound.SetActive(false);
	}

	/// <summary>
	/// Raises the skip event.
	/// </summary>
	public void OnSkip()
	{
		// Skipping loads scene 2 at once, without the five-second wait of the play path.
		Application.LoadLevel(2);
	}


}
