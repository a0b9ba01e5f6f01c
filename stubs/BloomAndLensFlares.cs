// Stand-in for Unity's bloom image effect (a renderer): the fields that GameOver raises.
using UnityEngine;

public class BloomAndLensFlares : MonoBehaviour {
    public float bloomIntensity = 1, sepBlurSpread = 1, blurWidth = 1;
}
