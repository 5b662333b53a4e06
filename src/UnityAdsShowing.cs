using UnityEngine;


using UnityEngine.Advertisements;

public class UnityAdsShowing : MonoBehaviour {

	public string UnityAds_id;
	// Use this for initialization
	void Awake () {
		// Ads are only initialised where the platform supports them; ShowUnityAds relies on
		// IsReady otherwise.
		if (Advertisement.isSupported) {
			Advertisement.Initialize (UnityAds_id); // Initialize Unity Ads 
		} else {

			Debug.Log("Platform not supported");
			
		}
	}
	void Start () { 

	}
	
	// Update is called once per frame
	void Update () { 
	}



	public void ShowUnityAds()
	{
		 if (Advertisement.IsReady ())
			{
				ShowOptions options = new ShowOptions();
				options.resultCallback = result => {        
					Debug.Log(result.ToString());
				};
				// A null placement shows the default placement.
				Advertisement.Show (null,options);
				
			}
			else
			{
				
			}
	}
}
