using System.IO;
using UnityEngine;

/// <summary>
/// The MonoBehavior for managing information about the user's prefrences.
/// </summary>
public class UserPreferences : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Cached singleton; filled lazily by Instance, which falls back to a scene search and then to
    /// creating a new object.
    /// </summary>
    static UserPreferences m_state;

    /// <summary>
    /// The cheat database.
    /// </summary>
    private Database dbCheat;

    /// <summary>
    /// Forces God mode on until the next level is loaded.
    /// </summary>
    public bool forceGod;

    /// <summary>
    /// The mouse position seen on the last update.
    /// </summary>
    public Vector3 lastMousePos;

    /// <summary>
    /// Controls whether the user is in God mode or not. This is set by pressing the Mjonlnir Button.
    /// </summary>
    private bool IsGod = false;

    /// <summary>
    /// The input style determines how the user moves the reticle, either by touch, mouse or controller.
    /// </summary>
    private int? style = null;

    /// <summary>
    /// Whether the cheat database has been loaded.
    /// </summary>
    private bool cheatLoaded = false;

    /// <summary>
    /// The input style that is being forced if any, and none if InputStyle.Undefined
    /// </summary>
    public InputStyle inputStyleOverride = InputStyle.Undefined;

    #endregion

    /// <summary>
    /// Gets the instance of the UserPreferences MonoBehavior
    /// </summary>
    public static UserPreferences Instance
    {
        get
        {
            if (m_state != null)
            {
                return m_state;
            }

            // Only reached on the first call or after the cached object was destroyed, since
            // Unity's overloaded null check treats a destroyed component as null.
            m_state = (UserPreferences)FindObjectOfType(typeof(UserPreferences));

            if (m_state != null)
            {
                return m_state;
            }

            // No instance exists in the scene, so one is created on demand; callers therefore
            // never get null back.
            GameObject gameObject = new GameObject("UserPreferences");
            m_state = gameObject.AddComponent<UserPreferences>();
            return m_state;
        }
    }

    /// <summary>
    /// The enum describing the possible input styles.
    /// </summary>
    public enum InputStyle
    {
        RealTouch, PCSimulatedTouch, Mouse, Controller, Undefined
    };

    #region Properties

    /// <summary>
    /// Gets or sets the input style for the user.
    /// </summary>
    /// <value>The type of the input.</value>
    public InputStyle InputType
    {
        get
        {
            // An override is ignored on Android and iPhone, so those platforms always fall through
            // to the saved or default style.
            if (inputStyleOverride != InputStyle.Undefined && Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
            {
                // Reading the property also pushes the matching GUI style to GuiManager, so the
                // getter has side effects.
                if (inputStyleOverride == InputStyle.Controller)
                {
                    GuiManager.Instance.InputStyle = GuiManager.GUIInputStyle.Controller;
                }
                else
                {
                    GuiManager.Instance.InputStyle = GuiManager.GUIInputStyle.Natural;
                }
                return inputStyleOverride;
            }

            if (GameDatabase.Instance.UserDB.HasInt("InputStyle"))
            {
                // this is saved per user
                style = GameDatabase.Instance.UserDB.GetIntValue("InputStyle", 1);
            }

            // A non-negative config value wins over the per-user saved value because it is applied
            // second.
            if (Config.GetInt("InputStyle", -1).Value >= 0)
            {
                style = Config.GetInt("InputStyle", -1).Value;
            }

            // With nothing saved or configured, mobile defaults to 0 (touch) and every other
            // platform to 1.
            int defaultValue = 1;
            if (style == null)
            {
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    defaultValue = 0;
                }
            }
            else
            {
                defaultValue = style.Value;
            }

            // Reset to Natural first; only case 2 switches the GUI to controller style.
            GuiManager.Instance.InputStyle = GuiManager.GUIInputStyle.Natural;

            switch (defaultValue)
            {
                // Stored codes: 0 touch, 1 mouse, 2 controller, 3 simulated touch. Both 1 and 3
                // read back as PCSimulatedTouch, so Mouse is never returned from here.
                case 0:
                    if (Utils.IsUnityEditor)
                    {
                        return InputStyle.PCSimulatedTouch;
                    }
                    else
                    {
                        return InputStyle.RealTouch;
                    }
                case 1:
                    return InputStyle.PCSimulatedTouch;
                case 2:
                    GuiManager.Instance.InputStyle = GuiManager.GUIInputStyle.Controller;
                    return InputStyle.Controller;
                case 3:
                    return InputStyle.PCSimulatedTouch;
            }

            // Any unknown stored code falls back to simulated touch.
            return InputStyle.PCSimulatedTouch;
        }

        set
        {
            // Values with no case, such as Undefined, are saved as 0, which reads back as touch.
            int saveVar = 0;
            switch (value)
            {
                case InputStyle.RealTouch:
                    saveVar = 0;
                    break;
                case InputStyle.Mouse:
                    saveVar = 1;
                    break;
                case InputStyle.Controller:
                    saveVar = 2;
                    break;
                case InputStyle.PCSimulatedTouch:
                    saveVar = 3;
                    break;
            }

            GameDatabase.Instance.UserDB.SetIntValue("InputStyle", saveVar);
        }
    }

    /// <summary>
    /// Gets or sets the mouse sensetivity of the game.
    /// </summary>
    /// <value>
    /// The mouse sensetivity.
    /// </value>
    public float MouseSensetivity
    {
        get
        {
            if (!GameDatabase.Instance.UserDB.HasFloat("MouseSensetivity"))
            {
                // The config default is written into the user database on first read, so later
                // config changes do not affect users who already have a value.
                GameDatabase.Instance.UserDB.SetFloatValue("MouseSensetivity", (float)Config.GetFloat("InputSensitivity", 0.05f));
            }

            return GameDatabase.Instance.UserDB.GetFloatValue("MouseSensetivity", (float)Config.GetFloat("InputSensitivity", 0.05f));
        }

        set
        {
            GameDatabase.Instance.UserDB.SetFloatValue("MouseSensetivity", value);
        }
    }

    /// <summary>
    /// Gets or sets the scroll sensetivity of the game.
    /// </summary>
    /// <value>
    /// The scroll sensetivity.
    /// </value>
    public float ScrollSensetivity
    {
        get
        {
            if (!GameDatabase.Instance.UserDB.HasFloat("ScrollSensetivity"))
            {
                GameDatabase.Instance.UserDB.SetFloatValue("ScrollSensetivity", .05f);
            }

            return GameDatabase.Instance.UserDB.GetFloatValue("ScrollSensetivity", .05f);
        }

        set
        {
            GameDatabase.Instance.UserDB.SetFloatValue("ScrollSensetivity", value);
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="UserPreferences"/> IsGod.
    /// </summary>
    /// <value><c>true</c> if is god; otherwise, <c>false</c>.</value>
    public bool GodMode
    {
        get
        {
            // Outside pre-release and editor builds, only the cheat database flag counts; forceGod
            // and the Mjolnir flag are ignored.
            if (!ApplicationState.IsPreRelease && !Utils.IsUnityEditor)
            {
                // dbCheat is only assigned in Start, so reading this before Start runs
                // dereferences null.
                return this.dbCheat.GetBoolValue("God", false);
            }

            if (forceGod)
            {
                return true;
            }

            return (this.IsGod || this.dbCheat.GetBoolValue("God", false));
        }

        set
        {
            // Turning god mode off also clears the cheat flag, so the getter then returns false
            // unless forceGod is set.
            GameDatabase.Instance.UserDB.SetBoolValue("Mjolnir", value);
            this.IsGod = value;
            if (!value)
            {
                this.dbCheat.SetBoolValue("God", false);
            }

            GameDatabase.Instance.Save(false);
        }
    }

    /// <summary>
    /// Called when [level was loaded].
    /// </summary>
    /// <param name="level">The level.</param>
    void OnLevelWasLoaded(int level)
    {
        // Read only for its side effect of resyncing GuiManager's input style after a scene
        // change.
        InputStyle test = InputType;
        forceGod = false;
    }
    #endregion /// properties

    void Awake()
    {
        lastMousePos = Input.mousePosition;
    }


    /// <summary>
    /// Called when the instance is started, in this case this is called when the EXE is launched.
    /// </summary>
    void Start()
    {
        // Start must run before GodMode is used, since it assigns dbCheat here.
        IsGod = GameDatabase.Instance.UserDB.GetBoolValue("Mjolnir", false);
        dbCheat = CheatDB;
        InputStyle style = this.InputType;
    }

    #region Cheat Garbage

    /// <summary>
    /// gets the cheat database.
    /// </summary>
    /// <value>The cheat database.</value>
    public Database CheatDB
    {
        get
        {
            if (dbCheat == null)
            {
                dbCheat = new Database();
            }

            return dbCheat;
        }
    }

    /// <summary>
    /// Loads the cheat database on request and switches the input style when the user starts using a controller or the mouse.
    /// </summary>
    void Update()
    {

        // F7 reloads cheats from a text file in the working directory; any read or parse failure
        // is silently swallowed.
        if (Input.GetKeyDown(KeyCode.F7) && !Utils.IsMobileDevice)
        {
            try
            {
                System.IO.StreamReader file = new System.IO.StreamReader("snapper.txt");
                dbCheat.LoadDatabase(file.ReadToEnd());
                file.Close();
    
            }
            catch{}

        }

        // Automatic switching only happens when no style is stored or configured; the getter sets
        // style once either is found.
        if (!style.HasValue)
        {
            if (inputStyleOverride != InputStyle.Controller)
            {
                // A 0.1 axis dead zone stops stick drift from flipping the game into controller
                // mode.
                if (ControllerManager.Instance.Controller.IsButtonDown(Controller.ButtonID.A) ||
                    Mathf.Abs(ControllerManager.Instance.Controller.xAxis) > 0.1f ||
                    Mathf.Abs(ControllerManager.Instance.Controller.yAxis) > 0.1f)
                {
                    inputStyleOverride = InputStyle.Controller;
                    Screen.showCursor = false;
                    // Read only for the GUI side effect of the getter.
                    InputStyle type = this.InputType;
                    SelviroTutorial.Instance.UpdateTutorialSettings();
                    GuiManager.Instance.InputStyle = GuiManager.GUIInputStyle.Controller;
                }
            }
           
            if (inputStyleOverride != InputStyle.PCSimulatedTouch && inputStyleOverride != InputStyle.Mouse && Input.mousePresent)
            {
                // The mouse must move more than 10 pixels since the last frame, so jitter does not
                // switch back from controller mode.
                if ((Input.mousePosition - lastMousePos).magnitude > 10) 
                { 
                    Screen.showCursor = true;
                    inputStyleOverride = InputStyle.PCSimulatedTouch;
                    InputStyle type = this.InputType;
                    SelviroTutorial.Instance.UpdateTutorialSettings();
                    GuiManager.Instance.InputStyle = GuiManager.GUIInputStyle.Natural;
                }
            }

            // Updated every frame so the 10-pixel test measures movement per frame, not total
            // movement.
            lastMousePos = Input.mousePosition;
        }

    }
#endregion
}
