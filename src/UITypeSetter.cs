/*
 * Scene component whose Initialize copies its inspector-set UIType into UISetType.SetType;
 * LoadLevelUtil.Init calls it.
 */
using CalvoTra.UnityCommons.Util.Loading;
using UnityEngine;

public class UITypeSetter : MonoBehaviour {

    public UIType type;

    public void Initialize() {
        UISetType.SetType = type;
    }
}
