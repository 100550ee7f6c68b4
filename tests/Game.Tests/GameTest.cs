using System;
using System.IO;
using UnityEngine;

/// <summary>Boots the game as the host does, on a fresh data folder, with a folder of test scene files.</summary>
public abstract class GameTest : IDisposable
{
	protected string szData = Path.Combine( Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString( "N" ) );
	protected StringWriter Output = new StringWriter();

	protected void Boot( string szSceneFolder = null )
	{
		Host.Boot( szSceneFolder == null ? null : Path.Combine( AppContext.BaseDirectory, "Scenes", szSceneFolder ), szData, Output );
	}

	/// <summary>Boots again on the same data folder: a restart.</summary>
	protected void Restart() { Boot( Engine.SceneDir == null ? null : Path.GetFileName( Engine.SceneDir ) ); }

	protected void Do( params string[] arCommands )
	{
		foreach ( string s in arCommands ) Host.Execute( s );
	}

	protected static GameObject Find( string szPath ) { return GameObject.Find( szPath ); }

	public void Dispose()
	{
		if ( Directory.Exists( szData ) ) Directory.Delete( szData, true );
	}
}
