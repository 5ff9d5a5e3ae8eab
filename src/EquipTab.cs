/*
 * Unity component that draws the equipment panel and registers a drop handler so inventory items
 * dropped on the panel get used or equipped. SetInventoryActionHandler must run before
 * EnableEquipTab, and EnableEquipTab and DisableEquipTab register and unregister that handler with
 * the injected DragManager.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.GUIUtility.Drag;
using CalvoTra.DuelingBlades.Inn.gui.ActionHandler;
using CalvoTra.DuelingBlades.Inn.gui.DropItemHandlers;
using CalvoTra.DuelingBlades.Injection;

/// <summary>
/// Makes Unity run this component's lifecycle methods in the editor as well as in play mode.
/// </summary>
[ExecuteInEditMode]
public class EquipTab : MonoBehaviour
{
	public GUISkin guiSkin;
	public EquipmentGroup EquipmentGroupInfo;
	public WindowFrameGUI EquipBackgroundWindowFrame;
	public GUIStyles GUIStylesInfo;
	public Texture2D EmptyEquipImage;
	public EquipImageInfo EquipImageOffsetInfo;

	private CalvoTra.DuelingBlades.Inn.gui.DropItemHandlers.EquipDropHandler equipDropHandler;
	private InnMenuGUI innGUI;
	/// <summary>
	/// Read from the injector when the component is constructed.
	/// </summary>
	private DragManager dragManager = DuelingBladesInjector.DragManager;

	private static readonly string HAIR_EQUIP_SLOT_NAME = "Hair";
	private static readonly string FACE_EQUIP_SLOT_NAME = "Face";
	private static readonly string TOP_EQUIP_SLOT_NAME = "Top";
	private static readonly string PANTS_EQUIP_SLOT_NAME = "Pants";
	private static readonly string WEAPON_EQUIP_SLOT_NAME = "Weapon";

	private void Start ()
	{
		innGUI = GetComponent<InnMenuGUI> ();
	}

	/// <summary>
	/// Builds the drop handler over EquipmentGroupInfo.EquipDropArea. Enabling the tab before this
	/// call would register a null handler.
	/// </summary>
	public void SetInventoryActionHandler (InventoryActionHandler inventoryActionHandler)
	{
		equipDropHandler = new EquipDropHandler (inventoryActionHandler, EquipmentGroupInfo.EquipDropArea);
	}

	public void EnableEquipTab ()
	{
		if (dragManager != null) {
			dragManager.RegisterDropItemHandler (equipDropHandler);
		}
	}
	
	public void DisableEquipTab ()
	{
		if (dragManager != null) {
			dragManager.UnregisterDropItemHandler (equipDropHandler);
		}
	}
	
	public void DrawEquipTab ()
	{
		drawEquipment ();
	}

	/// <summary>
	/// Draws the frame and then one labelled slot per equipment part. The style is looked up by
	/// name in GUI.skin, the skin active at draw time.
	/// </summary>
	public void drawEquipment ()
	{
		EquipBackgroundWindowFrame.Draw (EquipmentGroupInfo.BackgroundWindow);
		
		GUI.Label (EquipmentGroupInfo.EquipHair, HAIR_EQUIP_SLOT_NAME, GUI.skin.GetStyle (GUIStylesInfo.EquipSlot));
		GUI.Label (EquipmentGroupInfo.EquipFace, FACE_EQUIP_SLOT_NAME, GUI.skin.GetStyle (GUIStylesInfo.EquipSlot));
		GUI.Label (EquipmentGroupInfo.EquipTop, TOP_EQUIP_SLOT_NAME, GUI.skin.GetStyle (GUIStylesInfo.EquipSlot));
		GUI.Label (EquipmentGroupInfo.EquipPants, PANTS_EQUIP_SLOT_NAME, GUI.skin.GetStyle (GUIStylesInfo.EquipSlot));
		GUI.Label (EquipmentGroupInfo.EquipWeapon, WEAPON_EQUIP_SLOT_NAME, GUI.skin.GetStyle (GUIStylesInfo.EquipSlot));
	}

	/// <summary>
	/// Moves the rectangle by the offset's x and y and replaces its size. A slot at (10, 20, 64,
	/// 64) with offset (5, 5, 32, 32) gives (15, 25, 32, 32).
	/// </summary>
	private Rect ImageOffset (Rect equipRect)
	{
		Rect itemRect = new Rect (equipRect);
		
		itemRect.x += EquipImageOffsetInfo.EquipImageOffset.x;
		itemRect.y += EquipImageOffsetInfo.EquipImageOffset.y;
		itemRect.width = EquipImageOffsetInfo.EquipImageOffset.width;
		itemRect.height = EquipImageOffsetInfo.EquipImageOffset.height;

		return itemRect;
	}
	
	/// <summary>
	/// Serializable so Unity shows these rectangles in the inspector and saves them with the
	/// component.
	/// </summary>
	[System.Serializable]
	public class EquipmentGroup
	{
		public Rect BackgroundWindow;
		public Rect EquipHair;
		public Rect EquipFace;
		public Rect EquipTop;
		public Rect EquipPants;
		public Rect EquipWeapon;
		public Rect EquipDropArea;
	}
	
	[System.Serializable]
	public class EquipImageInfo
	{
		public Rect EquipImageOffset;
	}
	
	[System.Serializable]
	public class GUIStyles
	{
		/// <summary>
		/// Name of a style in the active GUI skin, used for every slot label.
		/// </summary>
		public string EquipSlot;
	}
}
