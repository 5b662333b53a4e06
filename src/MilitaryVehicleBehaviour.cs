/*
 * Drives a vehicle along its waypoints with a NavMeshAgent, spinning its wheel transforms while it
 * moves. After the last waypoint it waits 4 s, then heads to target unless the level is complete.
 * While pauseFlag is set, its agent speed is 0 and its audio is off.
 */
using UnityEngine;
using System.Collections;

public class MilitaryVehicleBehaviour : MonoBehaviour {


AudioSource audioSource;
bool isMoving;
bool lastMoving;
public Transform[] waypoints;
NavMeshAgent navAgent;
public Transform[] wheels;
int currentIndex;
public float rotSpd;
public Transform target;

void Start()
{
	navAgent = GetComponent<NavMeshAgent>();
	navAgent.SetDestination(waypoints[currentIndex].position);
	isMoving=true;

	if(GetComponent<AudioSource>()!=null)	
		audioSource=GetComponent<AudioSource>();
}

void Update()
{
	
	if(GlobalInfo.MainGameInfo.pauseFlag)
	{  if(audioSource!=null) audioSource.enabled=false;
		navAgent.speed=0;
	  return;
	}
	else if(audioSource!=null && audioSource.enabled==false)
		   audioSource.enabled=true;
	
	// Speed is restored to 30 on every unpaused frame because the pause branch sets it to 0.
	navAgent.speed=30;

	if(isMoving)
	{
		foreach(var wh in wheels)
		wh.RotateAroundLocal(Vector3.right,Time.deltaTime*rotSpd);
		
		CheckDistance();
	}	
	if(navAgent.enabled && lastMoving)
	{
		foreach(var wh in wheels)
		wh.RotateAroundLocal(Vector3.right,Time.deltaTime*rotSpd);	
	}
	
	if(GlobalInfo.MainGameInfo.levelCompleteFlag)
	{
		navAgent.enabled=false;
		isMoving=false;
	}
}

void CheckDistance()
{
	// Within 5 units the next waypoint is taken; past the end, the index is held on the last one,
	// so with 3 waypoints it goes back to 2 and MoveTruck starts.
	if(Vector3.Distance(transform.position,waypoints[currentIndex].position)<5.0f)
	{
		currentIndex++;
		
		if(currentIndex>=waypoints.Length)
		{
			currentIndex=waypoints.Length-1;
			isMoving = false;
			StartCoroutine(MoveTruck());
		}
		if(navAgent.enabled)
		navAgent.SetDestination(waypoints[currentIndex].position);
	}
}

IEnumerator MoveTruck()
{

yield return new WaitForSeconds(4.0f);
	if(!GlobalInfo.MainGameInfo.levelCompleteFlag)
	{
		lastMoving=true;
		navAgent.SetDestination(target.position);
	}
}
}
