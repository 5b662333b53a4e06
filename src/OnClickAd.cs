/*
 * Shows an interstitial or updates the banner, either when enabled or when clicked, as
 * adTriggerType selects. Unless PlayerPrefs NoAds holds "true", an interstitial passes adType's
 * integer value to ConsoliAds. The banner branch shows the banner for ShowBanner and hides it for
 * any other adType, ignoring NoAds when hiding.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[System.Serializable]
public enum AdCategory
{
	Banner = 0,
	Interstitial=1,
}
public class OnClickAd : MonoBehaviour, IPointerClickHandler {

	public AdTriggerType adTriggerType;

	public AdType adType;
	public AdCategory adCategory = AdCategory.Interstitial;

	void OnEnable () {
	
		if(adTriggerType!=AdTriggerType.OnEnable) return;
		
		if(adCategory==AdCategory.Interstitial)
		ShowAd();
		else
		UpdateBanner();
	}
	
	void OnClick()
	{
		if(adTriggerType!=AdTriggerType.OnClick) return;
		
		if(adCategory == AdCategory.Interstitial)
		ShowAd();
		else
		UpdateBanner();
	}

	#region IPointerClickHandler implementation
	public void OnPointerClick (PointerEventData eventData)
	{
		OnClick();
	}
	#endregion

	void UpdateBanner()
	{
		if(adType == AdType.ShowBanner)
	 	{
			if(!PlayerPrefs.GetString("NoAds").Equals("true"))
				ConsoliAds.Instance.showAdmobBanner();
			print("Show Banner Ad");
	 	}
		else
		{
		 	ConsoliAds.Instance.hideAdmobBanner();
		 	print("Hide Banner Ad");
		}
	}

	void ShowAd()
	{
		if(!PlayerPrefs.GetString("NoAds").Equals("true"))
			ConsoliAds.Instance.ShowAd((int)adType);
		print("Show Ad : "+adType.ToString());
	}
}
