/*
 * Lets the player spend class points on a class tree as an unsaved draft, then commits or discards
 * that draft. DisplayedClassPoints and displayedUpgrades start as a copy of the active player's
 * data in RevertChanges. upgradeTree then changes the copy, and getUpgradeCost prices each change.
 * SaveClassTree sends every displayed level to the server, and BuyClassProgressionResponseHandler
 * copies the draft into the player with UpdatePlayer only when the server reports success.
 * InitClassTreeManager must run first, because almost every path calls back into the
 * ClassTreeController stored there.
 */
using System;
using System.Collections.Generic;
using CalvoTra.DuelingBlades.ClassTree.PacketData;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Facebook;
using CalvoTra.DuelingBlades.Facebook.OpenGraph;
using CalvoTra.DuelingBlades.Network.ResponseService;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.Duelingblades.Network;
using UnityEngine;

namespace CalvoTra.DuelingBlades.ClassTree
{
    public class ClassTreeManager
    {
        /// <summary>
        /// Every level of a class costs this many points. getUpgradeCost and upgradeTree both use
        /// it, so the price shown before an upgrade matches the points taken.
        /// </summary>
        private static readonly int POINTS_PER_UPGRADE = 5;

        public ClassTreeData classTreeData;
        public IServerConnectionService serverConnectionService;
        public CharactersDataContainer charactersDataContainer;
        public PlatformService platformService;

        /// <summary>
        /// Points left after the unsaved edits. RevertChanges sets it from the player's
        /// ClassPoints, and only upgradeTree lowers it.
        /// </summary>
        public int DisplayedClassPoints;
        private ClassTreeController treeController;

        /// <summary>
        /// Editable copy of the player's upgrades, keyed by class. A class counts as unlocked
        /// exactly when it has an entry here.
        /// </summary>
        private readonly Dictionary<PlayerClass, ClassProgressionInfo> displayedUpgrades = new Dictionary<PlayerClass, ClassProgressionInfo>();
        public event OnAddClassAttribute OnAddClassAttribute;
        public event Action<List<PlayerClass>> OnUnlockedNewClasses;

        /// <summary>
        /// Must run before any member that uses treeController. The RevertChanges call here also
        /// paints the tree once.
        /// </summary>
        public void InitClassTreeManager(ClassTreeController treeController)
        {
            this.treeController = treeController;
            RevertChanges();
        }

        public bool SaveClassTree()
        {
            var result = false;
            GamePlayer player = charactersDataContainer.ActivePlayer;
            // Any spending lowers DisplayedClassPoints, so equal counts mean there is nothing to
            // send and the tree simply closes.
            if (player.PlayerCommonData.ClassPoints != DisplayedClassPoints)
            {
                var classProgressionUpgrades = new List<ClassProgressionUpgrade>();
                var newUnlockedClasses = new List<PlayerClass>();
                // Every displayed class is sent with its level, not only the changed ones. Classes
                // the player does not own yet are collected so the handler can announce them after
                // success.
                foreach (var progress in displayedUpgrades.Values)
                {
                    classProgressionUpgrades.Add(new ClassProgressionUpgrade(progress.PlayerClass, progress.ProgressionLevel));
                    if (!player.PlayerCommonData.OwnedClasses.Contains(progress.PlayerClass)){
                        newUnlockedClasses.Add(progress.PlayerClass);
                    }
                }
                serverConnectionService.BuyClassProgression(classProgressionUpgrades.ToArray(),
                    new BuyClassProgressionResponseHandler(this, newUnlockedClasses).OnBuyClassProgressionResponse);
                UnityEngine.Debug.Log("Saved Class Tree!");
                // true only means a request was handed to the server service; whether the save
                // worked arrives later in the handler.
                result = true;
            } else {
                treeController.ExitClassTree();
            }
            return result;
        }

        /// <summary>
        /// Keeps the list of new classes with the server callback for this one save request.
        /// </summary>
        private class BuyClassProgressionResponseHandler {

