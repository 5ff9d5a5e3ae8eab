/*
 * Shows a loading screen built from an NGUI prefab with a randomly chosen tip sprite, and removes
 * it once the scene has loaded. LoadRandomTip starts a coroutine that waits until the end of the
 * frame, instantiates the prefab under the NGUI camera, keeps it across scene loads and sets the
 * tip sprite. OnSceneLoaded later fades the screen out in battle scenes or destroys it everywhere
 * else.
 */
using System;
using UnityEngine;
using CalvoTra.UnityCommons.Util;
using System.Collections;
using CalvoTra.DuelingBlades.LoadLevelUtility;

public class SceneLoaderNGUI : SceneLoader
{
    public const string STRING_LOADER_GUI_NAME = "Loading_Scene_GUI";

    /// <summary>
    /// Serves both as the exclusive upper bound of the random draw and as the far-off spawn
    /// coordinate of the tip prefab.
    /// </summary>
    private const int MAX_RANGE = 100000;

    private const string SPRITE_TIP_PATH = "Camera/Anchor/Panel/TIP";

    public TipsContainer Tips;

    [Serializable]
    public class TipsContainer
    {
        public GameObject TipContainerPrefab;

        public String[] TipSpriteNames;
    }

    private GameObject tipGUI;

    protected override void LoadRandomTip()
    {
        // tipGUI is assigned only inside the coroutine, so calling Show again on an instance that
        // already has a screen logs an error instead of building a second one.
        if (tipGUI != null)
            Debug.LogError("TIP GUI is already created?! Loading called twice?");
        else
            StartCoroutine(LoadSprite());
    }

    IEnumerator LoadSprite()
    {
        // We need to wait a bit to give the necessary time to the sprites to be loaded by Unity
        yield return new WaitForEndOfFrame();

        UISprite tipImageSpriteObject = InitializeTipSprite();

        if (tipImageSpriteObject != null && Tips.TipSpriteNames.Length > 0)
        {
            // The index is a draw from 0 to 99999 taken modulo the count; e.g. a draw of 12345
            // with 4 names gives index 1.
            String rndSpriteName = Tips.TipSpriteNames.Length == 1 ? Tips.TipSpriteNames[0] : Tips.TipSpriteNames[UnityEngine.Random.Range(0, MAX_RANGE) % Tips.TipSpriteNames.Length];

            NGuiUtil.UpdateSpriteImage(tipImageSpriteObject, rndSpriteName);
            
            Debug.Log("Sprite Name Chosen: " + rndSpriteName);
        }
    }

    UISprite InitializeTipSprite()
    {
        // Spawned at 100000 on each axis, then renamed and parented to the NGUI camera.
        tipGUI = (GameObject)Instantiate(Tips.TipContainerPrefab, new Vector3(MAX_RANGE, MAX_RANGE, MAX_RANGE), Quaternion.identity);
        tipGUI.name = STRING_LOADER_GUI_NAME;

        UICamera camera = NGuiUtil.GetCameraNGUI();
        tipGUI.transform.parent = camera.gameObject.transform;

        GameObject.DontDestroyOnLoad(tipGUI);

        // The prefab must contain a UISprite at Camera/Anchor/Panel/TIP.
        return tipGUI.transform.Find(SPRITE_TIP_PATH).GetComponent<UISprite>();
    }

    protected override void OnSceneLoaded()
    {
        if (DuelingBladesLevelUtil.IsBattleScene(this.loadingLevel))
        {
            // Battle scenes send FADEOUT to the prefab's PlayMaker state machine instead of
            // destroying it, so this method does not destroy the object in that case.
            this.tipGUI.GetComponent<PlayMakerFSM>().Fsm.BroadcastEvent("FADEOUT", false);
        }
        else
        {
            // Destroy the object right away, we don't have FADE OUT animation
            DestroyImmediate(tipGUI);
        }
    }
}
