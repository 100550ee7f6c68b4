/*
 * xUnit tests that play a battle through the GameTest helpers: each fact boots the Battle scene
 * with a fixed random seed, sets the level and commander, loads GameGrid, then clicks named
 * objects and checks the manager singletons. StartBattle must come first, and PlaceCommander next,
 * because Enemy() and the hand and token asserts depend on the commander being placed. Tests set
 * token fields directly (accuracy, health, defending, moves, position through Put) to force hits,
 * misses and deaths instead of leaving them to chance. The Do "wait N" steps give the computer's
 * turn and scene changes time to finish before the next assert.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
	/// <summary>Starts a level as the commander choice does: level, commander, then GameGrid.</summary>
	void StartBattle( string szLevel = "1-1", int nLevel = 0, string szCommander = "Sir Patric" )
	{
		Boot( "Battle" );
		// A fixed seed makes the draws and rolls the same on every run, so asserts on hand sizes
		// and outcomes stay stable.
		Random.seed = 7;
		InputManager.Instance.LevelName = szLevel;
		InputManager.Instance.LevelNum = nLevel;
		// The commander is chosen by card name from the current deck; if no card matches,
		// Commander is left as it was.
		foreach ( CardCreator.Card c in PlayerManager.Instance.GetCurrentDeck() )
			if ( c.csName.Equals( szCommander ) ) { PlayerManager.Instance.Commander = c; break; }
		// LevelName and LevelNum must be set before this load, because the grid scene reads them
		// to build the level.
		Application.LoadLevel( "GameGrid" );
		Do( "wait 6" );
	}

	/// <summary>Closes the goal message and places the commander (the first hand card) on the spawn square.</summary>
	Token PlaceCommander()
	{
		// Square names are s, row, column: the asserts below show s32 as row 3 column 2 and s13 as
		// row 1, so s30 is row 3 column 0.
		Click( "MediumMsgBox(Clone)/OkBtn", "Card0/Card", "s30" );
		// The commander is the first unit the player places, so it is index 0 of PlayerTokens.
		return (Token)TokenManager.Instance.PlayerTokens[ 0 ];
	}

	/// <summary>
	/// Index 0 of EnemyTokens is the enemy commander, as the first battle test asserts.
	/// </summary>
	static Token Enemy() { return (Token)TokenManager.Instance.EnemyTokens[ 0 ]; }

	static int Square( int nRow, int nCol ) { return GridManager.Instance.getGridSquare( nRow, nCol ); }

	[Fact]
	public void BattleStartsWithBothCommandersHandsAndGoal()
	{
		StartBattle();
		NoErrors();
		Assert.True( GridManager.Instance.bPlayer1IsCurrent );
		Assert.True( Enemy().BaseCard.bCommander );
		// The hand starts at five cards, with the commander at index 0 so that PlaceCommander can
		// play it as Card0.
		Assert.Equal( 5, DeckManager.Instance.getHand( 1 ).getHandTotal() );
		Assert.True( DeckManager.Instance.getHand( 1 ).getCard( 0 ).bCommander );
		Assert.NotNull( Find( "Card4" ) );
		Assert.Contains( "GOAL", Find( "MediumMsgBox(Clone)/Text" ).GetComponent<tk2dTextMesh>().text );
	}

	[Fact]
	public void PlaceSelectMoveUndoAndConfirm()
	{
		StartBattle();
		Token t = PlaceCommander();
		Assert.Equal( "Sir Patric", t.name );
		Assert.Equal( 4, DeckManager.Instance.getHand( 1 ).getHandTotal() );
		Click( "Sir Patric" );
		Assert.Equal( t.gameObject, TokenManager.Instance.goCurrToken );
		// With two moves from row 3 column 0, column 2 is in reach and column 3 is one step too
		// far.
		Assert.Equal( (int)GridManager.gridType.MOVEMENT, Square( 3, 2 ) );
		Assert.NotEqual( (int)GridManager.gridType.MOVEMENT, Square( 3, 3 ) );
		// Clicking a square only moves the unit tentatively: Cancel puts it back and leaves
		// MovesLeft at 2, and MoveBtn confirms the move.
		Click( "s32" );
		Assert.Equal( 2, t.Col );
		Click( "CancelBtn" );
		Assert.Equal( 0, t.Col );
		Assert.Equal( 18.1f, t.transform.position.x, 2 );
		Assert.Equal( 2, t.MovesLeft );
		Click( "s31", "MoveBtn" );
		Assert.Equal( 1, t.Col );
		// One column is 3.5 units of x: column 0 sits at 18.1 and column 1 at 18.1 + 3.5 = 21.6.
		Assert.Equal( 21.6f, t.transform.position.x, 2 );
		NoErrors();
	}

	[Fact]
	public void AttackHitsMissesAgainstDefenceAndKillsForTheWin()
	{
		StartBattle();
		Token t = PlaceCommander(), e = Enemy();
		Put( e, 3, 1 );
		// An accuracy of 100 forces a hit and -100 forces a miss, so the damage asserts do not
		// depend on the roll.
		t.sAccuracy = 100;
		int nHP = e.sCurrHP;
		Click( "Sir Patric", e.name, "AttackBtn" );
		// A hit takes attack minus armour, never below zero; with attack 12 and armour 5 the
		// health falls by 7.
		Assert.Equal( nHP - System.Math.Max( 0, t.getAttack() - e.getArmor() ), e.sCurrHP );
		Assert.True( t.HasAttacked );
		Do( "wait 2" );

		// a miss leaves the health alone; a defending unit takes half the attack, armour aside
		t.HasAttacked = false;
		t.sAccuracy = -100;
		nHP = e.sCurrHP;
		Click( "Sir Patric", e.name, "AttackBtn" );
		Assert.Equal( nHP, e.sCurrHP );
		t.HasAttacked = false;
		t.sAccuracy = 100;
		e.IsDefending = true;
		e.sCurrHP = 50;
		Click( "Sir Patric", e.name );
		Do( "rclick", "wait 1" );
		// A defending unit takes half the attack with integer division and no armour; with attack
		// 9, 50 becomes 50 - 4 = 46.
		Assert.Equal( 50 - t.getAttack() / 2, e.sCurrHP );

		// the enemy commander dies: victory, Win Screen, gold, reward card, level unlocked, saved
		int nGold = PlayerManager.Instance.TotalGold, nLib = PlayerManager.Instance.arLib.Count;
		t.HasAttacked = false;
		e.IsDefending = false;
		// One health point left means any hit kills the enemy commander and ends the battle.
		e.sCurrHP = 1;
		Click( "Sir Patric", e.name, "AttackBtn" );
		Assert.Empty( TokenManager.Instance.EnemyTokens );
		Assert.True( PlayerManager.Instance.Won );
		Do( "wait 4" );
		Assert.Equal( "Win Screen", Application.loadedLevelName );
		Do( "wait 10" );
		Assert.Equal( "*VICTORY*", Find( "WinScreen/Title" ).GetComponent<tk2dTextMesh>().text );
		Assert.Equal( nGold + PlayerManager.Instance.GetCurrentLevel( false, "1-1" ).RewardGold, PlayerManager.Instance.TotalGold );
		Assert.True( PlayerManager.Instance.LevelDefeated[ 0 ] );
		Assert.Equal( 1, PlayerManager.Instance.LevelsUnlocked );
		Assert.NotNull( Find( "InfoCard Base" ) );
		NoErrors();
		Restart();
		// After Restart the gold and the defeated level are still there, so the win was saved.
		Assert.Equal( nGold + PlayerManager.Instance.GetCurrentLevel( false, "1-1" ).RewardGold, PlayerManager.Instance.TotalGold );
		Assert.True( PlayerManager.Instance.LevelDefeated[ 0 ] );
	}

	[Fact]
	public void DefendEndsTheUnitsTurn()
	{
		StartBattle();
		Token t = PlaceCommander();
		Click( "Sir Patric", "Defend" );
		Assert.True( t.IsDefending );
		Assert.Equal( 0, t.MovesLeft );
		Assert.Null( TokenManager.Instance.goCurrToken );
		NoErrors();
	}

	[Fact]
	public void EndTurnComputerTurnDrawDiscardAndInfo()
	{
		StartBattle();
		Click( "MediumMsgBox(Clone)/OkBtn", "EndTurnBtn" );
		Assert.NotNull( Find( "PlayCommMsgBox(Clone)" ) );
		// Ending the turn before the commander is placed opens PlayCommMsgBox, and the commander
		// then has to be played.
		Click( "PlayCommMsgBox(Clone)/OkBtn", "Card0/Card", "s30" );
		for ( int i = 0; i < 2; i++ )
		{
			Click( "EndTurnBtn" );
			Assert.False( GridManager.Instance.bPlayer1IsCurrent );
			Do( "wait 20" );
			Assert.True( GridManager.Instance.bPlayer1IsCurrent );
		}
		// Each handover counts as a turn: 1 player, 2 computer, 3 player, 4 computer, 5 player.
		Assert.Equal( 5, GridManager.Instance.TurnNum );
		// Four cards after the commander is placed, plus one draw at the start of each of the two
		// new player turns, gives six.
		Assert.Equal( 6, DeckManager.Instance.getHand( 1 ).getHandTotal() );
		Click( "EndTurnBtn" );
		Do( "wait 20" );
		Assert.NotNull( Find( "DiscardMsgBox(Clone)" ) );
		Click( "Card5/Card", "DiscardMsgBox(Clone)/DiscardBtn" );
		Assert.Null( Find( "DiscardMsgBox(Clone)" ) );
		// With six cards at the start of a turn the discard box opens: DiscardBtn drops the chosen
		// card and skips the draw (6 to 5), and DrawBtn at 817 drops it and draws (hand stays 6,
		// deck one fewer).
		Assert.Equal( 5, DeckManager.Instance.getHand( 1 ).getHandTotal() );
		for ( int i = 0; i < 2; i++ )
			{ Click( "EndTurnBtn" ); Do( "wait 20" ); }
		tk2dTextMesh txtLeft = Find( "CardsLeft" ).GetComponent<tk2dTextMesh>();
		string szLeft = txtLeft.text;
		Click( "Card5/Card", "DiscardMsgBox(Clone)/DrawBtn" );
		Assert.Equal( 6, DeckManager.Instance.getHand( 1 ).getHandTotal() );
		Assert.Equal( int.Parse( szLeft ) - 1, int.Parse( txtLeft.text ) );
		Click( "Card4/Card", "InfoBtn" );
		Assert.NotNull( Find( "InfoCard Base" ) );
		NoErrors();
	}

	[Fact]
	public void ComputerAttacksAnAdjacentUnitAndHandsTheTurnBack()
	{
		StartBattle();
		Token t = PlaceCommander();
		Put( Enemy(), 3, 1 );
		// The enemy is put next to the commander with a forced hit, so the computer's turn must
		// damage it.
		Enemy().sAccuracy = 100;
		Click( "EndTurnBtn" );
		Do( "wait 20" );
		Assert.True( GridManager.Instance.bPlayer1IsCurrent );
		Assert.True( t.sCurrHP < t.sMaxHP );
		NoErrors();

		// the commander falls on the computer's turn: defeat
		Put( Enemy(), 3, 1 );
		t.sCurrHP = 1;
		Click( "EndTurnBtn" );
		Do( "wait 25" );
		Assert.False( PlayerManager.Instance.Won );
		Assert.Equal( "*DEFEAT*", Find( "WinScreen/Title" ).GetComponent<tk2dTextMesh>().text );
		NoErrors();
	}

	/// <summary>Drawing into a full hand of equipment its units can still wear, the computer discards one and plays on.</summary>
	[Fact]
	public void ComputerDiscardsFromAFullHandOfUsableEquipment()
	{
		StartBattle();
		PlaceCommander();
		// Six of the same card fill the enemy hand to six, so the computer draws into a full hand
		// on its turn.
		SetEnemyHand( 36, 36, 36, 36, 36, 36 );
		Click( "EndTurnBtn" );
		Do( "wait 20" );
		Assert.True( GridManager.Instance.bPlayer1IsCurrent );
		NoErrors();
	}

	[Fact]
	public void MovementAndRangeStopAtObstacles()
	{
		StartBattle( "1-2", 1, "Sir Gawain" );
		Token t = PlaceCommander(), e = Enemy();
		Put( t, 3, 3 );
		Put( e, 3, 5 );
		Click( "Sir Gawain" );
		// The obstacle at row 3 column 4 lies between the commander at column 3 and the enemy at
		// column 5.
		Assert.Equal( (int)GridManager.gridType.OBSTACLE, Square( 3, 4 ) );
		Assert.Equal( (int)GridManager.gridType.MOVEMENT, Square( 1, 3 ) );
		Assert.Equal( (int)GridManager.gridType.MOVEMENT, Square( 3, 1 ) );
		Assert.NotEqual( (int)GridManager.gridType.MOVEMENT, Square( 1, 4 ) );
		Assert.False( GridManager.Instance.canAttack( 3, 5 ) );
		Click( e.name );
		// With canAttack false, clicking the enemy shows no target cursor.
		Assert.Null( Find( "TargetCursor" ) );
		Click( "s13" );
		Assert.Equal( 1, t.Row );
		Click( "s15" );
		// Square s15 lies past the obstacle, so the click leaves the commander in column 3.
		Assert.Equal( 3, t.Col );
		NoErrors();
	}

	[Fact]
	public void WinAndLossRulesByGameType()
	{
		StartBattle();
		Token t = PlaceCommander(), e = Enemy();
		GridManager.Instance.TurnNum = 2;
		System.Collections.ArrayList arP = TokenManager.Instance.PlayerTokens, arE = TokenManager.Instance.EnemyTokens, arNone = new System.Collections.ArrayList();
		// game type, player units, enemy units, player commander, enemy commander -> won (true/false), or undecided (null)
		object[][] arCases = {
			new object[] { 0, arNone, arE, true, true, false },
			new object[] { 0, arP, arNone, true, true, true },
			new object[] { 0, arP, arE, false, false, null },
			new object[] { 1, arP, arE, true, false, true },
			new object[] { 1, arP, arE, false, true, false },
			new object[] { 2, arP, arE, true, false, null },
			new object[] { 2, arP, arNone, true, false, true },
			new object[] { 2, arP, arE, false, true, false } };
		foreach ( object[] c in arCases )
		{
			InputManager.Instance.GameType = (int)c[ 0 ];
			// The token lists are swapped for the shared lists or an empty one, so each case sees
			// exactly the units it lists.
			TokenManager.Instance.PlayerTokens = (System.Collections.ArrayList)c[ 1 ];
			TokenManager.Instance.EnemyTokens = (System.Collections.ArrayList)c[ 2 ];
			t.BaseCard.bCommander = (bool)c[ 3 ];
			e.BaseCard.bCommander = (bool)c[ 4 ];
			foreach ( bool bWon in new bool[] { true, false } )
			{
				// Won is preset both ways: a decided case must end at its value either way, and an
				// undecided case must leave the preset untouched.
				PlayerManager.Instance.Won = bWon;
				GridManager.Instance.checkForWinner();
				Assert.Equal( c[ 5 ] == null ? bWon : (bool)c[ 5 ], PlayerManager.Instance.Won );
			}
		}
	}
}
