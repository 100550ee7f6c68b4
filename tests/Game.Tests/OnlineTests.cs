using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Runs the game server stand-in as its own process on a free loopback port for the online tests.</summary>
public class GameServerProcess : IDisposable
{
	public string szPort;
	Process server;

	public GameServerProcess()
	{
		TcpListener l = new TcpListener( IPAddress.Loopback, 0 );
		l.Start();
		szPort = ( (IPEndPoint)l.LocalEndpoint ).Port.ToString();
		l.Stop();
		server = Process.Start( new ProcessStartInfo( "dotnet", "\"" + Path.Combine( AppContext.BaseDirectory, "GameServer.dll" ) + "\" " + szPort ) { RedirectStandardOutput = true } );
		server.StandardOutput.ReadLine();
	}

	public void Dispose() { server.Kill(); server.WaitForExit(); }
}

public class OnlineTests : GameTest, IClassFixture<GameServerProcess>
{
	GameServerProcess Server;
	static int nNames;

	public OnlineTests( GameServerProcess server ) { Server = server; }

	/// <summary>A fresh player name of 6-20 characters, unique on the running server.</summary>
	static string NewName() { return "p" + Environment.ProcessId + "x" + Interlocked.Increment( ref nNames ); }

	void BootOnline( string szPort = null )
	{
		Environment.SetEnvironmentVariable( "GAME_SERVER_PORT", szPort ?? Server.szPort );
		Boot( "Online" );
	}

	/// <summary>A request from the other player, straight to the server stand-in: its reply line.</summary>
	string Other( params string[] arFields )
	{
		using ( TcpClient c = new TcpClient( "127.0.0.1", int.Parse( Server.szPort ) ) )
		{
			StreamWriter sw = new StreamWriter( c.GetStream() );
			sw.WriteLine( string.Join( "\t", arFields ) );
			sw.Flush();
			return new StreamReader( c.GetStream() ).ReadLine();
		}
	}

	/// <summary>Runs frames until the server's reply has been applied (real time passes for the socket).</summary>
	void Until( Func<bool> f )
	{
		for ( int i = 0; i < 300 && !f(); i++ )
		{
			Thread.Sleep( 10 );
			Do( "wait 0.1" );
		}
		Assert.True( f() );
	}

	/// <summary>Clicks row nRow of the lobby list (or one of its buttons); rows share one name, so the row is named first.</summary>
	void ClickRow( int nRow, string szButton = "" )
	{
		Find( "ScrollableArea_Library/Content" ).transform.GetChild( nRow ).name = "Row";
		Do( "click ScrollableArea_Library/Content/Row" + szButton, "wait 0.1" );
	}

	/// <summary>Another player, registered straight on the server stand-in with the password "pw".</summary>
	string OtherPlayer()
	{
		string szName = NewName();
		Other( "R", szName, "pw", "", "" );
		return szName;
	}

	string Register( string szName = null )
	{
		szName = szName ?? NewName();
		PlayerManager.Instance.Username = szName;
		PlayerManager.Instance.Password = "secret1";
		ClientManager.Instance.LoginClient();
		Assert.Equal( 2, ClientManager.Instance.ClientComm.nResult );
		PlayerManager.Instance.Registered = true;
		return szName;
	}

	/// <summary>Leaves and re-enters the lobby: a new fetch of the messages.</summary>
	void EnterLobby()
	{
		if ( Application.loadedLevelName == "PVPLobby" ) Do( "click Back", "wait 0.1" );
		ClientManager.Instance.LastMessage = -1;
		Do( "click PVP", "wait 0.1" );
		Until( () => Text( "ConnectingScreenGet(Clone)/Text" ) == "\nConnected." );
		Do( "click ConnectingScreenGet(Clone)/OkBtn" );
	}

