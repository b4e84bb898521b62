using UnityEngine;

public class CinematicCamera : MonoBehaviour {
    /// <summary>
    /// Cinematic Camera Singleton - Much like the level singleton class
    /// </summary>
    private static CinematicCamera s_cinemaCamera = null;
    public static CinematicCamera Instance
    {
        get
        {
            if (s_cinemaCamera) return s_cinemaCamera;

            s_cinemaCamera = FindObjectOfType(typeof(CinematicCamera)) as CinematicCamera;
            if (s_cinemaCamera) return s_cinemaCamera;

            Debug.LogError("No Cinematic Camera found in the scene.");

            return null;
        }
    }

    //Variables for the cameras locations and angles
    public float moveRate = 1.0f;
    public float cameraAlt = 10.0f;
    public float cameradist = 10.0f;

    public float lookAtAlt = 0.25f;
    public float rotationFactor = .75f;

    public Vector3 lookAtPoint;
    public Vector3 cameraPos;

    public Vector3 currentCameraPos;
    public Vector3 currentLookAtPoint;

    public Vector3 EditorLookAtPoint;

    public BSplineFollowObject[] movePaths;
    public BSplineFollowObject[] lookPaths;
    private BSplineFollowObject currentMove;
    private BSplineFollowObject currentLook;

    private float nextBreak;
    private bool firstMove = true;

    // Private positioning variables
    private bool pathing = false;
    /// <summary>
    /// Once set, sink is never cleared here and lowers the look point every frame.
    /// </summary>
    private bool sink = false;

    /// <summary>
    /// Makes the Camera float down for the level loading.
    /// </summary>
    public void BeginLoadLevel()
    {
        sink = true;
    }

   /// <summary>
   /// Sets the level in SelviRo this camera will face. Called when the user clicks an island on the menus. Also handles saving the change to the database
   /// </summary>
   /// <param name="level">The trigger instance tied to the desired level.</param>
   public void SetSelectedLevel(SelectLevel level)
   {
       // The glide is computed first, then overridden by snapping the current position to the
       // target.
       MoveToSelectedLevel(level, 1.0f);

       //save to database
       GameDatabase.Instance.UserDB.SetIntValue("mudhen", level.IslandNumber);
       GameDatabase.Instance.UserDB.SetIntValue("passengerpigeon", level.LevelNumber);
       GameDatabase.Instance.Save();
       
       //snap the camera to the level - useful for starting at the last level.
       currentLookAtPoint = lookAtPoint;
       currentCameraPos = cameraPos;
   }

    private SelectLevel currentLevel = null;
    /// <summary>
    /// Shortcut accessors for using SetSelectedLevel
    /// </summary>
   public SelectLevel CurrentLevel
   {
        get { return currentLevel;}
        // Assigning goes through SetSelectedLevel, so it also saves and snaps the camera.
        set { SetSelectedLevel(value); }
    }

    /// <summary>
    /// sets the next look location to the designated level.
    /// </summary>
    /// <param name="level">Level.</param>
    /// <param name="moveRate">Move rate.</param>
    public void MoveToSelectedLevel(SelectLevel level, float moveRate)
    {
        if (level == null) return;

        // A new target chosen mid-move starts at triple speed; Update eases speedScale back
        // towards 1.
        if (!atPosition)
            speedScale = 3.0f;

        currentLevel = level;
        GameObject islandObject;

        //HideIsland able kinds have a defined origin point.
        islandObject = ((Component)level).transform.parent.gameObject;
        HideIsland hi = ((Component)level).transform.parent.gameObject.GetComponent<HideIsland>();
        if (hi != null && hi.islandCenter != null)
            islandObject = hi.islandCenter;

        lookAtPoint = islandObject.transform.position;
        //Using proper vector stuff to determine camera position.


        Vector3 temp =  ((Component)level).gameObject.transform.position - islandObject.transform.position;
        temp.Normalize();
        cameraPos = ((Component)level).gameObject.transform.position + temp * cameradist;
        cameraPos.y = cameraAlt;
        lookAtPoint.y = lookAtAlt;

        //for the first move, always set current to the new point.
        if (firstMove)
        {
            currentLookAtPoint = lookAtPoint;
            currentCameraPos = cameraPos;
            firstMove = false;
        }
    }

