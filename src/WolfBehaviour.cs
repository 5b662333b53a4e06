/*
 * Runs a wolf through its waypoints once MainGameInfo.isFired is set, then has it attack the
 * player by sending OnDamage about once a second. A head hit or a body hit kills it the same way:
 * death sound, 300 points, a kill counted only in missions 3 and 4, and removal after 5 s.
 */
using UnityEngine;

public class WolfBehaviour : MonoBehaviour {

bool isAlive = true;

public float speed=1.5f;
bool runningFlag;
bool attackFlag;
public AudioClip deathClip;
Vector3 targetPos;
public Transform mainPlayer;
float timeCounter;
public GameObject buttonSound;

Animator animator ;

public Transform[] waypoints;
int currentWaypointIndex;
void Start()
{
	animator = GetComponent<Animator>();
	targetPos = waypoints[currentWaypointIndex].position;
}

void Update()
{
	if(GlobalInfo.MainGameInfo.isFired && isAlive && !runningFlag && !attackFlag)
	{
		runningFlag=true;
		animator.SetTrigger("RunFlag");
	}
	
	if(isAlive && runningFlag && !attackFlag)
	{
	Vector3 targPos =new Vector3(targetPos.x,transform.position.y,targetPos.z);
	transform.rotation = Quaternion.Slerp (transform.rotation,Quaternion.LookRotation(targPos-transform.position),Time.deltaTime*speed);
	// Turns toward the waypoint, flattened to the wolf's height, at rate speed and moves forward
	// at three times speed; the default 1.5 gives 4.5 units per second.
	transform.Translate(Time.deltaTime*transform.forward*speed*3.0f,Space.World);
	
	if(Vector3.Distance(transform.position,targPos)<3.0f)
		{
			currentWaypointIndex++;
			
			// After the last waypoint the wolf switches to attacking; the index wraps to 0 so the
			// lookup that follows stays in range.
			if(currentWaypointIndex>=waypoints.Length)
			{
				runningFlag=false;
				attackFlag=true;
				currentWaypointIndex=0;
				animator.SetTrigger("ReachFlag");
			}
			targetPos=waypoints[currentWaypointIndex].position;
		}	
	}
	if(isAlive && attackFlag)
	{
		timeCounter+=Time.deltaTime;
		// timeCounter resets after each OnDamage, so the player takes one hit for each second or
		// more of attack.
		if(timeCounter>1.0f)
		{
			mainPlayer.SendMessage("OnDamage",SendMessageOptions.DontRequireReceiver);
			timeCounter=0.0f;
		}
	}
}

public void OnDamageHead()
{
	if(!isAlive) return;
	buttonSound.GetComponent<AudioSource>().PlayOneShot(deathClip);
	isAlive = false;
	if(GlobalInfo.MainGameInfo.currentMission==3 || GlobalInfo.MainGameInfo.currentMission==4) GlobalInfo.MainGameInfo.killedNumber++;
	GlobalInfo.MainGameInfo.gameScore+=300;
	animator.SetTrigger("DeathFlag");
	Destroy(gameObject,5.0f);
}

public void OnDamageBody()
{
	if(!isAlive) return;
	
	buttonSound.GetComponent<AudioSource>().PlayOneShot(deathClip);
	isAlive = false;
	if(GlobalInfo.MainGameInfo.currentMission==3 || GlobalInfo.MainGameInfo.currentMission==4) GlobalInfo.MainGameInfo.killedNumber++;
	GlobalInfo.MainGameInfo.gameScore+=300;
	animator.SetTrigger("DeathFlag");
	Destroy(gameObject,5.0f);
}
}
