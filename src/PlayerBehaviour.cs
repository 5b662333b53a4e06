using UnityEngine;
using GlobalInfo;

/// <summary>
/// The player: turns the view by the swipe speeds, fires and zooms when GameManager asks, and takes
/// the wolves' bites.
/// </summary>
public class PlayerBehaviour : MonoBehaviour {

	public Camera playerCamera;
	public AudioSource shotAudioSource;
	public AudioClip shotClip;
	public float normalFieldOfView = 60.0f;
	public float zoomFieldOfView = 15.0f;
	/// <summary>
	/// Degrees turned per unit of scr_horSpeed and scr_verSpeed.
	/// </summary>
	public float lookSpeed = 25.0f;
	public float shotDamage = 100.0f;
	public float shotRange = 1000.0f;
	public float biteDamage = 10.0f;

	void Update()
	{
		if(MainGameInfo.pauseFlag) return;
		// The body turns left and right, the camera on it up and down.
		transform.Rotate(new Vector3(0, MainGameInfo.scr_horSpeed*lookSpeed, 0));
		playerCamera.transform.Rotate(new Vector3(-MainGameInfo.scr_verSpeed*lookSpeed, 0, 0));
	}

	/// <summary>
	/// Uses a bullet and sends what the shot hits, and its parents, their message: a collider tagged
	/// "Head" takes OnDamageHead, any other OnDamageBody, and a target OnTargetHit.
	/// </summary>
	void OnShoot()
	{
		if(MainGameInfo.currentBulletCount<=0) return;
		MainGameInfo.currentBulletCount--;
		MainGameInfo.isFired = true;
		shotAudioSource.PlayOneShot(shotClip);
		RaycastHit hit;
		if(!Physics.Raycast(playerCamera.transform.position, playerCamera.transform.forward, out hit, shotRange)) return;
		hit.collider.SendMessageUpwards(hit.collider.gameObject.tag=="Head" ? "OnDamageHead" : "OnDamageBody", shotDamage, SendMessageOptions.DontRequireReceiver);
		hit.collider.SendMessageUpwards("OnTargetHit", SendMessageOptions.DontRequireReceiver);
	}

	void OnZoom()
	{
		playerCamera.fieldOfView = playerCamera.fieldOfView==normalFieldOfView ? zoomFieldOfView : normalFieldOfView;
	}

	void OnDamage()
	{
		MainGameInfo.health -= biteDamage;
	}
}
