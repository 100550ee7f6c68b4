using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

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

	protected static string Text( string szPath ) { return Find( szPath ).GetComponent<tk2dTextMesh>().text; }

	protected static void NoErrors() { Assert.True( Engine.Errors.Count == 0, string.Join( "\n", Engine.Errors ) ); }

	/// <summary>Clicks each object in turn, giving the sheet and moves a second to finish as a player would.</summary>
	protected void Click( params string[] arNames )
	{
		foreach ( string s in arNames ) Do( "click " + s, "wait 1" );
	}

	/// <summary>The host's click, for one of several objects with the same name (list rows).</summary>
	protected static void Click( GameObject go )
	{
		Input.Click( go.transform.position, 0 );
		Engine.Step();
	}

	/// <summary>The host's click on one object, then two seconds for what it starts.</summary>
	protected static void ClickAt( GameObject go )
	{
		Click( go );
		Engine.RunFor( 2 );
	}

	/// <summary>Ability button, the slot of that name in the window, its select button.</summary>
	protected void UseAbility( string szAbility )
	{
		Click( "AbilityBtn" );
		foreach ( AbilitySlot s in Find( "Ability Select(Clone)" ).GetComponentsInChildren<AbilitySlot>() )
			if ( s.txtOutput.text == szAbility ) ClickAt( s.gameObject );
		Click( "Ability Select(Clone)/SelectBtn" );
	}

	/// <summary>Makes the current deck the commander and the other cards in turn, 20 cards, and chooses the commander.</summary>
	protected static void SetDeck( int nCommander, params int[] arCards )
	{
		ArrayList arDeck = PlayerManager.Instance.GetCurrentDeck();
		arDeck.Clear();
		for ( int i = 0; i < 20; i++ ) arDeck.Add( new CardCreator.Card( LibraryManager.Instance.RetrieveCard( i == 0 ? nCommander : arCards[ i % arCards.Length ], 0 ) ) );
		PlayerManager.Instance.Commander = (CardCreator.Card)arDeck[ 0 ];
	}

	/// <summary>Gives the computer just these cards in hand (test arrangement).</summary>
	protected static void SetEnemyHand( params int[] arCards )
	{
		PlayerHand h = DeckManager.Instance.getHand( 2 );
		while ( h.getHandTotal() > 0 ) { h.cardSelected( 0 ); h.removeCard(); }
		foreach ( int n in arCards ) { h.addCard( LibraryManager.Instance.RetrieveCard( n, 0 ) ); h.DrawnCards++; }
	}

	/// <summary>Sets a unit down on a square as a move leaves it (test arrangement).</summary>
	protected static void Put( Token t, int nRow, int nCol )
	{
		GridManager.Instance.setGridSquare( t.Row, t.Col, 0 );
		GridManager.Instance.OccupySquare( t.Row, t.Col, false );
		t.Row = (short)nRow;
		t.Col = (short)nCol;
		t.OriginRow = -1;
		t.transform.position = GridManager.Instance.getSquare( nRow, nCol ).transform.position + new Vector3( 0, 0, -4 );
		GridManager.Instance.OccupySquare( nRow, nCol, true );
		GridManager.Instance.refreshSquares();
	}

	public void Dispose()
	{
		if ( Directory.Exists( szData ) ) Directory.Delete( szData, true );
	}
}
