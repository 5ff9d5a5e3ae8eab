/*
 * Test behaviour that rebuilds a fan mesh from the Inspector angle and distance on every frame,
 * destroying the previous fan first.
 */
using CalvoTra.DuelingBlades.BattleRoom.AttackFan;
using CalvoTra.UnityCommons.Injection;
using CalvoTra.UnityCommons.MeshFactory;
using UnityEngine;

public class TestAttackFanGenerator : MonoBehaviour
{
    [Inject]
    private IMeshFactory meshFactory;

    public float FanAngle;
    public float FanDistance;

    public GameObject currentFan;

    private void Start()
    {
        
    }

    void Update()
    {
        // If either value is zero, nothing is rebuilt and the last fan stays in place.
        if (FanAngle != 0 && FanDistance != 0)
        {
            if (currentFan != null)
            {
                DestroyImmediate(currentFan);
            }
            currentFan = meshFactory.GenerateMesh(new FanMeshTemplate(FanAngle, FanDistance));
        }
    }
}