            private readonly ClassTreeManager classTreeManager;
            private readonly List<PlayerClass> newUnlockedClasses = new List<PlayerClass>();

            public BuyClassProgressionResponseHandler(ClassTreeManager classTreeManager, List<PlayerClass> newUnlockedClasses)
            {
                this.classTreeManager = classTreeManager;
                this.newUnlockedClasses = newUnlockedClasses;
            }

            internal void OnBuyClassProgressionResponse(ResponseResult result)
            {
                Debug.Log("Saving class tree result " + result);
                // Player data is overwritten only on success. On failure the displayed edits stay,
                // so the player can try saving again.
                if (result == ResponseResult.SUCCESS)
                {
                    classTreeManager.UpdatePlayer();
                    classTreeManager.treeController.ExitClassTree();

                    foreach (PlayerClass unlockedClass in newUnlockedClasses)
                    {
                        classTreeManager.platformService.PostOpenGraphAction(new FbOpenGraphUnlockAction(unlockedClass));
                    }    
                    // One Open Graph unlock action is posted per new class; the event fires only
                    // when that list is non-empty and has subscribers.
                    if (newUnlockedClasses.Count > 0 && classTreeManager.OnUnlockedNewClasses != null)
                    {
                        classTreeManager.OnUnlockedNewClasses.Invoke(newUnlockedClasses);
                    }

                } else {
                    classTreeManager.treeController.OnFailedSaveClassTree();
                }
            }
        }

        /// <summary>
        /// Commits the draft: each entry is stored as a Clone() result rather than the displayed
        /// object, new classes join OwnedClasses without duplicates, and the remaining points
        /// replace ClassPoints.
        /// </summary>
        public void UpdatePlayer()
        {
            PlayerCommonData playerData = charactersDataContainer.ActivePlayer.PlayerCommonData;
            var upgrades = new List<ClassProgressionInfo>();
            foreach (var progress in displayedUpgrades.Values)
            {
                upgrades.Add((ClassProgressionInfo)progress.Clone());
                if (!playerData.OwnedClasses.Contains(progress.PlayerClass))
                {
                    playerData.OwnedClasses.Add(progress.PlayerClass);
                }
            }
            playerData.PlayerStats.SetActiveUpgrades(upgrades);
            playerData.ClassPoints = DisplayedClassPoints;
        }

        /// <summary>
        /// Throws away unsaved edits by rebuilding the dictionary from Clone() results of the
        /// player's active upgrades, then repaints the tree.
        /// </summary>
        public void RevertChanges() {
            GamePlayer player = charactersDataContainer.ActivePlayer;
            DisplayedClassPoints = player.PlayerCommonData.ClassPoints;
            displayedUpgrades.Clear();
            foreach (ClassProgressionInfo progress in player.PlayerCommonData.PlayerStats.GetActiveUpgrades())
            {
                displayedUpgrades[progress.PlayerClass] = (ClassProgressionInfo)progress.Clone();
            }
            // Every parent chain in getUpgradeCost and upgradeTree ends at NOVICE. Adding it at
            // level 0 makes it always count as unlocked, so its levels cost 5 points each from
            // zero.
            if (!displayedUpgrades.ContainsKey(PlayerClass.NOVICE)) {
                displayedUpgrades[PlayerClass.NOVICE] = new ClassProgressionInfo(PlayerClass.NOVICE, 0);
            }
            treeController.UpgradeClassTree(displayedUpgrades.Values);
        }

        /// <summary>
        /// Applies the change, repaints from the displayed state, then tells OnAddClassAttribute
        /// listeners which class and level were added.
        /// </summary>
        public void UpgradeClassTree(PlayerClass playerClass, int upgradeId) {
            upgradeTree(playerClass, upgradeId);
            treeController.UpgradeClassTree(displayedUpgrades.Values);
            if (OnAddClassAttribute != null)
            {
                OnAddClassAttribute.Invoke(playerClass, upgradeId);
            }
        }

