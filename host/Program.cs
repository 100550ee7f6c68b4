// The start: a short console program that plays the Unity player's part for the game's scripts, and no more.
// It boots the objects of the first scene, runs frames, and reads typed commands from standard input.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Lets the game's scripts run from a console. It reads --scenes and --data pairs from the
/// arguments and boots a fresh world with the camera and the four managers. It then turns each line
/// of standard input into simulated input and frames, until input ends or a quit is requested. Boot
/// must run before Execute or Show, because it resets the engine and sets the writer that all three
/// share through Out. Commands that simulate input run one frame, so the scripts see the input
/// during that frame; wait runs as many frames as fit in its seconds.
/// </summary>
public static class Host
{
	/// <summary>
	/// Boot replaces this with the writer it is given, and the log callback that Boot installs
	/// writes here too.
	/// </summary>
	static TextWriter Out = Console.Out;

	public static int Main( string[] args )
	{
		string szScenes = null, szData = null;
		// Arguments are read in pairs, so an unknown flag skips its value and a trailing flag with
		// no value is ignored. Example: "--scenes s" alone leaves szData null, and the data folder
		// keeps its default.
		for ( int i = 0; i + 1 < args.Length; i += 2 )
		{
			if ( args[ i ] == "--scenes" ) szScenes = args[ i + 1 ];
			else if ( args[ i ] == "--data" ) szData = args[ i + 1 ];
		}
		Boot( szScenes, szData, Console.Out );
		string szLine;
		// Ends when ReadLine gives null at the end of input, or when the quit command or
		// Application.Quit has set QuitRequested.
		while ( !Engine.QuitRequested && ( szLine = Console.ReadLine() ) != null )
			Execute( szLine );
		return 0;
	}

	/// <summary>Creates the first scene's objects in the level "MainMenu", runs their Awake and Start.</summary>
	public static void Boot( string szScenes, string szData, TextWriter output )
	{
		Out = output;
		// Destroys whatever an earlier boot left in the world before the static references are
		// cleared below.
		Engine.Reset( "MainMenu" );
		// A new program: no static field of the game's scripts holds an object of an earlier boot.
		foreach ( Type t in typeof( PlayerManager ).Assembly.GetTypes() )
			foreach ( FieldInfo f in t.GetFields( BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic ) )
				if ( typeof( UnityEngine.Object ).IsAssignableFrom( f.FieldType ) && !t.ContainsGenericParameters ) f.SetValue( null, null );
		Engine.SceneDir = szScenes;
		Engine.OnLog = s => Out.WriteLine( "log: " + s );
		if ( szData != null ) Application.persistentDataPath = Path.GetFullPath( szData );
		// Ensures the data folder exists before any script saves into it; the call does nothing
		// when the folder is already there.
		Directory.CreateDirectory( Application.persistentDataPath );
		GameObject cam = new GameObject( "Main Camera" );
		// Camera.main finds the camera by this tag.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		UnityEngine.Object.DontDestroyOnLoad( cam );
		GameObject[] arManagers = { new GameObject( "LibraryManager" ), new GameObject( "PlayerManager" ), new GameObject( "InputManager" ), new GameObject( "SoundManager" ) };
		// The managers stay inactive while components are added, so that none of their callbacks
		// runs before all four managers and both audio sources are in place.
		foreach ( GameObject go in arManagers ) go.SetActive( false );
		arManagers[ 0 ].AddComponent<LibraryManager>();
		arManagers[ 1 ].AddComponent<PlayerManager>();
		arManagers[ 2 ].AddComponent<InputManager>();
		SoundManager sound = arManagers[ 3 ].AddComponent<SoundManager>();
		sound.Source1 = arManagers[ 3 ].AddComponent<AudioSource>();
		sound.Source2 = arManagers[ 3 ].AddComponent<AudioSource>();
		foreach ( GameObject go in arManagers ) go.SetActive( true );
		if ( szScenes != null )
			Engine.LoadScene( Path.Combine( szScenes, "MainMenu.scene" ) );
		// This first frame runs Start, then Update, for everything woken so far.
		Engine.Step();
	}

