// Stand-in for the NGUI plug-in's widgets and camera: they keep the values set on them (a label's
// text, a sprite's name) so a run can read them, and draw nothing. Not NGUI; only the members the
// game calls.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
}

public class UISprite : UIWidget
{
	public string spriteName;

	public void UpdateUVs(bool force)
	{
	}
}

public class UICamera : MonoBehaviour
{
}
