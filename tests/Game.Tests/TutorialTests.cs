/*
 * Plays the battle tutorial from start to finish with scripted clicks and waits. After each group
 * of steps it checks which line the tutorial has reached. At the end it checks the win screen, the
 * completion flag and that gold is unchanged after a restart. Expect sends plain commands through
 * Do and clicks ability rows directly, while HP reads a unit's current hit points from its Token.
 */
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	/// <summary>Runs the commands (a "slot NAME" clicks that row of the ability window), then checks the tutorial's line count.</summary>
	void Expect( int nLine, params string[] arCommands )
	{
		foreach ( string s in arCommands )
		{
			// A "slot " command clicks every AbilitySlot whose text matches the rest of the
			// string, stepping the engine after each click, so no match clicks nothing.
			if ( !s.StartsWith( "slot " ) ) Do( s );
			else foreach ( AbilitySlot sl in Find( "Ability Select(Clone)" ).GetComponentsInChildren<AbilitySlot>() )
				if ( sl.txtOutput.text == s.Substring( 5 ) ) { Input.Click( sl.transform.position, 0 ); Engine.Step(); }
			Do( "wait 2" );
		}
		// Only the line reached after the whole group is checked, not the line after each command.
		Assert.Equal( nLine, InputManager.Instance.TutorialNum );
	}

	static int HP( string szUnit ) { return Find( szUnit ).GetComponent<Token>().sCurrHP; }

	[Fact]
	public void BattleTutorialFromFirstLineToLast()
	{
		Boot( "Battle" );
		PlayerManager.Instance.TotalGold = 100;
		InputManager.Instance.LevelName = "Tutorial";
		Application.LoadLevel( "GameGrid" );
		Do( "wait 8" );
		// A repeated line number, such as 3 here and on the next call, checks that the step did
		// not advance the tutorial.
		Expect( 2, "click Card1/Card", "click EndTurnBtn", "click s41" );
		Expect( 3, "click Card0/Card" );
		Expect( 3, "click s42" );
		Expect( 4, "click s41" );
		Expect( 5, "click Sir Patric" );
		Expect( 5, "click s42" );
		Expect( 6, "click s31" );
		Expect( 7, "click Card1/Card", "click s41" );
		Expect( 8, "click Sow", "click s43" );
		Expect( 9, "click Card0/Card", "click s41" );
		Expect( 10, "click Sir Gawain", "click s32" );
		Expect( 10, "click AttackBtn", "click Defend" );
		Expect( 11, "click EndTurnBtn", "wait 20" );
		Expect( 12, "click Card0/Card" );
		Expect( 13, "click Sir Patric" );
		Expect( 14, "click AbilityBtn", "slot *Hack*", "click Ability Select(Clone)/SelectBtn" );
		Expect( 15, "click Weapon1" );
		Expect( 16, "click Sir Gawain" );
		Expect( 17, "click AbilityBtn", "slot *Pass*", "click Ability Select(Clone)/SelectBtn" );
		Expect( 18, "click Sir Patric" );
		Expect( 19, "click Weapon1" );
		Expect( 20, "click InfoBtn" );
		Expect( 21, "click Card Info Fade(Clone)" );
		Expect( 22, "click Sow", "click s33", "click Gwyllgi" );
		Expect( 23, "click AttackBtn" );
		Assert.Equal( 20, HP( "Gwyllgi" ) );
		Expect( 24, "click Sir Gawain" );
		Expect( 25, "click Gwyllgi" );
		Expect( 26, "click AttackBtn" );
		// Sow's attack left Gwyllgi at 20, so any Gawain damage must lower it.
		Assert.True( HP( "Gwyllgi" ) < 20 );
		Expect( 27, "click EndTurnBtn", "wait 20" );
		Assert.True( HP( "Sow" ) < 18 );
		Expect( 28, "click Card2/Card" );
		Expect( 29, "click Sow", "click Sow" );
		// The card on Sow restores it to 18 after the enemy turn lowered it.
		Assert.Equal( 18, HP( "Sow" ) );
		Expect( 30, "click s43" );
		Expect( 31, "click Gwyllgi", "click AttackBtn" );
		Expect( 32, "click Sir Gawain" );
		Expect( 33, "click Defend" );
		Expect( 34, "click Card0/Card", "click Sir Patric", "click Sir Patric", "click Card0/Card", "click Sir Patric" );
		Expect( 35, "click AbilityBtn", "slot *Hack*", "click Ability Select(Clone)/SelectBtn", "click Weapon1", "click s33" );
		Expect( 36, "click Gwyllgi" );
		Do( "rclick", "wait 5" );
		Assert.Equal( "Win Screen", Application.loadedLevelName );
		Assert.True( PlayerManager.Instance.TutorialComplete );
		Assert.True( Engine.Errors.Count == 0, string.Join( "\n", Engine.Errors ) );
		Do( "wait 20" );
		// The completion flag and the 100 gold set before loading must both survive a restart.
		Restart();
		Assert.True( PlayerManager.Instance.TutorialComplete );
		Assert.Equal( 100, PlayerManager.Instance.TotalGold );
	}
}
