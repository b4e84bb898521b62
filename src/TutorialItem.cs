using UnityEngine;

public class TutorialItem {
	
	bool completed;
	bool showing;
	bool okToShow = true;

	/// <summary>
	/// Notifies the manager only on a false-to-true change, after the stored flag updates.
	/// </summary>
	public virtual bool IsCompleted
	{
		set {
			if ( completed != value && value == true ) {
				completed = value;
				TutorialManager.Instance.NotifyTutorialItemComplete ( this );
			}
			completed = value;
		}
		get { return completed; }
	}
	public virtual bool IsOkToShow
	{
		set { okToShow = value; }
		get { return okToShow; }
	}
	
	public virtual bool IsShowing
	{
		get { return showing; }
		set { showing = value; }
	}
	
	public virtual void NotifyStartShowing ()
	{
	}

	public virtual void NotifyHide ()
	{
	}
}
