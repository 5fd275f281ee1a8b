/*
 * A copy, on Start, locks the camera for playTime, explodes where it stands and removes itself
 * after playTime; ScaleAttackArea sets a marker to the blast's diameter.
 */
using UnityEngine;

public class Weapon : MonoBehaviour {
	
	public int cost = 10;
	public float playTime = 2;
	public float radius = 1;
	public float power = 100;
	
	// A copy starts where the player clicked
	void Start () {
		CameraController.LockByTime(playTime);
		Explosion.AddExplosion(transform.position, radius, power);
		Destroy(gameObject, playTime);
	}
	
	public void ScaleAttackArea(Transform attackArea){
		attackArea.localScale = new Vector3(radius, radius, radius) * 2;
	}
}
