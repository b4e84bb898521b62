/*
 * Each frame, fills the selection panel from ReefBuilder's currently selected object. With nothing
 * selected, every element is hidden. Otherwise it shows the age and the item name, using the fish
 * layout (name, feed and edit buttons) when the object has a FishBehavior and the coral layout
 * when it does not. The selected object is expected to carry a ReefBuildObject.
 */
using UnityEngine;
using System;

public class SelectedFishInfo : MonoBehaviour
{
	public GameObject fishName;
	public GameObject DOB;
	public GameObject fishType;
	public GameObject coralType;
	public GameObject feedFishButton;
	public GameObject editFishButton;
	public GameObject frame;
	
	private void Update()
	{
		GameObject selectedObject = ReefBuilder.Instance.CurrentSelectedObject;
		
		if( selectedObject == null )
		{
			frame.SetActive(false);
			fishName.SetActive(false);
			DOB.SetActive(false);
			fishType.SetActive(false);
			coralType.SetActive(false);
			feedFishButton.SetActive(false);
			editFishButton.SetActive(false);
		}
		else
		{
			DOB.SetActive(true);
			frame.SetActive(true);
			FishBehavior fishBehavior = selectedObject.GetComponent<FishBehavior>();
			ReefBuildObject reefObject = selectedObject.GetComponent<ReefBuildObject>();
			
			// The birth stamp comes from the "B" value in ReefBuilderDB and falls back to
			// Utils.DateToInt() when there is no such database.
			int birthInt = Utils.DateToInt();
			
			if(reefObject.ReefBuilderDB != null)
			{
				birthInt = reefObject.ReefBuilderDB.GetIntValue("B", birthInt);
			}
			
			DateTime birthDate = Utils.IntToDateTime(birthInt);
			TimeSpan span = new TimeSpan(DateTime.UtcNow.Ticks - birthDate.Ticks);
			
			// Under one day the age shows hours, minutes and seconds, as in "Born: 5h 3m 12s";
			// otherwise days, hours and minutes, so 2 days 4 hours reads "Born: 2d 4h 0m ".
			if(span.TotalDays < 1)
			{
				DOB.GetComponent<CCText>().Text = "Born: " + span.Hours + "h " + span.Minutes + "m " + span.Seconds + "s";
			}
			else
			{
				DOB.GetComponent<CCText>().Text = "Born: " + span.Days + "d " + span.Hours + "h " + span.Minutes + "m ";
			}
			
			// Both labels get the same name key; the branch below decides which one is visible.
			fishType.GetComponent<LocalizeText>().SetTextID(
					reefObject.ItemDatabase.GetStringValue("nameKey", string.Empty));
			
			coralType.GetComponent<LocalizeText>().SetTextID(
					reefObject.ItemDatabase.GetStringValue("nameKey", string.Empty));
			
			if(fishBehavior != null) //It's a fish
			{
				fishName.SetActive(true);
				fishType.SetActive(true);
				coralType.SetActive(false);
				editFishButton.SetActive(true);
				feedFishButton.SetActive(fishBehavior.CanFeedFish);

				if(!string.IsNullOrEmpty(fishBehavior.FishName))
				{
					fishName.GetComponent<CCText>().Text = fishBehavior.FishName;
				}
				else
				{
					fishName.GetComponent<CCText>().Text = "No name";
				}
			}
			else //It's coral
			{
				fishType.SetActive(false);
				coralType.SetActive(true);
				fishName.SetActive(false);
				feedFishButton.SetActive(false);
				editFishButton.SetActive(false);
			}
		}
	}
}
