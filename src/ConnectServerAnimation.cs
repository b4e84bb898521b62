using System;
using UnityEngine;

// \ingroup GUI
public class ConnectServerAnimation : MonoBehaviour
{
	void Start()
	{
		elapsedTime = new Timers.Elapsed();
		elapsedTime.Source = Timers.TimeSource.RealTime;
		elapsedTime.StartTimer();
	}
	
	void Update()
	{
		// The bar loops every 2 seconds: at 5 seconds amount is 2.5, giving progress 0.5.
		float amount = elapsedTime.ElapsedTime / 2.0f;
        progressBar.Progress = amount - Mathf.Floor(amount);

	}
	#region Public members

    /// <summary>
    /// The progress bar that's displayed during the animation.
    /// </summary>
    public ProgressBarMesh progressBar;
    #endregion

    #region Member variables

    /// <summary>
    /// The elapsed time since the animation started.
    /// </summary>
    private Timers.Elapsed    elapsedTime;
    #endregion
}
