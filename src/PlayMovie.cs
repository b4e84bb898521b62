/*
 * Plays a movie texture with its own audio track and stops the movie after length seconds. Once
 * the movie has stopped, or Escape, Space, Return or a left click is seen, it dims the material,
 * stops the sound and loads the level named by the "MenuLevel" setting.
 */
using UnityEngine;

public class PlayMovie : MonoBehaviour {
	public MovieTexture texture;
	public AudioClip clip;
	public AudioSource source;
	public float length = 60;

	float timeOffset = 0;

	void Start()
	{
		texture.Play ();
		source.clip = clip;
		source.Play ();
		renderer.material.mainTexture = texture;
		timeOffset = Time.timeSinceLevelLoad;
		
		Utils.Log("Start movie playback");
	}

	void Update()
	{
		// Elapsed time is measured from the timeOffset recorded in Start.
		if(Time.timeSinceLevelLoad - timeOffset >= length) {
			texture.Stop();
		}

		// After the movie stops, this branch is entered again on every later frame.
		if(texture.isPlaying == false || Input.GetKeyUp (KeyCode.Escape) == true ||
			Input.GetKeyUp (KeyCode.Space) == true ||
			Input.GetKeyUp (KeyCode.Return) == true ||
			Input.GetMouseButtonDown(0)) {
			// Lerp the color accordingly!
			
			
			Color c = gameObject.renderer.material.color;
			// Each frame moves red a fraction toward 0.5, and green and blue copy it, giving a
			// fade toward grey.
			c.r = Mathf.Lerp(c.r, 0.5f, Time.deltaTime);

			c.g = c.r;
			c.b = c.r;
			gameObject.renderer.material.color = c;

			// Stop playing and reroute...
			source.Stop();
			
			DatabaseString ds = Config.GetString("MenuLevel", "MainMenu");
			 
			Utils.Log("Done playing... reload main menu " + ds.Value);

			if(!string.IsNullOrEmpty(ds.Value))
				LevelLoader.Instance.LoadLevel(ds.Value, 0.5f);
		}
	}
}
