// Stand-ins for the game's outside parts, not their makers' code: NGUI's UILabel and UISprite, the
// ConsoliAds SDK (an ad service: it only prints what was asked, with no network) and the touch controller.
using UnityEngine;

/// <summary>NGUI label.</summary>
public class UILabel : Component
{
	public string text = "";
}

/// <summary>NGUI sprite; fillAmount runs from 0 to 1.</summary>
public class UISprite : Component
{
	public float fillAmount = 1f;
}

public enum AdType { Interstitial, ShowBanner, HideBanner }

public enum AdTriggerType { OnEnable, OnClick }

public class ConsoliAds
{
	public static readonly ConsoliAds Instance = new ConsoliAds();

	public void ShowAd(int sceneIndex) => Engine.Say("ad: interstitial " + sceneIndex);
	public void showAdmobBanner() => Engine.Say("ad: banner shown");
	public void hideAdmobBanner() => Engine.Say("ad: banner hidden");
	public void HideBanner() => Engine.Say("ad: banner hidden");
}

/// <summary>The touch controller: reports, while shown, the swipe that the start feeds for one frame.</summary>
public class TouchController : MonoBehaviour
{
	public static float swipeX, swipeY;

	public float GetAxis(string axisName)
	{
		if (!gameObject.activeInHierarchy) return 0;
		return axisName == "Mouse X" ? swipeX : axisName == "Mouse Y" ? swipeY : 0;
	}
}