	[Fact]
	public void RegisterValidatesSucceedsOnceAndLogsIn()
	{
		BootOnline();
		string szName = NewName();
		int nGold = PlayerManager.Instance.TotalGold;
		Do( "click Settings", "wait 0.1", "type User " + szName, "type Pass secret1", "click LoginBtn", "wait 0.1" );
		Do( "type Email nomail", "click RegisterBtn" );
		Assert.Equal( "Your email needs to contain a @.", Text( "3MsgBox(Clone)/Text" ) );
		Do( "click 3MsgBox(Clone)/OkBtn", "type Email a@b.example", "type PIN 12", "click RegisterBtn" );
		Assert.Equal( "Your PIN needs to be exactly four characters.", Text( "3MsgBox(Clone)/Text" ) );
		Do( "click 3MsgBox(Clone)/OkBtn", "type PIN 1234", "click RegisterBtn", "wait 1.1" );
		Assert.Equal( 2, ClientManager.Instance.ClientComm.nResult );
		Assert.StartsWith( "You have successfully registered", Text( "ConnectingScreen(Clone)/Text" ) );
		Assert.Equal( nGold + 150, PlayerManager.Instance.TotalGold );
		Assert.Null( Find( "RegisterMsgBox(Clone)" ) );
		// Logged in as a registered player: the messages are fetched.
		Do( "click ConnectingScreen(Clone)/OkBtn", "click LoginBtn" );
		Until( () => Text( "ConnectingScreenGet(Clone)/Text" ) == "\nConnected." );
		// Registered survives a restart, and logging in again fetches instead of registering.
		PlayerManager.Instance.SaveProfile();
		Restart();
		Assert.True( PlayerManager.Instance.Registered );
		Do( "click Settings", "click LoginBtn" );
		Assert.Null( Find( "RegisterMsgBox(Clone)" ) );
		Until( () => Text( "ConnectingScreenGet(Clone)/Text" ) == "\nConnected." );
		Assert.Empty( Engine.Errors );

		// Another player (own data folder) registering the same name is refused.
		string szDataA = szData;
		szData = Path.Combine( szDataA, "b" );
		BootOnline();
		PlayerManager.Instance.SaveProfile();
		Restart();
		Assert.False( PlayerManager.Instance.Registered );
		Do( "click Settings", "wait 0.1", "type User " + szName, "type Pass secret1", "click LoginBtn", "wait 0.1", "click RegisterBtn", "wait 1.1" );
		Assert.Equal( 0, ClientManager.Instance.ClientComm.nResult );
		Assert.Equal( "Connecting...", Text( "ConnectingScreen(Clone)/Text" ) );
		Assert.False( PlayerManager.Instance.Registered );
		szData = szDataA;
	}

	[Fact]
	public void RegisterWithoutServerSaysUnavailable()
	{
		BootOnline( "1" );
		Do( "click Settings", "wait 0.1", "type User " + NewName(), "type Pass secret1", "click LoginBtn", "wait 0.1", "click RegisterBtn" );
		Do( "wait 1.1" );
		Assert.Equal( -5, ClientManager.Instance.ClientComm.nResult );
		Assert.Equal( "The server is not available. Please try again later.", Text( "ConnectingScreen(Clone)/Text" ) );
		Assert.False( PlayerManager.Instance.Registered );
	}

