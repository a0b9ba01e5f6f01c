/*
 * Builds and keeps extending concentric rings of planets around the origin, and fades the camera's
 * music in or out. Start records the starting planet as the first ring, adds three random rings,
 * then starts a coroutine that appends one ring beyond the outermost whenever the player gets near
 * it. Ring data goes into the shared orbitRings list on Globals, outermost last. Update handles
 * the music toggle and a slow fade after game over.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class SpawnManager : MonoBehaviour {

    /// <summary>
    /// NonSerialized keeps the inspector from overriding this, so 2.7 from the initializer is
    /// always used.
    /// </summary>
    [System.NonSerialized]
    public float StartingOrbitRingNumber = 2.7f;

    /// <summary>
    /// Static, so the music choice survives the scene reload on restart.
    /// </summary>
    private static bool isMusicEnabled = true;

    public AudioSource music;
    private float musicStartTime;

    public float OrbitRingWidth = 70;
    public float DefaultRateOfFall = 3;
    public float SpawnDelaySeconds = 1;

    public List<GameObject> PlanetPrefabs = new List<GameObject>();

    private bool fast;
    private float distToOuterRing;

    private GameObject player;
    private GameOverState gameOverState;

    private bool gameOverDetected;

    private Globals globals;


    void Start() {

        music = GameObject.Find( "Main Camera" ).GetComponent<AudioSource>();
        music.volume = 0;
        musicStartTime = Time.time;

        gameOverState = GameObject.Find( "BlackHole" ).GetComponent<GameOverState>();

        player = GameObject.FindGameObjectWithTag( "Player" );
        globals = GetComponent<Globals>();
        globals.orbitRings = new ArrayList();


        fast = true;
        distToOuterRing = 200;


        // create starting orbit rings
        GameObject startingPlanet = GameObject.Find( "StartingPlanet_Master" );

        OrbitRing startingRing = new OrbitRing();
        startingRing.planets = new ArrayList();

        startingRing.planets.Add( startingPlanet );

        startingRing.orbitSpeed = 10;
        startingRing.fallRate = DefaultRateOfFall;
        startingRing.radius = startingPlanet.transform.position.magnitude;

        globals.orbitRings.Add( startingRing );


        // With the default width of 70, these rings sit at radii 189, 259 and 329. Their speeds
        // alternate between a faster and a slower band.
        for ( int i = 0; i < 3; i++ ) {

            float TempSpeed;
            if ( fast ) {
                TempSpeed = 5 + Random.Range( 0, 4.5f );
            }
            else {
                TempSpeed = 3 + Random.Range( 0, 3.0f );
            }
            fast = !fast;

            // The integer overload excludes the maximum, so each ring gets 2 to 4 planets.
            int numPlanets = Random.Range( 2, 5 );

            distToOuterRing = OrbitRingWidth * ( i + StartingOrbitRingNumber );

            globals.orbitRings.Add( CreateOrbitRing( distToOuterRing, TempSpeed, numPlanets ) );
        }


        StartCoroutine( "SpawnRings" );
    }


    /// <summary>
    /// musicStartTime is reset on a toggle and on the first game-over frame, so each fade's
    /// SmoothStep parameter starts again from zero. Because the current volume is fed back as the
    /// start value, a fade eases quickly. It fades out over about 2 seconds when muted, about 150
    /// seconds after game over, and fades in over about 40 seconds. Values within 0.03 of the
    /// target snap to it.
    /// </summary>
    void Update() {

        if ( Input.GetButtonDown( "Toggle Music" ) ) {

            musicStartTime = Time.time;
            isMusicEnabled = !isMusicEnabled;
        }

        if ( gameOverState.isGameOver && !gameOverDetected ) {
            gameOverDetected = true;
            musicStartTime = Time.time;
        }

        if ( !isMusicEnabled ) {

            if ( music.volume > 0.03 ) {

                music.volume = Mathf.SmoothStep( music.volume, 0, ( Time.time - musicStartTime ) / 2 );
            }
            else {
                music.volume = 0;
            }
        }
        else if ( gameOverState.isGameOver ) {
            if ( music.volume > 0.03 ) {

                music.volume = Mathf.SmoothStep( music.volume, 0, ( Time.time - musicStartTime ) / 150 );
            }
            else {
                music.volume = 0;
            }
        }
        else {
            if ( music.volume < 0.97 ) {

                music.volume = Mathf.SmoothStep( music.volume, 1, ( Time.time - musicStartTime ) / 40 );
            }
            else {
                music.volume = 1;
            }
        }
    }


    /// <summary>
    /// Rings are added only when the player is within two ring widths (140 by default) of the
    /// outermost ring's stored radius, so spawning follows the player outward and stops after game
    /// over.
    /// </summary>
    IEnumerator SpawnRings() {

        while ( true ) {

            yield return new WaitForSeconds( SpawnDelaySeconds );

            if ( gameOverState.isGameOver ) {
                continue;
            }


            OrbitRing outerRing = ( (OrbitRing)( globals.orbitRings[globals.orbitRings.Count - 1] ) );
            if ( outerRing.radius - player.transform.position.magnitude > OrbitRingWidth * 2 ) {
                continue;
            }


            float TempSpeed;
            if ( fast ) {
                TempSpeed = 6 + Random.Range( 0, 6.0f );
            }
            else {
                TempSpeed = 3.5f + Random.Range( 0, 3.0f );
            }
            fast = !fast;

            // Each new ring is placed one width beyond the current outermost ring, keeping the
            // list sorted by radius.
            distToOuterRing = outerRing.radius + OrbitRingWidth;

            int numPlanets = Random.Range( 2, 5 );
            globals.orbitRings.Add( CreateOrbitRing( distToOuterRing, TempSpeed, numPlanets ) );
        }
    }


    /// <summary>
    /// Spaces planets evenly around the ring from a random start angle, each moved off its slot by
    /// up to a quarter of the spacing. With 4 planets the slots are 90 degrees apart, each within
    /// 22.5 degrees of its slot.
    /// </summary>
    private OrbitRing CreateOrbitRing( float radius, float speed, int numPlanets ) {

        OrbitRing TempOrbitData = new OrbitRing();
        TempOrbitData.planets = new ArrayList();

        TempOrbitData.radius = radius;
        TempOrbitData.orbitSpeed = speed;
        TempOrbitData.fallRate = DefaultRateOfFall;

        float startAngle = Random.Range( 0, 360 );

        float slice = 360.0f / numPlanets;
        float randomDeviation = slice * 0.25f;

        for ( int i = 0; i < numPlanets; i++ ) {

            int prefabIndex = Random.Range( 0, PlanetPrefabs.Count );

            GameObject tempPlanet = (GameObject)Instantiate( PlanetPrefabs[ prefabIndex ] );

            float thisAngle = startAngle + ( i * slice ) + Random.Range( -randomDeviation, randomDeviation );

            // Placing the planet on +y at the ring radius and then rotating it about the z axis
            // through the origin puts it at the chosen angle.
            tempPlanet.transform.position = new Vector3( 0, TempOrbitData.radius, 0 );
            tempPlanet.transform.RotateAround( Vector3.zero, Vector3.forward, thisAngle );
            tempPlanet.transform.Rotate( 0, 0, Random.Range( 0, 360 ) );

            float rScale = Random.Range( 30f, 75f );

            // Only the first child is scaled, with a depth a third of its width.
            tempPlanet.transform.GetChild( 0 ).localScale = new Vector3( rScale, rScale, rScale / 3 );

            TempOrbitData.planets.Add( tempPlanet );
        }

        return TempOrbitData;
    }
}
