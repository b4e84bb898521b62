/*
 * Builds a scrolling list with one UserViewer per stored user and tracks which one is selected.
 * Start counts the users and clones the achievementItem template for each one. It marks the
 * database's current user as selected, lays the copies out with AutoAlign and scrolls to the
 * selection. Presses on a UserViewer come back through SelectedUser, which swaps each entry's
 * normal material to show the selection.
 */
using UnityEngine;

public class UserListViewer : MonoBehaviour
{
	public AutoAlign align;
	public GameObject achievementItem;
	public ScrollArea scrollArea;
	
	public GameObject[] users;
	public Material selectedUserState;
	public Material normalUserState;
	
	private UserViewer selectedUser;
	
	public UserViewer SelectedUser
	{
		get
		{
			return selectedUser;
		}
		// The scroll area is marked dirty even for null. A null value, though, leaves the
		// selection and the materials as they were.
		set
		{
			scrollArea.IsVirtualWindowDirty = true;
			
			if (value == null)
			{
				return;
			}
			
			selectedUser = value;
			if (users != null)
			{
				foreach (GameObject user in users)
				{
					UserViewer viewer = user.GetComponent<UserViewer>();
					if (viewer == null)
					{
						continue;
					}
										
					if (viewer == value)
					{
						viewer.NormalMaterial = selectedUserState;
					}
					else
					{
						viewer.NormalMaterial = normalUserState;
					}
					
					viewer.MaterialChange();
				}
			}
		}
	}
	
	public string SelectedUserName
	{
		get
		{
			if (selectedUser == null)
			{
				return string.Empty;
			}
			
			return selectedUser.UserName;
		}
	}
	
	public void ForceRefresh()
	{
		scrollArea.IsVirtualWindowDirty = true;
	}
	
	// Use this for initialization
	void Start ()
	{
		align = GetComponent<AutoAlign>();
		
		// There are two passes over the users: the first only counts, so the array can be sized,
		// and the second fills it.
		int numUsers = 0;
		GameDatabase.Instance.EnumerateUsers(delegate(Database dbEnum)
		{
			++numUsers;
			return true;
		});
		
		if (numUsers == 0)
		{
			return;
		}
		
		users = new GameObject[numUsers];
		int index = 0;
		int selected = 0;
		GameDatabase.Instance.EnumerateUsers(delegate(Database dbEnum)
		{
			users[index] = Utils.InstantiateAsChild(achievementItem, Vector3.zero, gameObject, false);
		
	        // A failed clone, or one without a UserViewer, returns without advancing index. The
	        // next user then reuses that slot, and unfilled slots at the end stay null.
	        if (users[index] == null)
	        {
	            return true;
	        }

            UserViewer viewer = users[index].GetComponent<UserViewer>();
	        if (viewer == null)
	        {
	            return true;
	        }

            viewer.SetUser(this, dbEnum);

            if (GameDatabase.Instance.CurrentUser == dbEnum.GetStringValue("playername", string.Empty))
            {
                selectedUser = viewer;
                selected = index;
            }

            users[index].transform.localScale = achievementItem.transform.localScale;

            ++index;

            return true;
        });
			
		SelectedUser = selectedUser;
		
		align.AlignDyanmicObjects(ref users);
		
		// The template is hidden after cloning, so only the copies show.
		achievementItem.SetActive(false);
		
		scrollArea.CalculateScrollRange(align);
		// T is the selected index over the filled entries. With 4 entries and the current user at
		// index 2, T is 0.5. The check skips the division when no entry was filled.
		if (index > 0)
		{
			scrollArea.T = (float)selected / (float)index;
		}
    }
}
