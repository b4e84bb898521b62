/*
 * Subscribes to the ambience setup event. Each time the event fires, ambience slots 6 to 10 are
 * turned on only for island 3 beyond level 3, and off otherwise.
 */
using UnityEngine;

public class SunkenShipAudio : MonoBehaviour
{

    void SetupAudio()
    {
        bool ambient = GameState.Instance.CurrentIsland == 3 && GameState.Instance.currentLevel > 3;

        // Each length check skips a slot that the array is too short to hold, avoiding an index
        // error.
        if (AudioAmbience.Instance.ambienceEnabled.Length > 6)
            AudioAmbience.Instance.ambienceEnabled[6] = ambient;

        if (AudioAmbience.Instance.ambienceEnabled.Length > 7)
            AudioAmbience.Instance.ambienceEnabled[7] = ambient;

        if (AudioAmbience.Instance.ambienceEnabled.Length > 8)
            AudioAmbience.Instance.ambienceEnabled[8] = ambient;

        if (AudioAmbience.Instance.ambienceEnabled.Length > 9)
            AudioAmbience.Instance.ambienceEnabled[9] = ambient;

        if (AudioAmbience.Instance.ambienceEnabled.Length > 10)
            AudioAmbience.Instance.ambienceEnabled[10] = ambient;

    }

    void Start()
    {

        if (AudioAmbience.Instance != null)
            AudioAmbience.Instance.audioSetupEvent += SetupAudio;

    }
}
