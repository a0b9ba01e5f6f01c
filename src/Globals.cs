using UnityEngine;
using System.Collections;

public class Globals : MonoBehaviour {

    // The OrbitRings that SpawnManager creates and LessHackyOrbit moves.
    public ArrayList orbitRings;
}
