// Stand-in for the Unity 4 engine (UnityEngine): the world, the frame loop, Instantiate/Destroy, coroutines and
// level loading. Engine is the driver that a host or a test uses in place of the Unity player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float fSeconds;
		public WaitForSeconds( float fTime ) { fSeconds = fTime; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal float fResume;
		internal int nFrame;
		internal bool bDone;
	}

	public static class Engine
	{
		/// <summary>
		/// Every frame advances Time.time by exactly this amount, whereas Unity's Time.time follows
		/// real elapsed time.
		/// </summary>
		public const float FrameTime = 1f / 30f;
		internal static List<GameObject> arRoots = new List<GameObject>();
		static List<Coroutine> arCoroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> arDestroy = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> mapMethods = new Dictionary<string, MethodInfo>();
		static string szPendingLevel;
		public static int Frame;
		public static string SceneDir;
		public static bool QuitRequested;
		public static List<string> Errors = new List<string>();
		public static Action<string> OnLog;

		/// <summary>Empties the world and resets the clock, input and level: a fresh player.</summary>
		public static void Reset( string szLevel )
		{
			foreach ( GameObject go in arRoots.ToArray() )
				DestroyNow( go );
			arRoots.Clear();
			arCoroutines.Clear();
			arDestroy.Clear();
			Errors.Clear();
			Resources.Clear();
			szPendingLevel = null;
			QuitRequested = false;
			Frame = 0;
			Time.time = 0f;
			Input.Clear();
			Application.loadedLevelName = szLevel;
		}

		/// <summary>Runs one frame: Start, FixedUpdate and Update, coroutines, destroys, level load.</summary>
		public static void Step()
		{
			Frame++;
			Time.time += FrameTime;
			List<MonoBehaviour> arList = new List<MonoBehaviour>();
			foreach ( GameObject go in AllObjects( true ) )
				foreach ( Component c in go.arComponents )
					if ( c is MonoBehaviour && c.bAwoken ) arList.Add( (MonoBehaviour)c );
			foreach ( MonoBehaviour m in arList )
				if ( !m.bStarted && m.enabled && m && m.gameObject.activeInHierarchy )
				{
					m.bStarted = true;
					object o = Call( m, "Start" );
					if ( o is IEnumerator ) StartCoroutine( m, (IEnumerator)o );
				}
			// FixedUpdate runs exactly once per frame here, whereas Unity runs it zero or more
			// times per frame on its own fixed timestep.
			foreach ( string szPass in new string[] { "FixedUpdate", "Update" } )
				foreach ( MonoBehaviour m in arList )
					if ( m.bStarted && m.enabled && m && m.gameObject.activeInHierarchy )
						Call( m, szPass );
			foreach ( Coroutine co in arCoroutines.ToArray() )
			{
				if ( co.bDone ) continue;
				if ( !co.owner || !co.owner.gameObject.activeInHierarchy ) { co.bDone = true; continue; }
				if ( co.nFrame >= Frame ) continue;
				if ( co.waitFor is WaitForSeconds && Time.time < co.fResume ) continue;
				if ( co.waitFor is Coroutine && !( (Coroutine)co.waitFor ).bDone ) continue;
				Advance( co );
			}
			arCoroutines.RemoveAll( co => co.bDone );
			foreach ( KeyValuePair<Object, float> p in arDestroy.ToArray() )
				if ( p.Value <= Time.time )
				{
					arDestroy.Remove( p );
					DestroyNow( p.Key );
				}
			Input.EndFrame();
			if ( szPendingLevel != null )
			{
				string szLevel = szPendingLevel;
				szPendingLevel = null;
				foreach ( GameObject go in arRoots.ToArray() )
					if ( !go.bKeep ) DestroyNow( go );
				Application.loadedLevelName = szLevel;
				if ( SceneDir != null )
					LoadScene( System.IO.Path.Combine( SceneDir, szLevel + ".scene" ) );
			}
		}

		public static void RunFor( float fSeconds )
		{
			float fEnd = Time.time + fSeconds;
			while ( Time.time < fEnd - 1e-4f && !QuitRequested )
				Step();
		}

		/// <summary>Makes the objects of a scene file (the object text format) in the world, if the file exists.</summary>
		public static void LoadScene( string szFile )
		{
			if ( !System.IO.File.Exists( szFile ) ) return;
			Clone( ObjectReader.Read( System.IO.File.ReadAllText( szFile ), szFile ), "" );
		}

		internal static void LoadLevel( string szLevel ) { szPendingLevel = szLevel; }

		internal static IEnumerable<GameObject> AllObjects( bool bActiveOnly )
		{
			List<GameObject> arList = new List<GameObject>();
			foreach ( GameObject go in arRoots.ToArray() )
				Collect( go, arList, bActiveOnly );
			return arList;
		}
		static void Collect( GameObject go, List<GameObject> arList, bool bActiveOnly )
		{
			if ( go.bDestroyed || ( bActiveOnly && !go.bActive ) ) return;
			arList.Add( go );
			foreach ( Transform t in go.transform.arChildren.ToArray() )
				Collect( t.gameObject, arList, bActiveOnly );
		}

		internal static MethodInfo FindMethod( Type t, string szName )
		{
			string szKey = t.FullName + ":" + szName;
			MethodInfo m;
			if ( mapMethods.TryGetValue( szKey, out m ) ) return m;
			for ( Type tt = t; tt != null && m == null; tt = tt.BaseType )
				foreach ( MethodInfo mi in tt.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
					if ( mi.Name == szName && mi.GetParameters().Length <= 1 ) { m = mi; break; }
			mapMethods[ szKey ] = m;
			return m;
		}

		static object Call( MonoBehaviour m, string szMethod )
		{
			MethodInfo mi = FindMethod( m.GetType(), szMethod );
			return mi == null ? null : Invoke( mi, m, null );
		}

		internal static object Invoke( MethodInfo mi, object target, object[] arArgs )
		{
			try
			{
				if ( arArgs == null && mi.GetParameters().Length == 1 )
					arArgs = new object[] { mi.GetParameters()[ 0 ].HasDefaultValue ? mi.GetParameters()[ 0 ].DefaultValue : null };
				return mi.Invoke( target, arArgs );
			}
			catch ( TargetInvocationException e )
			{
				Debug.LogException( e.InnerException );
				return null;
			}
		}

		internal static Coroutine StartCoroutine( MonoBehaviour owner, IEnumerator routine )
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			if ( routine == null ) { co.bDone = true; return co; }
			Advance( co );
			if ( !co.bDone ) arCoroutines.Add( co );
			return co;
		}

		static void Advance( Coroutine co )
		{
			try
			{
				if ( !co.routine.MoveNext() ) { co.bDone = true; return; }
			}
			catch ( Exception e )
			{
				co.bDone = true;
				Debug.LogException( e );
				return;
			}
			co.waitFor = co.routine.Current;
			co.nFrame = Frame;
			if ( co.waitFor is WaitForSeconds )
				co.fResume = Time.time + ( (WaitForSeconds)co.waitFor ).fSeconds;
		}

		internal static void StopCoroutinesIn( GameObject go )
		{
			foreach ( Coroutine co in arCoroutines )
				if ( !co.owner || co.owner.transform.IsChildOf( go.transform ) ) co.bDone = true;
		}

		internal static void AwakeTree( GameObject go )
		{
			if ( !go.activeInHierarchy || go.bDestroyed ) return;
			foreach ( Component c in go.arComponents.ToArray() )
				AwakeComponent( c );
			foreach ( Transform t in go.transform.arChildren.ToArray() )
				AwakeTree( t.gameObject );
		}

		internal static void AwakeComponent( Component c )
		{
			if ( c.bAwoken || c.bDestroyed ) return;
			c.bAwoken = true;
			if ( c is MonoBehaviour ) Call( (MonoBehaviour)c, "Awake" );
		}

		internal static void QueueDestroy( Object o, float fDelay )
		{
			arDestroy.Add( new KeyValuePair<Object, float>( o, Time.time + fDelay ) );
		}

		internal static void DestroyNow( Object o )
		{
			if ( (object)o == null || o.bDestroyed ) return;
			if ( o is Component )
			{
				Component c = (Component)o;
				c.bDestroyed = true;
				c.gameObject.arComponents.Remove( c );
				if ( c is MonoBehaviour ) Call( (MonoBehaviour)c, "OnDestroy" );
				return;
			}
			GameObject go = (GameObject)o;
			foreach ( Transform t in go.transform.arChildren.ToArray() )
				DestroyNow( t.gameObject );
			go.bDestroyed = true;
			foreach ( Component c in go.arComponents )
			{
				c.bDestroyed = true;
				if ( c is MonoBehaviour && c.bAwoken ) Call( (MonoBehaviour)c, "OnDestroy" );
			}
			Transform tParent = go.transform.tParent;
			if ( tParent != null ) tParent.arChildren.Remove( go.transform );
			else arRoots.Remove( go );
		}

		/// <summary>Unity's Instantiate: deep-copies the hierarchy, remaps references inside it, runs Awake.</summary>
		internal static Object Instantiate( Object original )
		{
			if ( original == null ) throw new ArgumentException( "The Object you want to instantiate is null." );
			GameObject src = original is GameObject ? (GameObject)original : ( (Component)original ).gameObject;
			return (Object)Clone( new List<GameObject> { src }, "(Clone)" )[ original ];
		}

		/// <summary>Copies the trees as one (references between them go to the copies), then runs their Awake.</summary>
		static Dictionary<object, object> Clone( List<GameObject> arSrc, string szSuffix )
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			foreach ( GameObject src in arSrc )
				arRoots.Add( CloneTree( src, map ) );
			foreach ( KeyValuePair<object, object> p in map )
				if ( p.Key is Component && !( p.Key is Transform ) )
					CopyFields( p.Key, p.Value, map );
			foreach ( object o in map.Values )
				if ( o is GameObject ) ( (GameObject)o ).bAsset = false;
			foreach ( GameObject src in arSrc )
				( (GameObject)map[ src ] ).name = src.name + szSuffix;
			foreach ( GameObject src in arSrc )
				AwakeTree( (GameObject)map[ src ] );
			return map;
		}

		static GameObject CloneTree( GameObject src, Dictionary<object, object> map )
		{
			GameObject go = new GameObject( src.name, true );
			map[ src ] = go;
			map[ src.transform ] = go.transform;
			go.tag = src.tag;
			go.layer = src.layer;
			go.bActive = src.bActive;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localScale = src.transform.localScale;
			go.transform.rotation = src.transform.rotation;
			foreach ( Component c in src.arComponents )
			{
				if ( c is Transform || c.bDestroyed ) continue;
				Component n = (Component)Activator.CreateInstance( c.GetType(), true );
				n.go = go;
				go.arComponents.Add( n );
				map[ c ] = n;
			}
			foreach ( Transform t in src.transform.arChildren )
			{
				GameObject child = CloneTree( t.gameObject, map );
				child.transform.tParent = go.transform;
				go.transform.arChildren.Add( child.transform );
			}
			return go;
		}

		static bool IsEngineType( Type t )
		{
			return t.Assembly == typeof( Engine ).Assembly || t.Assembly.GetName().Name == "tk2d";
		}

		/// <summary>Copies what Unity serialises: public fields of serialisable types.</summary>
		static void CopyFields( object src, object dst, Dictionary<object, object> map )
		{
			for ( Type t = src.GetType(); t != typeof( Component ) && t != typeof( Behaviour ) && t != typeof( MonoBehaviour ); t = t.BaseType )
				foreach ( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
				{
					if ( ( f.Attributes & FieldAttributes.NotSerialized ) != 0 || f.IsInitOnly ) continue;
					// Private fields of game scripts are skipped even when marked SerializeField,
					// which Unity does copy.
					if ( !IsEngineType( t ) && !f.IsPublic ) continue;
					if ( !IsEngineType( t ) && !IsSerialisable( f.FieldType ) ) continue;
					f.SetValue( dst, CopyValue( f.GetValue( src ), map ) );
				}
			if ( dst is Behaviour ) ( (Behaviour)dst ).enabled = ( (Behaviour)src ).enabled;
		}

		static bool IsSerialisable( Type t )
		{
			if ( t.IsArray ) return IsSerialisable( t.GetElementType() );
			if ( t.IsGenericType && t.GetGenericTypeDefinition() == typeof( List<> ) ) return IsSerialisable( t.GetGenericArguments()[ 0 ] );
			// Among structs and classes of the game's own, none count here. Unity also copies the
			// game's types marked Serializable; such fields are not copied here, so the clone
			// keeps its own initial value.
			return t.IsPrimitive || t.IsEnum || t == typeof( string ) || typeof( Object ).IsAssignableFrom( t )
				|| ( t.IsValueType && t.Namespace == "UnityEngine" );
		}

		static object CopyValue( object v, Dictionary<object, object> map )
		{
			if ( v == null ) return null;
			object o;
			if ( v is Object && map.TryGetValue( v, out o ) ) return o;
			if ( v is Array )
			{
				Array a = (Array)( (Array)v ).Clone();
				for ( int i = 0; i < a.Length; i++ ) a.SetValue( CopyValue( a.GetValue( i ), map ), i );
				return a;
			}
			if ( v is IList && v.GetType().IsGenericType )
			{
				IList l = (IList)Activator.CreateInstance( v.GetType() );
				foreach ( object e in (IList)v ) l.Add( CopyValue( e, map ) );
				return l;
			}
			if ( v is IDictionary && v.GetType().IsGenericType )
				return Activator.CreateInstance( v.GetType(), v );
			return v;
		}
	}

	public static class Time
	{
		public static float time;
	}

	public static class Debug
	{
		public static void Log( object o ) { if ( Engine.OnLog != null ) Engine.OnLog( "" + o ); }
		public static void LogError( object o )
		{
			Engine.Errors.Add( "" + o );
			Log( "Error: " + o );
		}
		public static void LogException( Exception e )
		{
			// Only the first three lines of the exception text are logged, whereas Unity logs the
			// whole stack trace.
			string[] arLines = e.ToString().Split( '\n' );
			LogError( string.Join( "\n", arLines, 0, Math.Min( 3, arLines.Length ) ) );
		}
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		/// <summary>
		/// A settable field here, taken from GAME_DATA_DIR or else a .game-data folder in the
		/// user's home. In Unity this path is read-only and fixed by the platform.
		/// </summary>
		public static string persistentDataPath = Environment.GetEnvironmentVariable( "GAME_DATA_DIR" )
			?? System.IO.Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.UserProfile ), ".game-data" );
		public static void LoadLevel( string szLevel ) { Engine.LoadLevel( szLevel ); }
		public static void Quit() { Engine.QuitRequested = true; }
	}
}
