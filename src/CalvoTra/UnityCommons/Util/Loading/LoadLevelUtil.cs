/*
 * Base class for games that register a fixed list of loading tasks per level and start them
 * through loadingTaskUtil. Init must run first. It finds the UITypeSetter object in the scene,
 * copies its UIType into UISetType.SetType, and then calls the subclass's
 * RegisterLevelLoadingTasks. Each registration therefore builds scene names with that UI type.
 * LoadLevel then combines the stored tasks with per-call tasks and hands them to loadingTaskUtil,
 * which returns the LoadingStatus to poll.
 */
using System;
using System.Collections.Generic;
using CalvoTra.UnityCommons.Util.Loading;
using CalvoTra.UnityCommons.Util.Loading.Exception;
using UnityEngine;

namespace CalvoTra.UnityCommons.Util.Loading
{
    public abstract class LoadLevelUtil : ILoadLevelUtil
    {
        /// <summary>
        /// Must be assigned before LoadLevel is called; LoadLevel hands every batch to it.
        /// </summary>
        public ILoadingTaskUtil loadingTaskUtil;
        protected readonly Dictionary<Enum, List<ILoadingTask>> levelLoadingTaskMap;

        protected LoadLevelUtil() {
            levelLoadingTaskMap = new Dictionary<Enum, List<ILoadingTask>>();
        }

        public void Init() {
            // Throws if no object named UITypeSetter exists or if it lacks the component.
            var grabTypeSetter = GameObject.Find("UITypeSetter");
            grabTypeSetter.GetComponent<UITypeSetter>().Initialize();
            RegisterLevelLoadingTasks();
        }

        protected abstract void RegisterLevelLoadingTasks();

        /// <summary>
        /// Builds the list with a LevelLoadingTask first and then the given tasks in order. The
        /// scene name is level plus "_" plus the current UI type; for example, level Menu and UI
        /// type member A give scene Menu_A. The scene load therefore always runs before the extra
        /// tasks.
        /// </summary>
        protected void RegisterLevelLoadingTasks(Enum level, params ILoadingTask[] levelPreLoadingTasks) {
            if (levelLoadingTaskMap.ContainsKey(level)) {
                throw new LevelTasksAlreadyRegistered(level.ToString());
            }
            var loadingTasks = new List<ILoadingTask>();
            levelLoadingTaskMap[level] = loadingTasks;
            var levelLoadingTask = new LevelLoadingTask(level + "_" + UISetType.SetType);
            loadingTasks.Add(levelLoadingTask);
            loadingTasks.AddRange(levelPreLoadingTasks);
        }

        public virtual LoadingStatus LoadLevel(Enum level, params ILoadingTask[] dynamicPreLoadingTasks) {
            if (!levelLoadingTaskMap.ContainsKey(level)) {
                throw new LevelHasNotBeenRegistered(level.ToString());
            }
            // Copies the stored list, so the dynamic tasks added next stay out of the map and do
            // not pile up over repeated loads.
            var levelLoadingTasks = new List<ILoadingTask>(levelLoadingTaskMap[level]);
            levelLoadingTasks.AddRange(dynamicPreLoadingTasks);
            Debug.Log("Loading Level " + level + " with " + levelLoadingTasks.Count + " loadingTasks");
            return loadingTaskUtil.ExecuteLoadingTasks(levelLoadingTasks.ToArray());
        }
    }
}
