// Stand-in for the Unity 4 engine (UnityEngine): Resources.Load, and the reader of the object text format in which
// this project keeps its prefabs (src/Resources/Prefabs/*.prefab) and the scene files given to the host.
//
// The object text format. One item per line; nesting by indentation (tabs, or two spaces per level); a line
// starting with # is a comment.
//   object NAME [pos=x,y,z] [scale=x,y,z] [rot=x,y,z] [tag=T] [layer=N] [active=false] [use=TEMPLATE] [| +Type f=v ...]
//       +Type [field=value ...]        a component (a game script, or an engine or tk2d type), with field values
//           field=value ...            more field values of that component
//           clip ...                   a clip of an Animation: clip NAME LENGTH [loop] [msg=METHOD]
//                                      (first = default clip; msg = the animation event sent to the object at the
//                                      end), or of a tk2dSpriteAnimator: clip NAME frames=a,b,c [fps=N] [loop]
//       object CHILD ...               a child object
//   template NAME                      (top level) a body of components and children that `use=NAME` copies; a
//                                      component line of a type the template already gave sets more fields on it
// NAME is a bare word or "quoted". Values: numbers, true/false, "strings" (\n for a new line) or bare words, enum
// names, x,y,z vectors, r,g,b,a colours, @PATH references (the path of an object from the file's root, / between
// names, @ alone for the root; a scene file may start the path with a root object's name: a GameObject field gets
// the object, Transform its transform, a component type that component on it), [a,b,c] arrays. Public string
// fields not given start as "", as Unity serialises them. Positions are local to the parent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		public static string Root = Path.Combine( AppContext.BaseDirectory, "Resources" );
		static Dictionary<string, Object> mapCache = new Dictionary<string, Object>();

		/// <summary>A prefab (.prefab), a TextAsset (.bytes, .txt), a blank AudioClip (.ogg) or AnimationClip (.anim); null when no file.</summary>
		public static Object Load( string szPath )
		{
			Object o;
			if ( mapCache.TryGetValue( szPath, out o ) ) return o;
			string szBase = Path.Combine( Root, szPath );
			if ( File.Exists( szBase + ".prefab" ) )
				o = ObjectReader.Read( File.ReadAllText( szBase + ".prefab" ), szPath )[ 0 ];
			else if ( File.Exists( szBase + ".bytes" ) )
				o = new TextAsset { bytes = File.ReadAllBytes( szBase + ".bytes" ) };
			else if ( File.Exists( szBase + ".txt" ) )
				o = new TextAsset { bytes = File.ReadAllBytes( szBase + ".txt" ) };
			else if ( File.Exists( szBase + ".ogg" ) )
				o = new AudioClip();
			else if ( File.Exists( szBase + ".anim" ) )
				o = new AnimationClip { loop = true };
			if ( o != null ) o.name = Path.GetFileName( szPath );
			mapCache[ szPath ] = o;
			return o;
		}
		/// <summary>
		/// Casts whatever the first file found in the extension order above gives, so the result is
		/// null when that asset is not a T, while Unity's Load&lt;T&gt; looks for an asset of type
		/// T at the path.
		/// </summary>
		public static T Load<T>( string szPath ) where T : Object { return Load( szPath ) as T; }
		internal static void Clear() { mapCache.Clear(); }
	}

	public static class ObjectReader
	{
		class Line { public int nIndent; public List<string> arTokens; public int nNo; }
		class Pending { public object target; public MemberInfo member; public string szValue; public GameObject root; }

		static Dictionary<string, Type> mapTypes = new Dictionary<string, Type>();

		/// <summary>Reads a file of the object text format into its root objects (assets: not in the world).</summary>
		public static List<GameObject> Read( string szText, string szSource )
		{
			List<Line> arLines = new List<Line>();
			string[] arRaw = szText.Replace( "\r", "" ).Split( '\n' );
			for ( int i = 0; i < arRaw.Length; i++ )
			{
				string s = arRaw[ i ];
				int nIndent = 0, p = 0;
				while ( p < s.Length && ( s[ p ] == '\t' || s[ p ] == ' ' ) )
				{
					if ( s[ p ] == '\t' ) { nIndent += 2; p++; }
					else { nIndent++; p++; }
				}
				string szBody = s.Substring( p ).TrimEnd();
				if ( szBody.Length == 0 || szBody.StartsWith( "#" ) ) continue;
				foreach ( List<string> arSeg in SplitSegments( Tokenise( szBody ) ) )
				{
					arLines.Add( new Line { nIndent = nIndent / 2, arTokens = arSeg, nNo = i + 1 } );
					if ( arSeg[ 0 ] == "object" || arSeg[ 0 ] == "template" ) nIndent += 2;
				}
			}
			Dictionary<string, List<Line>> mapTemplates = new Dictionary<string, List<Line>>();
			List<GameObject> arRoots = new List<GameObject>();
			List<Pending> arPending = new List<Pending>();
			int n = 0;
			while ( n < arLines.Count )
			{
				Line l = arLines[ n ];
				int nEnd = BlockEnd( arLines, n );
				if ( l.arTokens[ 0 ] == "template" )
					mapTemplates[ l.arTokens[ 1 ] ] = arLines.GetRange( n + 1, nEnd - n - 1 );
				else if ( l.arTokens[ 0 ] == "object" )
				{
					GameObject go = new GameObject( l.arTokens[ 1 ], true );
					arRoots.Add( go );
					Build( go, go, arLines.GetRange( n, nEnd - n ), mapTemplates, arPending, szSource );
				}
				else
					throw new FormatException( szSource + ":" + l.nNo + ": expected object or template" );
				n = nEnd;
			}
			foreach ( Pending p in arPending )
				SetMember( p.target, p.member, Resolve( p.szValue, p.root, arRoots, MemberType( p.member ) ) );
			return arRoots;
		}

		static int BlockEnd( List<Line> arLines, int n )
		{
			int nEnd = n + 1;
			while ( nEnd < arLines.Count && arLines[ nEnd ].nIndent > arLines[ n ].nIndent ) nEnd++;
			return nEnd;
		}

		static void Build( GameObject go, GameObject root, List<Line> arBlock, Dictionary<string, List<Line>> mapTemplates, List<Pending> arPending, string szSource )
		{
			List<Line> arBody = arBlock.GetRange( 1, arBlock.Count - 1 );
			List<Component> arFromTemplate = new List<Component>();
			foreach ( string szTok in arBlock[ 0 ].arTokens.GetRange( 2, arBlock[ 0 ].arTokens.Count - 2 ) )
			{
				string szKey = Key( szTok ), szVal = Value( szTok );
				switch ( szKey )
				{
					case "pos": go.transform.localPosition = (Vector3)Convert( szVal, typeof( Vector3 ) ); break;
					case "scale": go.transform.localScale = (Vector3)Convert( szVal, typeof( Vector3 ) ); break;
					case "rot": go.transform.rotation = Quaternion.Euler( (Vector3)Convert( szVal, typeof( Vector3 ) ) ); break;
					case "tag": go.tag = szVal; break;
					case "layer": go.layer = int.Parse( szVal ); break;
					case "active": go.bActive = bool.Parse( szVal ); break;
					case "use":
						List<Line> arTemplate = mapTemplates[ szVal ];
						int nShift = arBlock[ 0 ].nIndent + 1 - ( arTemplate.Count > 0 ? arTemplate[ 0 ].nIndent : 0 );
						List<Line> arCopy = new List<Line>();
						foreach ( Line t in arTemplate )
							arCopy.Add( new Line { nIndent = t.nIndent + nShift, arTokens = t.arTokens, nNo = t.nNo } );
						BuildBody( go, root, arCopy, mapTemplates, arPending, szSource, arFromTemplate, true );
						break;
					default: throw new FormatException( szSource + ":" + arBlock[ 0 ].nNo + ": unknown key " + szKey );
				}
			}
			BuildBody( go, root, arBody, mapTemplates, arPending, szSource, arFromTemplate, false );
		}

		static void BuildBody( GameObject go, GameObject root, List<Line> arBody, Dictionary<string, List<Line>> mapTemplates, List<Pending> arPending, string szSource, List<Component> arFromTemplate, bool bTemplate )
		{
			Component current = null;
			int n = 0;
			while ( n < arBody.Count )
			{
				Line l = arBody[ n ];
				int nEnd = BlockEnd( arBody, n );
				string szFirst = l.arTokens[ 0 ];
				if ( szFirst == "object" )
				{
					GameObject child = new GameObject( l.arTokens[ 1 ], true );
					child.transform.tParent = go.transform;
					go.transform.arChildren.Add( child.transform );
					Build( child, root, arBody.GetRange( n, nEnd - n ), mapTemplates, arPending, szSource );
					n = nEnd;
					continue;
				}
				if ( szFirst.StartsWith( "+" ) )
				{
					Type t = FindType( szFirst.Substring( 1 ), szSource, l.nNo );
					current = arFromTemplate.Find( c => c.GetType() == t );
					if ( current == null )
					{
						current = t == typeof( Transform ) ? go.transform : (Component)Activator.CreateInstance( t, true );
						if ( current.go == null )
						{
							current.go = go;
							go.arComponents.Add( current );
							DefaultStrings( current );
						}
						if ( bTemplate ) arFromTemplate.Add( current );
					}
					SetFields( current, l.arTokens, 1, root, arPending, szSource, l.nNo );
				}
				else if ( current == null )
					throw new FormatException( szSource + ":" + l.nNo + ": a field line needs a component above it" );
				else if ( szFirst == "clip" )
					current.GetType().GetMethod( "ReadClip" ).Invoke( current, new object[] { l.arTokens.GetRange( 1, l.arTokens.Count - 1 ).ToArray() } );
				else
					SetFields( current, l.arTokens, 0, root, arPending, szSource, l.nNo );
				n++;
			}
		}

		static void DefaultStrings( Component c )
		{
			foreach ( FieldInfo f in c.GetType().GetFields( BindingFlags.Instance | BindingFlags.Public ) )
				if ( f.FieldType == typeof( string ) && f.GetValue( c ) == null ) f.SetValue( c, "" );
		}

		static void SetFields( Component c, List<string> arTokens, int nFrom, GameObject root, List<Pending> arPending, string szSource, int nNo )
		{
			for ( int i = nFrom; i < arTokens.Count; i++ )
			{
				string szKey = Key( arTokens[ i ] ), szVal = Value( arTokens[ i ] );
				MemberInfo m = (MemberInfo)c.GetType().GetField( szKey, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic )
					?? c.GetType().GetProperty( szKey, BindingFlags.Instance | BindingFlags.Public );
				if ( m == null ) throw new FormatException( szSource + ":" + nNo + ": " + c.GetType().Name + " has no field " + szKey );
				if ( szVal.Contains( "@" ) && !arTokens[ i ].Contains( "=\"" ) )
					arPending.Add( new Pending { target = c, member = m, szValue = szVal, root = root } );
				else
					SetMember( c, m, Convert( szVal, MemberType( m ) ) );
			}
		}

		static Type MemberType( MemberInfo m ) { return m is FieldInfo ? ( (FieldInfo)m ).FieldType : ( (PropertyInfo)m ).PropertyType; }
		static void SetMember( object target, MemberInfo m, object v )
		{
			if ( m is FieldInfo ) ( (FieldInfo)m ).SetValue( target, v );
			else ( (PropertyInfo)m ).SetValue( target, v );
		}

		static Type FindType( string szName, string szSource, int nNo )
		{
			Type t;
			if ( mapTypes.TryGetValue( szName, out t ) ) return t;
			List<Assembly> arAssemblies = new List<Assembly>( AppDomain.CurrentDomain.GetAssemblies() );
			foreach ( Assembly a in arAssemblies.ToArray() )
				foreach ( AssemblyName n in a.GetReferencedAssemblies() )
					if ( !arAssemblies.Exists( x => x.FullName == n.FullName ) ) arAssemblies.Add( Assembly.Load( n ) );
			foreach ( Assembly a in arAssemblies )
				foreach ( Type tt in a.GetTypes() )
					if ( ( tt.Name == szName && ( tt.Namespace == null || tt.Namespace == "UnityEngine" ) ) && typeof( Component ).IsAssignableFrom( tt ) )
						t = tt;
			if ( t == null ) throw new FormatException( szSource + ":" + nNo + ": unknown component " + szName );
			mapTypes[ szName ] = t;
			return t;
		}

		static object Resolve( string szVal, GameObject root, List<GameObject> arRoots, Type t )
		{
			if ( szVal.StartsWith( "[" ) )
			{
				List<string> arItems = SplitList( szVal );
				Type tElem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[ 0 ];
				IList l = t.IsArray ? (IList)Array.CreateInstance( tElem, arItems.Count ) : (IList)Activator.CreateInstance( t );
				for ( int i = 0; i < arItems.Count; i++ )
				{
					object v = Resolve( arItems[ i ], root, arRoots, tElem );
					if ( t.IsArray ) l[ i ] = v; else l.Add( v );
				}
				return l;
			}
			string szPath = szVal.Substring( 1 );
			GameObject go = FindPath( root, szPath );
			if ( go == null )
				foreach ( GameObject r in arRoots )
				{
					string[] arParts = szPath.Split( new char[] { '/' }, 2 );
					if ( r.name == arParts[ 0 ] && ( go = FindPath( r, arParts.Length > 1 ? arParts[ 1 ] : "" ) ) != null ) break;
				}
			if ( go == null ) throw new FormatException( "no object at @" + szPath + " from " + root.name );
			if ( t == typeof( GameObject ) || t == typeof( Object ) ) return go;
			Component c = go.GetComponent( t );
			if ( c == null ) throw new FormatException( "@" + szPath + " has no " + t.Name );
			return c;
		}

		static GameObject FindPath( GameObject root, string szPath )
		{
			Transform t = root.transform;
			if ( szPath.Length > 0 )
				foreach ( string szPart in szPath.Split( '/' ) )
					if ( t == null || ( t = t.Find( szPart ) ) == null ) return null;
			return t.gameObject;
		}

		static object Convert( string szVal, Type t )
		{
			CultureInfo ci = CultureInfo.InvariantCulture;
			if ( t == typeof( string ) ) return szVal;
			if ( t.IsEnum ) return Enum.Parse( t, szVal );
			if ( t == typeof( Vector3 ) || t == typeof( Vector2 ) || t == typeof( Color ) )
			{
				string[] a = szVal.Split( ',' );
				float[] f = new float[ 4 ];
				for ( int i = 0; i < a.Length; i++ ) f[ i ] = float.Parse( a[ i ], ci );
				if ( t == typeof( Color ) ) return new Color( f[ 0 ], f[ 1 ], f[ 2 ], a.Length > 3 ? f[ 3 ] : 1f );
				if ( t == typeof( Vector2 ) ) return new Vector2( f[ 0 ], f[ 1 ] );
				return new Vector3( f[ 0 ], f[ 1 ], f[ 2 ] );
			}
			if ( szVal == "null" && !t.IsValueType ) return null;
			if ( t.IsArray || ( t.IsGenericType && t.GetGenericTypeDefinition() == typeof( List<> ) ) )
			{
				List<string> arItems = SplitList( szVal );
				Type tElem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[ 0 ];
				IList l = t.IsArray ? (IList)Array.CreateInstance( tElem, arItems.Count ) : (IList)Activator.CreateInstance( t );
				for ( int i = 0; i < arItems.Count; i++ )
					if ( t.IsArray ) l[ i ] = Convert( arItems[ i ], tElem ); else l.Add( Convert( arItems[ i ], tElem ) );
				return l;
			}
			return System.Convert.ChangeType( szVal, t, ci );
		}

		static List<string> SplitList( string szVal )
		{
			List<string> arItems = new List<string>();
			foreach ( string s in szVal.Trim( '[', ']' ).Split( ',' ) )
				if ( s.Trim().Length > 0 ) arItems.Add( s.Trim() );
			return arItems;
		}

		static string Key( string szTok )
		{
			int i = szTok.IndexOf( '=' );
			return i < 0 ? szTok : szTok.Substring( 0, i );
		}

		static string Value( string szTok )
		{
			int i = szTok.IndexOf( '=' );
			return i < 0 ? "true" : Unquote( szTok.Substring( i + 1 ) );
		}

		static string Unquote( string s )
		{
			if ( s.Length < 2 || s[ 0 ] != '"' ) return s;
			return s.Substring( 1, s.Length - 2 ).Replace( "\\n", "\n" ).Replace( "\\\"", "\"" );
		}

		static List<string> Tokenise( string s )
		{
			List<string> arTokens = new List<string>();
			StringBuilder sb = new StringBuilder();
			bool bQuote = false;
			for ( int i = 0; i < s.Length; i++ )
			{
				char ch = s[ i ];
				if ( ch == '\\' && bQuote && i + 1 < s.Length ) { sb.Append( ch ).Append( s[ ++i ] ); continue; }
				if ( ch == '"' ) bQuote = !bQuote;
				if ( !bQuote && ( ch == ' ' || ch == '\t' ) )
				{
					if ( sb.Length > 0 ) arTokens.Add( sb.ToString() );
					sb.Clear();
				}
				else if ( !bQuote && ch == '|' )
				{
					if ( sb.Length > 0 ) arTokens.Add( sb.ToString() );
					sb.Clear();
					arTokens.Add( "|" );
				}
				else sb.Append( ch );
			}
			if ( sb.Length > 0 ) arTokens.Add( sb.ToString() );
			for ( int i = 0; i < arTokens.Count; i++ )
				if ( i == 1 && ( arTokens[ 0 ] == "object" || arTokens[ 0 ] == "template" || arTokens[ 0 ] == "clip" ) ) arTokens[ i ] = Unquote( arTokens[ i ] );
			return arTokens;
		}

		static List<List<string>> SplitSegments( List<string> arTokens )
		{
			List<List<string>> arSegs = new List<List<string>> { new List<string>() };
			foreach ( string t in arTokens )
				if ( t == "|" ) arSegs.Add( new List<string>() );
				else arSegs[ arSegs.Count - 1 ].Add( t );
			return arSegs;
		}
	}
}
