using UnityEngine;

public class PlayerController : MonoBehaviour {

    public int hopCount;
    public float startTime;
    public float JumpSpeed = 60;

    private GameOverState gameOverState;

    void Start() {
        gameOverState = GameObject.Find( "BlackHole" ).GetComponent<GameOverState>();
        startTime = Time.time;
    }

    void Update() {

        if ( Input.GetButtonDown( "Jump" ) && transform.parent != null && !gameOverState.isGameOver ) {

            rigidbody.isKinematic = false;
            rigidbody.velocity = ( transform.position - transform.parent.position ).normalized * JumpSpeed;
            transform.parent = null;
        }

        // Nothing brings back a player who drifts past the void line.
        if ( transform.position.magnitude > 2000 ) {
            gameOverState.isGameOver = true;
        }
    }

    /// <summary>
    /// Lands on a planet model he touches while riding none: he rides its root, still. After game
    /// over the collapsing planets take him no more.
    /// </summary>
    void OnCollisionEnter( Collision collision ) {

        if ( collision.gameObject.CompareTag( "planetoid" ) && transform.parent == null && !gameOverState.isGameOver ) {

            transform.parent = collision.transform.parent;
            rigidbody.isKinematic = true;
            rigidbody.velocity = Vector3.zero;
            hopCount++;
        }
    }
}
