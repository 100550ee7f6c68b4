using UnityEngine;
using Xunit;

public class AbilityTests : GameTest
{
	string szLevel = "1-1", szSpawn = "s30";
	int nLevelNum;

	/// <summary>Starts the level with the commander and the other cards in turn (seeded draw), and places the commander on the spawn square.</summary>
	void StartBattle( int nCommander, params int[] arCards )
	{
		Boot( "Battle" );
		InputManager.Instance.LevelName = szLevel;
		InputManager.Instance.LevelNum = nLevelNum;
		SetDeck( nCommander, arCards );
		Random.seed = 1;
		Application.LoadLevel( "GameGrid" );
		Do( "wait 6" );
		Click( "MediumMsgBox(Clone)/OkBtn", "Card0/Card", szSpawn );
	}

	/// <summary>Clicks the hand card of that name.</summary>
	static void Pick( string szCard )
	{
		for ( int i = 0; i < 6; i++ )
		{
			GameObject go = Find( "Card" + i + "/Card" );
			if ( go != null && go.GetComponent<HandCard>().card.csName == szCard ) { ClickAt( go ); return; }
		}
		Assert.Fail( "no " + szCard + " in hand" );
	}

	/// <summary>Ends the turn and lets the computer play its turn.</summary>
	void EndTurn()
	{
		Click( "EndTurnBtn" );
		Do( "wait 20" );
		Assert.True( GridManager.Instance.bPlayer1IsCurrent );
	}


	static Token Unit( string szName ) { return Find( szName ).GetComponent<Token>(); }
	static Token Enemy { get { return (Token)TokenManager.Instance.EnemyTokens[ 0 ]; } }

	/// <summary>The attack abilities from the window: the flashed target is hit (Front Flip lands behind it).</summary>
	[Theory]
	[InlineData( 3, "Mordrid", "*Pierce*" )]
	[InlineData( 16, "Funny Tom", "*Front Flip*" )]
	[InlineData( 8, "Steam Hulk", "*Sweep Attack*" )]
	public void AttackAbilityFromTheWindow( int nCommander, string szUnit, string szAbility )
	{
		StartBattle( nCommander, 58 );
		Token t = Unit( szUnit ), e = Enemy;
		Put( e, 3, 1 );
		t.sAccuracyMod += 100;
		Click( szUnit );
		int nHP = e.sCurrHP;
		UseAbility( szAbility );
		Assert.True( TokenManager.Instance.AbilityActive );
		Do( "click " + e.name, "wait 3" );
		Assert.True( e.sCurrHP < nHP );
		Assert.Equal( szAbility == "*Front Flip*" ? 2 : 0, t.Col );
		Assert.Equal( 0, t.MovesLeft );
		NoErrors();
	}

	/// <summary>Liven Up gives each adjacent ally one more move when it is next selected.</summary>
	[Fact]
	public void LivenUpGivesAdjacentAlliesAMove()
	{
		StartBattle( 20, 24 );
		Put( Unit( "Bard" ), 2, 0 );
		Pick( "Farmer" );
		Click( "s30", "Bard" );
		UseAbility( "*Liven Up*" );
		Assert.True( Unit( "Bard" ).IsAbilityActive( 7 ) );
		Click( "Bard", "Farmer" );
		Assert.Equal( 3, Unit( "Farmer" ).MovesLeft );
		NoErrors();
	}

	[Fact]
	public void HackAndPassAnItem()
	{
		StartBattle( 4, 1, 39 );
		Token g = Unit( "Sir Gawain" );
		Put( g, 2, 0 );
		Pick( "Sir Patric" );
		Click( "s30" );
		Token p = Unit( "Sir Patric" );
		EndTurn();
		Click( "Sir Patric" );
		Pick( "Cap" );
		Click( "Sir Patric" );
		Assert.Equal( "Cap", p.Headpiece.EquippedCard.csName );
		int nArmor = p.getArmor(), nAttack = p.getAttack(), nHP = p.getMaxHP(), nAcc = p.getAccuracy();
		UseAbility( "*Hack*" );
		Click( "Head" );
		Assert.True( p.Headpiece.bHacked );
		Assert.True( p.getArmor() + p.getAttack() + p.getMaxHP() + p.getAccuracy() > nArmor + nAttack + nHP + nAcc );
		Click( "Sir Patric", "Sir Gawain" );
		UseAbility( "*Pass*" );
		Click( "Sir Patric", "Head" );
		Assert.Null( p.Headpiece );
		Assert.Equal( "Cap", g.Headpiece.EquippedCard.csName );
		NoErrors();
	}

	[Fact]
	public void HealAnAlly()
	{
		StartBattle( 23, 24 );
		Token a = Unit( "Apothecary" );
		Put( a, 2, 0 );
		Pick( "Farmer" );
		Click( "s30" );
		Token f = Unit( "Farmer" );
		f.sCurrHP -= 10;
		Click( "Apothecary" );
		UseAbility( "*Heal*" );
		Click( "Farmer" );
		Assert.Equal( f.getMaxHP() - 10 + f.getMaxHP() / 4, f.sCurrHP );
		NoErrors();
	}

