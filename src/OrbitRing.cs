using System.Collections;

/// <summary>
/// A value type: LessHackyOrbit writes each changed ring back into the list.
/// </summary>
public struct OrbitRing {

    public ArrayList planets;
    public float orbitSpeed;
    public float fallRate;
    public float radius;
}
