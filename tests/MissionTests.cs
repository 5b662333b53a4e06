/*
 * Plays missions through the same command script and checks scoring, timing, enemy movement, pause
 * and the end-of-level flow. Mission sets the global mission number and then launches, skipping
 * from the menu and past the briefing. Shots turns bearings into swipe and shot commands. It keeps
 * yaw and pitch in instance fields and sends only the change from them, so its calls assume the
 * aim begins at zero and that one mission is being aimed in. Members reads the targets or animals
 * under a mission's group in the GameManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GlobalInfo;
using UnityEngine;
using Xunit;

public class MissionTests : Launch
{
	/// <summary>Where Shots left the aim, from where the mission starts.</summary>
	float yaw, pitch;

	/// <summary>Launches, skips from the menu into mission m and past its briefing, then runs the commands.</summary>
	static string Mission(int m, params string[] commands)
	{
		// Set before Play so the launch already sees it; the first skip leaves the menu and the
		// second ends the briefing.
		MainGameInfo.currentMission = m;
		return Play(new[] { "wait 0.1", "press OnSkip", "wait 0.1", "press OnSkip" }.Concat(commands).ToArray());
	}

	/// <summary>Aims at each bearing in turn (degrees from where the mission starts), at the given pitch, and shoots.</summary>
	string[] Shots(float pitch, params float[] bearings)
	{
		// Pitch is sent as a change: going from 0 to 3 gives swipe 0 3, and staying at 3 gives
		// swipe 0 0.
		var commands = new List<string> { "swipe 0 " + (pitch - this.pitch) };
		this.pitch = pitch;
		foreach (var bearing in bearings)
		{
			// Turns in steps of at most 20 degrees until within 0.01 of the bearing; going from
			// yaw 10 to -20 sends -20 and then -10.
			for (float turn; Math.Abs(turn = Math.Clamp(bearing - yaw, -20, 20)) > 0.01f; yaw += turn) commands.Add("swipe " + turn + " 0");
			commands.Add("press OnShotButtonPressed");
		}
		return commands.ToArray();
	}

	/// <summary>
	/// Five shots pitched 25 up at bearing 0 hit nothing and spend the five bullets that mission 1
	/// starts with.
	/// </summary>
	string[] ShotsAtTheSky => Shots(25, 0, 0, 0, 0, 0);

	static GameManager Manager => Find("gameManager").GetComponent<GameManager>();

	/// <summary>
	/// Keeps only the children of mission m's group that carry T, in child order, so indices count
	/// only matching children.
	/// </summary>
	static T[] Members<T>(int m) => Manager.levelMemebers[m].transform.Cast<Transform>().Select(t => t.GetComponent<T>()).Where(b => b != null).ToArray();

	[Fact]
	public void MissionStartsAtItsPlaceWithItsBudgetFrozenForTheBriefing()
	{
		MainGameInfo.currentMission = 1;
		// 9.8 s after the skip the briefing still holds the pause; 0.3 s more ends it.
		Play("wait 0.1", "press OnSkip", "wait 9.8");
		Assert.Equal(5, MainGameInfo.currentBulletCount);
		Assert.Equal(61, MainGameInfo.gameTime);
		Assert.True(Manager.levelMemebers[1].activeSelf && Manager.actionCamera.activeSelf);
		Assert.True(MainGameInfo.pauseFlag);
		More("wait 0.3");
		Assert.False(MainGameInfo.pauseFlag);
		Assert.False(Manager.briefingCam.activeSelf);
		// After a relaunch, the brief-message call leaves play unpaused and turns off mission 1's
		// brief sound.
		Mission(1, "press OnBriefMessageFinished");
		Assert.False(MainGameInfo.pauseFlag);
		Assert.False(Manager.briefSounds[1].gameObject.activeSelf);
	}

	[Fact]
	public void HudFollowsTheRoundAndSwipesTurnTheView()
	{
		Mission(1, "wait 1", "swipe 10 0", "swipe 0 5");
		Assert.Equal("0", Manager.gameScore.text);
		Assert.Equal("5", Manager.bulletNumber.text);
		Assert.Equal("59", Manager.gameTime.text);
		Assert.Equal(1, Manager.healthSlider.fillAmount);
		// One second in, 59 of 61 seconds remain, which is a fill of about 0.967.
		Assert.InRange(Manager.fillAmount.fillAmount, 0.9f, 0.99f);
		More("wait 40");
		// The bar stays at remaining time over the 61-second budget, to two places.
		Assert.Equal(MainGameInfo.gameTime / 61, Manager.fillAmount.fillAmount, 2);
		var view = Manager.mainPlayer.GetComponent<PlayerBehaviour>().playerCamera.transform.forward;
		// For yaw 10 and pitch 5, the forward vector is sin 10 times cos 5 across and sin 5 up.
		Assert.Equal(Math.Sin(10 * Math.PI / 180) * Math.Cos(5 * Math.PI / 180), view.x, 3);
		Assert.Equal(Math.Sin(5 * Math.PI / 180), view.y, 3);
	}

	[Fact]
	public void ShotsScoreHeadBodyAndWolfAndZoomToggles()
	{
		// Three shots in mission 2 must score 1000, 100 and 300 between them, with two kills.
		var output = Mission(2, Shots(3, 5).Concat(Shots(0, 10, -20)).ToArray());
		Assert.Equal(1000 + 100 + 300, MainGameInfo.gameScore);
		Assert.Equal(2, MainGameInfo.killedNumber);
		Assert.Equal(5, MainGameInfo.currentBulletCount);
		Assert.True(MainGameInfo.isFired);
		Assert.Equal(3, Count(output, "sound shotClip"));
		var camera = Manager.mainPlayer.GetComponent<PlayerBehaviour>().playerCamera;
		More("press OnZoomButtonPressed");
		Assert.Equal(15, camera.fieldOfView);
		More("press OnZoomButtonPressed");
		Assert.Equal(60, camera.fieldOfView);
	}

	[Fact]
	public void NoShotWhilePausedOrWithoutBullets()
	{
		MainGameInfo.currentMission = 1;
		// With only one skip the briefing's pause is still on, so neither the shot nor the zoom
		// has any effect.
		Play("wait 0.1", "press OnSkip", "wait 0.1", "press OnShotButtonPressed", "press OnZoomButtonPressed");
		Assert.Equal(5, MainGameInfo.currentBulletCount);
		Assert.Equal(60, Manager.mainPlayer.GetComponent<PlayerBehaviour>().playerCamera.fieldOfView);
		// Six presses but only five shot sounds: the press with no bullets left does nothing.
		var output = Mission(1, ShotsAtTheSky.Concat(new[] { "press OnShotButtonPressed" }).ToArray());
		Assert.Equal(0, MainGameInfo.currentBulletCount);
		Assert.Equal(5, Count(output, "sound shotClip"));
	}

	[Fact]
	public void TrainingTargetsPopUpInTurnDropOnAHitOrAfterTenSecondsAndFiveHitsClear()
	{
		Mission(0, "wait 3");
		var targets = Members<TargetBehaviour>(0);
		Assert.True(targets[0].arrow.gameObject.activeSelf && targets[0].target.GetComponent<BoxCollider>().enabled);
		Assert.False(targets[1].arrow.gameObject.activeSelf);
		// Left alone for 10 s, the first target drops without counting a kill.
		More("wait 10");
		Assert.False(targets[0].target.GetComponent<BoxCollider>().enabled || targets[0].enabled);
		Assert.Equal(0, MainGameInfo.killedNumber);
		// Targets are hit 4 s apart while turning 10 degrees each time, at -20, -10, 0 and 10, for
		// four kills; the fifth at 20 clears the level.
		Mission(0, "wait 3", "swipe -20 0", "press OnShotButtonPressed", "wait 4", "swipe 10 0", "press OnShotButtonPressed", "wait 4", "swipe 10 0", "press OnShotButtonPressed", "wait 4", "swipe 10 0", "press OnShotButtonPressed");
		Assert.False(Members<TargetBehaviour>(0)[0].arrow.gameObject.activeSelf);
		Assert.Equal(4, MainGameInfo.killedNumber);
		More("wait 4", "swipe 10 0", "press OnShotButtonPressed");
		Assert.True(MainGameInfo.levelCompleteFlag);
	}

	[Fact]
	public void DeerPatrolGrazeLieDownAndRunnersFleeAfterAShot()
	{
		var output = Mission(2, "wait 1");
		var deer = Members<DeerBehaviour>(2);
		// After 1 s a patrolling deer is 54 to 56 from the origin, while deer 3 stays at exactly
		// 50.
		Assert.InRange(deer[0].transform.position.magnitude, 54, 56);
		Assert.Equal(50, deer[3].transform.position.magnitude, 3);
		// Two sky shots send deer 3 out past 54 within 0.2 s.
		output += More(ShotsAtTheSky.Take(2).ToArray());
		More("wait 0.2");
		Assert.InRange(deer[3].transform.position.magnitude, 54, 60);
		output += More("wait 15");
		Assert.Equal(1, Count(output, "animation deer LaydownFlag"));
		Assert.Equal(1, Count(output, "animation deer RunFlag"));
		Assert.InRange(deer[0].transform.position.magnitude, 57, 76);
	}

	[Fact]
	public void WolfRunsAfterAShotThenBitesTillTheLevelFails()
	{
		Mission(2, ShotsAtTheSky.Take(2).ToArray());
		var wolf = Members<WolfBehaviour>(2)[0];
		// Nine seconds after the shots, the wolf is within 9.5 of the origin and has taken some
		// health.
		More("wait 9");
		Assert.InRange(wolf.transform.position.magnitude, 3, 9.5);
		Assert.InRange(MainGameInfo.health, 60, 99);
		var output = More("wait 12");
		Assert.True(MainGameInfo.health <= 0);
		Assert.Contains("shown levelFailLabel", output);
	}

	[Fact]
	public void VehicleDrivesItsRouteWaitsThenDrivesToItsTargetAndStopsWhilePaused()
	{
		// The vehicle stays at 200 from 4 s to 7 s while it waits, then reaches 250 by 10 s.
		Mission(2, "wait 4");
		var vehicle = Members<MilitaryVehicleBehaviour>(2)[0];
		Assert.Equal(200, vehicle.transform.position.magnitude, 1);
		More("wait 3");
		Assert.Equal(200, vehicle.transform.position.magnitude, 1);
		More("wait 3");
		Assert.Equal(250, vehicle.transform.position.magnitude, 1);
		Mission(2, "wait 1");
		vehicle = Members<MilitaryVehicleBehaviour>(2)[0];
		// This copy has the first vehicle's route but no AudioSource, so the pause and resume that
		// follow also run a vehicle without one.
		var silent = new GameObject("silent vehicle").AddComponent<MilitaryVehicleBehaviour>();
		silent.gameObject.AddComponent<NavMeshAgent>();
		(silent.waypoints, silent.wheels, silent.target) = (vehicle.waypoints, vehicle.wheels, vehicle.target);
		More("wait 1", "press OnPauseButtonPressed");
		var at = vehicle.transform.position.magnitude;
		More("wait 1");
		Assert.Equal(at, vehicle.transform.position.magnitude);
		Assert.False(vehicle.GetComponent<AudioSource>().enabled);
		More("press OnResumeButtonPressed");
		// The flag is set directly, and a second later the agent is disabled.
		MainGameInfo.levelCompleteFlag = true;
		More("wait 1");
		Assert.False(vehicle.GetComponent<NavMeshAgent>().enabled);
	}

	[Fact]
	public void ClearedLevelAdvancesShowsAnAdThenItsPanelAndFreezesTime()
	{
		// Three shots clear mission 1; 0.6 s later the label and ad are out and the mission is 2,
		// but the panel waits until 1.8 s.
		var output = Mission(1, Shots(0, 0, 5, 10).Append("wait 0.6").ToArray());
		Assert.Contains("shown levelClearLabel", output);
		Assert.Contains("ad: interstitial 3", output);
		Assert.Equal(2, MainGameInfo.currentMission);
		Assert.False(Manager.clearPanel.activeSelf);
		More("wait 1.2");
		Assert.True(Manager.clearPanel.activeSelf);
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void ClearingTheLastMissionShowsComingSoon()
	{
		// Fourteen shots at bearings 0 to 65 clear mission 5, which stays at 5.
		Mission(5, Shots(0, Enumerable.Range(0, 14).Select(i => 5f * i).ToArray()).Append("wait 1.8").ToArray());
		Assert.True(Manager.comingSoonPanel.activeSelf);
		Assert.False(Manager.clearPanel.activeSelf);
		Assert.Equal(5, MainGameInfo.currentMission);
	}

	[Fact]
	public void TimeUpFailsWithItsLabelThenAnAdAndTheFailPanel()
	{
		// Just past the 61-second budget the label shows and the clock reads 0; the ad and the
		// panel come about 4 s later.
		var output = Mission(1, "wait 61.2");
		Assert.Contains("shown TimeUpLabel", output);
		Assert.Equal("0", Manager.gameTime.text);
		Assert.False(Manager.failPanel.activeSelf);
		output = More("wait 4.1");
		Assert.Contains("ad: interstitial 3", output);
		Assert.True(Manager.failPanel.activeSelf);
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void LastBulletSpentFailsFiveSecondsLaterOutOfAmmo()
	{
		Mission(1, ShotsAtTheSky.Append("wait 4.8").ToArray());
		// 4.8 s after the last bullet nothing has failed yet; 0.3 s more brings the out-of-ammo
		// label.
		Assert.False(MainGameInfo.levelFailFlag);
		Assert.Contains("shown outOfAmmoLabel", More("wait 0.3"));
	}

	[Fact]
	public void BodyShotInMissionThreeMissesTheObjective()
	{
		var output = Mission(3, Shots(0, 5).Append("wait 0.6").ToArray());
		Assert.Equal(0, MainGameInfo.killedNumber);
		Assert.Contains("shown takeHeadShotLabel", output);
	}

	[Fact]
	public void PauseButtonAndEscapeFreezeAndResumeThePlay()
	{
		var output = Mission(1, "press OnPauseButtonPressed");
		Assert.True(Manager.pausePanel.activeSelf && MainGameInfo.pauseFlag);
		Assert.Contains("ad: interstitial 2", output);
		More("wait 0.5");
		Assert.Equal(0, Time.timeScale);
		More("press OnResumeButtonPressed", "wait 0.5");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Manager.pausePanel.activeSelf || MainGameInfo.pauseFlag);
		More("key Escape");
		Assert.True(Manager.pausePanel.activeSelf && MainGameInfo.pauseFlag);
		More("key Escape");
		Assert.False(MainGameInfo.pauseFlag);
		More("wait 0.6");
		Assert.Equal(1, Time.timeScale);
		// Escape alternates pause and resume, so three presses leave play paused.
		More("key Escape", "wait 0.6", "key Escape", "key Escape", "wait 0.6");
		Assert.True(Manager.pausePanel.activeSelf && MainGameInfo.pauseFlag);
		MainGameInfo.currentMission = 1;
		// During the briefing, Escape opens no pause panel.
		Play("wait 0.1", "press OnSkip", "wait 1", "key Escape");
		Assert.False(Manager.pausePanel.activeSelf);
	}

	[Fact]
	public void EndButtonsSaveProgressAndLoadTheMenuOrTheNextMission()
	{
		// Going back to the menu saves the reached mission, which the next launch reads as 2.
		var output = Mission(1, Shots(0, 0, 5, 10).Concat(new[] { "wait 1.8", "press OnMainMenuButtonPressed", "wait 0.5" }).ToArray());
		Assert.Contains("scene 1 loaded", output);
		Assert.Contains("ad: interstitial 0", output);
		Play("wait 0.1");
		Assert.Equal(2, MainGameInfo.maxLevelIndex);
		output = Mission(2, "wait 1", "press OnNextButtonPressed", "wait 0.6");
		Assert.Contains("scene 3 loaded", output);
		Assert.Equal(2, MainGameInfo.currentMission);
		Assert.True(Manager.levelMemebers[2].activeSelf);
	}

	[Fact]
	public void ReplayStepsAClearedMissionBack()
	{
		// Clearing mission 1 advances to 2; replay steps back to 1 and refills the five bullets.
		Mission(1, Shots(0, 0, 5, 10).Concat(new[] { "wait 1.8", "press OnReplayButtonPressed", "wait 0.6" }).ToArray());
		Assert.Equal(1, MainGameInfo.currentMission);
		Assert.Equal(5, MainGameInfo.currentBulletCount);
		Assert.True(Manager.levelMemebers[1].activeSelf);
	}

	[Fact]
	public void SecondPhaseComesOnAfterItsKills()
	{
		// Four kills at bearings 0 to 15 are not enough; the later Shots call carries on from
		// pitch 3 and yaw 15 to aim the fifth at 20.
		Mission(3, Shots(3, 0, 5, 10, 15).Append("wait 0.6").ToArray());
		Assert.False(Manager.level4_SecondPhase.activeSelf);
		More(Shots(3, 20));
		Assert.Equal(5, MainGameInfo.killedNumber);
		Assert.True(Manager.level4_SecondPhase.activeSelf);
	}
}
