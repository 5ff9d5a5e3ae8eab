// Stand-in for the NGUI plug-in's widgets (UIWidget, UILabel, UISprite and its sliced and filled
// kinds, UITexture, UIAtlas, UIPanel): they keep the values set on them (a label's text, a
// sprite's name) so a run can read them, and draw nothing. Not NGUI; only the members the game
// calls.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public Material material;
}

public class UILabel : UIWidget
{
	public string text = "";

	/// <summary>
	/// Asks for a redraw; nothing is drawn here.
	/// </summary>
	public void MarkAsChanged()
	{
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;

	public string spriteName;

	/// <summary>
	/// The atlas entry named by spriteName; setting it sets spriteName.
	/// </summary>
	public UIAtlas.Sprite sprite
	{
		get { return atlas != null ? atlas.GetSprite(spriteName) : null; }
		set { spriteName = value != null ? value.name : null; }
	}

	public void UpdateUVs(bool force)
	{
	}
}

public class UISlicedSprite : UISprite
{
}

public class UIFilledSprite : UISprite
{
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
}

public class UIAtlas : MonoBehaviour
{
	/// <summary>
	/// One named picture of the atlas.
	/// </summary>
	public class Sprite
	{
		public string name;
	}

	/// <summary>
	/// The atlas's pictures, as its inspector sets them.
	/// </summary>
	public List<Sprite> spriteList = new List<Sprite>();

	/// <summary>
	/// The picture of that name, or null if the atlas has none.
	/// </summary>
	public Sprite GetSprite(string name)
	{
		return spriteList.Find(s => s.name == name);
	}
}

public class UIPanel : MonoBehaviour
{
	/// <summary>
	/// Rebuilds the panel's draw calls; nothing is drawn here.
	/// </summary>
	public void Refresh()
	{
	}
}