	[Fact]
	public void BombAssaultWithAnExplosive()
	{
		StartBattle( 7, 41 );
		EndTurn();
		Token t = Unit( "Steamunculus" ), e = Enemy;
		Click( "Card0/Card", "Steamunculus" );
		Assert.True( t.GB );
		Put( e, 3, 1 );
		t.sAccuracyMod += 100;
		int nHP = e.sCurrHP;
		UseAbility( "*Bomb Assault*" );
		Do( "click " + e.name, "wait 3" );
		Assert.True( e.sCurrHP < nHP );
		NoErrors();
	}

	[Fact]
	public void EquipAndDualWield()
	{
		StartBattle( 21, 49 );
		Token t = Unit( "Bandit" );
		Click( "Bandit", "Card0/Card", "Bandit" );
		Assert.Null( t.Weapon1 );
		Assert.Contains( "first turn", Find( "3MsgBox(Clone)/Text" ).GetComponent<tk2dTextMesh>().text );
		Click( "3MsgBox(Clone)/OkBtn" );
		EndTurn();
		Click( "Card0/Card", "Bandit", "Card0/Card", "Bandit" );
		Assert.Equal( "Dagger", t.Weapon1.EquippedCard.csName );
		Assert.Equal( "Dagger", t.Weapon2.EquippedCard.csName );
		int nHand = DeckManager.Instance.getHand( 1 ).getHandTotal();
		Click( "Card0/Card", "Bandit" );
		Assert.Equal( nHand - 1, DeckManager.Instance.getHand( 1 ).getHandTotal() );
		Click( "DualWieldWindow/OkBtn" );
		Assert.NotNull( Find( "DualWieldWindow" ) );
		Click( "DualWieldWindow/Weapon2", "DualWieldWindow/OkBtn" );
		Assert.Null( Find( "DualWieldWindow" ) );
		Assert.Equal( 0, InputManager.Instance.DWWeaponChoice );
		Assert.Equal( "Dagger", t.Weapon2.EquippedCard.csName );
		NoErrors();
	}

	/// <summary>A weapon that replaces another takes the old one's accuracy bonus with it.</summary>
	[Fact]
	public void ReplacedWeaponTakesItsAccuracyAway()
	{
		StartBattle( 1, 52, 49 );
		Token p = Unit( "Sir Patric" );
		EndTurn();
		int nAcc = p.getAccuracy();
		Pick( "Mandolin" );
		Click( "Sir Patric" );
		Assert.Equal( nAcc + 5, p.getAccuracy() );
		Pick( "Dagger" );
		Click( "Sir Patric" );
		Assert.Equal( "Dagger", p.Weapon1.EquippedCard.csName );
		Assert.Equal( nAcc, p.getAccuracy() );
		NoErrors();
	}

	/// <summary>Four moves make each path once.</summary>
	[Fact]
	public void FourMovesMakeEachPathOnce()
	{
		StartBattle( 5, 58 );
		Pick( "Wind Up" );
		Click( "Morgana", "Morgana" );
		Assert.Equal( 4, Unit( "Morgana" ).MovesLeft );
		System.Collections.Generic.HashSet<string> arPaths = new System.Collections.Generic.HashSet<string>();
		foreach ( System.Collections.ArrayList path in GridManager.Instance.MovePaths )
		{
			string szPath = "";
			foreach ( Coord c in path ) szPath += c.Row + "," + c.Col + " ";
			Assert.True( arPaths.Add( szPath ), szPath );
		}
		NoErrors();
	}

	/// <summary>The computer's healer heals an ally next to it, not a kissed one across the field.</summary>
	[Fact]
	public void ComputerHealerLeavesAFarAllyAlone()
	{
		szLevel = "3-2";
		szSpawn = "s10";
		nLevelNum = 15;
		StartBattle( 5, 58 );
		Token a = Unit( "Apothecary" ), e = null;
		foreach ( Token t in TokenManager.Instance.EnemyTokens ) if ( t != a ) e = t;
		Put( a, 6, 8 );
		Put( e, 1, 1 );
		e.sCurrHP -= 8;
		Click( "Morgana" );
		UseAbility( "*Kiss*" );
		ClickAt( e.gameObject );
		Assert.True( e.Kissed );
		int nHP = e.sCurrHP;
		EndTurn();
		Assert.Equal( nHP, e.sCurrHP );
		NoErrors();
	}

	/// <summary>The computer's status card is used once: on its turncloaked unit, not again on the slowed one.</summary>
	[Fact]
	public void ComputerUsesAStatusCardOnce()
	{
		StartBattle( 5, 57 );
		EndTurn();
		Token e = Enemy, e2 = (Token)TokenManager.Instance.EnemyTokens[ 1 ];
		Put( e, 3, 1 );
		UseAbility( "*Cognition*" );
		ClickAt( e.gameObject );
		Assert.True( TokenManager.Instance.PlayerTokens.Contains( e ) );
		Pick( "Wind Down" );
		ClickAt( e2.gameObject );
		Assert.Equal( 1, e2.sMovDebuff );
		SetEnemyHand( 70 );
		EndTurn();
		Assert.Equal( 1, e2.sMovDebuff );
		NoErrors();
	}

