// Stand-in for the Unity 4 engine (UnityEngine): vectors, rotations, colours, Mathf and Random.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3( float fX, float fY, float fZ ) { x = fX; y = fY; z = fZ; }
		public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
		public static Vector3 one { get { return new Vector3( 1, 1, 1 ); } }
		public static Vector3 forward { get { return new Vector3( 0, 0, 1 ); } }
		public float magnitude { get { return (float)Math.Sqrt( x * x + y * y + z * z ); } }
		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator *( Vector3 a, float f ) { return new Vector3( a.x * f, a.y * f, a.z * f ); }
		public static bool operator ==( Vector3 a, Vector3 b ) { return ( a - b ).magnitude < 1e-5f; }
		public static bool operator !=( Vector3 a, Vector3 b ) { return !( a == b ); }
		public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0f ); }
		public static Vector3 Scale( Vector3 a, Vector3 b ) { return new Vector3( a.x * b.x, a.y * b.y, a.z * b.z ); }
		public override bool Equals( object o ) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
		public override string ToString() { return "(" + x.ToString( "0.0" ) + ", " + y.ToString( "0.0" ) + ", " + z.ToString( "0.0" ) + ")"; }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2( float fX, float fY ) { x = fX; y = fY; }
		public static implicit operator Vector2( Vector3 v ) { return new Vector2( v.x, v.y ); }
	}

	public struct Quaternion
	{
		Vector3 vEuler;
		public static Quaternion identity { get { return new Quaternion(); } }
		public Vector3 eulerAngles { get { return vEuler; } set { vEuler = value; } }
		/// <summary>
		/// Right only for a rotation about z alone; in Unity this component depends on all three
		/// angles.
		/// </summary>
		public float z { get { return (float)Math.Sin( vEuler.z * Math.PI / 360 ); } }
		/// <summary>
		/// The % operator keeps the sign, so -90 stays -90, whereas Unity reports eulerAngles in
		/// the range 0 to 360 (here 270).
		/// </summary>
		public static Quaternion Euler( Vector3 v ) { return new Quaternion { vEuler = new Vector3( v.x % 360f, v.y % 360f, v.z % 360f ) }; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color( float fR, float fG, float fB, float fA ) { r = fR; g = fG; b = fB; a = fA; }
		public Color( float fR, float fG, float fB ) : this( fR, fG, fB, 1f ) { }
		public static Color white { get { return new Color( 1, 1, 1 ); } }
		public static Color black { get { return new Color( 0, 0, 0 ); } }
		public static Color red { get { return new Color( 1, 0, 0 ); } }
		public static Color green { get { return new Color( 0, 1, 0 ); } }
		public static Color blue { get { return new Color( 0, 0, 1 ); } }
		public static Color cyan { get { return new Color( 0, 1, 1 ); } }
		public static Color yellow { get { return new Color( 1, 0.92f, 0.016f ); } }
		public static Color gray { get { return new Color( 0.5f, 0.5f, 0.5f ); } }
		public static Color clear { get { return new Color( 0, 0, 0, 0 ); } }
		public static bool operator ==( Color x, Color y ) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=( Color x, Color y ) { return !( x == y ); }
		public override bool Equals( object o ) { return o is Color && this == (Color)o; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode() ^ a.GetHashCode(); }
		public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
		public static float Clamp( float f, float fMin, float fMax ) { return Math.Max( fMin, Math.Min( fMax, f ) ); }
		public static float Clamp01( float f ) { return Clamp( f, 0f, 1f ); }
	}

	public static class Random
	{
		static System.Random rand = new System.Random();
		public static int seed { set { rand = new System.Random( value ); } }
		public static int Range( int nMin, int nMax ) { return nMax <= nMin ? nMin : rand.Next( nMin, nMax ); }
		/// <summary>
		/// NextDouble stays below 1, so fMax itself is not returned, whereas Unity's float Range
		/// includes fMax.
		/// </summary>
		public static float Range( float fMin, float fMax ) { return fMin + (float)rand.NextDouble() * ( fMax - fMin ); }
	}
}
