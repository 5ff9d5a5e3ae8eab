/*
 * Loadable scenes: menus, creation, inn, class tree, seven numbered battle scenes, login, startup,
 * loading and a test scene.
 */
namespace CalvoTra.DuelingBlades.LoadLevelUtility
{
    public enum DuelingBladesLevel
    {
        MainMenu, PlayerCreation, BattleRoom, Inn, ClassTree, BlacksmithMenu, ItemShopMenu,
        BattleScene_1, BattleScene_2, BattleScene_3, BattleScene_4, BattleScene_5, BattleScene_6,
        BattleScene_7, DevLoginScene, StartUpPage, LevelLoading, AssetBUndleTest
    }
}
