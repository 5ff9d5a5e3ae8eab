/*
 * Test behaviour that builds an NPC from its template whenever testNpcId changes, checked on each
 * physics step. The factory receives the template and a callback, and the callback generates the
 * object and places it at the origin with no rotation.
 */
using CalvoTra.DuelingBlades.Injection;
using CalvoTra.DuelingBlades.Player.Creation;
using CalvoTra.UnityCommons.Injection;
using UnityEngine;

public class TestNpcGenerator : MonoBehaviour {
	
	public int testNpcId;

	[Inject]
	private CalvoTra.DuelingBlades.DataContainers.NpcData npcData;

	[Inject]
	DuelingBladesCharacterGeneratorFactory characterGeneratorfactory;

	private int prevNpcId;

	// Use this for initialization
	void Start () {
		// An id of 0 skips generation; because prevNpcId also starts at 0, FixedUpdate sees no
		// change either until the id is edited.
		if (testNpcId != 0) {
			generateTestNpc();
		}
	}
	
	void FixedUpdate () {
		if (testNpcId != prevNpcId) {
			generateTestNpc();
		}
	}

	private void generateTestNpc() {
		// The id is recorded before the request so that FixedUpdate does not start another request
		// for the same id.
		prevNpcId = testNpcId;
		characterGeneratorfactory.CreateGenerator(npcData.GetNpcTemplate(testNpcId), OnNpcGeneratorInitalized);
	}

	private void OnNpcGeneratorInitalized(BaseCharacterGenerator generator) {
		GameObject gaemObj = generator.Generate();
		gaemObj.transform.position = Vector3.zero;
		gaemObj.transform.rotation = Quaternion.identity;
	}
}
