/*
 * Clears debris after a random delay of afterTime plus up to 30%, so 3 gives 3 to 3.9 s; some
 * pieces vanish and the rest lose physics.
 */
using UnityEngine;
using System.Collections;

public class RemoveRigidbody : MonoBehaviour {

	public float removeAfterHight = 2;
	public float afterTime = 3;
	void Start () {
	
		StartCoroutine(RemoveAfter(afterTime + Random.Range(0f, afterTime * 0.3f)));
	}
	
	IEnumerator RemoveAfter(float waitTime)
	{
		yield return new WaitForSeconds(waitTime *0.5f);
		if(isCantBeLife())
		{
			Destroy(gameObject, 0.5f * Random.Range(0f, 1f) * waitTime);
		}
		else
		{
			yield return new WaitForSeconds(waitTime *0.5f);
			
			if (transform.position.y > removeAfterHight || transform.position.y < -1) Destroy(gameObject);
			else
			Destroy(rigidbody);
		}
	}
	
	bool isCantBeLife(){
		// True with probability 1 - chanceFrameToLife; at 1 it never fires, because
		// Random.Range(0f, 1f) cannot exceed 1.
		return CameraController.chanceFrameToLife < Random.Range(0f, 1f);
	}
}
