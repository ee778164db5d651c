/*
 * Plays effects and looping music on AudioSources added to one "_audio" object that survives scene
 * loads and is created on first use. Each Play records a Sound with a unique id. Sweep and Release
 * return finished or stopped sources to a free list that later plays reuse. Pause marks effects as
 * held, so Sweep leaves their sources alone until Resume. Music has its own source and its own
 * pause flag.
 */
using System.Collections.Generic;
using UnityEngine;

// Sound effects and background music on the AudioSources of a persistent "_audio" object.
// Play returns an id for Stop; Stop also takes a clip name, or nothing for every effect.
public static class Audio
{
	class Sound
	{
		public string id;
		public string name;
		public AudioSource source;
		/// <summary>
		/// True while Pause holds the effect; Sweep does not reclaim a held source even though it
		/// is not playing.
		/// </summary>
		public bool held;
	}

	static GameObject host;
	static AudioSource music;
	static List<Sound> sounds = new List<Sound>();
	/// <summary>
	/// Stopped sources ready for reuse, taken from the end of the list.
	/// </summary>
	static List<AudioSource> free = new List<AudioSource>();
	static int lastId;

	static bool p_soundEnabled = true;
	public static bool soundEnabled {
		get { return p_soundEnabled; }
		set { p_soundEnabled = value; if (!value) Stop(); }
	}

	static bool p_musicEnabled = true;
	public static bool musicEnabled {
		get { return p_musicEnabled; }
		set { p_musicEnabled = value; if (!value) StopBackgroundMusic(); }
	}

	public static bool paused { get; private set; }
	public static bool pausedBackground { get; private set; }

	public static bool isBackgroundMusicPlaying {
		get { return music != null && music.isPlaying; }
	}

	public static string Play(string name, float volume = 1f, bool loop = false, bool async = false) {
		// With sound off, nothing plays and the result is null instead of an id.
		if (!soundEnabled) return null;
		GameObject go = Host();
		// Sweeping first frees finished sources, so they are reused before a new AudioSource is
		// added.
		Sweep();
		AudioSource source;
		if (free.Count > 0) {
			source = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
		} else {
			source = go.AddComponent<AudioSource>();
		}
		source.clip = Resources.Load<AudioClip>(name);
		source.volume = volume;
		source.loop = loop;
		source.Play();
		// For example, with lastId at 6, playing "btn_push" gives "btn_push#7"; the counter makes
		// each id unique, so Stop with an id ends just that effect.
		Sound sound = new Sound { id = name + "#" + (++lastId), name = name, source = source };
		sounds.Add(sound);
		return sound.id;
	}

	public static string PlayAsync(string name, float volume = 1f) {
		return Play(name, volume, false, true);
	}

	public static void Stop(string idOrName = null) {
		// Walks backward because Release removes entry i from the list.
		for (int i = sounds.Count - 1; i >= 0; i--) {
			Sound sound = sounds[i];
			if (idOrName == null || sound.id == idOrName || sound.name == idOrName) Release(i);
		}
		// Only a stop of every effect clears the paused flag.
		if (idOrName == null) paused = false;
	}

	public static bool IsSoundPlaying(string name) {
		Sweep();
		return sounds.Exists(s => s.name == name && s.source.isPlaying);
	}

	public static void Pause() {
		Sweep();
		paused = true;
		foreach (Sound sound in sounds) {
			if (sound.held) continue;
			sound.held = true;
			sound.source.Pause();
		}
	}

	public static void Resume() {
		paused = false;
		foreach (Sound sound in sounds) {
			// Skips effects that were not held and sources destroyed since the pause.
			if (!sound.held || sound.source == null) continue;
			sound.held = false;
			sound.source.UnPause();
		}
	}

	public static void PlayBackgroundMusic(string name) {
		if (!musicEnabled) return;
		if (music == null) music = Host().AddComponent<AudioSource>();
		music.clip = Resources.Load<AudioClip>(name);
		music.loop = true;
		music.Play();
		pausedBackground = false;
	}

	public static void StopBackgroundMusic() {
		if (music != null) music.Stop();
		pausedBackground = false;
	}

	public static void PauseBackgroundMusic() {
		if (music == null || !music.isPlaying) return;
		music.Pause();
		pausedBackground = true;
	}

	public static void ResumeBackgroundMusic() {
		// Resumes only music paused by PauseBackgroundMusic. With music disabled the flag is
		// cleared, but the source stays paused.
		if (!pausedBackground) return;
		pausedBackground = false;
		if (music != null && musicEnabled) music.UnPause();
	}

	static GameObject Host() {
		// Also true once the old host has been destroyed; its sources went with it, so the lists
		// and the music reference are reset.
		if (host == null) {
			host = new GameObject("_audio");
			Object.DontDestroyOnLoad(host);
			sounds.Clear();
			free.Clear();
			music = null;
		}
		return host;
	}

	// Effects that ran to the end of their clip free their source.
	static void Sweep() {
		for (int i = sounds.Count - 1; i >= 0; i--) {
			Sound sound = sounds[i];
			// A destroyed source is dropped without being recycled; a live, unheld one that
			// stopped playing goes back to the free list.
			if (sound.source == null) sounds.RemoveAt(i);
			else if (!sound.held && !sound.source.isPlaying) Release(i);
		}
	}

	static void Release(int i) {
		AudioSource source = sounds[i].source;
		sounds.RemoveAt(i);
		if (source == null) return;
		source.Stop();
		free.Add(source);
	}
}
