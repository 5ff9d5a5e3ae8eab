/*
 * The first task of each load made through DuelingBladesLoadLevelUtil. Before loading, it disables
 * the persistent main menu GUI camera, if one exists, and shows the loading screen; after loading,
 * it notifies that same screen and re-enables the camera.
 */
using System;
using UnityEngine;
using CalvoTra.UnityCommons.Util.Loading;
using CalvoTra.DuelingBlades.LoadLevelUtility;

class SceneLoaderVisibilityTask : ILoadingTask, IPostLoadingTask, IPreLoadingTask
{
    private const String MAIN_MENU_PERSISTING_OBJECT_CONTAINER_NAME = "PersistentMainMenu";
    private const String CAMERA_ROOT_PATH = "UI Root (2D)/Camera";

    private const String GAME_CONTAINER_GUI_OBJECT_NAME = "_GameContainerGUI";

    private readonly DuelingBladesLevel loadingLevel;

    private SceneLoader sceneLoader;
    private Camera MainGUICamera;

	public SceneLoaderVisibilityTask (DuelingBladesLevel loadingLevel)
	{
        this.loadingLevel = loadingLevel;
        
	}

	// IPreLoadingTask
	public void StartPreLoadingTask ()
	{
        // The main menu object is optional; when it is missing, no camera is touched now or after
        // loading.
        GameObject mainMenuPersisting = GameObject.Find(MAIN_MENU_PERSISTING_OBJECT_CONTAINER_NAME);
        if (mainMenuPersisting != null)
        {
            this.MainGUICamera = (mainMenuPersisting.transform.FindChild(CAMERA_ROOT_PATH)).GetComponent<Camera>();
            this.MainGUICamera.enabled = false;
        }

        // An object named _GameContainerGUI with a SceneLoader component must exist; the reference
        // is kept so the post-loading step notifies the same loader.
        this.sceneLoader = (GameObject.Find(GAME_CONTAINER_GUI_OBJECT_NAME)).GetComponent<SceneLoader>();
        this.sceneLoader.Show(this.loadingLevel);
	}

	// IPostLoadingTask
	public void StartPostLoadingTask ()
	{
        this.sceneLoader.OnLoaded();
        // Only a camera that was found and disabled before loading is enabled again.
        if (this.MainGUICamera != null)
        {
            this.MainGUICamera.enabled = true;
        }
	}
}
