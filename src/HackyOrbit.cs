/*
 * Moves an object around the origin on the z axis while pulling it steadily inward at RateOfFall
 * units per second, and records the last frame's movement in lastVec. After game over it only
 * slides the object toward the origin.
 */
using UnityEngine;

public class HackyOrbit : MonoBehaviour {

	private float distToOrigin;
	private Vector3 lastPos;
	public Vector3 lastVec;
	
	public float RateOfFall = 3f;
	public float OrbitSpeed = 0.5f;

	private GameOverState gameOverState;
    
    void Start () {
		
		gameOverState = GameObject.Find( "BlackHole" ).GetComponent<GameOverState>();
		lastPos = gameObject.transform.position;
    }
	
	void Update () {
		
		if ( gameOverState.isGameOver ) {
            // This exponential approach never quite reaches zero.
            transform.position = Vector3.Lerp( transform.position, Vector3.zero, Time.deltaTime * 2.75f );
            return;
		}
		
		transform.RotateAround(Vector3.zero,Vector3.forward,OrbitSpeed * Time.deltaTime);
		// Counter-spins slightly faster than the orbit, so the object turns a little against its
		// path.
		transform.Rotate(0,0,-OrbitSpeed * Time.deltaTime * 1.15f);

        Vector3 toOrigin = gameObject.transform.position.normalized;

		gameObject.transform.position = gameObject.transform.position + (-toOrigin * RateOfFall * Time.deltaTime);
	
		lastVec = gameObject.transform.position - lastPos;
		lastPos = gameObject.transform.position;
    }

	public void setFallRate (float r) {
		RateOfFall = r;	
	}
}
