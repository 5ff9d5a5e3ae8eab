/*
 * Test behaviour that, on start, loads AssetBundles/CharacterElementDatabase from Resources as an
 * AssetBundle and logs whether the load returned anything.
 */
using CalvoTra.DuelingBlades;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.UnityCommons.Injection;
using UnityEngine;

public class ApperanceTemplateComponentTest : MonoBehaviour
{
    [Inject]
    private IAppearanceTemplateData appearanceTemplateData;

    void Start()
    {
        // Resources.Load returns null when no asset of that type exists at the path, which the log
        // then reports as False.
        AssetBundle assetBundle = (AssetBundle)Resources.Load( "AssetBundles/CharacterElementDatabase", typeof( AssetBundle ) );
        Debug.Log("LOADED ASSET BUNDLE? " + (assetBundle != null));
    }

    void Update()
    {
        
    }
}
