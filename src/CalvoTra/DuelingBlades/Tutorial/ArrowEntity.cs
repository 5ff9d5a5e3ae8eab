/*
 * Holds one tutorial arrow's position and angle as serialized data and manages its on-screen
 * instance. CreateArrow instantiates the arrow prefab and writes both values into its PlayMaker
 * FSM variables; DestroyArrow removes that instance.
 */
using System;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Tutorial
{
	[Serializable]
	public class ArrowEntity
	{
		public Vector2 Position;
		public float Angle;
		
		private GameObject gameObjectInstance;
		
		private static readonly string ROTATION_VARIABLE_NAME = "Rotation";
		private static readonly string POSITION_VARIABLE_NAME = "Position";
		
		public void CreateArrow() 
		{
			gameObjectInstance = (GameObject) UnityEngine.Object.Instantiate(
					Resources.Load("Prefabs/Menu/Arrow", typeof(GameObject)));
			
			PlayMakerFSM playMakerFsm =  gameObjectInstance.GetComponent<PlayMakerFSM>(); 
			playMakerFsm.FsmVariables.GetFsmFloat(ROTATION_VARIABLE_NAME).Value = Angle;
			
			// Rect is a struct, so this is a copy: width and height are kept, x and y are
			// replaced, and the whole rect is written back.
			Rect newPos = playMakerFsm.FsmVariables.GetFsmRect(POSITION_VARIABLE_NAME).Value;
			newPos.x = Position.x;
			newPos.y = Position.y;
			
			Debug.Log("Setting new location: " + newPos);
			
			playMakerFsm.FsmVariables.GetFsmRect(POSITION_VARIABLE_NAME).Value = newPos;
		}
		
		public void DestroyArrow() 
		{
			Debug.Log("Destroy arrow!");
			UnityEngine.Object.DestroyImmediate(gameObjectInstance);	
		}
	}
}