        public bool CanUpgradeClassTree(PlayerClass playerClass, int upgradeId) {
            // An already active level is only logged; the point check below still runs.
            if (IsActiveUpgrade(playerClass, upgradeId))
            {
                Debug.LogError("ALREADY AN ACTIVE UPGRADE! Must call IsActiveUpgrade first!");
            }
            return (DisplayedClassPoints >= getUpgradeCost(playerClass, upgradeId));
        }

        public bool HasUnlockedClass(PlayerClass playerClass)
        {
            // Uses the draft, so a class unlocked but not yet saved already counts.
            return displayedUpgrades.ContainsKey(playerClass);
        }

        public bool IsActiveUpgrade(PlayerClass playerClass, int upgradeLevel)
        {
            bool isActive = false;
            if (displayedUpgrades.ContainsKey(playerClass))
            {
                // Levels are cumulative: a class at level 3 reports levels 0 to 3 as active, and a
                // class with no entry reports none.
                isActive = displayedUpgrades[playerClass].ProgressionLevel >= upgradeLevel;
            }
            return isActive;
        }

        /// <summary>
        /// Points needed to bring the class to upgradeLevel plus every ancestor to its branch
        /// MaxUpgrade. Example: a locked class at level 1 costs 5; if its parent were NOVICE at
        /// level 1 with MaxUpgrade 3, another 5*(3-1)=10 is added, for 15 in total.
        /// </summary>
        private int getUpgradeCost(PlayerClass playerClass, int upgradeLevel) {
            int cost = 0;
            if (!displayedUpgrades.ContainsKey(playerClass)) {
                cost += POINTS_PER_UPGRADE*upgradeLevel;
            } else {
                cost += POINTS_PER_UPGRADE *(upgradeLevel - displayedUpgrades[playerClass].ProgressionLevel);
            }
            Debug.Log("Upgrade class step for : "+ playerClass +" level "+ upgradeLevel + " total: "+ cost);

            // Recursion stops only at NOVICE. An ancestor already at its MaxUpgrade adds 0.
            if (playerClass != PlayerClass.NOVICE) {
                playerClass = PlayerClassUtil.GetPlayerClassParent(playerClass);
                ClassBranchTemplate branch = classTreeData.GetClassBranchTemplate(playerClass);
                upgradeLevel = branch.MaxUpgrade;
                cost += getUpgradeCost(playerClass, upgradeLevel);
            }
            return cost;
        }

        /// <summary>
        /// Follows getUpgradeCost step by step, so the points taken equal the cost that
        /// CanUpgradeClassTree checked.
        /// </summary>
        private void upgradeTree(PlayerClass playerClass, int upgradeLevel)
        {
            Debug.Log("Upgrading Player class: " + playerClass + " level : " + upgradeLevel);
            if (!displayedUpgrades.ContainsKey(playerClass))
            {
                DisplayedClassPoints -= POINTS_PER_UPGRADE * upgradeLevel;                
                // The level is stored as a byte, so only values from 0 to 255 fit.
                displayedUpgrades[playerClass] = new ClassProgressionInfo(playerClass, (byte)upgradeLevel);
            } 
            else {
                DisplayedClassPoints -= POINTS_PER_UPGRADE*(upgradeLevel-displayedUpgrades[playerClass].ProgressionLevel);
                displayedUpgrades[playerClass] = new ClassProgressionInfo(playerClass, (byte)upgradeLevel);
            }
            // Each ancestor is raised to its branch MaxUpgrade and unlocked if needed, which is
            // exactly what getUpgradeCost charged for.
            if (playerClass != PlayerClass.NOVICE) {
                playerClass = PlayerClassUtil.GetPlayerClassParent(playerClass);
                ClassBranchTemplate branch = classTreeData.GetClassBranchTemplate(playerClass);
                upgradeLevel = branch.MaxUpgrade;
                upgradeTree(playerClass, upgradeLevel);
            }
        }

        /// <summary>
        /// Only forwards to the controller, which shows a notice; no points or upgrades change.
        /// </summary>
        public void ResetClassTree()
        {
            treeController.OnResetClassTree();
        }
    }
}
