using UnityEngine;

/// <summary>
/// Splash behaviour.
/// </summary>
public class SplashBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		// Sound and music always start enabled for each launch, before the menu scene (index 1)
		// reads soundFlag.
		GlobalInfo.MainGameInfo.soundFlag = true;
		GlobalInfo.MainGameInfo.musicFlag = true;
		Application.LoadLevel(1);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
