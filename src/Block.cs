/*
 * Applies damage to a breakable piece and, once its life falls below zero, replaces it with one
 * debris copy for each mesh in frames. Each copy gets the block's material, a box collider shrunk
 * to 60% and RemoveRigidbody for later cleanup. Only a nonzero power pushes the copies away.
 * Important blocks add to CameraController.destroyedBlocks, which drives the level's victory
 * check.
 */
using UnityEngine;
using System.Collections;

public class Block : MonoBehaviour {
	
	public bool isImportant = true;
	
	public float durability = 100;
	private float currentLife;
	
	
	public Mesh[] frames;
	static float destroyFramesAfter = 2; 
	static float deltaDestroyFrames = 1;
	
	public Transform destroyEffect;
	public AudioClip soundDestroy;
	
	public float explosionAfter = 0.05f;
	public float explosionRadius = 0.4f;
	public float explosionPower = 50;
	
	public int soundPriority = 128;
	
	// Use this for initialization
	void Start () {
		currentLife = durability;
	}
	
	/// <summary>
	/// Set on the first destruction so that later hits return at once and debris and score are
	/// produced once.
	/// </summary>
	bool isDestroyed = false;
	public void InputDamage(float damage, float power, Vector3 pos, float radius){
		if (isDestroyed) return;
		
		currentLife -= damage;
		// The test is strictly below zero: with durability 100, a 100-point hit leaves life at 0
		// and the block stands until the next hit.
		if (currentLife < 0){
			isDestroyed = true;
			if (isImportant) CameraController.destroyedBlocks++;
			// The collider is disabled first so that click raycasts and physics ignore the dying
			// block while its effects run.
			collider.enabled = false;
			
			Transform block;
			Transform myTransform = transform;
			Material mat = renderer.material;
			// Power 0 comes from the single-argument overload, and those pieces just drop with no
			// explosion impulse.
			if (power == 0)
			{
				foreach (Mesh mesh in frames)
				{
					block = Instantiate(Defaults.instance.buildFrame, myTransform.position, myTransform.rotation) as Transform;
					block.GetComponent<MeshFilter>().mesh = mesh;
					block.renderer.material = mat;
					BoxCollider colliderBlock = block.gameObject.AddComponent<BoxCollider>();
						colliderBlock.size *= 0.6f;
					block.gameObject.AddComponent<RemoveRigidbody>();
				}
			} else
			{
				foreach (Mesh mesh in frames)
				{
					block = Instantiate(Defaults.instance.buildFrame, myTransform.position, myTransform.rotation) as Transform;
					block.GetComponent<MeshFilter>().mesh = mesh;
					block.renderer.material = mat;
					BoxCollider colliderBlock = block.gameObject.AddComponent<BoxCollider>();
						colliderBlock.size *= 0.6f;
					block.rigidbody.AddExplosionForce(power, pos, radius);
					block.gameObject.AddComponent<RemoveRigidbody>();
				}
			}
			
			if (soundDestroy) SoundMaster.PlayEffectAfter(0, soundDestroy , transform.position, (byte) soundPriority);
			
			if (destroyEffect) Instantiate(destroyEffect, transform.position, destroyEffect.rotation);
			
			// A positive explosionPower delays removal until Explode has applied the blast after
			// explosionAfter seconds; otherwise the block goes at once.
			if (explosionPower > 0)
				StartCoroutine(Explode());
			else
				Destroy(gameObject);
		}
	}
	public void InputDamage(float damage ){
		InputDamage(damage ,0, default(Vector3), 0);
	}	
	
	IEnumerator Explode(){
		yield return new WaitForSeconds(explosionAfter);
		
		// The blast is centred 0.7 units below the block's position.
		Explosion.AddExplosion(transform.position - Vector3.up * 0.7f, explosionRadius, explosionPower);
		
		yield return new WaitForEndOfFrame();
		
		yield return new WaitForEndOfFrame();
		Destroy(gameObject);
	}
	
}
