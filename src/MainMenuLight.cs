/*
 * Fades a child light up while it is hovered and down after the hover ends. MainMenuLightOn must
 * be called every frame to ramp up, and each call adds deltaTime times 6, up to the light's
 * starting intensity. MainMenuLightOff only sets a flag, which Update then follows down to zero.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using IO = System.IO;

[RequireComponent(typeof(UnityEngine.Light))]
 [Serializable]
 [ExecuteInEditMode]
public partial class MainMenuLight : MonoBehaviour
{
    private float litAmount;
    private float litMaxAmount = 1;
    private float litDeltaTimeMultiplier = 6;
    private Light compLight;
    private bool UpdateTurnLightOff;

    public virtual void Start()
    {
        compLight = (Light)GetComponentInChildren(typeof(Light));
        // The intensity set in the editor becomes the ceiling, and the light then starts switched
        // off.
        litMaxAmount = compLight.intensity;
        compLight.enabled = false;
    }

    public virtual void Update()
    {
        if (UpdateTurnLightOff)
        {
            litAmount -= Time.deltaTime * litDeltaTimeMultiplier;
            // Once the amount drops below zero it is clamped to 0 and the fade stops; the light
            // stays enabled at zero intensity.
            if (!(((litAmount >= 0))))
            {
                litAmount = 0;
                    UpdateTurnLightOff = false;
            }
            compLight.intensity = litAmount;
        }
    }

    public virtual void MainMenuLightOn()
    {
        if (!(((litAmount >= litMaxAmount))))
        {
            if (!((compLight.enabled)))
                compLight.enabled = true;
            if (UpdateTurnLightOff)
                UpdateTurnLightOff = false;
            // At 60 fps one step is about 0.1, so a ceiling of 1 is reached in about 10 calls.
            litAmount += Time.deltaTime * litDeltaTimeMultiplier;
            if (!(((litAmount <= litMaxAmount))))
                litAmount = litMaxAmount;
            compLight.intensity = litAmount;
        }
    }

    public virtual void MainMenuLightOff()
    {
        UpdateTurnLightOff = true;
    }

    public virtual void Main()
    {
    }
}
