// Stand-in for Unity 4's UnityEngine (Unity itself cannot be had here): the vector maths,
// time and randomness that the game's scripts call, written from those calls.
using System;

namespace UnityEngine {
    public struct Vector3 {
        public float x, y, z;
        public Vector3( float x, float y, float z ) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3( 0, 0, 0 );
        public static Vector3 up => new Vector3( 0, 1, 0 );
        public static Vector3 right => new Vector3( 1, 0, 0 );
        public static Vector3 forward => new Vector3( 0, 0, 1 );
        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => (float)Math.Sqrt( sqrMagnitude );
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector3 operator +( Vector3 a, Vector3 b ) => new Vector3( a.x + b.x, a.y + b.y, a.z + b.z );
        public static Vector3 operator -( Vector3 a, Vector3 b ) => new Vector3( a.x - b.x, a.y - b.y, a.z - b.z );
        public static Vector3 operator -( Vector3 a ) => new Vector3( -a.x, -a.y, -a.z );
        public static Vector3 operator *( Vector3 a, float d ) => new Vector3( a.x * d, a.y * d, a.z * d );
        public static Vector3 operator *( float d, Vector3 a ) => a * d;
        public static Vector3 operator /( Vector3 a, float d ) => new Vector3( a.x / d, a.y / d, a.z / d );
        public static Vector3 Scale( Vector3 a, Vector3 b ) => new Vector3( a.x * b.x, a.y * b.y, a.z * b.z );
        public static float Dot( Vector3 a, Vector3 b ) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross( Vector3 a, Vector3 b ) => new Vector3( a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x );
        public static float Distance( Vector3 a, Vector3 b ) => ( a - b ).magnitude;
        public static Vector3 Lerp( Vector3 a, Vector3 b, float t ) => a + ( b - a ) * Mathf.Clamp( t, 0, 1 );
        public static Vector3 SmoothDamp( Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime ) {
            return new Vector3( Mathf.SmoothDamp( current.x, target.x, ref velocity.x, smoothTime ),
                Mathf.SmoothDamp( current.y, target.y, ref velocity.y, smoothTime ),
                Mathf.SmoothDamp( current.z, target.z, ref velocity.z, smoothTime ) );
        }
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Quaternion {
        public float x, y, z, w;
        public Quaternion( float x, float y, float z, float w ) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion( 0, 0, 0, 1 );
        Vector3 v => new Vector3( x, y, z );
        static Quaternion Of( Vector3 v, float w ) => new Quaternion( v.x, v.y, v.z, w );
        internal Quaternion inverse => new Quaternion( -x, -y, -z, w );
        internal Quaternion Normalized() {
            float m = (float)Math.Sqrt( x * x + y * y + z * z + w * w );
            return m > 1e-6f ? new Quaternion( x / m, y / m, z / m, w / m ) : identity;
        }
        public static Quaternion operator *( Quaternion a, Quaternion b ) =>
            Of( b.v * a.w + a.v * b.w + Vector3.Cross( a.v, b.v ), a.w * b.w - Vector3.Dot( a.v, b.v ) );
        public static Vector3 operator *( Quaternion q, Vector3 p ) {
            Vector3 t = 2 * Vector3.Cross( q.v, p );
            return p + q.w * t + Vector3.Cross( q.v, t );
        }
        public static Quaternion AngleAxis( float degrees, Vector3 axis ) {
            double half = degrees * Math.PI / 360;
            return Of( axis.normalized * (float)Math.Sin( half ), (float)Math.Cos( half ) );
        }
        // Rotates about z, then x, then y.
        public static Quaternion Euler( float x, float y, float z ) =>
            AngleAxis( y, Vector3.up ) * AngleAxis( x, Vector3.right ) * AngleAxis( z, Vector3.forward );
        public static Quaternion FromToRotation( Vector3 from, Vector3 to ) {
            Vector3 a = from.normalized, b = to.normalized;
            if ( Vector3.Dot( a, b ) < -0.99999f ) {
                Vector3 axis = Vector3.Cross( a, Vector3.right );
                return AngleAxis( 180, axis.sqrMagnitude > 1e-6f ? axis : Vector3.Cross( a, Vector3.up ) );
            }
            return Of( Vector3.Cross( a, b ), 1 + Vector3.Dot( a, b ) ).Normalized();
        }
        public static Quaternion LookRotation( Vector3 forward, Vector3 up ) {
            Vector3 f = forward.normalized, u = Vector3.Cross( f, Vector3.Cross( up, f ) );
            Quaternion turn = FromToRotation( Vector3.forward, f );
            return FromToRotation( turn * Vector3.up, u ) * turn;
        }
    }

    public static class Mathf {
        public static float Abs( float f ) => Math.Abs( f );
        public static int Abs( int i ) => Math.Abs( i );
        public static float Pow( float f, float p ) => (float)Math.Pow( f, p );
        public static float Clamp( float v, float min, float max ) => v < min ? min : v > max ? max : v;
        public static float SmoothStep( float from, float to, float t ) {
            t = Clamp( t, 0, 1 );
            return from + ( to - from ) * t * t * ( 3 - 2 * t );
        }
        // A critically damped spring toward target that settles in about smoothTime, solved exactly
        // over one frame.
        public static float SmoothDamp( float current, float target, ref float velocity, float smoothTime ) {
            float omega = 2 / Math.Max( smoothTime, 1e-4f ), dt = Time.deltaTime, offset = current - target;
            float c = velocity + omega * offset, decay = (float)Math.Exp( -omega * dt );
            velocity = ( velocity - omega * c * dt ) * decay;
            return target + ( offset + c * dt ) * decay;
        }
    }

    public static class Random {
        static readonly System.Random rng = new System.Random();
        /// <summary>
        /// NextDouble stays below 1, so here the result never reaches max, unlike Unity's float
        /// Range, which includes max.
        /// </summary>
        public static float Range( float min, float max ) => min + (float)rng.NextDouble() * ( max - min );
        public static int Range( int min, int max ) => min < max ? rng.Next( min, max ) : min;
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }
}
