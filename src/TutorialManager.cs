/*
 * Walks tutorial items in the order they were added and tracks the current item's index. Setting
 * an item's IsCompleted to true calls back here to move on to the next uncompleted item that is
 * allowed to show.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialManager {

	static TutorialManager s_mgr;

	TrackableInt	currentItem;
	List<TutorialItem>	list = new List<TutorialItem>();

	TutorialManager()
	{
		currentItem = new PersistentInt("tutorialindex", 0);
	}

	public static TutorialManager Instance {
		get {
			if ( s_mgr == null ) {
				s_mgr = new TutorialManager();
			}
			return s_mgr;
		}
	}

	public void SetTutorialTrackableIndex ( TrackableInt v )
	{
		currentItem = v;
	}

	public TutorialItem AddTutorialItem ( TutorialItem item )
	{
		list.Add ( item );
		return item;
	}

	public delegate bool EnumTutorials ( TutorialItem items );

	public void EnumerateItems ( EnumTutorials tutCallback )
	{
		for ( int i=0; i<list.Count; i++ ) {
			var item = list[i];
			if ( item != null )
			{
				if ( !tutCallback ( item ) )
					return;
			}
		}
	}

	public TutorialItem	FindNextItem()
	{
		for ( int i=0; i<list.Count; i++ ) {
			var item = list[i];
			if ( item.IsOkToShow && !item.IsCompleted ) {
				// Finding an item also makes it the current one.
				currentItem.Value = i;
				return item;
			}
		}
		return null;
	}

	public void	NotifyTutorialItemComplete ( TutorialItem item )
	{
		if ( currentItem.Value < list.Count )
		{
			// Only completing the current item advances. When none remain the index becomes
			// list.Count, so IsDone is true and GetCurrent returns null. Example: with three
			// items, completing the last one while the others are done gives index 3.
			if ( list[currentItem.Value] == item ) {
				if ( FindNextItem() == null )
					currentItem.Value = list.Count;
			}
		}
	}

	public TutorialItem GetCurrent()
	{
		if ( currentItem.Value >= list.Count )
			return null;
		return list[currentItem.Value];
	}

	public void	Reset()
	{
		currentItem.Value = 0;
		for ( int i=0; i<list.Count; i++) {
			var item = list[i];
			item.IsCompleted = false;
		}
	}

	public bool IsDone
	{
		get { return currentItem.Value >= list.Count; }
	}

}