	[Fact]
	public void LobbyFriendRequestsSentReceivedAcceptedDeclined()
	{
		BootOnline();
		string szMe = Register(), szBob = OtherPlayer(), szCarol = OtherPlayer(), szDave = OtherPlayer();
		Assert.Equal( "1", Other( "D", szBob, "pw", szMe ) );
		Assert.Equal( "1", Other( "D", szCarol, "pw", szMe ) );
		EnterLobby();
		Assert.Equal( new object[] { szBob, szCarol }, ClientManager.Instance.arPendingFriends.ToArray() );
		// The next poll in the lobby comes one interval (300 s) later and opens no connecting screen.
		Assert.Equal( "1", Other( "D", szDave, "pw", szMe ) );
		Do( "wait 301" );
		Until( () => ClientManager.Instance.arPendingFriends.Contains( szDave ) );
		Assert.Null( Find( "ConnectingScreenGet(Clone)" ) );
		Do( "click FriendsTab" );
		// Accept Bob (first row), decline Carol.
		ClickRow( 0, "/Add" );
		Assert.Equal( szBob, ( (Friend)PlayerManager.Instance.arFriends[ 0 ] ).Name );
		Assert.True( ( (Friend)PlayerManager.Instance.arFriends[ 0 ] ).Accepted );
		Assert.EndsWith( "\tG\t1", Other( "M", szBob, "pw" ) );
		ClickRow( 1, "/Subtract" );
		Assert.Equal( new object[] { szDave }, ClientManager.Instance.arPendingFriends.ToArray() );
		Assert.EndsWith( "\tG\t0", Other( "M", szCarol, "pw" ) );
		Assert.Equal( 2, Find( "ScrollableArea_Library/Content" ).GetComponentsInChildren<FriendListObject>().Length );

		// Send requests: a short name, an unknown name, then Carol, who declines.
		Do( "click AddFriend", "type Input short", "click AddBtn" );
		Assert.StartsWith( "A username needs", Text( "MediumMsgBox(Clone)/Text" ) );
		Do( "click MediumMsgBox(Clone)/OkBtn", "type Input nobody" + szMe, "click AddBtn" );
		Assert.StartsWith( "That username does not exist", Text( "MediumMsgBox(Clone)/Text" ) );
		Do( "click MediumMsgBox(Clone)/OkBtn", "type Input " + szCarol, "click AddBtn", "wait 0.1" );
		Assert.Null( Find( "AddFriendBox" ) );
		Assert.False( ( (Friend)PlayerManager.Instance.arFriends[ 1 ] ).Accepted );
		Assert.EndsWith( szMe + "\tD\t", Other( "M", szCarol, "pw" ) );
		Assert.Equal( "1", Other( "G", szCarol, "pw", szMe, "0" ) );
		EnterLobby();
		Assert.Single( PlayerManager.Instance.arFriends );
		Assert.Empty( Engine.Errors );
	}

	[Fact]
	public void LobbyChallengesSentReceivedAcceptedDeclined()
	{
		BootOnline();
		string szMe = Register(), szBob = OtherPlayer(), szCarol = OtherPlayer();
		PlayerManager.Instance.arFriends.Add( new Friend( szBob, 0, 0, true ) );
		EnterLobby();
		ClickRow( 0 );
		Do( "click Challenge" );
		Assert.Equal( "Your challenge to battle " + szBob + " has been sent.", Text( "MediumMsgBox(Clone)/Text" ) );
		Assert.EndsWith( szMe + "\t4\t", Other( "M", szBob, "pw" ) );

		Assert.Equal( "1", Other( "4", szBob, "pw", szMe ) );
		Assert.Equal( "1", Other( "4", szCarol, "pw", szMe ) );
		EnterLobby();
		Do( "click MatchesTab" );
		Assert.Equal( 2, PlayerManager.Instance.arMatches.Count );
		// Bob's challenge (first row) is declined, Carol's accepted.
		ClickRow( 0, "/Subtract" );
		Assert.Single( PlayerManager.Instance.arMatches );
		ClickRow( 0, "/Add" );
		Match m = (Match)PlayerManager.Instance.arMatches[ 0 ];
		Assert.True( m.Name == szCarol && m.Accepted && m.MyTurn && m.PlayerOne );
		Assert.Equal( "              Your Turn", Text( "ScrollableArea_Library/Content/MatchObject(Clone)/AddMsg" ) );
		// Fetched again, nothing comes back twice.
		EnterLobby();
		Assert.Single( PlayerManager.Instance.arMatches );
		Assert.Empty( Engine.Errors );
	}

