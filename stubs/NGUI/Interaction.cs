// Stand-in for the NGUI plug-in's input side (UICamera, UIEventListener, buttons, input field,
// slider, draggable camera): NGUI's clicks reach an object as SendMessage("OnClick"), and the
// listener passes them on to the delegates the game registers. Not NGUI; only the members the
// game calls.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// The object last pressed or clicked.
	/// </summary>
	public static GameObject selectedObject;
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	/// <summary>
	/// The listener on the object, added first if it has none.
	/// </summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	/// <summary>
	/// The same as Get.
	/// </summary>
	public static UIEventListener Add(GameObject go)
	{
		return Get(go);
	}
}

public class UIButton : MonoBehaviour
{
	private bool buttonEnabled = true;

	/// <summary>
	/// Whether the button takes clicks.
	/// </summary>
	public bool isEnabled
	{
		get { return buttonEnabled; }
		set { buttonEnabled = value; }
	}
}

public class UIButtonScale : MonoBehaviour
{
}

public class UIInput : MonoBehaviour
{
	/// <summary>
	/// The label that shows the typed text.
	/// </summary>
	public UILabel label;

	public string caratChar = "|";

	/// <summary>
	/// Object and method told by name when the text is submitted.
	/// </summary>
	public GameObject eventReceiver;

	public string functionName = "OnSubmit";

	private string typed = "";

	/// <summary>
	/// The typed text; setting it shows it on the label too.
	/// </summary>
	public string text
	{
		get { return typed; }
		set
		{
			typed = value;
			if (label != null) label.text = value;
		}
	}
}

public class UISlider : MonoBehaviour
{
	public float sliderValue = 1f;
}

public class UIDraggableCamera : MonoBehaviour
{
	public void Press(bool isPressed)
	{
	}

	/// <summary>
	/// Moves the camera against the drag, so the view follows the pointer.
	/// </summary>
	public void Drag(Vector2 delta)
	{
		transform.localPosition -= new Vector3(delta.x, delta.y, 0f);
	}

	public void Scroll(float delta)
	{
	}
}

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;

	void OnPress(bool isPressed)
	{
		if (enabled && draggableCamera != null) draggableCamera.Press(isPressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && draggableCamera != null) draggableCamera.Drag(delta);
	}

	void OnScroll(float delta)
	{
		if (enabled && draggableCamera != null) draggableCamera.Scroll(delta);
	}
}
