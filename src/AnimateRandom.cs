/*
 * Starts the clip at a random point in its first second and sets its speed to 1 ± deltaSpeed/2, so
 * deltaSpeed 1 gives 0.5 to 1.5.
 */
using UnityEngine;

public class AnimateRandom : MonoBehaviour {

	public AnimationClip clip;
	public float deltaSpeed = 1;
	// Use this for initialization
	void Start () {
		AnimationState aniState= animation[clip.name];
		
		aniState.time = Random.value;
		aniState.speed = 1 - (Random.value - 0.5f) * deltaSpeed;
	}
}
