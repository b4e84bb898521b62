using UnityEngine;

[System.Serializable]
public class BuildUITabs {
	public float yPosition = 0f;
	/// <summary>
	/// Pages run side by side along x, each pageMoveInterval apart.
	/// </summary>
	public float numberPages = 1;//number of 1920 x 1280 pixel pages across
}

public class BuildUIRenderCamera : MonoBehaviour 
{
	public BuildUITabs[] buildTabs;
	public float pageMoveInterval;
	public Vector3 CameraStartPosition;

	public bool CanMoveLeft {get {return currentPage > 0;}}
	/// <summary>
	/// For example, with numberPages 3, pages 0 to 2 are valid and moving right stops at page 2.
	/// </summary>
	public bool CanMoveRight {get {return buildTabs[currentTab].numberPages > currentPage + 1;}}

	private int currentTab;
	private int currentPage = 0;

	public void MoveLeft()
	{
		if(!CanMoveLeft){return;}

		Vector3 pos = transform.position;
		pos.x -= pageMoveInterval;
		transform.position = pos;
		currentPage--;
	}

	public void MoveRight()
	{
		if(!CanMoveRight){return;}

		Vector3 pos = transform.position;
		pos.x += pageMoveInterval;
		transform.position = pos;
		currentPage++;
	}

	public void MoveToTab(int newTab)
	{
		// Only an index that is too high is rejected. The page goes back to 0 and the computed
		// position is applied to the transform.
		if(newTab >= buildTabs.Length)
		{
			Debug.LogError("Switching to tab "+ newTab + " but there are only " + buildTabs.Length + " set up on the camera.");
			return;
		}
		currentTab = newTab;
		currentPage = 0;
		Vector3 pos = CameraStartPosition;
		pos.y = buildTabs[currentTab].yPosition;
		transform.position = pos;
	}

	void Start()
	{
		transform.position = CameraStartPosition;
	}
}
