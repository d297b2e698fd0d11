/*
 * Plays the Tracks clips one after another in a shuffled order, looping back to the first. Update
 * starts the next clip once the source stops. LateUpdate lowers the volume by 0.01 per frame while
 * the menu's win or game-over screen is shown, pausing at zero. Otherwise it raises the volume
 * back toward the level captured in Start.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour {
	public AudioClip[] Tracks;

	bool play;
	int track = 0;

	GameMenu menu;

	void OnLevelWasLoaded(int level)
	{
		menu = FindObjectOfType<GameMenu>();
	}

	// Use this for initialization
	void Start () {
	
		if (Tracks.Length > 0)
		{
			UnityExtensions.Shuffle(new System.Random(), Tracks);
			GetComponent<AudioSource>().ignoreListenerPause = true;
			GetComponent<AudioSource>().clip = Tracks[track];
			GetComponent<AudioSource>().Play();
			play = true;
		}

		defaultVolume = GetComponent<AudioSource>().volume;
	}

	float defaultVolume = 1f;
	
	// Update is called once per frame
	void Update () {
	
		if (play && !GetComponent<AudioSource>().isPlaying)
		{
			track++;
			if (track > Tracks.Length - 1) {
				track = 0;
			}
			GetComponent<AudioSource>().clip = Tracks[track];
			GetComponent<AudioSource>().Play();
		}
	}

	void LateUpdate()
	{
		if (menu != null) {
			if (menu.WinScreen.activeSelf || menu.GameOverScreen.activeSelf) {
				if (GetComponent<AudioSource>().volume > 0) {
					GetComponent<AudioSource>().volume -= 0.01f;
				} else {
					// Clearing play stops Update from treating the paused source, which reports
					// not playing, as a finished track.
					play = false;
					GetComponent<AudioSource>().Pause();
				}
            }
			else
			{
				if (GetComponent<AudioSource>().volume < defaultVolume)
				{
					GetComponent<AudioSource>().UnPause();
					play = true;
					GetComponent<AudioSource>().volume += 0.01f;
				}
			}
		} else {
			if (GetComponent<AudioSource>().volume < defaultVolume)
			{
				GetComponent<AudioSource>().UnPause();
				play = true;
				GetComponent<AudioSource>().volume += 0.01f;
			}
		}
	}
}
