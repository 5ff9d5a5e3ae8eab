/*
 * A post-loading task that, once loading ends, instantiates the combat tutorial prefab from
 * Resources and hands the stored player and enemy NPC to its NGUICombatTutorialManager.
 */
using System;
using CalvoTra.DuelingBlades.Npc;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace CalvoTra.DuelingBlades.Account
{
    public class LoadTutorialTask : ILoadingTask, IPostLoadingTask
    {
        private const string CombatTutorialPath = "Prefabs/BattleField/CombatTutorial";
        private readonly GamePlayer sidPlayer;
        private readonly GameNpc enemyNpc;


        public LoadTutorialTask(GamePlayer sidPlayer, GameNpc enemyNpc)
        {
            this.sidPlayer = sidPlayer;
            this.enemyNpc = enemyNpc;
        }

        #region IPostLoadingTask Members

        public void StartPostLoadingTask()
        {
            // The prefab must exist at CombatTutorialPath and carry NGUICombatTutorialManager;
            // otherwise Init is called on a null component.
            var tutorial = (GameObject) Object.Instantiate(Resources.Load(CombatTutorialPath, typeof(GameObject)));
            var tutorialManager = tutorial.GetComponent<NGUICombatTutorialManager>();
            tutorialManager.Init(sidPlayer, enemyNpc);
        }

        #endregion
    }
}
