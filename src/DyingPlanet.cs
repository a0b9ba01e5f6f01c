/*
 * Shrinks a planet once it is marked dying or the game is over, pulls a player standing on it
 * inward with the surface, and destroys the planet's root object when it gets small enough or
 * close enough to the origin. SetDestroy flips the dying flag and starts a coroutine that sprays
 * explosion particles on the side facing the origin for as long as the object lives.
 */
using UnityEngine;
using System.Collections;

public class DyingPlanet : MonoBehaviour {

    public bool isDying;
    public GameObject explosion;

    private GameObject tempExplosion;
    private GameOverState gameOverState;

    private GameObject player;

    void Start() {
        gameOverState = GameObject.Find( "BlackHole" ).GetComponent<GameOverState>();

        isDying = false;
        player = GameObject.FindGameObjectWithTag( "Player" );
    }

    /// <summary>
    /// The shrink amount is rebuilt from zero every frame. After game over, a large fixed shrink is
    /// added and the destroy thresholds are tightened, so planets collapse fast and are removed
    /// only near the origin.
    /// </summary>
    void Update() {
        float shrink = 0;
        float r = 1;
        float destroyDistance = 15;
        float modelSizeDestroy = 10;

        if ( gameOverState.isGameOver ) {
            shrink += Time.deltaTime * 60;
            destroyDistance = 5;
            modelSizeDestroy = 0;
        }

        if ( isDying || gameOverState.isGameOver ) {
            shrink += Time.deltaTime * transform.lossyScale.x * .05f;

            if ( player.transform.IsChildOf( transform.parent ) && !gameOverState.isGameOver ) {

                // r is the fraction of the current x scale removed this frame, and the player
                // moves that same fraction of the way to the planet's centre to stay on its
                // surface. For example, with scale 50 and shrink 1, r is 0.02, a 2% step inward.
                r = shrink / gameObject.transform.localScale.x;
                player.transform.position -= ( player.transform.position - transform.position ) * r;
            }

            // The z scale shrinks at a third of the x and y rate, which matches the scale/3 depth
            // SpawnManager gives planet models.
            transform.localScale -= new Vector3( shrink, shrink, shrink / 3 );
        }

        // The whole parent is destroyed, not just this object, so the child that holds the player
        // is checked first.
        if ( gameObject.transform.localScale.x < modelSizeDestroy || gameObject.transform.position.magnitude < destroyDistance ) {
            if ( player.transform.IsChildOf( transform.parent ) ) {

                // Detach the player before destroying the planet's root so they are not destroyed
                // with it. They become kinematic only if the game is already over, otherwise physics
                // resumes.
                player.rigidbody.isKinematic = gameOverState.isGameOver;
                player.transform.parent = null;
            }

            Destroy( transform.parent.gameObject );
        }
    }


    public void SetDestroy() {

        isDying = true;

        StartCoroutine( "DeathParticleGenerator" );
    }


    /// <summary>
    /// Loops until the object is destroyed, spawning a particle about every 0.03 seconds.
    /// </summary>
    IEnumerator DeathParticleGenerator() {

        while ( true ) {

            // The mesh's x half-width times the local scale, plus 5%, puts the spawn point just
            // outside the visible surface.
            float expRadius = GetComponent<MeshFilter>().mesh.bounds.extents.x * transform.localScale.x * 1.05f;

            Vector3 toOrigin = transform.position.normalized;

            Vector3 surfacePos = transform.position + expRadius * -toOrigin;

            Quaternion surfaceRot = Quaternion.FromToRotation( Vector3.up, toOrigin );


            // The depth is forced to a fixed z so particles sit at the same plane regardless of
            // the planet's own z.
            surfacePos.z = -10;

            SpawnParticle( surfacePos, surfaceRot );


            yield return new WaitForSeconds( 0.03f );
        }
    }


    public void SpawnParticle( Vector3 p, Quaternion r ) {

        tempExplosion = (GameObject)Instantiate( explosion, p, r );
    }
}
