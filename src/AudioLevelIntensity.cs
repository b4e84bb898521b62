/*
 * Picks a music clip from the enemy count and crossfades to it with two AudioSources. If the
 * chosen clip is already on currentClip, that source rises toward maxVolume times the music volume
 * while transitionClip fades out. Otherwise transitionClip takes the new clip and fades in, and
 * the two sources swap roles once it reaches full level.
 */
using UnityEngine;

// \ingroup Audio
public class AudioLevelIntensity : MonoBehaviour 
{
    public AudioClip
        noIntensity,
        lowIntensity,
        mediumIntensity,
        highIntensity;
    public AudioSource   currentClip;
    public AudioSource   transitionClip;

    public int
        lowOffset = 0,
        mediumOffset = 0,
        lowThreshold = 10,
        mediumThreshold = 15;
    public float
        maxVolume = 0.5f;

    private void Update()
    {
        AudioClip desiredClip = noIntensity;

        if (!LevelState.Instance.IsGameDone)
        {
            int enemyCount = EnemyController.Instance.EnemyCount;

            // The checks run in order and a later match overrides an earlier one, so the high and
            // medium tests win over low and over the egg check.
            if (enemyCount > 0 && enemyCount < lowThreshold)
            {
                lowOffset = 0;
                mediumOffset = 0;
                desiredClip = lowIntensity;
            }

            // always see last wave
            if (LevelState.Instance.StartingEggs != LevelState.Instance.RemainingEggs)
            {
                desiredClip = mediumIntensity;
            }

            if (enemyCount >= lowThreshold - lowOffset && enemyCount < mediumThreshold)
            {
                mediumOffset = 0;
                lowOffset = 3;
                desiredClip = mediumIntensity;
            }

            if (enemyCount >= mediumThreshold - mediumOffset)
            {
                lowOffset = 0;
                mediumOffset = 3;
                desiredClip = highIntensity;
            }
        }
        else
        {
            // After the game ends the cap drops to .25, and no branch here raises it again.
            maxVolume = .25f;
        }

		// Volumes move by a tenth per second, so with MusicVolume 1 a fade from 0 to 0.5 takes
		// about five seconds.
		float rampUp = Time.deltaTime * .1f;
		if(currentClip.clip == desiredClip)
		{
			currentClip.volume = Mathf.Clamp(currentClip.volume + rampUp, 0, maxVolume * AudioManager.Instance.MusicVolume);
			transitionClip.volume = Mathf.Clamp(transitionClip.volume - rampUp, 0, maxVolume * AudioManager.Instance.MusicVolume);
			
			if(Mathf.Approximately(transitionClip.volume, 0) && transitionClip.isPlaying)
			{
				transitionClip.Stop();
				transitionClip.clip = null;
			}
		}
		else
		{
			// Play is started only when transitionClip held no clip before this frame.
			bool playIt = transitionClip.clip == null;
			transitionClip.clip = desiredClip;
			transitionClip.volume = Mathf.Clamp(transitionClip.volume + rampUp, 0, maxVolume * AudioManager.Instance.MusicVolume);
			
			if(playIt && transitionClip.clip != null)
				transitionClip.Play();
			
			// The swap makes the new clip currentClip, so the next frame takes the matching branch
			// and fades the old source out.
			if(Mathf.Approximately(transitionClip.volume, maxVolume * AudioManager.Instance.MusicVolume))
			{
				AudioSource tmp = transitionClip;
				transitionClip = currentClip;
				currentClip = tmp;
			}
		}
    }
}
