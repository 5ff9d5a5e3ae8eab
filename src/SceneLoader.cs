/*
 * Base behaviour for the loading screen: Show records the level and loads a tip, and OnLoaded
 * hands off to the subclass once the scene is ready.
 */
using UnityEngine;
using CalvoTra.DuelingBlades.LoadLevelUtility;
public abstract class SceneLoader : MonoBehaviour
{
    protected abstract void LoadRandomTip();

    /// <summary>
    /// Stored by Show so that subclasses can choose how to close the screen in OnSceneLoaded.
    /// </summary>
    protected DuelingBladesLevel loadingLevel;

    public void Show(DuelingBladesLevel loadingLevel)
    {
        this.loadingLevel = loadingLevel;

        LoadRandomTip();

        if (this.CanShowCrossPromotion(loadingLevel))
        {
            this.ShowCrossPromotionBar();
        }
    }

    public void OnLoaded()
    {
        OnSceneLoaded();
    }

    protected abstract void OnSceneLoaded();

    private bool CanShowCrossPromotion(DuelingBladesLevel loadingLevel)
    {
        // Allowed on every level except the battle room and the seven battle scenes.
        return loadingLevel != DuelingBladesLevel.BattleRoom && !DuelingBladesLevelUtil.IsBattleScene(loadingLevel);
    }

    private void ShowCrossPromotionBar()
    {
    }
}
