/*
 * Starts an asynchronous scene load after a delay and reports its progress through a progress bar
 * and localized text. LoadLevel sets the start time and the running flag. Update starts the load
 * once that time is reached and refreshes the display each frame. After a level load, a one-second
 * real-time timer ends with the object destroying itself.
 */
using UnityEngine;

public class LoadLevelAsync : MonoBehaviour
{
    private AsyncOperation operation;
	
	public ProgressBarMesh progressBar;
    public LocalizeText text;
	public string levelName;
    public float delay;
    public bool runAutomatically = false;

    private float startTime;
    private bool running;

    private Timers.Elapsed autoKill;

	public void LoadLevel()
	{
		startTime = Time.realtimeSinceStartup + delay;
        running = true;
        if(text != null)
        {
            // With ints, Random.Range excludes the upper bound, so the text ID is one of Loading0
            // to Loading19.
            text.SetTextID ("Loading" + Random.Range (0, 20).ToString(), null);
            text.CustomParser = parsePercentage;
            text.RebuildText ();
        }
	}

    public void LoadLevel(string levelName)
    {
        this.levelName = levelName;
        LoadLevel ();
    }

    string parsePercentage(ref string key)
    {
        switch(key)
        {
        case "%percent%":
            if(operation == null)
            {
                return "0";
            }
            // The cast truncates, so progress 0.9 gives 90.
            int num = (int)(operation.progress * 100.0f);
            return num.ToString ();
        default:
            return null;
        }
    }

	public void BeginLoadLevelAsync(string levelName, float delay)
    {
		this.delay = delay;
        // LoadLevel below replaces this start time with one based on realtimeSinceStartup.
        startTime = Time.timeSinceLevelLoad + delay;

        Utils.Log("Request the load at " + startTime + " Current time: " + Time.realtimeSinceStartup + " Delay is: " + delay);

        this.levelName = levelName;
		LoadLevel();
   }

    void OnLevelWasLoaded(int level)
    {
        autoKill = new Timers.Elapsed();
        autoKill.Source = Timers.TimeSource.RealTime;
        autoKill.StartTimer();
    }

	void Start()
	{
        if (!runAutomatically) {
			return;
		}

		LoadLevel();
	}
	
	void Update()
	{
        if(startTime > Time.realtimeSinceStartup || !running)
        {
            return;
        }

		if(operation == null)
		{
			// The load is requested once, and later frames reuse the operation.
			operation = Application.LoadLevelAsync(levelName);
		}

		if(progressBar)
		{
			progressBar.progress = operation.progress;
		}

		if(text)
		{
			text.RebuildText();
		}

        if(autoKill != null && autoKill.ElapsedTime > 1.0f)
        {
            Destroy(gameObject);
        }
    }
}
