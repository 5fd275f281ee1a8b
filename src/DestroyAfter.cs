using UnityEngine;

public class DestroyAfter : MonoBehaviour {
	
	public float afterTime = 2;
	// Use this for initialization
	void Start () {
		// The whole GameObject, children included, goes afterTime seconds after Start.
		Destroy(gameObject, afterTime);
	}
	
}
