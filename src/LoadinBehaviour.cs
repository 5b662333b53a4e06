using UnityEngine;

/// <summary>
/// Loading scene method
/// </summary>
public class LoadinBehaviour : MonoBehaviour {

	void Start ()
	{

		// Clears the round state left by the previous attempt, so flags like levelFailFlag or a
		// non-zero killedNumber never carry into the next scene.
		ResetVariables();

		// A pause elsewhere may have left timeScale at zero; restoring it here keeps the loaded
		// level from starting frozen.
		Time.timeScale = 1;
		
		// Clamp the level count
		// if the final level is 5, then we need not to go any further
		GlobalInfo.MainGameInfo.currentMission = Mathf.Clamp(GlobalInfo.MainGameInfo.currentMission, 0, 5);
		Application.LoadLevel(4);
	}

	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Resets the variables.
	/// </summary>
	void ResetVariables()
	{
		GlobalInfo.MainGameInfo.enemyReachedTarget = false;
		GlobalInfo.MainGameInfo.pauseFlag = false;
		GlobalInfo.MainGameInfo.killedNumber = 0;
		GlobalInfo.MainGameInfo.levelCompleteFlag = false;
		GlobalInfo.MainGameInfo.levelFailFlag = false;
		GlobalInfo.MainGameInfo.health = 100;
		GlobalInfo.MainGameInfo.isFired = false;
		GlobalInfo.MainGameInfo.missedObjective = false;
	}
}
