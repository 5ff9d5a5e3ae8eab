// Stand-in for the BloomAndFlares camera image effect (a MonoBehaviour on a camera). Not the
// image effect; only what the game uses: it is switched on and off through enabled, and draws
// nothing.
using UnityEngine;

public class BloomAndFlares : MonoBehaviour
{
}
