/*
 * Checks the menu scene by driving the game with text commands and reading what it prints. Each
 * test starts with Play, which launches after the base constructor has reset the global state and
 * pointed PlayerPrefs at a new file. More then continues that same run, so objects found
 * afterwards belong to it. Results come from MainGameInfo's static fields, from scene objects
 * looked up by name, and from output lines such as scene loads, ad calls and opened links.
 */
using System.IO;
using GlobalInfo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Launch
{
	[Fact]
	public void LaunchTurnsSoundAndMusicOnAndLoadsTheMenu()
	{
		// Both are cleared before launching, so only the launch itself can have set them back to
		// true.
		MainGameInfo.soundFlag = MainGameInfo.musicFlag = false;
		var output = Play("wait 0.1");
		Assert.Contains("scene 1 loaded", output);
		Assert.True(MainGameInfo.soundFlag && MainGameInfo.musicFlag);
	}

	[Fact]
	public void MenuReadsSavedProgressOfAnEarlierLaunchAndShowsTheBanner()
	{
		// The preferences file is new for each test, so this value stands for progress saved by an
		// earlier launch.
		PlayerPrefs.SetInt("MaxLevels", 3);
		var output = Play("wait 0.1");
		Assert.Equal(3, MainGameInfo.maxLevelIndex);
		Assert.Contains("ad: banner shown", output);
	}

	[Fact]
	public void SoundButtonFlipsTheFlagTheSpriteAndTheVolume()
	{
		// The short wait lets the menu scene load before any button is pressed; the other tests
		// open with it for the same reason.
		var output = Play("wait 0.1", "press OnSoundButtonPressed");
		var menu = Find("menu").GetComponent<MainMenuBehaviour>();
		Assert.False(MainGameInfo.soundFlag);
		Assert.Same(menu.sound_Off, menu.soundButton.GetComponent<Image>().sprite);
		Assert.Contains("volume 0", output);
	}

	[Fact]
	public void ExitButtonsOpenAndCloseThePromptAndYesQuits()
	{
		Play("wait 0.1", "press OnExitButtonPressed");
		Assert.True(Find("exitPanel").activeSelf);
		Assert.False(Find("featurePanel").activeSelf);
		More("press OnNoExitPressed");
		Assert.False(Find("exitPanel").activeSelf);
		Assert.True(Find("featurePanel").activeSelf);
		// After the quit, the show command must print no in-scene line.
		var output = More("press OnExitButtonPressed", "press OnYesExitPressed", "show");
		Assert.Contains("quit", output);
		Assert.DoesNotContain("in scene", output);
	}

	[Fact]
	public void EscapeTogglesTheExitPromptInStepWithTheButtons()
	{
		Play("wait 0.1", "key Escape");
		Assert.True(Find("exitPanel").activeSelf);
		More("key Escape");
		Assert.False(Find("exitPanel").activeSelf);
		Assert.True(Find("featurePanel").activeSelf);
		// Escape closes a prompt that the exit button opened.
		More("press OnExitButtonPressed", "key Escape");
		Assert.False(Find("exitPanel").activeSelf);
	}

	[Fact]
	public void LinksOpenHalfASecondAfterTheTap()
	{
		// None of the three links opens in the same step as its press.
		var output = Play("wait 0.1", "press OnMoreButtonPressed", "press OnRateButtonPressed", "press OnPrivacyButtonPressed");
		Assert.DoesNotContain("open ", output);
		// Another half second brings all three links due.
		output = More("wait 0.5");
		Assert.Contains("open https://play.google.com/store/apps/dev?id=DEVELOPER_ID", output);
		Assert.Contains("open https://play.google.com/store/apps/details?id=com.example.huntinggame", output);
		Assert.Contains("open http://www.gamestudio.example/privacy-policy.php", output);
	}

	[Fact]
	public void PlayShowsTheOpeningAndAnInterstitialThenLoadsAfterFiveSeconds()
	{
		// The press comes 0.1 s in, so 4.8 s later the five-second load is still pending, and the
		// 0.3 s that follows passes it.
		var output = Play("wait 0.1", "press OnPlayButtonPressed", "wait 4.8");
		Assert.Contains("shown openingPanel", output);
		Assert.Contains("ad: interstitial 1", output);
		Assert.Contains("ad: banner hidden", output);
		Assert.DoesNotContain("scene 2", output);
		Assert.Contains("scene 2 loaded", More("wait 0.3"));
	}

	[Fact]
	public void SkipLoadsAtOnceAndBriefFinishedHidesTheBriefSound()
	{
		Play("wait 0.1", "press OnBriefFinished");
		Assert.False(Find("briefSound").activeSelf);
		Assert.Contains("scene 2 loaded", More("press OnSkip"));
	}

	[Fact]
	public void LoadingResetsTheRoundAndClampsTheMission()
	{
		// Every round flag is set, with a kill count, zero health and mission 9, so the assertions
		// show that the load resets each one and clamps 9 down to 5.
		MainGameInfo.pauseFlag = MainGameInfo.levelFailFlag = MainGameInfo.levelCompleteFlag = true;
		MainGameInfo.isFired = MainGameInfo.missedObjective = MainGameInfo.enemyReachedTarget = true;
		MainGameInfo.killedNumber = 4;
		MainGameInfo.health = 0;
		MainGameInfo.currentMission = 9;
		// Frozen time shows that the load also restores a scale of 1.
		Time.timeScale = 0;
		var output = Play("wait 0.1", "press OnSkip", "wait 0.02");
		Assert.Contains("scene 4", output);
		Assert.False(MainGameInfo.levelFailFlag || MainGameInfo.levelCompleteFlag || MainGameInfo.isFired || MainGameInfo.missedObjective || MainGameInfo.enemyReachedTarget);
		Assert.Equal(0, MainGameInfo.killedNumber);
		Assert.Equal(100, MainGameInfo.health);
		Assert.Equal(5, MainGameInfo.currentMission);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void AdTriggersShowTheBannerOnEnableAndAnInterstitialOnClick()
	{
		var output = Play("wait 0.1", "press OnPointerClick");
		// One banner comes from the menu itself and one from the trigger being enabled.
		Assert.Equal(2, Count(output, "ad: banner shown"));
		Assert.Contains("ad: interstitial 0", output);
	}

	[Fact]
	public void SavedNoAdsKeepsTheTriggersFromShowingAds()
	{
		// Writes the preferences file directly as a key=value line, which leaves only the menu's
		// own banner.
		File.WriteAllText(PlayerPrefs.path, "NoAds=true\n");
		var output = Play("wait 0.1", "press OnPointerClick");
		Assert.Equal(1, Count(output, "ad: banner shown"));
		Assert.DoesNotContain("ad: interstitial", output);
	}

	[Fact]
	public void UnityAdsInitialiseWithTheirIdAndShowWhenReady()
	{
		// The output must report initialisation with the ID, the default placement shown and a
		// Finished line.
		var output = Play("wait 0.1", "press ShowUnityAds");
		Assert.Contains("Unity Ads initialised for 1234567", output);
		Assert.Contains("Unity Ads shows the default placement", output);
		Assert.Contains("Finished", output);
	}
}
