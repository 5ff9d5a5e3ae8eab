/*
 * NGUI helpers for swapping a sprite's image and finding the scene's UICamera.
 */
using UnityEngine;

namespace CalvoTra.UnityCommons.Util
{
    public class NGuiUtil
    {

        private static UICamera rootCameraNGUI = null;

        public static void UpdateSpriteImage(UISprite spriteObject, string newSpriteName) {

            spriteObject.spriteName = newSpriteName;
            // Refreshes the sprite's UVs after the name change.
            spriteObject.UpdateUVs(true);
        }

        public static UICamera GetCameraNGUI() {
            // When the static field is null, every call searches the scene with FindObjectOfType,
            // because the result is not stored.
            return rootCameraNGUI ?? UICamera.FindObjectOfType(typeof(UICamera)) as UICamera;
        }
    }
}
