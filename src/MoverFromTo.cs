/*
 * Moves the local position from fromPos to toPos over time seconds, and Lerp clamping then holds
 * it at toPos.
 */
using UnityEngine;

public class MoverFromTo : MonoBehaviour {
	
	public Vector3 fromPos;
	public Vector3 toPos;
	
	private float startTime;
	public float time = 1;
	
	void Start () {
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		transform.localPosition = Vector3.Lerp(fromPos, toPos, (Time.time - startTime)/ time);
	}
}
