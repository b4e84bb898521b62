using UnityEngine;

/// <summary>
/// Owner of the gamepad. It is created on first use and lasts for the whole run, so
/// ControllerManager.Instance is always there; with no pad attached its Controller reports no
/// buttons down and all axes at 0.
/// </summary>
public class ControllerManager
{
	static ControllerManager s_inst = null;

	Controller controller = new Controller();

	public static ControllerManager Instance
	{
		get
		{
			if (s_inst == null)
			{
				s_inst = new ControllerManager();
			}
			return s_inst;
		}
	}

	public Controller Controller
	{
		get { return controller; }
	}
}

/// <summary>
/// A gamepad read through Input once a frame, on the first query of that frame. Down means held;
/// pressed and released mean it went down or up this frame. Sticks and d-pad read -1..1 with up
/// and right positive; the triggers and the d-pad also act as buttons past half way.
/// </summary>
public class Controller
{
	public enum ButtonID
	{
		A,
		B,
		X,
		Y,
		LB,
		RB,
		LT,
		RT,
		Left,
		Right,
		Up,
		Down,
	}

	static readonly KeyCode[] s_buttonKeys =
	{
		KeyCode.JoystickButton0,	// A
		KeyCode.JoystickButton1,	// B
		KeyCode.JoystickButton2,	// X
		KeyCode.JoystickButton3,	// Y
		KeyCode.JoystickButton4,	// LB
		KeyCode.JoystickButton5,	// RB
	};

	bool[] held = new bool[12];
	bool[] previous = new bool[12];
	float x, y, rotationX, rotationY;
	int polledFrame = -1;

	public float xAxis { get { Poll(); return x; } }
	public float yAxis { get { Poll(); return y; } }
	public float xRotation { get { Poll(); return rotationX; } }
	public float yRotation { get { Poll(); return rotationY; } }

	public bool IsButtonPressed(ButtonID button)
	{
		Poll();
		return held[(int)button] && !previous[(int)button];
	}

	public bool IsButtonDown(ButtonID button)
	{
		Poll();
		return held[(int)button];
	}

	public bool IsButtonReleased(ButtonID button)
	{
		Poll();
		return !held[(int)button] && previous[(int)button];
	}

	/// <summary>
	/// A pad is attached when Input names at least one joystick.
	/// </summary>
	static bool IsConnected
	{
		get
		{
			foreach (string name in Input.GetJoystickNames())
			{
				if (!string.IsNullOrEmpty(name))
					return true;
			}
			return false;
		}
	}

	void Poll()
	{
		if (polledFrame == Time.frameCount)
			return;
		polledFrame = Time.frameCount;

		bool[] last = previous;
		previous = held;
		held = last;
		System.Array.Clear(held, 0, held.Length);
		x = y = rotationX = rotationY = 0f;
		if (!IsConnected)
			return;

		for (int i = 0; i < s_buttonKeys.Length; i++)
		{
			held[i] = Input.GetKey(s_buttonKeys[i]);
		}
		x = Input.GetAxis("Joystick X");
		y = Input.GetAxis("Joystick Y");
		rotationX = Input.GetAxis("Joystick Rotation X");
		rotationY = Input.GetAxis("Joystick Rotation Y");
		held[(int)ButtonID.LT] = Input.GetAxis("Joystick Left Trigger") > 0.5f;
		held[(int)ButtonID.RT] = Input.GetAxis("Joystick Right Trigger") > 0.5f;
		float padX = Input.GetAxis("Joystick DPad X");
		float padY = Input.GetAxis("Joystick DPad Y");
		held[(int)ButtonID.Left] = padX < -0.5f;
		held[(int)ButtonID.Right] = padX > 0.5f;
		held[(int)ButtonID.Up] = padY > 0.5f;
		held[(int)ButtonID.Down] = padY < -0.5f;
	}
}