	[Fact]
	public void MessagesAreAppliedOnceHoweverOftenFetched()
	{
		BootOnline();
		string szMe = Register(), szBob = OtherPlayer();
		Other( "D", szBob, "pw", szMe );
		Other( "3", szBob, "pw", szMe, "CC;1;0;0;8;True/" );
		for ( int i = 0; i < 3; i++ )
		{
			ClientManager.Instance.LastMessage = -1;
			ClientManager.Instance.StartCoroutine( ClientManager.Instance.ClientComm.GetAllMessages() );
			Until( () => ClientManager.Instance.LastMessage != -1 );
		}
		Assert.Single( ClientManager.Instance.arPendingFriends );
		Match m = (Match)Assert.Single( PlayerManager.Instance.arMatches );
		Assert.True( m.Accepted && m.MyTurn && m.Turn == 1 && !m.PlayerOne );
		Assert.Equal( "CC;1;0;0;8;True/", m.OppMessage );
		Assert.Empty( Engine.Errors );
	}

	string szRoot;
	Hashtable mapPlayers = new Hashtable();

	/// <summary>Ends the turn and leaves the match, then boots the other player, logged in, on that player's own data folder
	/// and opens the match from the lobby; each player's matches and saved games are carried over, as when that player's own
	/// program keeps running. A test that switches sets szData back to szRoot at its end.</summary>
	void EndTurnAndSwitchTo( string szName, string szPass )
	{
		Do( "click EndTurnBtn", "wait 1", "click Home", "click HomeMsgBox/YesBtn", "wait 0.1" );
		szRoot = szRoot ?? szData;
		mapPlayers[ PlayerManager.Instance.Username ] = new object[] { szData, PlayerManager.Instance.arMatches, PlayerManager.Instance.arGames };
		object[] arPlayer = (object[])mapPlayers[ szName ] ?? new object[] { Path.Combine( szRoot, szName ), null, null };
		szData = (string)arPlayer[ 0 ];
		BootOnline();
		PlayerManager.Instance.Username = szName;
		PlayerManager.Instance.Password = szPass;
		PlayerManager.Instance.Registered = true;
		if ( arPlayer[ 1 ] != null )
		{
			PlayerManager.Instance.arMatches = (ArrayList)arPlayer[ 1 ];
			PlayerManager.Instance.arGames = (ArrayList)arPlayer[ 2 ];
		}
		EnterLobby();
		PlayMatch();
	}

	static int HandIndex( string szType )
	{
		int n = 0;
		while ( !DeckManager.Instance.getHand( 1 ).getCard( n ).csType.Equals( szType ) ) n++;
		return n;
	}

	/// <summary>Opens the match with the first row of the lobby's match list (Play): Comm Select and the first commander, or straight to the grid.</summary>
	void PlayMatch()
	{
		Do( "click MatchesTab" );
		ClickRow( 0 );
		UnityEngine.Random.seed = 4;
		Do( "click Play", "wait 0.1" );
		if ( Find( "Comm Select(Clone)" ) != null )
		{
			Transform t = Find( "Comm Select(Clone)/Area/Content" ).transform;
			Input.Click( t.GetChild( 0 ).position, 0 );
			Do( "wait 0.1", "click Comm Select(Clone)/StartBtn" );
		}
		Do( "wait 6" );
		Assert.Equal( "GameGrid", Application.loadedLevelName );
	}

	/// <summary>A registered player accepts another player's challenge and opens the match: the first turn is this player's.</summary>
	string NewMatch( out string szBob, params int[] arDeck )
	{
		BootOnline();
		string szMe = Register();
		if ( arDeck.Length > 0 ) SetDeck( 1, arDeck );
		szBob = OtherPlayer();
		Other( "4", szBob, "pw", szMe );
		EnterLobby();
		Do( "click MatchesTab" );
		ClickRow( 0, "/Add" );
		PlayMatch();
		return szMe;
	}

