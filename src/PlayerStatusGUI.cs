/*
 * Draws a creature's name and its HP and EP bars at this object's screen position, using Unity's
 * immediate-mode GUI on every OnGUI pass. The owner is set from outside with SetOwner, and nothing
 * is drawn until it is. SetDisplayStatusBars switches between showing the name with bars and
 * showing the name only. Start loads the four bar textures that the drawing uses.
 */
using UnityEngine;
using System;
using CalvoTra.DuelingBlades.Creature;
using CalvoTra.DuelingBlades.Skills;


public class PlayerStatusGUI : MonoBehaviour {

  private GameCreature owner;
  protected Texture2D m_onHeadHealthBar = null;    // World position health bar, that is displayed above characters 
  protected Texture2D m_onHeadHealthBarEmpty = null;
  protected Texture2D m_onHeadEPBar = null;
  protected Texture2D m_onHeadEPBarEmpty = null;

  // resolution (initially based on 640x480)
  public float nativeVerticalResolution = 640.0f;
  private bool displayStatusBars = true;

  // Use this for initialization
  public virtual void Start () {


    // load health and power bars so that they can be displayed 
    m_onHeadHealthBar  = (Texture2D) Resources.Load("Textures/PlayerStatusBars/hud_small_HP_Bar");
    m_onHeadHealthBarEmpty  = (Texture2D) Resources.Load("Textures/PlayerStatusBars/hud_small_HP_empty");
    m_onHeadEPBar    = (Texture2D) Resources.Load("Textures/PlayerStatusBars/hud_small_EP_bar");
    m_onHeadEPBarEmpty    = (Texture2D) Resources.Load("Textures/PlayerStatusBars/hud_small_EP_empty");
    
   
  }

  // Update is called once per frame
  public virtual void Update () {
  }
  
  public virtual void OnGUI () {
    // A hidden owner is skipped only while bars are shown; with bars turned off, the name is still
    // drawn for a hidden owner.
    if (owner == null || (owner.BattleInfo.Hidden && displayStatusBars))
      return;
    // Screen coordinates measure y from the bottom, so the drawing code flips them with
    // Screen.height minus y to get GUI space.
    Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
    DisplayName(pos);
    if (displayStatusBars) {
      DrawHPBar(pos);
      DrawEPBar(pos);
    }
  }

  public void SetDisplayStatusBars(bool displayStatusBars) {
    this.displayStatusBars = displayStatusBars;
  }

  public void SetOwner(GameCreature owner) {
    this.owner = owner;
  }

  private void DisplayName(Vector3 screenPos) {
    // The label sits 18 px left of and 15 px below the projected point.
    GUI.Label (new Rect(screenPos.x - 18, Screen.height - screenPos.y + 15, 100, 20), GetPlayerName());
  }
  
  private void DrawHPBar(Vector3 screenPos){
    DrawBar(new Vector2(screenPos.x, screenPos.y), m_onHeadHealthBarEmpty, m_onHeadHealthBar, GetHpPercent());
  }

  private void DrawEPBar(Vector3 screenPos){
    // Subtracting 5 from the bottom-up y places the EP bar 5 px lower on screen than the HP bar.
    DrawBar(new Vector2(screenPos.x, screenPos.y-5), m_onHeadEPBarEmpty, m_onHeadEPBar, GetEpPercent());
  }

  /// <summary>
  /// The empty texture is drawn at full width first, then the filled texture is drawn on top of it
  /// in a rect narrowed by percent.
  /// </summary>
  private void DrawBar(Vector2 pos, Texture2D emptyTexture, Texture2D fullTexture, int percent){
    DrawTexture(pos, emptyTexture, 100);
    DrawTexture(pos, fullTexture, percent);
  }

  private void DrawTexture(Vector2 pos, Texture2D image, int percent) {
    float width = image.width;

    // Width is the given percent of half the texture width, and height is a third of the texture
    // height. Example: a 120 px wide texture at 60% gives 60*120/100/2 = 36 px. Because width is a
    // float, the division does not truncate.
    GUI.DrawTexture (new Rect(pos.x - 18, Screen.height - pos.y + 35, percent * width / 100 / 2, (image.height / 3)), image);
  }

  private int GetHpPercent() {
    // Without an owner, the bars report full.
    if (owner == null)
      return 100;
    return owner.BattleInfo.PlayerStatus.GetHpPercent();
  }

  private int GetEpPercent() {
    if (owner == null)
      return 100;
    return owner.BattleInfo.PlayerStatus.GetEpPercent();
  }

  private String GetPlayerName() {
    if (owner == null)
      return String.Empty;
    return owner.Name;
  }
}
