/*
 * Fades the screen to black after a successful Facebook login, then loads the next scene. OnEnable
 * subscribes OnFBLogged to FBManager.OnLogged and OnDisable removes it, so the handler only runs
 * while this object is enabled. A logged-in result starts the shading coroutine, which darkens the
 * image and then loads Locations or Comix depending on tutorial progress. Start applies the saved
 * sound and music settings.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MainPreloaderScript : MonoBehaviour {
	public Image image;
	[Range(0.1f, 5f)] public float shadeDt = 1f;
	[Space(10f), SerializeField]
	private bool wasFbPreviousLogged;
	
	public void LoginFB() {
		FBManager.LogIn();
	}
	
	void OnEnable() {
		FBManager.OnLogged += OnFBLogged;
		GameManager.instance.OnStateChange(GameManager.gameState.MainPreloader);
	}

	void LoginFb () {
		if(!string.IsNullOrEmpty(ProgressManager.instance.facebook.fb_id))
			FBManager.LogIn();
		else {
			StartCoroutine(ILoginFB());
		}
	}

	IEnumerator ILoginFB() {
		yield break;
	}

	void OnDisable() {
		FBManager.OnLogged -= OnFBLogged;
	}
	
	private void OnFBLogged(bool isLogged) {
		if(isLogged) {
			LoadLocations();
		}
	}
	
	public void Start() {
		// Without a GameManager, Start leaves the audio settings and preloader music untouched.
		if(GameManager.instance == null)
			return;

		Audio.soundEnabled = ProgressManager.instance.settings.isSound;
		Audio.musicEnabled = ProgressManager.instance.settings.isMusic;
		Audio.PlayBackgroundMusic("preloader_tap_to_continue");
	}
	
	public void LoadLocations() {
		LoadComix();
	}
	
	void LoadComix() {
		StartCoroutine(shading());
	}
	
	IEnumerator shading() {
		image.transform.parent.GetComponent<Animator>().enabled = false;
		
		// The alpha step is per frame, not per second: shadeDt 1 gives 0.01, about 100 frames to
		// opaque; shadeDt 2 gives 0.005, about 200 frames.
		float dt = 1f / shadeDt / 100f;
		while(image.color.a < 1f) {
			image.color = new Color(0f, 0f, 0f, image.color.a + dt);
			yield return null;
		}
		
		// Only tutorRace 1 stops the music, plays the engine sound and goes to Locations; any
		// other value opens Comix.
		if(ProgressManager.instance.tutorial.tutorRace == 1) 
		{
			Audio.StopBackgroundMusic();
			if(!Audio.IsSoundPlaying("car_gas"))
				Audio.Play("car_gas");
			GameManager.instance.LoadLevel("Locations", true);
		} 
		
		else 
		{
			Application.LoadLevel("Comix");
		}
	}
}
