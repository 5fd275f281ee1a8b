/*
 * Plays clips through AudioSources it creates: music and UI each reuse one lazily made source,
 * swapping its clip, while every effect gets its own positioned source, destroyed once its delay
 * plus the clip's length has passed.
 */
using UnityEngine;

public class SoundMaster {
	
	static AudioSource music;
	static AudioSource ui;
	
	static AudioSource NewSource(string name){
		return new GameObject(name).AddComponent<AudioSource>();
	}
	
	public static void PlayMusic(AudioClip clip){
		if (!music) music = NewSource("Music");
		music.clip = clip;
		music.loop = true;
		music.Play();
	}
	
	public static void PlayUISound(AudioClip clip){
		if (!ui) ui = NewSource("UISound");
		ui.clip = clip;
		ui.Play();
	}
	
	public static void PlayEffectAfter(float delay, AudioClip clip, Vector3 position, byte priority = 128){
		AudioSource source = NewSource("Effect");
		source.transform.position = position;
		source.clip = clip;
		source.priority = priority;
		source.PlayDelayed(delay);
		Object.Destroy(source.gameObject, delay + clip.length);
	}
}