	[Fact]
	public void SkillCardOnAllyAndOnEnemy()
	{
		StartBattle( 1, 58, 57 );
		Token p = Unit( "Sir Patric" ), e = Enemy;
		Pick( "Wind Down" );
		Click( "Sir Patric", "Sir Patric" );
		Assert.Equal( 2, p.MovesLeft );
		Pick( "Wind Down" );
		Pick( "Wind Up" );
		Click( "Sir Patric", "Sir Patric" );
		Assert.Equal( 3, p.MovesLeft );
		Click( "Sir Patric" );
		Pick( "Wind Down" );
		Click( e.name );
		Assert.Equal( 1, e.sMovDebuff );
		NoErrors();
	}

	/// <summary>Fortify lasts until the unit's next turn, through a Hack in between.</summary>
	[Fact]
	public void FortifyLastsTheTurnThroughAHack()
	{
		StartBattle( 1, 29 );
		EndTurn();
		Token t = Unit( "Sir Patric" );
		Click( "Card0/Card", "Sir Patric" );
		int nArmor = t.getArmor();
		UseAbility( "*Fortify*" );
		Assert.Equal( nArmor + 3, t.getArmor() );
		UseAbility( "*Hack*" );
		Click( "Weapon2" );
		Assert.True( t.Shield.bHacked );
		Assert.True( t.IsAbilityActive( 0 ) );
		nArmor = t.getArmor();
		EndTurn();
		Assert.Equal( nArmor - 3, t.getArmor() );
		NoErrors();
	}

	/// <summary>Pressure gives up this turn; the next attack is a sure hit for half again the attack.</summary>
	[Fact]
	public void PressureMakesTheNextAttackASureStrongerHit()
	{
		StartBattle( 3, 58 );
		Token t = Unit( "Mordrid" ), e = Enemy;
		Click( "Mordrid" );
		UseAbility( "*Pressure*" );
		Assert.Equal( 0, t.MovesLeft );
		EndTurn();
		Put( e, 3, 1 );
		t.sAccuracyMod -= 100;
		int nHP = e.sCurrHP;
		Assert.Equal( 14, t.getAttack() );
		Click( e.name, "AttackBtn" );
		Assert.Equal( nHP - 14 + e.getArmor(), e.sCurrHP );
		Assert.False( t.Pressurized );
		NoErrors();
	}

	/// <summary>A kissed unit sits out its side's next turn, then acts again.</summary>
	[Fact]
	public void KissedEnemySitsOutItsTurn()
	{
		StartBattle( 5, 58 );
		Token t = Unit( "Morgana" ), e = Enemy;
		Put( e, 3, 1 );
		e.sAccuracyMod += 100;
		Click( "Morgana" );
		UseAbility( "*Kiss*" );
		Click( e.name );
		Assert.True( e.Kissed );
		EndTurn();
		Assert.Equal( t.getMaxHP(), t.sCurrHP );
		Assert.Equal( 1, e.Col );
		EndTurn();
		Assert.False( e.Kissed );
		Assert.True( t.sCurrHP < t.getMaxHP() );
		NoErrors();
	}

	/// <summary>Cognition brings the enemy over to the player's side until the player's next turn.</summary>
	[Fact]
	public void CognitionLendsTheEnemyForOneTurn()
	{
		StartBattle( 5, 58 );
		Token e = Enemy;
		Put( e, 3, 1 );
		Click( "Morgana" );
		UseAbility( "*Cognition*" );
		Click( e.name );
		Assert.True( TokenManager.Instance.PlayerTokens.Contains( e ) );
		EndTurn();
		Assert.True( TokenManager.Instance.EnemyTokens.Contains( e ) );
		Assert.False( e.bPlayerOwned );
		NoErrors();
	}

	/// <summary>Winning the last level shows the closing journal, whose button leads on to the Win Screen, which gives the level's rewards.</summary>
	[Fact]
	public void LastLevelWinShowsTheClosingJournal()
	{
		szLevel = "6-7";
		szSpawn = "s10";
		nLevelNum = 41;
		StartBattle( 1, 58 );
		Token t = Unit( "Sir Patric" ), e = Enemy;
		Put( e, 1, 1 );
		e.sCurrHP = 1;
		t.sAccuracyMod += 100;
		Click( "Sir Patric", e.name, "AttackBtn" );
		Do( "wait 3" );
		Assert.Contains( "We stopped Morgana", Find( "JournalEnd(Clone)/Entry" ).GetComponent<tk2dTextMesh>().text );
		Click( "JournalEnd(Clone)/OkBtn" );
		Assert.Equal( "Win Screen", Application.loadedLevelName );
		Do( "wait 20" );
		Assert.True( PlayerManager.Instance.LevelDefeated[ 41 ] );
		NoErrors();
	}
}
