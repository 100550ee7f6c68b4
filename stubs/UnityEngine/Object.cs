// Stand-in for the Unity 4 engine (UnityEngine): objects, components, the transform hierarchy and messages,
// with only the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		internal bool bDestroyed;
		string szName = "";

		public virtual string name { get { return szName; } set { szName = value; } }

		public static bool operator ==( Object a, Object b )
		{
			bool bANull = ( (object)a == null ) || a.bDestroyed;
			bool bBNull = ( (object)b == null ) || b.bDestroyed;
			if ( bANull || bBNull )
				return bANull && bBNull;
			return ReferenceEquals( a, b );
		}
		public static bool operator !=( Object a, Object b ) { return !( a == b ); }
		public static implicit operator bool( Object o ) { return !( (object)o == null ) && !o.bDestroyed; }
		public override bool Equals( object o ) { return o is Object ? this == (Object)o : ( o == null && bDestroyed ); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives only the name in this stub, whereas Unity's Object.ToString adds the type in
		/// parentheses after it.
		/// </summary>
		public override string ToString() { return name; }

		public static Object Instantiate( Object original ) { return Engine.Instantiate( original ); }
		public static Object Instantiate( Object original, Vector3 position, Quaternion rotation )
		{
			Object o = Engine.Instantiate( original );
			GameObject go = o is GameObject ? (GameObject)o : ( (Component)o ).gameObject;
			go.transform.position = position;
			go.transform.rotation = rotation;
			return o;
		}
		public static void Destroy( Object o ) { Destroy( o, 0f ); }
		public static void Destroy( Object o, float fDelay )
		{
			if ( o )
				Engine.QueueDestroy( o, fDelay );
		}
		public static void DestroyObject( Object o ) { Destroy( o, 0f ); }
		public static void DestroyImmediate( Object o ) { Engine.DestroyNow( o ); }
		public static void DontDestroyOnLoad( Object o )
		{
			GameObject go = o is GameObject ? (GameObject)o : ( (Component)o ).gameObject;
			go.transform.root.gameObject.bKeep = true;
		}
		public static T FindObjectOfType<T>() where T : Component
		{
			foreach ( GameObject go in Engine.AllObjects( true ) )
			{
				T t = go.GetComponent<T>();
				if ( t ) return t;
			}
			return null;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> arComponents = new List<Component>();
		internal bool bActive = true, bKeep, bAsset;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this( "New Game Object" ) { }
		public GameObject( string szName ) : this( szName, false ) { }
		internal GameObject( string szName, bool bIsAsset )
		{
			name = szName;
			bAsset = bIsAsset;
			arComponents.Add( new Transform { go = this } );
			if ( !bAsset )
				Engine.arRoots.Add( this );
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)arComponents[ 0 ]; } }
		public bool activeSelf { get { return bActive; } }
		public bool activeInHierarchy
		{
			get { return bActive && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); }
		}
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public void SetActive( bool bValue )
		{
			bool bWas = activeInHierarchy;
			bActive = bValue;
			if ( bWas && !activeInHierarchy )
				Engine.StopCoroutinesIn( this );
			if ( !bWas && activeInHierarchy && !bAsset )
				Engine.AwakeTree( this );
		}
		public bool CompareTag( string szTag ) { return tag == szTag; }

		public T GetComponent<T>() where T : class { return GetComponent( typeof( T ) ) as T; }
		public Component GetComponent( Type t )
		{
			foreach ( Component c in arComponents )
				if ( !c.bDestroyed && t.IsInstanceOfType( c ) )
					return c;
			return null;
		}
		public T GetComponentInChildren<T>() where T : class
		{
			if ( !activeInHierarchy ) return null;
			T t = GetComponent<T>();
			if ( t != null ) return t;
			foreach ( Transform c in transform.arChildren )
			{
				t = c.gameObject.GetComponentInChildren<T>();
				if ( t != null ) return t;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>( false ); }
		public T[] GetComponentsInChildren<T>( bool bIncludeInactive ) where T : class
		{
			List<T> arList = new List<T>();
			CollectInChildren( arList, bIncludeInactive );
			return arList.ToArray();
		}
		void CollectInChildren<T>( List<T> arList, bool bIncludeInactive ) where T : class
		{
			if ( !bIncludeInactive && !activeInHierarchy ) return;
			foreach ( Component c in arComponents )
				if ( !c.bDestroyed && c is T ) arList.Add( c as T );
			foreach ( Transform c in transform.arChildren )
				c.gameObject.CollectInChildren( arList, bIncludeInactive );
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent( typeof( T ) ); }
		public Component AddComponent( Type t )
		{
			Component c = (Component)Activator.CreateInstance( t, true );
			c.go = this;
			arComponents.Add( c );
			if ( !bAsset && activeInHierarchy )
				Engine.AwakeComponent( c );
			return c;
		}

		public void SendMessage( string szMethod ) { SendMessage( szMethod, null, SendMessageOptions.RequireReceiver ); }
		public void SendMessage( string szMethod, object value ) { SendMessage( szMethod, value, SendMessageOptions.RequireReceiver ); }
		public void SendMessage( string szMethod, SendMessageOptions options ) { SendMessage( szMethod, null, options ); }
		public void SendMessage( string szMethod, object value, SendMessageOptions options )
		{
			bool bFound = false;
			foreach ( Component c in arComponents.ToArray() )
			{
				if ( c.bDestroyed || !( c is MonoBehaviour ) ) continue;
				MethodInfo m = Engine.FindMethod( c.GetType(), szMethod );
				if ( m == null ) continue;
				bFound = true;
				ParameterInfo[] arParams = m.GetParameters();
				Engine.Invoke( m, c, arParams.Length == 0 ? null : new object[] { value } );
			}
			if ( !bFound && options == SendMessageOptions.RequireReceiver )
				Debug.LogError( "SendMessage " + szMethod + " has no receiver! (" + name + ")" );
		}

		public static GameObject Find( string szName )
		{
			if ( szName.Contains( "/" ) )
			{
				string[] arParts = szName.Trim( '/' ).Split( '/' );
				foreach ( GameObject root in Engine.arRoots.ToArray() )
				{
					if ( root.bDestroyed || !root.activeInHierarchy || root.name != arParts[ 0 ] ) continue;
					Transform t = root.transform;
					for ( int i = 1; i < arParts.Length && t != null; i++ )
						t = t.Find( arParts[ i ] );
					if ( t != null && t.gameObject.activeInHierarchy ) return t.gameObject;
				}
				return null;
			}
			foreach ( GameObject go in Engine.AllObjects( true ) )
				if ( go.name == szName ) return go;
			return null;
		}
		/// <summary>Driver: the root objects of the world, for the host's listing.</summary>
		public static GameObject[] FindObjectsOfRoots() { return Engine.arRoots.ToArray(); }
		public T[] GetComponents<T>() where T : class { return arComponents.FindAll( c => !c.bDestroyed && c is T ).ConvertAll( c => c as T ).ToArray(); }
		public static GameObject FindGameObjectWithTag( string szTag )
		{
			foreach ( GameObject go in Engine.AllObjects( true ) )
				if ( go.tag == szTag ) return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool bAwoken, bStarted;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Animation animation { get { return go.animation; } }
		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public AudioSource audio { get { return go.audio; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }

		public bool CompareTag( string szTag ) { return go.tag == szTag; }
		public T GetComponent<T>() where T : class { return go.GetComponent<T>(); }
		public Component GetComponent( Type t ) { return go.GetComponent( t ); }
		public T GetComponentInChildren<T>() where T : class { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>( bool bIncludeInactive ) where T : class { return go.GetComponentsInChildren<T>( bIncludeInactive ); }
		public void SendMessage( string szMethod ) { go.SendMessage( szMethod ); }
		public void SendMessage( string szMethod, object value ) { go.SendMessage( szMethod, value ); }
		public void SendMessage( string szMethod, SendMessageOptions options ) { go.SendMessage( szMethod, options ); }
		public void SendMessage( string szMethod, object value, SendMessageOptions options ) { go.SendMessage( szMethod, value, options ); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field in this stub: setting it calls no OnEnable or OnDisable, unlike Unity's
		/// enabled property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine( IEnumerator routine ) { return Engine.StartCoroutine( this, routine ); }
		public Coroutine StartCoroutine( string szMethod ) { return StartCoroutine( szMethod, null ); }
		public Coroutine StartCoroutine( string szMethod, object value )
		{
			MethodInfo m = Engine.FindMethod( GetType(), szMethod );
			// A name with no matching method throws here, where Unity logs an error and starts
			// nothing.
			IEnumerator e = (IEnumerator)m.Invoke( this, m.GetParameters().Length == 0 ? null : new object[] { value } );
			return Engine.StartCoroutine( this, e );
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> arChildren = new List<Transform>();
		internal Transform tParent;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		/// <summary>
		/// World rotation is a plain field in this stub, so turning a parent never turns its
		/// children, and there is no localRotation, unlike Unity's Transform.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;

		public Transform parent
		{
			get { return tParent; }
			set
			{
				Vector3 vWorld = position;
				if ( tParent != null ) tParent.arChildren.Remove( this );
				else Engine.arRoots.Remove( go );
				tParent = value;
				if ( tParent != null ) tParent.arChildren.Add( this );
				else if ( !go.bAsset ) Engine.arRoots.Add( go );
				position = vWorld;
			}
		}
		public Vector3 position
		{
			// World position is only the parent's position plus localPosition in this stub,
			// leaving out the parent's rotation and scale, which Unity applies; with a parent at
			// (10,0,0) scaled by 2, a local (1,0,0) gives (11,0,0) here and (12,0,0) in Unity.
			get { return tParent == null ? localPosition : tParent.position + localPosition; }
			set { localPosition = tParent == null ? value : value - tParent.position; }
		}
		public Vector3 lossyScale { get { return tParent == null ? localScale : Vector3.Scale( tParent.lossyScale, localScale ); } }
		public bool IsChildOf( Transform t ) { return this == t || ( tParent != null && tParent.IsChildOf( t ) ); }
		public Transform root { get { return tParent == null ? this : tParent.root; } }
		public int childCount { get { return arChildren.Count; } }
		public Transform GetChild( int i ) { return arChildren[ i ]; }
		public Transform Find( string szName )
		{
			foreach ( Transform t in arChildren )
				if ( t.name == szName ) return t;
			return null;
		}
		public IEnumerator GetEnumerator() { return arChildren.ToArray().GetEnumerator(); }

		public void Translate( Vector3 v ) { position += v; }
		public void Translate( float x, float y, float z ) { Translate( new Vector3( x, y, z ) ); }
		/// <summary>
		/// Adds the angles to the world Euler angles in this stub, while Unity's Rotate turns about
		/// the object's own axes by default, so the results differ once the object is already
		/// turned or more than one axis is involved.
		/// </summary>
		public void Rotate( Vector3 v ) { rotation = Quaternion.Euler( rotation.eulerAngles + v ); }
		public void Rotate( float x, float y, float z ) { Rotate( new Vector3( x, y, z ) ); }
	}
}
