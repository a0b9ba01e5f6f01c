// Stand-in for Unity 4's UnityEngine (Unity itself cannot be had here): input, level loading and
// the frame loop that the host drives, in place of Unity's player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Input {
        static HashSet<string> pressed = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

        // Host side: the button is down in the next frame and up in the one after.
        public static void Press( string button ) => pressed.Add( button );
        internal static void NextFrame() {
            up = down;
            down = pressed;
            pressed = new HashSet<string>();
        }
        /// <summary>
        /// Any name is accepted in this stub and is true once pressed, unlike Unity, which throws
        /// an ArgumentException for a button that is not set up in the Input Manager.
        /// </summary>
        public static bool GetButtonDown( string button ) => down.Contains( button );
        public static bool GetButtonUp( string button ) => up.Contains( button );
        public static bool anyKeyDown => down.Count > 0;
    }

    public static class Application {
        public static void LoadLevel( string name ) => Engine.pendingLevel = name;
    }

    // Host side: the levels' builders and the frame loop.
    public static class Engine {
        internal class Routine {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float resumeAt;
        }

        public static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static string pendingLevel;

        internal static IEnumerable<GameObject> Live() => objects.Where( o => o.InScene );
        static List<T> All<T>() => Live().SelectMany( o => o.components.OfType<T>() ).ToList();

        // Clears the scene and builds the level anew; static fields and Time.time carry over.
        public static void LoadLevel( string name ) {
            objects.ForEach( o => o.destroyed = true );
            objects.Clear();
            doomed.Clear();
            routines.Clear();
            touching.Clear();
            pendingLevel = null;
            levels[name]();
        }

        public static void Step( float dt ) {
            Time.deltaTime = dt;
            Time.time += dt;
            Input.NextFrame();

            List<MonoBehaviour> fresh;
            while ( ( fresh = All<MonoBehaviour>().Where( b => !b.started ).ToList() ).Count > 0 ) {
                foreach ( MonoBehaviour b in fresh ) {
                    b.started = true;
                    Call( b, "Start" );
                }
            }
            foreach ( MonoBehaviour b in All<MonoBehaviour>() ) if ( b.started ) Call( b, "Update" );
            foreach ( Routine r in routines.ToList() ) {
                if ( !r.owner.gameObject.InScene ) routines.Remove( r );
                else if ( Time.time >= r.resumeAt ) Resume( r );
            }
            // Bodies only move by their velocity once a frame in this stub, with no gravity or
            // forces, unlike a Unity Rigidbody, which uses gravity by default and moves in the
            // physics step.
            foreach ( Rigidbody body in All<Rigidbody>() ) if ( !body.isKinematic ) body.transform.position += body.velocity * dt;
            Contacts();

            foreach ( GameObject o in doomed ) Remove( o );
            doomed.Clear();
            if ( pendingLevel != null ) LoadLevel( pendingLevel );
        }

        internal static void Resume( Routine r ) {
            if ( r.steps.MoveNext() ) r.resumeAt = Time.time + ( r.steps.Current is WaitForSeconds wait ? wait.seconds : 0 );
            else routines.Remove( r );
        }

        // Calls a script's message method by name, if it has one.
        internal static object Call( MonoBehaviour b, string method, object arg = null ) {
            MethodInfo m = b.GetType().GetMethod( method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
            return m?.Invoke( b, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null );
        }
        static void Send( GameObject o, string method, object arg ) {
            foreach ( MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList() ) Call( b, method, arg );
        }

        // Sends OnTriggerEnter, or OnCollisionEnter between solid colliders, to both sides of each
        // pair of spheres that starts to overlap.
        static void Contacts() {
            // Any two overlapping spheres get messages in this stub, with or without a Rigidbody,
            // unlike Unity, which sends them only when one of the pair has a Rigidbody, and
            // collision messages only when one of those is not kinematic.
            List<SphereCollider> all = All<SphereCollider>();
            var now = new HashSet<(Collider, Collider)>();
            for ( int i = 0; i < all.Count; i++ ) {
                for ( int j = i + 1; j < all.Count; j++ ) {
                    SphereCollider a = all[i], b = all[j];
                    if ( a.gameObject == b.gameObject || Vector3.Distance( a.transform.position, b.transform.position ) >= a.WorldRadius + b.WorldRadius ) continue;
                    now.Add( (a, b) );
                    if ( touching.Contains( (a, b) ) ) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    Send( a.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)b : new Collision( b ) );
                    Send( b.gameObject, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)a : new Collision( a ) );
                }
            }
            touching = now;
        }

        static void Remove( GameObject o ) {
            o.transform.Attach( null );
            foreach ( Transform child in o.transform.Children.ToList() ) Remove( child.gameObject );
            o.destroyed = true;
            objects.Remove( o );
        }

        // Copies an object with its components and all below it; the copy is in the scene.
        internal static GameObject Clone( GameObject original, Transform parent ) {
            var copy = new GameObject( parent == null ? original.name + "(Clone)" : original.name ) { tag = original.tag };
            copy.components.Clear();
            foreach ( Component c in original.components ) copy.components.Add( c.CopyTo( copy ) );
            copy.transform = copy.GetComponent<Transform>();
            copy.transform.Attach( parent );
            foreach ( Transform child in original.transform.Children ) Clone( child.gameObject, copy.transform );
            return copy;
        }
    }
}
