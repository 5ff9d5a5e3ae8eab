/*
 * Test behaviour that receives appearance template data and skill data by injection; its Start and
 * Update do nothing.
 */
using CalvoTra.DuelingBlades;
using CalvoTra.DuelingBlades.DataContainers;
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player;
using CalvoTra.DuelingBlades.Player.Animation;
using CalvoTra.DuelingBlades.Skills;
using CalvoTra.UnityCommons.Injection;
using UnityEngine;

public class StaticDataTest : MonoBehaviour
{
    [Inject]
    private IAppearanceTemplateData appearanceTemplateData;

	[Inject]
	private SkillData skillData;

    void Start()
    {
    }

    void Update()
    {
        
    }

}
