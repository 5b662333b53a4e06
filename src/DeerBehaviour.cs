/*
 * Drives one deer according to its DeerType: patrol walks a loop of waypoints and pauses to eat at
 * each one, laydown eats and then lies down after a random delay, eatingmaniac only eats, and
 * runner eats until the shared isFired flag is set and then runs the waypoint loop. Update does
 * nothing while the shared pause flag is set or after death. Each damage handler kills the deer
 * once, adds score to GlobalInfo.MainGameInfo and destroys the object 1.5 seconds later. Patrol
 * and runner need at least one waypoint.
 */
using UnityEngine;
using System.Collections;

public class DeerBehaviour : MonoBehaviour {

	// **********************************+ Public Attributes +***********************************//
	public enum DeerType {patrol, laydown, eatingmaniac, runner};
	public  DeerType deerType;

	// **************************************+ References +**************************************//

	Animator animator;
	/// <summary>
	/// Lets a runner fire the RunFlag trigger only once, not on every frame after isFired is set.
	/// </summary>
	bool fired = false;
	
	// ****************************************+ Trackers +***************************************//

	bool isAlive = true;
	/// <summary>
	/// For patrol, stays true while IdleAction runs, which stops walking and keeps an arrival from
	/// being counted twice. For laydown, it lets Laydown start only once.
	/// </summary>
	bool idlePeriod = false;
	bool isBodyShot = false;
	bool isHeadShot = false;
	bool isNeckShot = false;
	int currentWaypointIndex = 0;
	
	// ***************************************+ Coordinates +**************************************//
	Vector3 targetPos = Vector3.zero;
	
	// ****************************************+ Variables +***************************************//
	public float speed = 10f;
	
	// *****************************************+ Arrays +*****************************************//
	public Transform[] waypoints;

	// *****************************************+ Sound +*****************************************//
	public AudioSource audioSource;
	public AudioClip deerDeathClip;

	// *****************************************  Methods  *****************************************//
	// Use this for initialization
	void Start ()
	{
		animator = GetComponent<Animator>();
		switch(deerType)
		{
		case DeerType.patrol:
			animator.SetTrigger("WalkingFlag");
			// An empty waypoints array throws here.
			targetPos = waypoints[currentWaypointIndex].position;
			break;
		case DeerType.laydown:
			animator.speed = Random.Range(0.7f,1f);
			animator.SetTrigger("EatingFlag");
			break;
		case DeerType.eatingmaniac:
			animator.speed = Random.Range(0.7f,1f);
			animator.SetTrigger("EatingFlag");
			break;
		case DeerType.runner:
			animator.SetTrigger("EatingFlag");
			targetPos = waypoints[currentWaypointIndex].position;
			break;
		default:
			break;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(GlobalInfo.MainGameInfo.pauseFlag == true)
		{
			return;
		}

		if(isAlive == false)
		{
			return;
		}

		switch(deerType)
		{
		case DeerType.patrol:
			Vector3 lookAtPosition = new Vector3(targetPos.x, this.transform.position.y, targetPos.z);
			// The turn rate is Time.deltaTime * speed. At 60 fps with speed 10, each frame turns
			// about 0.17 of the remaining angle.
			this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(lookAtPosition - this.transform.position), Time.deltaTime * speed);

			if(idlePeriod == false)
			{
				this.transform.Translate(Time.deltaTime * this.transform.forward * speed, Space.World);
			}

			// The target's height is swapped for the deer's own, so only the horizontal gap
			// counts. Within 5 units counts as arrival.
			if(Vector3.Distance(this.transform.position, lookAtPosition) < 5)
			{
				if (idlePeriod == true)
				{
					return;
				}
				idlePeriod = true;
				// The index wraps around. With 3 waypoints it runs 0, 1, 2, 0.
				currentWaypointIndex ++;
				if(currentWaypointIndex >= waypoints.Length)
				{
					currentWaypointIndex = 0;
				}
				// The next target is set as the idle starts, so during the pause the deer turns
				// toward it without moving.
				targetPos = waypoints[currentWaypointIndex].position;
				StartCoroutine(IdleAction());
			}
			break;
		case DeerType.laydown:
			if (idlePeriod == true)
			{
				return;
			}
			idlePeriod = true;
			StartCoroutine(Laydown());
			break;
		case DeerType.eatingmaniac:
			break;
		case DeerType.runner:
			if(GlobalInfo.MainGameInfo.isFired == true)
			{
				if(fired == false)
				{
					fired = true;
					animator.SetTrigger("RunFlag");
				}
				Vector3 lookPosition = new Vector3(targetPos.x, this.transform.position.y, targetPos.z);
				this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.LookRotation(lookPosition - this.transform.position), Time.deltaTime * speed);

				// Runners move at three times the patrol speed and never pause at waypoints.
				this.transform.Translate(Time.deltaTime * this.transform.forward * speed * 3, Space.World);
				
				if(Vector3.Distance(this.transform.position, lookPosition) < 5)
				{
					currentWaypointIndex ++;
					if(currentWaypointIndex >= waypoints.Length)
					{
						currentWaypointIndex = 0;
					}
					targetPos = waypoints[currentWaypointIndex].position;	
				}
			}
			break;
		default:
			break;
		}
	}

	IEnumerator IdleAction()
	{
		animator.SetTrigger("EatingFlag");
		yield return new WaitForSeconds(Random.Range(7f,15f));
		animator.SetTrigger("WalkingFlag");
		idlePeriod = false;
	}
	
	public void OnDamageBody(float damage)
	{
		// Stops a second hit from scoring again.
		if(isAlive == false)
		{
			return;
		}

		audioSource.PlayOneShot(deerDeathClip);
		GlobalInfo.MainGameInfo.gameScore += 100;
		isAlive = false;
		animator.SetTrigger("DeathFlag");
		Destroy (gameObject, 1.5f);
		// In missions 3 and 4 a body shot flags missedObjective instead of counting a kill.
		// OnDamageHead counts a kill in every mission.
		if(GlobalInfo.MainGameInfo.currentMission == 3 || GlobalInfo.MainGameInfo.currentMission == 4)
		{
			GlobalInfo.MainGameInfo.missedObjective = true;
		}
		else
		{
			GlobalInfo.MainGameInfo.killedNumber++;
		}
		 
	}

	public void OnDamageHead(float damage)
	{
		if(isAlive == false)
		{
			return;
		}

		audioSource.PlayOneShot(deerDeathClip);
		GlobalInfo.MainGameInfo.gameScore += 1000;
		GlobalInfo.MainGameInfo.killedNumber++;
		isAlive = false;
		animator.SetTrigger("DeathFlag");
		Destroy (gameObject, 1.5f);
	}

	IEnumerator Laydown()
	{
		
		// Nothing resets idlePeriod afterward, so the deer lies down only once.
		yield return new WaitForSeconds(Random.Range(7f,15f));
		animator.SetTrigger("LaydownFlag");
	}
}
