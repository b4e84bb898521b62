/*
 * Shows a frames-per-second reading in the attached TextMesh in builds that are neither public nor
 * demo, and destroys its object otherwise. Each Update starts a coroutine that counts one frame at
 * end of frame and, once a second of level time has passed, writes the count and resets it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A class for counting the number of frames rendered every second.
/// </summary>
public class FPSMonitor : MonoBehaviour
{
  private TextMesh fpsCounterText;
  private int fpsCounter;
  private float fpsTime;
  private int nFrames;
 
  private void Start()
  {
      if( !ApplicationState.IsPublic && !ApplicationState.IsDemoBuild )
      {
        fpsCounterText = gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
        if (fpsCounterText)
        { fpsCounterText.text = "xx fps"; }
      }
      else
      {
        DestroyObject( gameObject );
      }
  }

  private IEnumerator UpdateText()
  {
    yield return new WaitForEndOfFrame();
    if( !fpsCounterText)
    {
      yield break;
    }

    fpsCounter++;
    if( Time.timeSinceLevelLoad - fpsTime >= 1.0f )
    {
        fpsCounterText.text = fpsCounter.ToString() + " fps";

        fpsTime = Time.timeSinceLevelLoad;
        fpsCounter = 0;
    }
  }

  private void Update()
  {
    nFrames++;
    StartCoroutine("UpdateText");
  }
}
