/*
 * Registers a builder for the level Scene_1_World with Engine and loads it at once, so every later
 * load of that name rebuilds the same objects from scratch. Build makes the camera with its
 * scripts, two prefab templates (an explosion and a size-1 planet) that stay out of the live
 * scene, the starting planet, the black hole that carries the game's rule scripts and a trigger
 * sphere, the player, and the GUI Text object that the host and the tests read by name.
 */
using UnityEngine;

/// <summary>
/// Builds the level Scene_1_World in code, in place of the scene file: with no input the player
/// rides the starting planet into the black hole.
/// </summary>
public static class Scene_1_World {

    public static void Load() {
        // The builder must be registered before loading, because Engine.LoadLevel looks it up by
        // this name and throws for a name with no builder.
        Engine.levels["Scene_1_World"] = Build;
        Engine.LoadLevel( "Scene_1_World" );
    }

    static void Build() {
        GameObject camera = Make( "Main Camera", "MainCamera", new Vector3( 0, 0, -100 ), 1 );
        ZoomFocusComponent focus = camera.AddComponent<ZoomFocusComponent>();
        focus.GameCamera = camera;
        focus.GameCameraComp = camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        camera.AddComponent<CameraController>();
        camera.AddComponent<BloomAndLensFlares>();

        GameObject explosion = Make( "Explosion", "Untagged", Vector3.zero, 1 );
        // As a prefab, the explosion is skipped by Find and by the frame loop; only copies made
        // through Instantiate join the scene.
        explosion.prefab = true;
        GameObject planet = MakePlanet( "Planet", Vector3.zero, 1, explosion );
        planet.prefab = true;
        MakePlanet( "StartingPlanet_Master", new Vector3( 0, 90, 0 ), 40, explosion );

        GameObject redStuff = Make( "RedStuff", "Untagged", Vector3.zero, 80 );
        GameObject blackHole = Make( "BlackHole", "Untagged", Vector3.zero, 80 );
        blackHole.AddComponent<GameOverState>();
        blackHole.AddComponent<Globals>();
        // The size-1 prefab planet is the only entry in PlanetPrefabs.
        blackHole.AddComponent<SpawnManager>().PlanetPrefabs.Add( planet );
        blackHole.AddComponent<LessHackyOrbit>();
        blackHole.AddComponent<GameOver>().RedStuff = redStuff;
        blackHole.AddComponent<BlackHoleTrigger>();
        blackHole.AddComponent<PlayerToBlackHoleDeath>();
        // With scale 80, the trigger sphere's world radius is 0.5 × 80 = 40, and being a trigger
        // it makes contacts send OnTriggerEnter, not OnCollisionEnter.
        blackHole.AddComponent<SphereCollider>().isTrigger = true;

        // On the outer side of the starting planet, just touching it.
        GameObject player = Make( "Player", "Player", new Vector3( 0, 112, 0 ), 5 );
        // The player's sphere has radius 0.5 × 5 = 2.5 about y 112, and the starting model's has
        // 0.5 × 40 = 20 about y 90, so they overlap by 0.5 and the first step's contact check
        // lands him.
        player.AddComponent<PlayerController>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<Rotate>();
        player.AddComponent<SphereCollider>();

        Make( "GUI Text", "Untagged", Vector3.zero, 1 ).AddComponent<GUIText>();
    }

    static GameObject Make( string name, string tag, Vector3 position, float scale ) {
        GameObject o = new GameObject( name ) { tag = tag };
        o.transform.position = position;
        o.transform.localScale = new Vector3( scale, scale, scale );
        return o;
    }

    // A planet root with its model: flattened in z, with a blank placeholder mesh.
    static GameObject MakePlanet( string name, Vector3 position, float size, GameObject explosion ) {
        GameObject root = Make( name, "Untagged", position, 1 );
        // The model is placed at the root's position, so once it is parented its local position
        // works out to zero.
        GameObject model = Make( "Model", "planetoid", position, size );
        model.transform.localScale = new Vector3( size, size, size / 3 );
        // The parent setter keeps the world position, and the root has scale 1, so the model's own
        // scale is its whole world scale.
        model.transform.parent = root.transform;
        model.AddComponent<DyingPlanet>().explosion = explosion;
        model.AddComponent<MeshFilter>().mesh = new Mesh { bounds = new Bounds { extents = new Vector3( 0.5f, 0.5f, 0.5f ) } };
        // The contact radius uses the largest axis of the scale, so flattening in z leaves it at
        // 0.5 × size.
        model.AddComponent<SphereCollider>();
        return root;
    }
}
