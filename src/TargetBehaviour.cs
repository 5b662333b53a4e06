/*
 * Pops up a target when sent OnTargetAction: on the next unpaused frame it turns 90° on Y, shows
 * its arrow and enables its collider. When hit, or after 10 s, it turns back, hides the arrow,
 * disables the collider and disables this component. Each OnTargetHit adds a kill.
 */
using UnityEngine;
using System.Collections;

public class TargetBehaviour : MonoBehaviour {
public Transform target;
bool isHit;
bool startFlag;
bool endFlag;
public Transform arrow;

void Start()
{
}

void Update()
{
	if(GlobalInfo.MainGameInfo.pauseFlag) return;
	
	if(startFlag)
	{
		arrow.gameObject.SetActive(true);
		target.Rotate(new Vector3(0,90,0));
		target.GetComponent<BoxCollider>().enabled = true;
		startFlag=false;
		StartCoroutine(OnBackToOrigin());
	}
	
	if(endFlag)
	{
		arrow.gameObject.SetActive(false);
		target.Rotate(new Vector3(0,-90,0));
		target.GetComponent<BoxCollider>().enabled = false;
		endFlag = false;
		this.enabled=false;
	}
}

public void OnTargetHit()
{
	endFlag=true;
	isHit=true;
	GlobalInfo.MainGameInfo.killedNumber++;
}

public void OnTargetAction()
{
	startFlag=true;
}

IEnumerator OnBackToOrigin()
{
	yield return new WaitForSeconds(10.0f);
	if(isHit)
	{
		yield break;
	}
	endFlag=true;
}

}
