/*
 * Boots the game into its menus and plays through them with simulated clicks and keys, checking
 * scenes, message texts and the profile held by PlayerManager. Each test starts without a saved
 * profile, so the starter library and deck are known. Restart then shows which changes were saved.
 * Rows reads the rows of a scroll area in order, so a row's index follows the current sort.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Start-up, the saved profile, the menus, settings, the deck editor, level select and the start of a mission.</summary>
public class MenuTests : GameTest
{
	static PlayerManager PM { get { return PlayerManager.Instance; } }

	/// <summary>
	/// Returns the direct children in hierarchy order, so after a sort, index 0 is the first listed
	/// row.
	/// </summary>
	static GameObject[] Rows( string szArea )
	{
		Transform t = Find( szArea ).transform;
		GameObject[] ar = new GameObject[ t.childCount ];
		for ( int i = 0; i < ar.Length; i++ ) ar[ i ] = t.GetChild( i ).gameObject;
		return ar;
	}

	[Fact]
	public void BootWithoutProfileGivesStarterDeckClientAndMenuMusic()
	{
		Boot( "Menus" );
		// With no saved profile, the starter library has 12 entries, deck 1 is full at 20 cards,
		// all six episodes are owned and music volume is 10.
		Assert.Equal( 12, PM.arLib.Count );
		Assert.Equal( 20, PM.arPlayerDeck1.Count );
		Assert.Equal( 6, PM.EpisodesOwned );
		Assert.Equal( 10, PM.BGMVolume );
		Assert.True( ClientManager.Instance );
		Assert.Equal( "Menu", SoundManager.Instance.Source1.clip.name );
		Assert.True( SoundManager.Instance.Source1.isPlaying );
		// Booting alone writes no profile file.
		Assert.False( File.Exists( Path.Combine( szData, "Profile.stmpp" ) ) );
		Assert.Empty( Engine.Errors );
		Do( "quit" );
		Assert.True( Engine.QuitRequested );
	}

	[Fact]
	public void ProfileSavedBySettingsComesBackAfterRestart()
	{
		Boot( "Menus" );
		PM.TotalGold = 321;
		PM.TutorialComplete = PM.SmithComplete = PM.Deck3Unlocked = true;
		PM.LevelsUnlocked = 5;
		PM.LevelDefeated[ 42 ] = true;
		LibraryCard l = LibraryManager.Instance.RetrieveLibCard( 24, 0 );
		l.Copies = 3;
		PM.CurrentDeckNum = 3;
		// With deck 3 current, AddORRemoveCurrDeck(true) puts one copy into deck 3, which must
		// still be there after restart.
		l.AddORRemoveCurrDeck( true );
		// Escape opens the settings box, and its buttons lower music to 9 and effects to 8. Every
		// change above must come back after the restart.
		Do( "key escape", "click SettingsMsgBoxMain(Clone)/BGMDown", "click SettingsMsgBoxMain(Clone)/SFXDown", "click SettingsMsgBoxMain(Clone)/SFXDown" );
		Assert.Empty( Engine.Errors );
		Restart();
		Assert.Equal( 321, PM.TotalGold );
		Assert.True( PM.TutorialComplete && PM.SmithComplete && PM.Deck3Unlocked && PM.LevelDefeated[ 42 ] );
		Assert.Equal( 5, PM.LevelsUnlocked );
		Assert.Equal( 3, PM.CurrentDeckNum );
		Assert.Equal( 12, PM.arLib.Count );
		Assert.Equal( 20, PM.arPlayerDeck1.Count );
		Assert.Single( PM.arPlayerDeck3 );
		Assert.Equal( 3, LibraryManager.Instance.RetrieveLibCard( 24, 0 ).Copies );
		Assert.Equal( 9, PM.BGMVolume );
		Assert.Equal( 8, PM.SFXVolume );
		// A music volume of 9 out of 10 shows as 0.9 on Source1.
		Assert.Equal( 0.9f, SoundManager.Instance.Source1.volume, 3 );
		Assert.True( ClientManager.Instance );
		Assert.Empty( Engine.Errors );
	}

	[Fact]
	public void MainMenuButtonsBackAndEscapeMoveBetweenScenes()
	{
		Boot( "Menus" );
		Do( "click Menu/Levels" );
		Assert.Equal( "LevelSelect", Application.loadedLevelName );
		Do( "key escape" );
		// Escape in level select asks before going home instead of leaving at once.
		Assert.NotNull( Find( "HomeMsgBox/YesBtn" ) );
		Do( "key escape", "click HomeMsgBox/NoBtn" );
		Assert.Null( Find( "HomeMsgBox" ) );
		Do( "click LevelSelect/Back", "click HomeMsgBox/YesBtn" );
		Assert.Equal( "MainMenu", Application.loadedLevelName );
		Do( "click Menu/Decks" );
		Assert.Equal( "DeckEditor", Application.loadedLevelName );
		Do( "click DeckEditor/Back" );
		Assert.Equal( "MainMenu", Application.loadedLevelName );
		Do( "click Menu/Cogsmith" );
		// Until the battle tutorial is done, the Cogsmith button only shows this refusal.
		Assert.Equal( "You must complete the tutorial before accessing card leveling and card creating.", Text( "MediumMsgBox(Clone)/Text" ) );
		Do( "click MediumMsgBox(Clone)/OkBtn" );
		// The leveling and creation tutorials are the cogsmith jobs; here they are done.
		PM.TutorialComplete = PM.SmithComplete = PM.MeldComplete = true;
		foreach ( string s in new string[] { "Leveling:Card Leveling", "Meld:CardMeld" } )
		{
			Do( "click Menu/Cogsmith" );
			Assert.Equal( "Cogsmith", Application.loadedLevelName );
			Do( "click Cogsmith/" + s.Split( ':' )[ 0 ] );
			Assert.Equal( s.Split( ':' )[ 1 ], Application.loadedLevelName );
			Do( "key escape", "click HomeMsgBox/YesBtn" );
			Assert.Equal( "MainMenu", Application.loadedLevelName );
		}
		foreach ( string s in new string[] { "Store:Store", "PVP:PVPLobby", "Credits:Credits" } )
		{
			Do( "click Menu/" + s.Split( ':' )[ 0 ] );
			Assert.Equal( s.Split( ':' )[ 1 ], Application.loadedLevelName );
			Do( "key escape", "click HomeMsgBox/YesBtn" );
		}
		Assert.Equal( "MainMenu", Application.loadedLevelName );
		Do( "click Menu/Credits", "click Credits/Home" );
		Assert.Equal( "MainMenu", Application.loadedLevelName );
		// On the main menu, two escapes leave the settings box open.
		Do( "key escape", "key escape" );
		Assert.NotNull( Find( "SettingsMsgBoxMain(Clone)" ) );
		Do( "click SettingsMsgBoxMain(Clone)/Close" );
		Assert.Null( Find( "SettingsMsgBoxMain(Clone)" ) );
		Assert.Empty( Engine.Errors );
	}

	[Fact]
	public void SettingsVolumesHardModeGlossariesAndQuit()
	{
		Boot( "Menus" );
		Do( "click Menu/Settings", "wait 0.05" );
		string szBox = "SettingsMsgBoxMain(Clone)/";
		// Volumes stop at 10: the up clicks leave both at 10, and one down click gives 9.
		Assert.Equal( "10", Text( szBox + "BGM" ) );
		Do( "click " + szBox + "BGMUp", "click " + szBox + "SFXUp", "click " + szBox + "BGMDown" );
		Assert.Equal( "9", Text( szBox + "BGM" ) );
		Assert.Equal( "10", Text( szBox + "SFX" ) );
		// Source2 takes the setting as a fraction of 10.
		Assert.Equal( 0.9f, SoundManager.Instance.Source2.volume, 3 );
		// Hard mode needs the battle tutorial, and the refusal leaves it off.
		Do( "click " + szBox + "Hard" );
		Assert.False( PM.HardDifficulty );
		Assert.Equal( "You must complete the tutorial before activating hard mode.", Text( "3MsgBox(Clone)/Text" ) );
		Do( "click 3MsgBox(Clone)/OkBtn" );
		PM.TutorialComplete = true;
		Do( "click " + szBox + "Hard" );
		Assert.True( PM.HardDifficulty );
		Assert.True( Find( szBox + "Hard/Mark" ) != null );
		Assert.StartsWith( "Hard mode is now activated.", Text( "LongMsgBox(Clone)/Text" ) );
		Do( "click LongMsgBox(Clone)/OkBtn", "click " + szBox + "Glossary" );
		Assert.NotNull( Find( "Glossary-Terms(Clone)" ) );
		Do( "click Glossary-Terms(Clone)/OkBtn", "click " + szBox + "Icons" );
		Assert.Null( Find( "Glossary-Terms(Clone)" ) );
		// Quit is clicked twice before the answer No, and declining leaves the game running.
		Do( "click IconGlossary(Clone)/OkBtn", "click " + szBox + "Quit", "click " + szBox + "Quit", "click QuitMsgBox/NoBtn" );
		Assert.Null( Find( "QuitMsgBox" ) );
		Assert.False( Engine.QuitRequested );
		// Gold set just before confirming Quit is back after the restart, so quitting saves the
		// profile.
		PM.TotalGold = 77;
		Do( "click " + szBox + "Quit", "click QuitMsgBox/YesBtn" );
		Assert.True( Engine.QuitRequested );
		Assert.Empty( Engine.Errors );
		Restart();
		Assert.True( PM.HardDifficulty && PM.TutorialComplete );
		Assert.Equal( 77, PM.TotalGold );
		Assert.Equal( 9, PM.BGMVolume );
		Do( "click Menu/Levels", "click LevelSelect/Settings", "wait 0.05" );
		Assert.Equal( "9", Text( "SettingsMsgBox(Clone)/BGM" ) );
		// Level select has its own settings box, which shows the saved 9, and its Hard button
		// turns the mode back off.
		Do( "click SettingsMsgBox(Clone)/Hard" );
		Assert.False( PM.HardDifficulty );
		Assert.Empty( Engine.Errors );
	}

	[Fact]
	public void DeckEditorListsFiltersSortsSwitchesDecksAndShowsCard()
	{
		Boot( "Menus" );
		Do( "click Menu/Decks", "wait 0.05" );
		string szLib = "DeckEditor/Library/Content";
		// One row per library entry; the deck count and total show the full starter deck.
		Assert.Equal( 12, Rows( szLib ).Length );
		Assert.Equal( "20", Text( "DeckEditor/Num" ) );
		Assert.Equal( "Deck 1:", Text( "DeckEditor/Name" ) );
		Assert.Equal( "20", Text( "DeckEditor/Total" ) );
		Do( "click DeckEditor/Chars" );
		// Filtering to characters leaves 8 rows.
		Assert.Equal( 8, Rows( szLib ).Length );
		Do( "click DeckEditor/Equip", "click DeckEditor/Chars" );
		Assert.Equal( 6, Rows( szLib ).Length );
		Do( "click DeckEditor/All", "click DeckEditor/Alpha" );
		Assert.Equal( 12, Rows( szLib ).Length );
		// Each label is name, card number and mutation. Alphabetical order puts Boots first, and
		// number order puts Sir Patric, card 1, first.
		Assert.Equal( "Boots 35-0", Rows( szLib )[ 0 ].GetComponent<CardSlotButton>().txtOutput.text );
		Do( "click DeckEditor/Number" );
		GameObject row = Rows( szLib )[ 0 ];
		Assert.Equal( "Sir Patric 1-0", row.GetComponent<CardSlotButton>().txtOutput.text );
		Transform btns = row.transform.Find( "Btns" );
		Click( btns.Find( "Add" ).gameObject );
		// Adding to a full 20-card deck is refused. Removing a copy frees room, so the next add
		// succeeds.
		Assert.Equal( "You can`t have more than 20 cards in a deck. Please remove a card to add this card to the deck.", Text( "MediumMsgBoxLevel(Clone)/Text" ) );
		Do( "click MediumMsgBoxLevel(Clone)/OkBtn" );
		Click( btns.Find( "Sub" ).gameObject );
		Assert.Equal( "19", Text( "DeckEditor/Num" ) );
		// NumInDeck shows how many copies of the row's card are in the current deck.
		Assert.Equal( "0", row.GetComponent<CardSlotButton>().NumInDeck.text );
		Click( btns.Find( "Add" ).gameObject );
		Assert.Equal( "20", Text( "DeckEditor/Num" ) );
		Do( "click DeckEditor/Deck2" );
		Assert.Equal( "Deck 2:", Text( "DeckEditor/Name" ) );
		Assert.Equal( "0", Text( "DeckEditor/Num" ) );
		Do( "click DeckEditor/Deck3" );
		// Deck 3 is locked on a new profile, so the click is refused and deck 2 stays current.
		Assert.Equal( 2, PM.CurrentDeckNum );
		Assert.Equal( "You need to purchase this deck slot from the store.", Text( "3MsgBox(Clone)/Text" ) );
		Do( "click 3MsgBox(Clone)/OkBtn", "click DeckEditor/Deck1" );
		// Clicking a row selects it, and Info shows that card enlarged. Either the fade behind the
		// card or the card itself closes the view.
		Click( row );
		Assert.Same( row.GetComponent<CardSlotButton>(), LibraryManager.Instance.SelectedSlot );
		Do( "click DeckEditor/Info" );
		Assert.Equal( "Sir Patric", Text( "InfoCard Base/Title" ) );
		Do( "click InfoCard Base/Card Info Fade(Clone)" );
		Assert.Null( Find( "InfoCard Base" ) );
		Do( "click DeckEditor/Info", "click InfoCard Base", "wait 0.05" );
		Assert.Null( Find( "InfoCard Base" ) );
		Assert.Empty( Engine.Errors );
	}

	[Fact]
	public void DeckRulesRefuseWithTheirMessages()
	{
		Boot( "Menus" );
		// Raising the copies of cards 1 and 4 lets these adds reach the deck rules instead of
		// stopping at missing copies.
		LibraryManager.Instance.RetrieveLibCard( 1, 0 ).Copies = 3;
		LibraryManager.Instance.RetrieveLibCard( 4, 0 ).Copies = 5;
		Do( "click Menu/Decks", "wait 0.05", "click DeckEditor/Number" );
		// Rows follow number order. btn finds a row's Add or Sub button, and expect checks the
		// refusal text and closes its box.
		GameObject[] arRows = Rows( "DeckEditor/Library/Content" );
		System.Func<int, string, GameObject> btn = ( i, s ) => arRows[ i ].transform.Find( "Btns" ).Find( s ).gameObject;
		System.Action<string> expect = s =>
		{
			Assert.Equal( s, Text( "MediumMsgBoxLevel(Clone)/Text" ) );
			Do( "click MediumMsgBoxLevel(Clone)/OkBtn" );
		};
		// The deck count runs: 20, then 18 after two removals (the third is refused), 19 after one
		// add at row 1 (the second breaks the three-copy rule), 20 after the add at row 0, and 19
		// after the removal at row 5. After that, row 0 hits the nine-character rule and row 9 has
		// no spare copies.
		Click( btn( 4, "Sub" ) );
		Click( btn( 4, "Sub" ) );
		Click( btn( 4, "Sub" ) );
		expect( "There are no copies of this card to remove from your current deck." );
		Click( btn( 1, "Add" ) );
		Click( btn( 1, "Add" ) );
		expect( "You can`t have more than three copies of a card in a deck at once." );
		Click( btn( 0, "Add" ) );
		Click( btn( 5, "Sub" ) );
		Click( btn( 0, "Add" ) );
		expect( "You can`t have more than 9 character cards in a deck." );
		Click( btn( 9, "Add" ) );
		expect( "You have no more copies of this card to add to your current deck." );
		Assert.Equal( 19, PM.arPlayerDeck1.Count );
		Assert.Equal( 3, LibraryManager.Instance.RetrieveLibCard( 4, 0 ).D1Copies );
		Assert.Empty( Engine.Errors );
	}

	[Fact]
	public void LevelSelectEpisodesLocksAndJournal()
	{
		Boot( "Menus" );
		Do( "click Menu/Levels", "wait 0.05" );
		Assert.NotNull( Find( "MissionButtons1(Clone)" ) );
		// Next and Prev move through six episodes and wrap, so two Prev clicks from episode 2 land
		// on 6.
		Do( "click LevelSelect/Next" );
		Assert.Equal( 2, PM.EpisodeNum );
		Assert.Null( Find( "MissionButtons1(Clone)" ) );
		Do( "click LevelSelect/Prev", "click LevelSelect/Prev" );
		Assert.Equal( 6, PM.EpisodeNum );
		// Locked missions open no journal. The tutorial's journal shows the title 1-0 and its
		// level's JournalEntry.
		Do( "click MissionButtons6(Clone)/6-8", "click LevelSelect/Next", "click MissionButtons1(Clone)/1-1" );
		Assert.Null( Find( "Journal(Clone)" ) );
		Do( "click MissionButtons1(Clone)/Tutorial" );
		Assert.Equal( "1-0", Text( "Journal(Clone)/Title" ) );
		Assert.Equal( PM.GetCurrentLevel( false, "Tutorial" ).JournalEntry, Text( "Journal(Clone)/Entry" ) );
		Assert.NotEqual( "", Text( "Journal(Clone)/Entry" ) );
		Do( "click Journal(Clone)/CloseBtn" );
		Assert.Null( Find( "Journal(Clone)" ) );
		PM.TutorialComplete = true;
		// With one level unlocked, 1-3 stays locked while 1-2 opens and sets LevelNum to 1.
		PM.LevelsUnlocked = 1;
		Do( "click MissionButtons1(Clone)/1-3" );
		Assert.Null( Find( "Journal(Clone)" ) );
		Do( "click MissionButtons1(Clone)/1-2" );
		Assert.Equal( "1-2", Text( "Journal(Clone)/Title" ) );
		Assert.Equal( 1, InputManager.Instance.LevelNum );
		Assert.Empty( Engine.Errors );
	}

	[Fact]
	public void MissionStartNeedsTwentyCardsAndAValidCommanderThenLoadsGameGrid()
	{
		Boot( "Menus" );
		// Starting the tutorial preselects Sir Patric as commander.
		Do( "click Menu/Levels", "wait 0.05", "click MissionButtons1(Clone)/Tutorial", "click Journal(Clone)/StartBtn", "wait 0.05" );
		Assert.Equal( "Sir Patric", LibraryManager.Instance.SelectedSlot.libCard.BaseCard.csName );
		Do( "click Comm Select Tutorial(Clone)/CloseBtn", "click Journal(Clone)/CloseBtn" );
		PM.TutorialComplete = true;
		// Deck 2 is empty, so the start is refused before the commander screen opens.
		PM.CurrentDeckNum = 2;
		Do( "click MissionButtons1(Clone)/1-1", "click Journal(Clone)/StartBtn" );
		Assert.Equal( "You cannot start a mission without having 20 cards in your deck. Please go add more cards to your deck.", Text( "MediumMsgBoxLevel(Clone)/Text" ) );
		Assert.Null( Find( "Comm Select(Clone)" ) );
		PM.CurrentDeckNum = 1;
		Do( "click MediumMsgBoxLevel(Clone)/OkBtn", "click Journal(Clone)/StartBtn", "click Comm Select(Clone)/StartBtn" );
		Assert.Equal( "You must choose a character to be your commander.", Text( "MsgBoxCommMissing(Clone)/Text" ) );
		Do( "click MsgBoxCommMissing(Clone)/OkBtn" );
		GameObject[] arRows = Rows( "Comm Select(Clone)/Area/Content" );
		// The commander list holds four rows, and the selected row is wrapped in stars and named
		// in the preview.
		Assert.Equal( 4, arRows.Length );
		Click( arRows[ 1 ] );
		Assert.Equal( "* Sir Gawain *", arRows[ 1 ].GetComponent<CardSlotButton>().txtOutput.text );
		Assert.Equal( "Sir Gawain", Text( "Comm Select(Clone)/S/Title" ) );
		Do( "click Comm Select(Clone)/StartBtn" );
		// Sir Gawain is refused with the Knight or Witch message, while Sir Patric starts the
		// mission.
		Assert.StartsWith( "Choosing a Knight or Witch as a commander", Text( "LongMsgBox_ComDup(Clone)/Text" ) );
		Do( "click LongMsgBox_ComDup(Clone)/OkBtn" );
		Click( arRows[ 0 ] );
		Do( "click Comm Select(Clone)/StartBtn" );
		Assert.Equal( "GameGrid", Application.loadedLevelName );
		Assert.Equal( "Sir Patric", PM.Commander.csName );
		// The battle track plays on Source2, and after the wait Source1 is at volume 0.
		Assert.Equal( "Battle_v.07-LannoRen", SoundManager.Instance.Source2.clip.name );
		Assert.True( SoundManager.Instance.Source2.isPlaying );
		Do( "wait 4" );
		Assert.Equal( 0f, SoundManager.Instance.Source1.volume );
		Assert.True( GridManager.Instance );
		CardCreator.Card c = Find( "Card0/Card" ).GetComponent<HandCard>().card;
		// The commander is dealt as the first hand card, with bCommander set.
		Assert.True( c.csName == "Sir Patric" && c.bCommander );
		Do( "key escape", "click HomeMsgBox/YesBtn" );
		Assert.Equal( "MainMenu", Application.loadedLevelName );
		// Going home from the battle brings back the menu music.
		Assert.Equal( "Menu", SoundManager.Instance.Source1.clip.name );
		Assert.Empty( Engine.Errors );
	}
}
