// Stand-in for Unity 4's UnityEngine (Unity itself cannot be had here): objects, components and
// the transform hierarchy that the game's scripts call, written from those calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        public string name;
        internal bool destroyed;

        static bool Alive( Object o ) => !( o is null ) && !o.destroyed;
        // A destroyed object equals null, as in Unity.
        public static bool operator ==( Object a, Object b ) => ReferenceEquals( a, b ) || !Alive( a ) && !Alive( b );
        public static bool operator !=( Object a, Object b ) => !( a == b );

        public static Object Instantiate( Object original ) => Engine.Clone( (GameObject)original, null );
        public static Object Instantiate( Object original, Vector3 position, Quaternion rotation ) {
            GameObject clone = Engine.Clone( (GameObject)original, null );
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }
        /// <summary>
        /// Only GameObjects are accepted in this stub, and the cast throws InvalidCastException for
        /// a component, unlike Unity, whose Destroy also removes a single component.
        /// </summary>
        public static void Destroy( Object obj ) => Engine.doomed.Add( (GameObject)obj );
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        // A prefab, and all below it, stays out of the scene; its clones come in.
        public bool prefab;
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject( string name ) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add( this );
        }

        internal bool InScene {
            get {
                Transform root = transform;
                while ( root.parent is Transform up ) root = up;
                return !destroyed && !root.gameObject.prefab;
            }
        }
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public bool CompareTag( string t ) => tag == t;
        /// <summary>
        /// No Awake or OnEnable is called in this stub, unlike Unity, which runs a new script's
        /// Awake within AddComponent.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() {
            T c = new T { gameObject = this };
            components.Add( c );
            return c;
        }
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public static GameObject Find( string name ) => Engine.Live().FirstOrDefault( o => o.name == name );
        public static GameObject FindGameObjectWithTag( string tag ) => FindGameObjectsWithTag( tag ).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
        /// a UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag( string tag ) => Engine.Live().Where( o => o.tag == tag ).ToArray();
    }

    public class Component : Object {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public Rigidbody rigidbody => gameObject.rigidbody;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        internal virtual Component CopyTo( GameObject owner ) {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3( 1, 1, 1 );
        Transform up;
        List<Transform> children = new List<Transform>();

        internal override Component CopyTo( GameObject owner ) {
            Transform copy = (Transform)base.CopyTo( owner );
            copy.up = null;
            copy.children = new List<Transform>();
            return copy;
        }
        internal void Attach( Transform parent ) {
            up?.children.Remove( this );
            up = parent;
            parent?.children.Add( this );
        }

        // Setting the parent keeps the world position and rotation.
        public Transform parent {
            get => up;
            // Only position and rotation are kept here, and localScale stays as it was, so the
            // world scale changes under a scaled parent, unlike Unity's parent setter, which also
            // keeps the world scale as far as it can.
            set {
                Vector3 p = position;
                Quaternion r = rotation;
                Attach( value );
                position = p;
                rotation = r;
            }
        }
        public Vector3 position {
            get => up == null ? localPosition : up.position + up.rotation * Vector3.Scale( up.lossyScale, localPosition );
            set {
                if ( up == null ) { localPosition = value; return; }
                Vector3 s = up.lossyScale, p = up.rotation.inverse * ( value - up.position );
                localPosition = new Vector3( p.x / s.x, p.y / s.y, p.z / s.z );
            }
        }
        public Quaternion rotation {
            get => up == null ? localRotation : up.rotation * localRotation;
            set => localRotation = ( up == null ? value : up.rotation.inverse * value ).Normalized();
        }
        public Vector3 lossyScale => up == null ? localScale : Vector3.Scale( up.lossyScale, localScale );
        internal IEnumerable<Transform> Children => children;
        public Transform GetChild( int index ) => children[index];
        public bool IsChildOf( Transform ancestor ) {
            for ( Transform t = this; t != null; t = t.up ) if ( ReferenceEquals( t, ancestor ) ) return true;
            return false;
        }
        public void Rotate( float x, float y, float z ) => localRotation = localRotation * Quaternion.Euler( x, y, z );
        public void RotateAround( Vector3 point, Vector3 axis, float angle ) {
            Quaternion q = Quaternion.AngleAxis( angle, axis );
            position = point + q * ( position - point );
            rotation = q * rotation;
        }
        public void LookAt( Vector3 target, Vector3 worldUp ) => rotation = Quaternion.LookRotation( target - position, worldUp );
    }

    public class MonoBehaviour : Component {
        internal bool started;
        internal override Component CopyTo( GameObject owner ) {
            MonoBehaviour copy = (MonoBehaviour)base.CopyTo( owner );
            copy.started = false;
            return copy;
        }
        // Runs the named IEnumerator method up to its first yield now, then on from the frame loop.
        public void StartCoroutine( string methodName ) {
            var routine = new Engine.Routine { owner = this, steps = (IEnumerator)Engine.Call( this, methodName ) };
            Engine.routines.Add( routine );
            Engine.Resume( routine );
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds( float seconds ) { this.seconds = seconds; }
    }

    public class Rigidbody : Component {
        public bool isKinematic;
        public float maxAngularVelocity = 7;
        public Vector3 velocity;
    }

    public class Collider : Component {
        public bool isTrigger;
    }

    public class SphereCollider : Collider {
        public float radius = 0.5f;
        internal float WorldRadius {
            get {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max( Math.Abs( s.x ), Math.Max( Math.Abs( s.y ), Math.Abs( s.z ) ) );
            }
        }
    }

    public class Collision {
        public readonly Collider collider;
        public Collision( Collider other ) { collider = other; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct Bounds {
        public Vector3 extents;
    }

    // A placeholder mesh: no vertices, only bounds.
    public class Mesh {
        public Bounds bounds;
    }

    public class MeshFilter : Component {
        public Mesh mesh;
    }

    public class AudioSource : Component {
        public float volume = 1;
    }

    /// <summary>
    /// Only the string is kept; this stub draws nothing, unlike Unity's GUIText.
    /// </summary>
    public class GUIText : Component {
        public string text = "";
    }

    public class Camera : Component {
        public float fieldOfView = 60;
        public static Camera main => GameObject.FindGameObjectWithTag( "MainCamera" )?.GetComponent<Camera>();

        // Perspective projection in pixels from the bottom left; z is the depth in front of the camera.
        public Vector3 WorldToScreenPoint( Vector3 p ) {
            Vector3 local = transform.rotation.inverse * ( p - transform.position );
            float focal = Screen.height / 2f / (float)Math.Tan( fieldOfView * Math.PI / 360 );
            return new Vector3( Screen.width / 2f + local.x * focal / local.z, Screen.height / 2f + local.y * focal / local.z, local.z );
        }
    }

    public static class Screen {
        /// <summary>
        /// These are fixed numbers in this stub, unlike Unity, where width and height give the real
        /// window size and setting fullScreen switches the display mode rather than only storing a
        /// flag.
        /// </summary>
        public static int width = 1024, height = 768;
        public static bool fullScreen;
    }
}