	[Fact]
	public void PvpMatchTurnsLeaveComeBackAndWin()
	{
		string szBob, szMe = NewMatch( out szBob );
		Assert.True( GridManager.Instance.bPlayer1IsCurrent );
		Do( "click MediumMsgBox(Clone)/OkBtn", "wait 1", "click Card0/Card", "wait 1", "click s30", "wait 1" );
		Token t = (Token)Assert.Single( TokenManager.Instance.PlayerTokens );
		string szTurn = ClientManager.Instance.PendingMessage;
		Assert.Equal( "CC;" + t.BaseCard.sCardNumber + ";" + t.BaseCard.sMutationNumber + ";3;0;True/", szTurn );
		Do( "click EndTurnBtn", "wait 1" );
		Assert.Equal( "", ClientManager.Instance.PendingMessage );
		Assert.EndsWith( szMe + "\t3\t" + szTurn, Other( "M", szBob, "pw" ) );
		Assert.False( InputManager.Instance.CurrMatch.MyTurn );

		// Bob places his commander; the poll while waiting fetches it and it is replayed.
		Other( "5", szBob, "pw", szMe, "CC;1;0;3;8;True/" );
		Do( "wait 29" );
		Until( () => TokenManager.Instance.EnemyTokens.Count == 1 );
		Do( "wait 3" );
		Token e = (Token)TokenManager.Instance.EnemyTokens[ 0 ];
		Assert.Equal( 3, e.Row );
		Assert.Equal( 8, e.Col );
		Assert.True( GridManager.Instance.bPlayer1IsCurrent );

		// Leaving mid-match saves the game; coming back through the lobby loads it.
		Do( "click Home", "click HomeMsgBox/YesBtn", "wait 0.1" );
		Assert.Equal( "MainMenu", Application.loadedLevelName );
		EnterLobby();
		PlayMatch();
		t = (Token)Assert.Single( TokenManager.Instance.PlayerTokens );
		e = (Token)Assert.Single( TokenManager.Instance.EnemyTokens );
		Assert.True( t.Row == 3 && t.Col == 0 && e.Row == 3 && e.Col == 8 );

		// Bob's commander steps next to it (as his move would); the win is sent and the match removed.
		Put( e, 3, 1 );
		e.name = "Bob";
		// Bob attacks from there on his turn; the attack is replayed here.
		int nHP = t.sCurrHP;
		Do( "click EndTurnBtn", "wait 1" );
		Other( "5", szBob, "pw", szMe, "A;0;0;H/" );
		Do( "wait 29" );
		Until( () => t.sCurrHP < nHP );
		Do( "wait 3" );
		Assert.True( GridManager.Instance.bPlayer1IsCurrent );
		t.sAccuracy = 100;
		e.sCurrHP = 1;
		Do( "click Bob", "wait 1", "click AttackBtn", "wait 5" );
		Assert.True( PlayerManager.Instance.Won );
		Assert.EndsWith( "\t5\tA;0;0;H/", Other( "M", szBob, "pw" ) );
		Assert.Empty( PlayerManager.Instance.arMatches );
		Assert.Empty( Engine.Errors );
	}

