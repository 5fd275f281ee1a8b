/*
 * Damages every Block whose box is within the radius, using power for both amounts, then shakes
 * the camera.
 */
using UnityEngine;

public class Explosion {
	
	public static void AddExplosion(Vector3 position, float radius, float power){
		foreach (Collider hit in Physics.OverlapSphere(position, radius))
		{
			Block block = hit.GetComponent<Block>();
			if (block) block.InputDamage(power, power, position, radius);
		}
		CameraController.instance.CameraShake();
	}
}
