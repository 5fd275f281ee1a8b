/*
 * Holds shared sounds, textures, skin and prefabs, all reached through a static instance loaded
 * from the Resources asset named Defaults when the class is first used.
 */
using UnityEngine;

public class Defaults : MonoBehaviour {
	
	public AudioClip defaultSoundBeep;
	public AudioClip soundSilent;
	public AudioClip soundButtonPress;
	public AudioClip soundActivateWeapon;
	public AudioClip soundSkullScore;
	public AudioClip soundVictory;
	
	
	public AnimationClip aniDefault;
	public Texture texDefault;
	
	public Texture skullBlack;
	public Texture skullWhite;
	
	public GUISkin gameSkin;
	
	public Transform GUI3DPanel;
	
	public Transform buildFrame;
	public Texture helpBack;
	
	public Transform attackAreaPref;
	
	
	
	/// <summary>
	/// Set by a static initializer, so every read returns this one asset, or null if Resources has
	/// none with that name.
	/// </summary>
	static public volatile Defaults instance = CreateSingleton();
	
	static Defaults CreateSingleton(){
		print("Load Defaults");
		return Resources.Load("Defaults", typeof(Defaults)) as Defaults;
	}	
}