	[Fact]
	public void TurnRecordsWrittenOnOneSideReplayOnTheOther()
	{
		string szBob, szMe = NewMatch( out szBob );
		Do( "click MediumMsgBox(Clone)/OkBtn", "wait 1", "click Card0/Card", "wait 1", "click s30", "wait 1" );
		Do( "click Sir Patric", "wait 1", "click s31", "wait 1", "click MoveBtn", "wait 1" );
		Do( "click Card" + HandIndex( "Character" ) + "/Card", "wait 1", "click s30", "wait 1" );
		Token u = (Token)TokenManager.Instance.PlayerTokens[ 1 ];
		u.name = "U";
		Do( "click U", "wait 1" );
		u.selectAbility( "*Heal*" );
		Do( "wait 1", "click Sir Patric", "wait 1" );
		Token c = (Token)TokenManager.Instance.PlayerTokens[ 0 ];
		Assert.Equal( "CC;1;0;3;0;True/M;0;3;1/CC;" + u.BaseCard.sCardNumber + ";0;3;0;False/TA;1;0;*Heal*;H/", ClientManager.Instance.PendingMessage );
		int nHP = c.sCurrHP, nMoves = u.MovesLeft;

		// Bob, on his own data folder, fetches the first turn and replays it entering the match.
		EndTurnAndSwitchTo( szBob, "pw" );
		Assert.Equal( 2, TokenManager.Instance.EnemyTokens.Count );
		Token c2 = (Token)TokenManager.Instance.EnemyTokens[ 0 ], u2 = (Token)TokenManager.Instance.EnemyTokens[ 1 ];
		Assert.True( c2.Row == 3 && c2.Col == 1 && u2.Row == 3 && u2.Col == 0 );
		Assert.Equal( u.BaseCard.csName, u2.BaseCard.csName );
		Assert.Equal( nHP, c2.sCurrHP );
		Assert.Equal( nMoves, u2.MovesLeft );
		Assert.Empty( Engine.Errors );

		// Bob places his commander and defends; his turn is replayed on the first player's side.
		Do( "wait 3", "click MediumMsgBox(Clone)/OkBtn", "wait 1", "click Card0/Card", "wait 1", "click s38", "wait 1" );
		Token b = (Token)Assert.Single( TokenManager.Instance.PlayerTokens );
		b.name = "B";
		Do( "click B", "wait 1", "click Defend", "wait 1" );
		EndTurnAndSwitchTo( szMe, "secret1" );
		Token b2 = (Token)Assert.Single( TokenManager.Instance.EnemyTokens );
		Assert.True( b2.Row == 3 && b2.Col == 8 && b2.IsDefending && b2.BaseCard.bCommander );
		Assert.Equal( b.BaseCard.csName, b2.BaseCard.csName );
		Do( "wait 3" );

		// A skill card and an item on the commander (selected at the turn's start), replayed on Bob's side.
		int nSkill = HandIndex( "Skill" );
		string szSkill = DeckManager.Instance.getHand( 1 ).getCard( nSkill ).sCardNumber + ";0/";
		Do( "click Card" + nSkill + "/Card", "wait 1", "click Sir Patric", "wait 1", "click Sir Patric", "wait 1" );
		Do( "click Card" + HandIndex( "Equipment" ) + "/Card", "wait 1", "click Sir Patric", "wait 1" );
		c = (Token)TokenManager.Instance.PlayerTokens[ 0 ];
		Equipment q = c.Headpiece ?? c.Chestpiece ?? c.Boots ?? c.Weapon1;
		Assert.Equal( "TC;S;E;0;" + szSkill + "TC;E;E;0;" + q.EquippedCard.sCardNumber + ";0/", ClientManager.Instance.PendingMessage );
		nHP = c.sCurrHP;
		EndTurnAndSwitchTo( szBob, "pw" );
		c2 = (Token)TokenManager.Instance.EnemyTokens[ 0 ];
		Assert.Equal( nHP, c2.sCurrHP );
		Assert.Equal( q.EquippedCard.csName, ( c2.Headpiece ?? c2.Chestpiece ?? c2.Boots ?? c2.Weapon1 ).EquippedCard.csName );
		Assert.Empty( Engine.Errors );
		szData = szRoot;
	}

	/// <summary>This player places the commander, moves it off the spawn square and places a second unit there, Bob places
	/// his commander, and this player's next turn begins with the commander selected.</summary>
	string FirstTurns( out string szBob, params int[] arDeck )
	{
		string szMe = NewMatch( out szBob, arDeck );
		Do( "click MediumMsgBox(Clone)/OkBtn", "wait 1", "click Card0/Card", "wait 1", "click s30", "wait 1" );
		Do( "click Sir Patric", "wait 1", "click s31", "wait 1", "click MoveBtn", "wait 1" );
		Do( "click Card" + HandIndex( "Character" ) + "/Card", "wait 1", "click s30", "wait 1" );
		EndTurnAndSwitchTo( szBob, "pw" );
		Do( "wait 3", "click MediumMsgBox(Clone)/OkBtn", "wait 1", "click Card0/Card", "wait 1", "click s38", "wait 1" );
		EndTurnAndSwitchTo( szMe, "secret1" );
		Do( "wait 3", "click MediumMsgBox(Clone)/OkBtn", "wait 1" );
		return szMe;
	}

