/*
 * Trigger that ends the game when the Player enters it, freezing the player's physics and setting
 * the shared game-over flag that other scripts poll.
 */
using UnityEngine;

public class PlayerToBlackHoleDeath : MonoBehaviour {

	
	private GameOverState gameOverState;
	
	
	void Start () {
		
		gameOverState = GameObject.Find( "BlackHole" ).GetComponent<GameOverState>();
	}

	void Update () {
    }

	void OnTriggerEnter( Collider collider ) {

		if ( collider.gameObject.CompareTag( "Player" ) ) {	
			
			collider.gameObject.rigidbody.isKinematic = true;
			gameOverState.isGameOver = true;
		}
	}
}
