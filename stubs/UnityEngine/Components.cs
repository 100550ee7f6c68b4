// Stand-in for the Unity 4 engine (UnityEngine): input, camera and raycasts, colliders, renderers, animation,
// audio and particles; with only the members the game's scripts call. Sound is silent, particles are inert.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None, Escape }

	public static class Input
	{
		public static Vector3 mousePosition;
		static bool[] arDown = new bool[ 3 ], arUp = new bool[ 3 ];
		static List<KeyCode> arKeysUp = new List<KeyCode>();

		public static bool GetMouseButtonDown( int nButton ) { return arDown[ nButton ]; }
		public static bool GetMouseButtonUp( int nButton ) { return arUp[ nButton ]; }
		public static bool GetKeyUp( KeyCode key ) { return arKeysUp.Contains( key ); }

		/// <summary>Driver: the mouse at a screen point, the button pressed and released in the next frame.</summary>
		public static void Click( Vector3 vScreen, int nButton )
		{
			mousePosition = vScreen;
			arDown[ nButton ] = arUp[ nButton ] = true;
		}
		/// <summary>Driver: the key released in the next frame.</summary>
		public static void ReleaseKey( KeyCode key ) { arKeysUp.Add( key ); }
		internal static void EndFrame()
		{
			arDown = new bool[ 3 ];
			arUp = new bool[ 3 ];
			arKeysUp.Clear();
		}
		internal static void Clear() { EndFrame(); mousePosition = Vector3.zero; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray( Vector3 vOrigin, Vector3 vDirection ) { origin = vOrigin; direction = vDirection; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class LayerMask
	{
		public static int NameToLayer( string szName )
		{
			// Only CardSlot and Default are known here, and every other name gives -1. Unity looks
			// the name up in the project's layer settings.
			return szName == "CardSlot" ? 8 : szName == "Default" ? 0 : -1;
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag( "MainCamera" );
				return go == null ? null : go.GetComponent<Camera>();
			}
		}
		/// <summary>The camera maps a screen point to the world point with the same x and y.</summary>
		public Ray ScreenPointToRay( Vector3 v ) { return new Ray( new Vector3( v.x, v.y, float.NegativeInfinity ), Vector3.forward ); }
	}

	public static class Physics
	{
		public static bool Raycast( Ray ray, out RaycastHit hit ) { return Raycast( ray, out hit, Mathf.Infinity, -1 ); }
		/// <summary>Hits the front-most (lowest z) active, enabled collider whose box holds the ray's x and y.</summary>
		public static bool Raycast( Ray ray, out RaycastHit hit, float fDistance, int nLayerMask )
		{
			// fDistance and the ray's direction are ignored here. Unity stops the ray at the given
			// distance along its direction.
			hit = new RaycastHit();
			foreach ( GameObject go in Engine.AllObjects( true ) )
			{
				Collider c = go.collider;
				if ( c == null || !c.enabled || ( ( 1 << go.layer ) & nLayerMask ) == 0 || !c.Contains( ray.origin ) ) continue;
				if ( hit.collider == null || go.transform.position.z < hit.point.z )
				{
					hit.collider = c;
					hit.point = new Vector3( ray.origin.x, ray.origin.y, go.transform.position.z );
				}
			}
			return hit.collider != null;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		internal virtual bool Contains( Vector3 v ) { return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
		internal override bool Contains( Vector3 v )
		{
			Vector3 vScale = transform.lossyScale;
			Vector3 vCentre = transform.position + Vector3.Scale( center, vScale );
			// Ignores z and rotation, unlike Unity's box collider, which is a rotated
			// three-dimensional box.
			return Math.Abs( v.x - vCentre.x ) <= Math.Abs( size.x * vScale.x ) / 2 && Math.Abs( v.y - vCentre.y ) <= Math.Abs( size.y * vScale.y ) / 2;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer { }

	public class AnimationClip : Object
	{
		public float length = 1f;
		public bool loop;
		public string szEndMessage;
	}

	/// <summary>Named clips played over simulated time; a clip's end message stands for its animation event.</summary>
	public class Animation : MonoBehaviour
	{
		public AnimationClip clip;
		public Dictionary<string, AnimationClip> mapClips = new Dictionary<string, AnimationClip>();
		[NonSerialized] AnimationClip playing;
		[NonSerialized] float fStart;

		public bool isPlaying { get { return playing != null; } }
		public bool IsPlaying( string szName ) { return playing != null && playing.name == szName; }
		public bool Play() { return clip != null && Play( clip.name ); }
		public bool Play( string szName )
		{
			AnimationClip c;
			if ( !mapClips.TryGetValue( szName, out c ) ) return false;
			playing = c;
			fStart = Time.time;
			return true;
		}
		public void Stop() { playing = null; }
		public void AddClip( AnimationClip c, string szName )
		{
			if ( c == null ) return;
			AnimationClip n = new AnimationClip { name = szName, length = c.length, loop = c.loop, szEndMessage = c.szEndMessage };
			mapClips[ szName ] = n;
			if ( clip == null ) clip = n;
		}

		/// <summary>Reader of a clip line: NAME LENGTH [loop] [msg=METHOD].</summary>
		public void ReadClip( string[] arArgs )
		{
			AnimationClip c = new AnimationClip { name = arArgs[ 0 ], length = float.Parse( arArgs[ 1 ], System.Globalization.CultureInfo.InvariantCulture ) };
			foreach ( string s in arArgs )
			{
				if ( s == "loop" ) c.loop = true;
				if ( s.StartsWith( "msg=" ) ) c.szEndMessage = s.Substring( 4 );
			}
			AddClip( c, c.name );
		}

		void Update()
		{
			if ( playing == null || playing.loop || Time.time - fStart < playing.length - 1e-4f ) return;
			AnimationClip ended = playing;
			playing = null;
			if ( !string.IsNullOrEmpty( ended.szEndMessage ) )
				gameObject.SendMessage( ended.szEndMessage );
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		[NonSerialized] bool bPlaying;
		float fVolume = 1f;
		public float volume { get { return fVolume; } set { fVolume = Mathf.Clamp01( value ); } }
		/// <summary>
		/// Stays true until Stop is called. In Unity it turns false once a clip that does not loop
		/// has finished.
		/// </summary>
		public bool isPlaying { get { return bPlaying; } }
		public void Play() { bPlaying = true; }
		/// <summary>
		/// The delay is ignored here; Unity starts the clip only after fDelay seconds.
		/// </summary>
		public void PlayDelayed( float fDelay ) { bPlaying = true; }
		public void Stop() { bPlaying = false; }
		public static void PlayClipAtPoint( AudioClip c, Vector3 v, float fVolume ) { }
	}

	public class ParticleSystem : Component
	{
		[NonSerialized] bool bPlaying;
		public bool isPlaying { get { return bPlaying; } }
		public void Play() { bPlaying = true; }
		public void Stop() { bPlaying = false; }
		public void Clear() { }
	}

	public class TextAsset : Object
	{
		public byte[] bytes;
		public string text { get { return System.Text.Encoding.UTF8.GetString( bytes ); } }
	}
}