	[Fact]
	public void AnEmptyTurnHandsTheTurnToTheOtherPlayer()
	{
		string szBob;
		FirstTurns( out szBob );
		EndTurnAndSwitchTo( szBob, "pw" );
		Do( "wait 3" );
		Assert.True( GridManager.Instance.bPlayer1IsCurrent );
		// His unit is selected as his turn begins, and his move is queued.
		Do( "click MediumMsgBox(Clone)/OkBtn", "wait 1", "click s37", "wait 1", "click MoveBtn", "wait 1" );
		Assert.Equal( "M;0;3;7/", ClientManager.Instance.PendingMessage );
		Assert.Empty( Engine.Errors );
		szData = szRoot;
	}

	/// <summary>The ability window opens on this player's turn; Fortify, Hack and Pass made through it replay alike on Bob's side.</summary>
	[Fact]
	public void AbilitiesFromTheWindowReplayAlike()
	{
		string szBob;
		FirstTurns( out szBob, 4, 29 );
		Do( "click Card" + HandIndex( "Equipment" ) + "/Card", "wait 1", "click Sir Patric", "wait 1" );
		UseAbility( "*Fortify*" );
		UseAbility( "*Hack*" );
		Click( "Weapon2", "Sir Gawain" );
		Token p = (Token)TokenManager.Instance.PlayerTokens[ 0 ], g = (Token)TokenManager.Instance.PlayerTokens[ 1 ];
		UseAbility( "*Pass*" );
		Click( "Sir Patric", "Weapon2" );
		Assert.True( p.IsAbilityActive( 0 ) && p.Shield == null && g.Shield.bHacked );
		int[] arMine = { p.getArmor(), p.MovesLeft, g.getArmor(), g.getAttack(), g.MovesLeft };
		EndTurnAndSwitchTo( szBob, "pw" );
		Token p2 = (Token)TokenManager.Instance.EnemyTokens[ 0 ], g2 = (Token)TokenManager.Instance.EnemyTokens[ 1 ];
		Assert.True( p2.IsAbilityActive( 0 ) && p2.Shield == null && g2.Shield.bHacked );
		Assert.Equal( arMine, new int[] { p2.getArmor(), p2.MovesLeft, g2.getArmor(), g2.getAttack(), g2.MovesLeft } );
		Assert.Empty( Engine.Errors );
		szData = szRoot;
	}

	[Fact]
	public void ARefusedSkillCardIsNotSent()
	{
		string szBob;
		NewMatch( out szBob, 57 );
		Do( "click MediumMsgBox(Clone)/OkBtn", "wait 1", "click Card0/Card", "wait 1", "click s30", "wait 1" );
		string szTurn = ClientManager.Instance.PendingMessage;
		int nHand = DeckManager.Instance.getHand( 1 ).getHandTotal();
		// The card is picked (the stat sheet rolls up), the unit selected and clicked again to take the card: Wind Down on the
		// unit whose turn it is is refused.
		Do( "click Card0/Card", "wait 2", "click Sir Patric", "wait 1", "click Sir Patric", "wait 1" );
		Assert.Equal( nHand, DeckManager.Instance.getHand( 1 ).getHandTotal() );
		Assert.Equal( szTurn, ClientManager.Instance.PendingMessage );
		EndTurnAndSwitchTo( szBob, "pw" );
		Assert.Equal( 0, ( (Token)TokenManager.Instance.EnemyTokens[ 0 ] ).sMovDebuff );
		Assert.Empty( Engine.Errors );
		szData = szRoot;
	}
}
