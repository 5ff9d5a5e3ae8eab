// Stand-in for the Unity engine's rendering types (Material, Texture, ...): they keep the values
// set on them and draw nothing. Not Unity; only the members the game calls.
namespace UnityEngine
{
	public class Material : Object
	{
	}
}
