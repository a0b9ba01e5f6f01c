/*
 * Checks the game's rules by building Scene_1_World afresh in each test's constructor, stepping it
 * by hand with Engine.Step and reading its state back through lookups by name and tag. Engine's
 * object lists, Input and Time are static, so tests must run one at a time, and Time.time keeps
 * growing from one test to the next. OrbitRing is a struct, so a test that changes a ring edits a
 * copy and stores it back in Rings. Several tests set isGameOver directly to reach the ending
 * without playing it out.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's scene is static: one test at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// One test a job of the game, each on Scene_1_World as the builder makes it, played by the
/// stand-in's frame loop.
/// </summary>
public class GameTests {

    const float Dt = 0.02f;
    /// <summary>
    /// Field initializers run before the constructor body, so this is Time.time before the first
    /// step; PlayerController.Start runs inside that step after Time.time has grown by Dt, which
    /// gives the startTime of loadedAt + Dt checked below.
    /// </summary>
    readonly float loadedAt = Time.time;

    public GameTests() {
        Scene_1_World.Load();
        // One frame runs every Start and the first contact check, so each test begins with the
        // rings spawned and the player already landed once.
        Engine.Step( Dt );
    }

    static void Play( float seconds ) {
        // This runs about seconds / Dt frames: Play(1) is about 50 steps and Play(0.1f) about 5.
        for ( int frame = 0; frame < seconds / Dt; frame++ ) Engine.Step( Dt );
    }

    static GameObject Player => GameObject.FindGameObjectWithTag( "Player" );
    static GameOverState State => GameObject.Find( "BlackHole" ).GetComponent<GameOverState>();
    static ArrayList Rings => GameObject.Find( "BlackHole" ).GetComponent<Globals>().orbitRings;
    static OrbitRing Ring( int index ) => (OrbitRing)Rings[index];
    static float Degrees( Vector3 p ) => (float)( System.Math.Atan2( p.y, p.x ) * 180 / System.Math.PI );

    static void PlacePlayer( Vector3 position ) {
        // Detaching first keeps his world position, and being kinematic keeps Step from moving him
        // by his velocity, so he stays where he is put.
        Player.transform.parent = null;
        Player.rigidbody.isKinematic = true;
        Player.transform.position = position;
    }

    [Fact]
    public void RingsAppearAndOneMoreWhenThePlayerNearsTheOutermost() {
        Assert.Equal( 4, Rings.Count );
        Assert.Equal( 10, Ring( 0 ).orbitSpeed );
        Assert.Same( GameObject.Find( "StartingPlanet_Master" ), Ring( 0 ).planets[0] );
        for ( int i = 1; i < 4; i++ ) {
            // Ring i is expected at 70 × (i + 1.7) less at most one unit of fall, e.g. ring 1
            // between 188 and 189.
            Assert.InRange( Ring( i ).radius, 70 * ( i + 1.7f ) - 1, 70 * ( i + 1.7f ) );
            Assert.InRange( Ring( i ).planets.Count, 2, 4 );
            Assert.InRange( Ring( i ).orbitSpeed, i == 2 ? 3 : 5, i == 2 ? 6 : 9.5f );
            foreach ( GameObject planet in Ring( i ).planets ) {
                Vector3 scale = planet.transform.GetChild( 0 ).localScale;
                Assert.InRange( scale.x, 30, 75 );
                // The model's z scale must be a third of its x, to three decimal places, as
                // MakePlanet flattens it.
                Assert.Equal( scale.x / 3, scale.z, 3 );
            }
        }

        Play( 1.5f );
        Assert.Equal( 4, Rings.Count );

        // Putting the player at y 250 should call for a fifth ring, 70 units beyond the fourth.
        PlacePlayer( new Vector3( 0, 250, 0 ) );
        Play( 1 );
        Assert.Equal( 5, Rings.Count );
        Assert.Equal( 70, Ring( 4 ).radius - Ring( 3 ).radius, 2 );

        float outermost = Ring( 4 ).radius;
        // After game over, one second should pull every ring inside the old outermost radius.
        State.isGameOver = true;
        Play( 1.1f );
        Assert.All( Rings.Cast<OrbitRing>(), ring => Assert.True( ring.radius < outermost ) );
    }

    [Fact]
    public void RingsFallAndOrbitAndAnEmptiedRingIsDropped() {
        // A copy of the ring as it was, to compare with the list's later copy.
        OrbitRing before = Ring( 2 );
        GameObject planet = (GameObject)before.planets[0];
        float angle = Degrees( planet.transform.position );
        Play( 1 );
        Assert.InRange( before.radius - Ring( 2 ).radius, 3, 3.2f );
        Assert.Equal( Ring( 2 ).radius, planet.transform.position.magnitude, 2 );
        // Adding 360 before the modulo keeps the turn positive across Atan2's ±180 seam: from 175
        // to -175 gives (-175 - 175 + 360) % 360 = 10.
        Assert.InRange( ( Degrees( planet.transform.position ) - angle + 360 ) % 360, before.orbitSpeed, before.orbitSpeed + 0.1f );

        ArrayList lastPlanets = Ring( 3 ).planets;
        float next = Ring( 2 ).radius, last = Ring( 3 ).radius;
        // Destroy only queues the planets; they go at the end of a step, and the ring left empty
        // should then drop out of the list.
        foreach ( GameObject emptied in Ring( 1 ).planets ) UnityEngine.Object.Destroy( emptied );
        Play( 0.1f );
        Assert.Equal( 3, Rings.Count );
        // The old last ring moves down to index 2, still holding the same list of planets.
        Assert.Same( lastPlanets, Ring( 2 ).planets );
        Assert.Equal( last - Ring( 2 ).radius, next - Ring( 1 ).radius, 3 );

        State.isGameOver = true;
        Vector3 easing = planet.transform.position;
        Engine.Step( Dt );
        // At game over each frame should scale the planet's distance by 1 - 0.02 × 2.75 = 0.945,
        // e.g. 200 becomes 189.
        Assert.Equal( easing.magnitude * ( 1 - Dt * 2.75f ), planet.transform.position.magnitude, 2 );
    }

    [Fact]
    public void ALonePlanetOrbitsAndFalls() {
        var lone = new GameObject( "Lone" );
        lone.transform.position = new Vector3( 100, 0, 0 );
        HackyOrbit orbit = lone.AddComponent<HackyOrbit>();
        orbit.OrbitSpeed = 10;
        Play( 1 );
        // With no fall rate set, the lone planet should fall 3 units a second (100 to 97) and turn
        // 10 degrees at OrbitSpeed 10.
        Assert.Equal( 97, lone.transform.position.magnitude, 2 );
        Assert.Equal( 10, Degrees( lone.transform.position ), 1 );

        orbit.setFallRate( 10 );
        Vector3 before = lone.transform.position;
        Engine.Step( Dt );
        Assert.Equal( before.magnitude - 10 * Dt, lone.transform.position.magnitude, 3 );
        // lastVec should hold the planet's move over the last frame.
        Assert.Equal( ( lone.transform.position - before ).x, orbit.lastVec.x, 4 );

        State.isGameOver = true;
        before = lone.transform.position;
        Engine.Step( Dt );
        Assert.Equal( before.magnitude * ( 1 - Dt * 2.75f ), lone.transform.position.magnitude, 3 );
    }

    [Fact]
    public void ThePlanetAtTheBlackHoleDiesAndItsRiderIsLetGo() {
        GameObject root = GameObject.Find( "StartingPlanet_Master" );
        GameObject model = root.transform.GetChild( 0 ).gameObject;
        OrbitRing first = Ring( 0 );
        // At radius 55 the model's sphere (20) and the black hole's trigger (40) overlap, since 55
        // < 20 + 40, so contacts send OnTriggerEnter to both.
        first.radius = 55;
        // Ring(0) returns a copy of the struct, so the change takes effect only once it is stored
        // back.
        Rings[0] = first;
        Play( 0.1f );
        Assert.True( model.GetComponent<DyingPlanet>().isDying );
        Vector3 burst = GameObject.Find( "Explosion(Clone)" ).transform.position;
        Assert.Equal( -10, burst.z );
        Assert.True( new Vector3( burst.x, burst.y, 0 ).magnitude < root.transform.position.magnitude );

        float riderGap = Vector3.Distance( Player.transform.position, root.transform.position );
        Play( 0.5f );
        Assert.True( Vector3.Distance( Player.transform.position, root.transform.position ) < riderGap );

        // Shrinking the model to world radius 0.5 × 10.5 = 5.25 lets its dying end sooner in the
        // 1.5 seconds that follow.
        model.transform.localScale = new Vector3( 10.5f, 10.5f, 3.5f );
        Play( 1.5f );
        // Object's == counts a destroyed object as null, so this checks that the root is gone.
        Assert.True( root == null );
        Assert.Null( Player.transform.parent );
        Assert.False( Player.rigidbody.isKinematic );
        // The rider was let go before the planet died, so its death does not end the game.
        Assert.False( State.isGameOver );
    }

    [Fact]
    public void ThePlayerLandsHopsAndIsLostPastTheVoidLine() {
        PlayerController controller = Player.GetComponent<PlayerController>();
        // The count is 1 from the landing in the constructor's frame.
        Assert.Equal( 1, controller.hopCount );
        Assert.Same( GameObject.Find( "StartingPlanet_Master" ).transform, Player.transform.parent );
        Assert.True( Player.rigidbody.isKinematic );
        Assert.Equal( loadedAt + Dt, controller.startTime, 4 );

        Vector3 fromPlanet = ( Player.transform.position - Player.transform.parent.position ).normalized;
        // A press is down in the next Step only, so one step is enough for the jump.
        Input.Press( "Jump" );
        Engine.Step( Dt );
        Assert.Null( Player.transform.parent );
        Assert.False( Player.rigidbody.isKinematic );
        // The jump speed of 60 lies along the line out from the planet's centre, checked to one
        // decimal.
        Assert.Equal( 60, Vector3.Dot( Player.rigidbody.velocity, fromPlanet ), 1 );

        OrbitRing still = Ring( 1 );
        // Stopping ring 1 and setting its first planet on the player's path lets him land on it
        // within two seconds; the ring is stored back because it is a copy.
        still.orbitSpeed = 0;
        Rings[1] = still;
        ( (GameObject)still.planets[0] ).transform.position = Player.transform.position.normalized * still.radius;
        Play( 2 );
        Assert.Equal( 2, controller.hopCount );
        Assert.True( Player.rigidbody.isKinematic );

        // At 2001 he is past the 2000 void line, so one Update is enough to end the game.
        PlacePlayer( new Vector3( 0, 2001, 0 ) );
        Engine.Step( Dt );
        Assert.True( State.isGameOver );
    }

    [Fact]
    public void ThePlayerRidingIntoTheBlackHoleEndsTheGame() {
        DyingPlanet startingPlanet = GameObject.Find( "StartingPlanet_Master" ).transform.GetChild( 0 ).GetComponent<DyingPlanet>();
        // Up to 3000 frames is 60 seconds of play.
        for ( int frame = 0; frame < 3000 && !State.isGameOver; frame++ ) Engine.Step( Dt );
        Assert.True( State.isGameOver );
        Assert.True( startingPlanet.isDying );
        Assert.True( Player.rigidbody.isKinematic );
        // He ends within 40 + 2.5 = 42.5 of the centre: the black hole's trigger radius plus his
        // own.
        Assert.InRange( Player.transform.position.magnitude, 0, 42.5f );
    }

    static string ClosingText => GameObject.Find( "GUI Text" ).GetComponent<GUIText>().text;

    [Fact]
    public void GameOverTellsTheFateAndAKeyStartsAgain() {
        Play( 5.5f );
        State.isGameOver = true;
        Play( 16 );
        Assert.Equal( "in the end, none of us can escape our fate\n\n\nyou lived for eight seconds\n"
            + "you saw not a single new horizon\n\n\npress a button to live again", ClosingText );
        Assert.InRange( GameObject.Find( "BlackHole" ).transform.localScale.x, 160, 180 );
        Assert.Equal( GameObject.Find( "BlackHole" ).transform.localScale, GameObject.Find( "RedStuff" ).transform.localScale );
        Assert.InRange( Camera.main.GetComponent<BloomAndLensFlares>().bloomIntensity, 30, 32 );

        GameOverState ended = State;
        Input.Press( "any key" );
        // The first step makes the press down and ends with the level reload; the second runs the
        // new scene's Start.
        Play( 2 * Dt );
        // The reload builds a new BlackHole, so State finds a new GameOverState.
        Assert.NotSame( ended, State );
        Assert.False( State.isGameOver );
        Assert.Equal( "", ClosingText );
    }

    [Fact]
    public void GameOverPastTheVoidLineCountsMinutesAndHorizons() {
        PlayerController controller = Player.GetComponent<PlayerController>();
        controller.hopCount = 4;
        // Lowering startTime makes him seem to have lived 135.5 seconds longer.
        controller.startTime -= 135.5f;
        PlacePlayer( new Vector3( 0, 2100, 0 ) );
        Play( 16 );
        Assert.Equal( "in the lonely void, silence sings you to sleep\n\n\nyou lived for two minutes, 18 seconds\n"
            + "you saw three new horizons\n\n\npress a button to live again", ClosingText );
    }

    [Fact]
    public void MusicFadesInTogglesAcrossRestartsAndFadesSlowlyAtGameOver() {
        Play( 6 );
        Assert.Equal( 1, Camera.main.GetComponent<AudioSource>().volume );
        Input.Press( "Toggle Music" );
        Play( 3 );
        Assert.Equal( 0, Camera.main.GetComponent<AudioSource>().volume );

        // This only records the level; the next Step reloads it at its end, and the music stays
        // off across the reload.
        Application.LoadLevel( "Scene_1_World" );
        Play( 3 );
        Assert.Equal( 0, Camera.main.GetComponent<AudioSource>().volume );

        Input.Press( "Toggle Music" );
        Play( 6 );
        Assert.Equal( 1, Camera.main.GetComponent<AudioSource>().volume );
        State.isGameOver = true;
        Play( 1 );
        // A game over only starts the volume falling, so after one second it is still between 0.9
        // and just under 1.
        Assert.InRange( Camera.main.GetComponent<AudioSource>().volume, 0.9f, 0.999f );
    }

    [Fact]
    public void TheCameraFollowsZoomsTogglesFullScreenAndGlidesAtGameOver() {
        Play( 1 );
        Vector3 camera = Camera.main.transform.position, player = Player.transform.position;
        // The camera should sit halfway between the centre and the player in x and y, within one
        // unit.
        Assert.InRange( camera.x, player.x / 2 - 1, player.x / 2 + 1 );
        Assert.InRange( camera.y, player.y / 2 - 1, player.y / 2 + 1 );
        Assert.True( camera.z < -150 );

        // Raising the minimum zoom to 1000 should push the camera to z -1000 within half a second.
        Camera.main.GetComponent<CameraController>().CameraMinZoom = 1000;
        Play( 0.5f );
        Assert.Equal( -1000, Camera.main.transform.position.z, 1 );

        bool fullScreen = Screen.fullScreen;
        Input.Press( "Fullscreen" );
        // Two frames, as the press is down in the first and the toggle is read by Update.
        Play( 2 * Dt );
        Assert.Equal( !fullScreen, Screen.fullScreen );

        Vector3 end = new Vector3( 0, 0, -70 );
        float away = Vector3.Distance( end, Camera.main.transform.position );
        State.isGameOver = true;
        Play( 1 );
        // After game over the camera should glide within a tenth of its distance of (0, 0, -70) in
        // one second.
        Assert.InRange( Vector3.Distance( end, Camera.main.transform.position ), 0, away / 10 );
    }

    [Fact]
    public void ThePlayerKeepsOnlyHisSpinAboutZ() {
        // Tilting him off every axis shows that one frame of Rotate leaves only his turn about z.
        Player.transform.rotation = Quaternion.Euler( 30, 40, 50 );
        Engine.Step( Dt );
        Quaternion rotation = Player.transform.rotation;
        Assert.Equal( 0, rotation.x, 4 );
        Assert.Equal( 0, rotation.y, 4 );
        // Rotate is expected to set the limit to 1, below the default of 7.
        Assert.Equal( 1, Player.rigidbody.maxAngularVelocity );
    }
}
