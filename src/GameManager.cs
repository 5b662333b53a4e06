/*
 * Runs one sniper mission scene from setup to result. Awake reads the shared
 * MainGameInfo.currentMission to place the player, set the kill target, time and ammo, enable that
 * mission's objects and start a briefing with gameplay paused. Update refreshes the HUD, turns
 * touch drags into aim speeds in MainGameInfo, counts down the time and checks the win and fail
 * conditions. A win or a loss pauses play, hides the HUD and touch input, and ends in a coroutine
 * that shows a result panel and stops time; the buttons then restart time before loading a scene.
 * MainGameInfo.pauseFlag is the shared switch: while it is set, this Update and the other
 * behaviours that read it stand still.
 */
using UnityEngine;
using System.Collections;
using GlobalInfo;

public class GameManager : MonoBehaviour
{
/// <summary>
/// Mirrors the player's zoom state by flipping on each accepted OnZoomButtonPressed; pausing and
/// both mission endings press zoom again while it is set, so the view returns unzoomed.
/// </summary>
bool zoomFlag = false;
/// <summary>
/// Accumulates frame time and is not reset, so after the first 0.5 s the objective and failure
/// checks run on every frame.
/// </summary>
float levelFailCheckTimer = 0.0f;

/// <summary>
/// Set only when a mission is cleared; ReplayDelay reads it to step currentMission back to the
/// mission just played.
/// </summary>
bool missionSuccess = false;

/// <summary>
/// Kills needed to clear; Awake overwrites it per mission, and a mission number outside 0–9 keeps
/// this 5.
/// </summary>
int level_Enemy_Count = 5;

/// <summary>
/// Seconds the running mission started with; the time bar drains over them.
/// </summary>
float missionTime;

/// <summary>
/// Turns true when the briefing ends by timeout or skip; Escape is ignored until then.
/// </summary>
bool briefFinishedFlag = false;
/// <summary>
/// Keeps the briefing coroutine's timed end from repeating the teardown OnSkip already did.
/// </summary>
bool briefSkippedFlag = false;

public Transform[] initPos;

public float touchInterpolation=2.0f;
/// <summary>
/// Indexed by mission number; Awake activates the entry for the current mission, and DisplayTargets
/// walks its children.
/// </summary>
public GameObject[] levelMemebers;

public GameObject actionCamera;
public TouchController myTouchController;
public Transform mainPlayer;
public AudioSource sniperAudioSource;
public GameObject mainUIPanel;
public GameObject failPanel;
public GameObject clearPanel;
public GameObject pausePanel;
public GameObject backgroundPanel;
public GameObject blackPanel;
public GameObject briefingCam;
public GameObject[] missionBriefingPanels;
public GameObject[] cameraBezier;
public AudioClip levelFail;
public AudioClip levelClear;
public UISprite fillAmount;
public UISprite enemyAmount;
public UILabel bulletNumber;
public UILabel enemyNumber;
public UILabel gameTime;
public UILabel gameScore;
public UISprite healthSlider;

public GameObject levelClearLabel;
public GameObject levelFailLabel;
public GameObject outOfAmmoLabel;
public GameObject TimeUpLabel;
public GameObject takeHeadShotLabel;

public GameObject comingSoonPanel;

public GameObject level4_SecondPhase;
public GameObject level5_SecondPhase;
public GameObject level6_SecondPhase;

public AudioSource buttonSound;
public AudioClip tapClip;

public AudioSource[] briefSounds;
void Awake()
{
	briefFinishedFlag = false;
	briefSkippedFlag = false;

	// initPos, levelMemebers, cameraBezier, missionBriefingPanels and briefSounds are all indexed
	// by currentMission, so each needs an entry for every mission number that can be loaded.
	mainPlayer.position = initPos[MainGameInfo.currentMission].position;
	mainPlayer.rotation = initPos[MainGameInfo.currentMission].rotation;

	// Each case sets that mission's kill target, seconds and bullets; for example, mission 2 needs
	// 5 kills within 121 s using 8 bullets. Mission 0 starts DisplayTargets instead of turning on
	// the action camera, and mission 7 also thins the fog.
	switch(MainGameInfo.currentMission)
	{
		case 0:
			StartCoroutine(DisplayTargets());
			level_Enemy_Count=5;
			MainGameInfo.gameTime = 60.0f;
			MainGameInfo.currentBulletCount = 20;
			levelMemebers[MainGameInfo.currentMission].SetActive(true);

		break;
		case 1:
			level_Enemy_Count=3;
			actionCamera.SetActive(true);

			MainGameInfo.gameTime = 61.0f;
			MainGameInfo.currentBulletCount = 5;
			levelMemebers[MainGameInfo.currentMission].SetActive(true);
		break;
		case 2:
			level_Enemy_Count=5;
			actionCamera.SetActive(true);

			MainGameInfo.gameTime = 121.0f;
			MainGameInfo.currentBulletCount = 8;
			levelMemebers[MainGameInfo.currentMission].SetActive(true);
		break;
		case 3:
			level_Enemy_Count=10;
			actionCamera.SetActive(true);

			MainGameInfo.gameTime = 181.0f;
			MainGameInfo.currentBulletCount = 12;
			levelMemebers[MainGameInfo.currentMission].SetActive(true);
		break;
		case 4:
			level_Enemy_Count=13;
			actionCamera.SetActive(true);

			MainGameInfo.gameTime = 301.0f;
			MainGameInfo.currentBulletCount = 15;
			
			levelMemebers[MainGameInfo.currentMission].SetActive(true);
		break;
		case 5:
			level_Enemy_Count=14;
			actionCamera.SetActive(true);

			MainGameInfo.gameTime = 350.0f;
			MainGameInfo.currentBulletCount = 20;
			
			levelMemebers[MainGameInfo.currentMission].SetActive(true);
		break;
		case 6:
			level_Enemy_Count=4;
			actionCamera.SetActive(true);

			MainGameInfo.gameTime = 60.0f;
			MainGameInfo.currentBulletCount = 6;
			
			levelMemebers[MainGameInfo.currentMission].SetActive(true);
		break;
		case 7:
		RenderSettings.fogDensity=0.0015f;
			level_Enemy_Count=1;
			actionCamera.SetActive(true);

			MainGameInfo.gameTime = 20.0f;
			MainGameInfo.currentBulletCount = 3;
			
			levelMemebers[MainGameInfo.currentMission].SetActive(true);
		break;
		case 8:
			level_Enemy_Count=10;
			actionCamera.SetActive(true);

			MainGameInfo.gameTime = 60.0f;
			MainGameInfo.currentBulletCount = 10;
			
			levelMemebers[MainGameInfo.currentMission].SetActive(true);
		break;
		case 9:
			level_Enemy_Count=25;
			actionCamera.SetActive(true);

			MainGameInfo.gameTime = 180.0f;
			MainGameInfo.currentBulletCount = 1000;
			
			levelMemebers[MainGameInfo.currentMission].SetActive(true);

		break;

		default:
			break;
	}
	// Captured after the switch, so the time bar's per-frame drain divides by this mission's full
	// time; in the default case it takes whatever gameTime already held.
	missionTime = MainGameInfo.gameTime;
	
	// Gameplay stays frozen through the briefing; MissionBriefing or OnSkip clears the flag.
	MainGameInfo.pauseFlag=true;
	StartCoroutine(MissionBriefing());
}

/// <summary>
/// Shows the mission's camera path and briefing panel with the HUD and touch input hidden for 10 s,
/// then tears them down and unpauses unless OnSkip already did.
/// </summary>
IEnumerator MissionBriefing()
{
	cameraBezier[MainGameInfo.currentMission].SetActive(true);
	missionBriefingPanels[MainGameInfo.currentMission].SetActive(true);

	mainUIPanel.SetActive(false);
	myTouchController.gameObject.SetActive(false);	
	yield return new WaitForSeconds(10.0f);
	briefFinishedFlag = true;
	if(!briefSkippedFlag)
	{
		cameraBezier[MainGameInfo.currentMission].SetActive(false);
		missionBriefingPanels[MainGameInfo.currentMission].SetActive(false);
		MainGameInfo.pauseFlag = false;
		mainUIPanel.SetActive(true);
		myTouchController.gameObject.SetActive(true);
		briefingCam.SetActive(false);
	}
}

void Update()
{
	// Escape toggles pause only after the briefing, and does nothing once the mission is won or
	// lost, so the result screen stays up.
	if(Input.GetKeyDown(KeyCode.Escape) && briefFinishedFlag)
	{
		if(MainGameInfo.levelCompleteFlag || MainGameInfo.levelFailFlag) return;
		if(MainGameInfo.pauseFlag) OnResumeButtonPressed();
		else OnPauseButtonPressed();
		return;
	}
	if(MainGameInfo.pauseFlag) return;
	
	gameScore.text = MainGameInfo.gameScore.ToString();
	
	// Drag speed is scaled by frame time and touchInterpolation, then clamped: an axis value of 30
	// over a 0.02 s frame with the default 2.0 gives 1.2, which is stored as 1.
	MainGameInfo.scr_horSpeed = myTouchController.GetAxis("Mouse X")*Time.deltaTime*touchInterpolation;
	MainGameInfo.scr_horSpeed = Mathf.Clamp(MainGameInfo.scr_horSpeed,-1.0f,1.0f);
	
	MainGameInfo.scr_verSpeed = myTouchController.GetAxis("Mouse Y")*Time.deltaTime*touchInterpolation;
	MainGameInfo.scr_verSpeed = Mathf.Clamp(MainGameInfo.scr_verSpeed,-1.0f,1.0f);
	
	levelFailCheckTimer+=Time.deltaTime;
	
	if(levelFailCheckTimer>0.5f)
	{
		// Objectives are checked before failure; once either sets its flag, both return early on
		// later frames, so the first result reached is the one kept.
		CheckLevelObjectives();
		
		CheckLevelFailure();
	} 
	
	MainGameInfo.gameTime-=Time.deltaTime;

	// In missions 3, 4 and 5, reaching 5, 6 or 7 kills activates that mission's second-phase
	// object, and SetActive repeats on each frame after that.
	if(MainGameInfo.currentMission==3)
		if(MainGameInfo.killedNumber>=5) level4_SecondPhase.SetActive(true);

	if(MainGameInfo.currentMission==4)
		if(MainGameInfo.killedNumber>=6) level5_SecondPhase.SetActive(true);
	
	if(MainGameInfo.currentMission==5)
		if(MainGameInfo.killedNumber>=7) level6_SecondPhase.SetActive(true);

	
	bulletNumber.text = MainGameInfo.currentBulletCount.ToString();
		
		// Mathf.Clamp tests the lower bound first, so a negative time shows as 0 while a positive
		// one shows its whole seconds, e.g. 12.7 as 12.
		gameTime.text = Mathf.Clamp(Mathf.FloorToInt(MainGameInfo.gameTime),0,Mathf.FloorToInt(MainGameInfo.gameTime)).ToString();
	
	// Health runs on a 0–100 scale; a health of 75 fills the slider to 0.75.
	healthSlider.fillAmount = MainGameInfo.health/100;
	
	// Removes this frame's share of the mission's full time, so the bar empties as time runs out.
	fillAmount.fillAmount-=Time.deltaTime/missionTime;
}

void OnTriggerEnter(Collider col)
{
}

/// <summary>
/// Sets levelCompleteFlag when the kill count reaches the mission's target, then runs the clear
/// sequence in the same call.
/// </summary>
void CheckLevelObjectives()
{
	if(MainGameInfo.levelFailFlag || MainGameInfo.levelCompleteFlag ) return;
	switch(MainGameInfo.currentMission)
	{
		
		case 0:


			// Mission 0 also compares with >=, so a count that jumps past 5 still clears it; the
			// other missions need killedNumber to equal the target.
			if(MainGameInfo.killedNumber == level_Enemy_Count)
			{
				actionCamera.SetActive(true);
			}
			if(MainGameInfo.killedNumber >= level_Enemy_Count)
			{
				MainGameInfo.levelCompleteFlag = true;
				missionSuccess = true;
			}
			
		break;
		
		case 1:

		if(MainGameInfo.killedNumber == level_Enemy_Count)
			{
				missionSuccess = true;
				MainGameInfo.levelCompleteFlag = true;
			}

		break;
		
		case 2:
if(MainGameInfo.killedNumber == level_Enemy_Count)
			{
				missionSuccess = true;
				MainGameInfo.levelCompleteFlag = true;
			}

		break;
		
		case 3:

		if(MainGameInfo.killedNumber == level_Enemy_Count)
			{
				missionSuccess = true;
				MainGameInfo.levelCompleteFlag = true;
			}

		break;
		
		case 4:
			if(MainGameInfo.killedNumber == level_Enemy_Count)
			{
				missionSuccess = true;
				MainGameInfo.levelCompleteFlag = true;
			}
		break;
		
		case 5:
			if(MainGameInfo.killedNumber == level_Enemy_Count)
			{
				missionSuccess = true;
				MainGameInfo.levelCompleteFlag = true;
			}
		break;
		
		case 6:
			if(MainGameInfo.killedNumber == level_Enemy_Count)
			{
				missionSuccess = true;
				MainGameInfo.levelCompleteFlag = true;
			}
		break;
		
		case 7:
			if(MainGameInfo.killedNumber == level_Enemy_Count)
			{
				missionSuccess = true;
				MainGameInfo.levelCompleteFlag = true;
			}
		break;
		

		case 8:
			if(MainGameInfo.killedNumber == level_Enemy_Count)
			{
				missionSuccess = true;
				MainGameInfo.levelCompleteFlag = true;
			}
		break;

		case 9:
			if(MainGameInfo.killedNumber == level_Enemy_Count)
			{
				missionSuccess = true;
				MainGameInfo.levelCompleteFlag = true;
			}

		break;

		default:
		break;
	}
	
	if(MainGameInfo.levelCompleteFlag)
	{
		// Zoom is turned off before pauseFlag is set, since OnZoomButtonPressed ignores presses
		// while paused.
		if(zoomFlag) OnZoomButtonPressed();
		
		mainUIPanel.SetActive(false);
		myTouchController.gameObject.SetActive(false);
		MainGameInfo.pauseFlag=true;
		
		levelClearLabel.SetActive(true);
		// currentMission moves to the next mission here, before the Next, Replay and Main Menu
		// handlers save or reload it; clearing mission 2 leaves it at 3.
		MainGameInfo.currentMission++;
		
		StartCoroutine(LevelClearAction());
		ConsoliAds.Instance.ShowAd(3);
	}
}

/// <summary>
/// Clearing mission 5 takes currentMission to 6, which shows the coming-soon panel and sets it back
/// to 5 with missionSuccess cleared, so a replay reloads mission 5 rather than stepping back to 4.
/// </summary>
IEnumerator LevelClearAction()
{
	yield return new WaitForSeconds(1.0f);
	
	if(MainGameInfo.currentMission==6)
	{
	comingSoonPanel.SetActive(true);
	MainGameInfo.currentMission = 5;
	missionSuccess=false;
	}
	else clearPanel.SetActive(true);
	// Time stops 0.1 s after the panel appears; the button handlers set timeScale back to 1 before
	// their own delays.
	yield return new WaitForSeconds(0.1f);
	Time.timeScale = 0.0f;
}

/// <summary>
/// Failure causes are checked in this order: time-out, health, enemyReachedTarget, missedObjective.
/// The first match picks the label and the rest are skipped.
/// </summary>
void CheckLevelFailure()
{
	if(MainGameInfo.levelFailFlag || MainGameInfo.levelCompleteFlag) return;
	
	if(MainGameInfo.gameTime<0.0f)
	{
		MainGameInfo.levelFailFlag = true;
		
		mainUIPanel.SetActive(false);
		myTouchController.gameObject.SetActive(false);
		
		TimeUpLabel.SetActive(true);
		
		StartCoroutine(LevelFailAction());
		
		return;
	}
	if(MainGameInfo.health <= 0.0f)
	{
		MainGameInfo.levelFailFlag = true;
		
		mainUIPanel.SetActive(false);
		myTouchController.gameObject.SetActive(false);
		
		levelFailLabel.SetActive(true);
		
		StartCoroutine(LevelFailAction());
		
		return;
	}
	// BulletAction sets enemyReachedTarget 5 s after the last bullet is fired, so this branch also
	// ends a mission that ran out of ammo, showing the out-of-ammo label.
	if(MainGameInfo.enemyReachedTarget)
	{
		MainGameInfo.levelFailFlag=true;
		
		mainUIPanel.SetActive(false);
		myTouchController.gameObject.SetActive(false);
		
		outOfAmmoLabel.SetActive(true);
		
		StartCoroutine(LevelFailAction());
		
		return;
	}
	if(MainGameInfo.missedObjective)
	{
		MainGameInfo.levelFailFlag=true;
	
		mainUIPanel.SetActive(false);
		myTouchController.gameObject.SetActive(false);

		takeHeadShotLabel.SetActive(true);
		
		StartCoroutine(LevelFailAction());
		
		return;
	}
}

/// <summary>
/// Waits 4 s with gameplay paused before showing the ad and the fail panel, then stops time at the
/// end of that frame.
/// </summary>
IEnumerator LevelFailAction()
{
	if(zoomFlag) OnZoomButtonPressed();
	MainGameInfo.pauseFlag = true;
	
	yield return new WaitForSeconds(4.0f);
	
	ConsoliAds.Instance.ShowAd(3);
	
	failPanel.SetActive(true);
	yield return new WaitForEndOfFrame();
	Time.timeScale=0.0f;
}


// Level Missions Start

IEnumerator DisplayTargets()
{
	// After 3 s, raises each child of the mission's member object in turn, 4 s apart; a child
	// without OnTargetAction is passed over silently. The waits also run during the briefing, and
	// raised targets stay idle while pauseFlag is set.
	yield return new WaitForSeconds(3.0f);
	foreach(Transform tf in levelMemebers[MainGameInfo.currentMission].transform)
	{
		tf.gameObject.SendMessage("OnTargetAction",SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(4.0f);
	}
}

#region FOR_BUTTON_PRESSES

/// <summary>
/// Pauses play and shows the pause panel, but delays freezing time by 0.5 s through ActionDelay.
/// </summary>
public void OnPauseButtonPressed()
{
	if(zoomFlag) OnZoomButtonPressed();
	ConsoliAds.Instance.ShowAd(2);
	mainUIPanel.SetActive(false);
	myTouchController.gameObject.SetActive(false);
	MainGameInfo.pauseFlag=true;
	pausePanel.SetActive(true);
	StartCoroutine(ActionDelay(0.5f));
}

IEnumerator ActionDelay(float val)
{
	yield return new WaitForSeconds(val);
	// A resume within the delay has already restarted time.
	if(MainGameInfo.pauseFlag) Time.timeScale = 0.0f;
}

/// <summary>
/// Restarts time at once and hides the pause panel 0.5 s later through ReverseActionDelay.
/// </summary>
public void OnResumeButtonPressed()
{
	Time.timeScale = 1.0f;
	mainUIPanel.SetActive(true);
	myTouchController.gameObject.SetActive(true);
	MainGameInfo.pauseFlag=false;
	buttonSound.PlayOneShot(tapClip);
	StartCoroutine(ReverseActionDelay(0.5f));
}

IEnumerator ReverseActionDelay(float val)
{
	yield return new WaitForSeconds(val);
	// A pause within the delay keeps its panel.
	if(!MainGameInfo.pauseFlag) pausePanel.SetActive(false);
}

public void OnMainMenuButtonPressed()
{
	buttonSound.PlayOneShot(tapClip);
	StartCoroutine(MainMenuDelay());
}

/// <summary>
/// timeScale is set to 1 before the wait, since a scaled-time WaitForSeconds would never finish
/// while a result panel holds time at 0.
/// </summary>
IEnumerator MainMenuDelay()
{ 
	Time.timeScale = 1.0f;
	yield return new WaitForSeconds(0.5f);
			// Records the highest currentMission reached under MaxLevels; GetInt returns 0 for a
			// missing key, and after a clear currentMission is already the next mission's index.
			if(MainGameInfo.currentMission>PlayerPrefs.GetInt("MaxLevels")) PlayerPrefs.SetInt("MaxLevels",MainGameInfo.currentMission); 
	Application.LoadLevel(1);
	ConsoliAds.Instance.ShowAd(0);
}

public void OnNextButtonPressed()
{
	Time.timeScale = 1.0f;
	buttonSound.PlayOneShot(tapClip);
	StartCoroutine(NextDelay());
}

IEnumerator NextDelay()
{
	yield return new WaitForSeconds(0.5f);
			// Saves progress the same way as the main menu path, then loads scene 3 with
			// currentMission as the mission's result left it.
			if(MainGameInfo.currentMission>PlayerPrefs.GetInt("MaxLevels")) PlayerPrefs.SetInt("MaxLevels",MainGameInfo.currentMission); 
		Application.LoadLevel(3);
}

public void OnReplayButtonPressed()
{
	Time.timeScale = 1.0f;
	buttonSound.PlayOneShot(tapClip);
	StartCoroutine(ReplayDelay());
}

IEnumerator ReplayDelay()
{
	yield return new WaitForSeconds(0.5f);
			if(MainGameInfo.currentMission>PlayerPrefs.GetInt("MaxLevels")) PlayerPrefs.SetInt("MaxLevels",MainGameInfo.currentMission); 
	// A cleared mission has already advanced currentMission, so replay steps it back by one; a
	// failed mission reloads as it is.
	if(missionSuccess)
	{
		MainGameInfo.currentMission--;
			Time.timeScale = 1.0f;
			Application.LoadLevel(3);
	}
	else
	{
			Time.timeScale = 1.0f;
			Application.LoadLevel(3);
	}
}

public void OnZoomButtonPressed()
{
	// Zoom and shoot are ignored while paused, which includes the briefing and the mission
	// endings.
	if(MainGameInfo.pauseFlag) return;
	zoomFlag = !zoomFlag;
	mainPlayer.SendMessage("OnZoom",SendMessageOptions.DontRequireReceiver);
}


public void OnShotButtonPressed()
{
	if(MainGameInfo.pauseFlag) return;
	// Firing with one bullet left starts the 5 s BulletAction countdown to failure; a clear
	// reached before the countdown ends wins, since CheckLevelFailure returns once
	// levelCompleteFlag is set.
	if(MainGameInfo.currentBulletCount==1) StartCoroutine(BulletAction());
	mainPlayer.SendMessage("OnShoot",SendMessageOptions.DontRequireReceiver);
	
	
}

IEnumerator BulletAction()
{
	yield return new WaitForSeconds(5.0f);
	MainGameInfo.enemyReachedTarget = true;
}

/// <summary>
/// Does the briefing teardown at once, with the same steps as the timed end of MissionBriefing.
/// </summary>
public void OnSkip()
{
	briefFinishedFlag = true;
	// StopCoroutine with a new enumerator does not stop the running briefing; briefSkippedFlag is
	// what keeps its timed end from repeating this teardown.
	StopCoroutine(MissionBriefing());
	briefSkippedFlag = true;
	cameraBezier[MainGameInfo.currentMission].SetActive(false);
	missionBriefingPanels[MainGameInfo.currentMission].SetActive(false);
	MainGameInfo.pauseFlag = false;
	mainUIPanel.SetActive(true);
	myTouchController.gameObject.SetActive(true);
	briefingCam.SetActive(false);
}

public void OnBriefMessageFinished()
{
	briefSounds[MainGameInfo.currentMission].gameObject.SetActive(false);
}

#endregion 
}