    public int PathCount {get { return movePaths.Length; } }

    public bool StartPath(string pathName, Timers.TimeDirection direction)
    {
        // Only one path may run at a time; a name is resolved to its index in pathNames.
        if (pathing)
        {
            Debug.LogWarning("This camera is already pathing, cannot start a new path right now.");
            return false;
        }

        for (int i = 0; i < pathNames.Length; i++)
        {
            if (pathNames[i] == pathName)
            {
                return StartPath(i, direction);
            }
        }

        Debug.LogError("This path name does not exist.");

        return false;
    }

    public string[] pathNames;

    public bool StartPath(int i, Timers.TimeDirection direction)
    {
        Debug.Log("StartPath - " + i);
        return true;
    }

    private bool atPosition = true;
    public float speedScale = 1.0f;

    public bool IsCameraMoving {
        get 
        {
            // Squared distance above 1 means more than one unit from the target.
            return (currentCameraPos - cameraPos).sqrMagnitude > 1; 
        }
    }

   public GameObject[] islandList;

    public GameObject SkyObject;
    public GameObject SkyObjectMobile;
    // Use this for initialization
    void Start () {
        currentCameraPos = gameObject.transform.position;
        cameraPos = currentCameraPos;

        // Hard coded to now greenhorn island
        lookAtPoint = islandList[0].transform.position;
        currentLookAtPoint = lookAtPoint;
    }
		
	// Update is called once per frame
	void Update () {
	    // Sinking holds the look point at -0.3 every frame, overriding any later target height.
	    if (sink) lookAtPoint.y = -.3f;
        Vector3 newLook, newPos;

        newLook = Utils.AnimateToPoint(currentLookAtPoint, lookAtPoint, moveRate * rotationFactor * speedScale);
        // AnimateToPoint returns true while still moving, so atPosition is its negation.
        atPosition = ! Utils.AnimateToPoint(currentCameraPos, cameraPos, moveRate * speedScale, out newPos);

        //speedscale is mechanism for moving more quickly when interrrupting another move.
        speedScale = Mathf.Lerp(speedScale, 1.0f, Time.deltaTime / 2.0f);
        
        transform.position = newPos;

        if (SkyObject != null)
            SkyObject.transform.position = transform.position; //changing localposition on the skydome wasn't working right
        
        if (SkyObjectMobile != null)
            SkyObjectMobile.transform.position = transform.position; //changing localposition on the skydome wasn't working right
        
        currentCameraPos = newPos;
        currentLookAtPoint = newLook;

        // points the camera at the intermediate look-at vector
        Vector3 l = (newLook - newPos);
        l.Normalize();
        // A zero look vector, when position equals look point, would give no valid direction.
        transform.rotation = Quaternion.LookRotation(l);

    }
	}

public class CloseDialogButton : PushButton
{
    public DialogController controller;
    public bool unPauseGame = true;
    public override void DoButtonAction()
    {
        if(controller == null){
            // Find the dialog controller that controls our close animaiton
            DialogController.CloseParentDialog(this.gameObject);
        }else{
            // IsOkToClose is set before CloseDialog so the close is allowed.
            controller.IsOkToClose = true;
            controller.CloseDialog();
        }
        
        if(unPauseGame)
        {
            GameState.Instance.PauseGame = false;
        }
        
        // added to turn off the build button when the build dialog is closed
        if (TowerBuilder.Current != null)
        {
            TowerBuilder.Current.OnHoverEnd();
        }
        
        // Do the base function
        base.DoButtonAction();
    }

    public override void DoUpdateButtonState ()
    {
        // Controller B, Escape or Fire2 act like a click; the early return skips the base update
        // that frame.
        if(ControllerManager.Instance != null && ControllerManager.Instance.Controller.IsButtonPressed(Controller.ButtonID.B))
        {
            DoButtonAction();
            return;
        }
        else if(Input.GetKeyUp(KeyCode.Escape) || Input.GetButtonUp("Fire2"))
        {
            DoButtonAction();
            return;
        }
        base.DoUpdateButtonState();
    }
}