	/// <summary>Runs one typed command and prints what it did.</summary>
	public static void Execute( string szLine )
	{
		// Splits at the first space only, so the argument keeps its inner spaces; the argument is
		// null when there is none.
		string[] arParts = szLine.Trim().Split( new char[] { ' ' }, 2 );
		string szArg = arParts.Length > 1 ? arParts[ 1 ].Trim() : null;
		switch ( arParts[ 0 ] )
		{
			case "": break;
			case "click":
				GameObject go = GameObject.Find( szArg );
				if ( go == null ) { Out.WriteLine( "no active object " + szArg ); break; }
				// The stub camera maps a screen x and y straight to world x and y. The click
				// therefore hits the front-most collider under the object's position, which may
				// belong to another object.
				Input.Click( go.transform.position, 0 );
				Out.WriteLine( "click " + go.name + " at " + go.transform.position );
				Engine.Step();
				break;
			// Presses the right button wherever the last click left the mouse, which is the origin
			// right after Boot.
			case "rclick": Input.Click( Input.mousePosition, 1 ); Engine.Step(); break;
			case "key":
				if ( szArg != "escape" ) { Out.WriteLine( "unknown key " + szArg ); break; }
				Input.ReleaseKey( KeyCode.Escape );
				Engine.Step();
				break;
			case "type":
				// The first word names the object and the rest is the text, with no text emptying
				// the field. Example: "type Name Ann Lee" sets the text "Ann Lee" on the field of
				// Name.
				string[] arTyped = ( szArg ?? "" ).Split( new char[] { ' ' }, 2 );
				GameObject field = GameObject.Find( arTyped[ 0 ] );
				tk2dUITextInput input = field == null ? null : field.GetComponent<tk2dUITextInput>();
				if ( input == null ) { Out.WriteLine( "no text input " + arTyped[ 0 ] ); break; }
				input.Text = arTyped.Length > 1 ? arTyped[ 1 ] : "";
				Engine.Step();
				break;
			case "wait":
				// Parsed with the invariant culture, so the decimal separator is a dot; a missing
				// or malformed number throws.
				Engine.RunFor( float.Parse( szArg, System.Globalization.CultureInfo.InvariantCulture ) );
				break;
			case "show": Out.Write( Show( szArg ) ); break;
			case "quit": Engine.QuitRequested = true; break;
			default: Out.WriteLine( "unknown command " + arParts[ 0 ] + " (click PATH, rclick, key escape, type PATH TEXT, wait SECONDS, show [PATH], quit)" ); break;
		}
	}

	/// <summary>The active objects with their text, sprite and position; with a path, that subtree and its components' public fields.</summary>
	public static string Show( string szPath )
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine( "level " + Application.loadedLevelName );
		if ( szPath == null )
		{
			foreach ( GameObject root in GameObject.FindObjectsOfRoots() )
				Describe( root, 0, false, sb );
			return sb.ToString();
		}
		GameObject go = GameObject.Find( szPath );
		if ( go == null ) sb.AppendLine( "no active object " + szPath );
		else Describe( go, 0, true, sb );
		return sb.ToString();
	}

	static void Describe( GameObject go, int nDepth, bool bFields, StringBuilder sb )
	{
		// An inactive object hides its whole subtree, even children that are themselves active.
		if ( !go.activeSelf ) return;
		sb.Append( new string( ' ', nDepth * 2 ) ).Append( go.name ).Append( " " ).Append( go.transform.position );
		tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
		// Newlines are escaped so that each object stays on one output line.
		if ( text != null ) sb.Append( " text=\"" ).Append( text.text.Replace( "\n", "\\n" ) ).Append( "\"" );
		tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
		if ( sprite != null && sprite.sprite != "" ) sb.Append( " sprite=" ).Append( sprite.sprite );
		sb.AppendLine();
		if ( bFields )
			foreach ( Component c in go.GetComponents<Component>() )
			{
				sb.Append( new string( ' ', nDepth * 2 + 2 ) ).Append( "+" ).Append( c.GetType().Name );
				// Each public instance field is printed through its value's ToString.
				foreach ( FieldInfo f in c.GetType().GetFields( BindingFlags.Instance | BindingFlags.Public ) )
					sb.Append( " " ).Append( f.Name ).Append( "=" ).Append( f.GetValue( c ) );
				sb.AppendLine();
			}
		// Each level indents two more spaces, and component lines sit two spaces deeper than their
		// object.
		foreach ( Transform t in go.transform )
			Describe( t.gameObject, nDepth + 1, bFields, sb );
	}
}
