/*
 * Drives the cogsmith scenes (card leveling, card creation and the store) with simulated clicks,
 * and checks the profile's gold, library counts and unlocks. Each test boots a profile and reaches
 * its scene through Enter or the store button. It then fills slots either through Pick, which uses
 * the picker window the way a player does, or by writing slot cards directly when only the outcome
 * matters. Copies, Add and Total read and change the library held by PlayerManager. Restart at the
 * end of a test shows that gold, cards and unlocks were saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CogsmithTests : GameTest
{
	/// <summary>
	/// These are looked up on each use, so they follow whatever instances exist after Boot or
	/// Restart.
	/// </summary>
	static PlayerManager PM { get { return PlayerManager.Instance; } }
	static LibraryManager LM { get { return LibraryManager.Instance; } }

	/// <summary>A new profile past the battle tutorial, in the scene LEVEL (through the menus).</summary>
	void Enter( string szLevel, bool bTutorialsDone = true )
	{
		Boot( "Cogsmith" );
		PM.TutorialComplete = true;
		// With bTutorialsDone false, both cogsmith tutorials stay unfinished, which is how the
		// tutorial tests get the guided scenes. The battle tutorial is always marked done, because
		// the Cogsmith menu button refuses entry without it.
		PM.SmithComplete = PM.MeldComplete = bTutorialsDone;
		// The store is reached from the Cogsmith scene's own button and returns early, so the
		// scene-name check below runs only for the leveling and creation scenes.
		if ( szLevel == "Store" ) { Do( "click StoreBtn", "wait 0.1" ); return; }
		// Any szLevel other than CardMeld takes the leveling button, and the assert below fails if
		// the loaded scene's name differs from szLevel.
		Do( "click CogsmithBtn", "click " + ( szLevel == "CardMeld" ? "MeldBtn" : "LevelingBtn" ), "wait 0.1" );
		Assert.Equal( szLevel, Application.loadedLevelName );
	}

	/// <summary>
	/// Returns 0 rather than failing when the library has no entry, so tests can compare counts
	/// after a card has been used up.
	/// </summary>
	static int Copies( int nCard, int nMut )
	{
		LibraryCard l = LM.RetrieveLibCard( nCard, nMut );
		return l == null ? 0 : l.Copies;
	}

	/// <summary>
	/// Grows an existing entry for the named card's number and mutation, or else appends a new one,
	/// so this method never makes a second entry for a card already held.
	/// </summary>
	static void Add( string szName, int nCopies )
	{
		CardCreator.Card c = LM.RetrieveCard( szName );
		LibraryCard l = LM.RetrieveLibCard( c.sCardNumber, c.sMutationNumber );
		if ( l == null ) PM.arLib.Add( new LibraryCard( c, nCopies ) );
		else l.Copies += nCopies;
	}

	/// <summary>Opens the slot's picker, clicks the named card in it, runs the check and confirms.</summary>
	void Pick( string szSlot, string szCard, System.Action fnCheck = null )
	{
		Do( "click " + szSlot );
		// Only HandCards inside the open picker window count. First throws when the card is not
		// listed, which fails the test if the library lacks it.
		Click( Find( "Window/Content" ).GetComponentsInChildren<HandCard>().First( h => h.card.csName == szCard ).gameObject );
		// fnCheck runs while the picker is still open with the card chosen, before PickOk confirms
		// it.
		if ( fnCheck != null ) fnCheck();
		Do( "click PickOk", "wait 0.1" );
	}

	static CardLevelBtn Slot( string szName ) { return Find( szName ).GetComponent<CardLevelBtn>(); }
	/// <summary>
	/// Most refusals in these scenes appear in the three-line message box read here.
	/// </summary>
	static string Message() { return Text( "3MsgBox(Clone)/Text" ); }

	[Fact]
	public void LevelingPicksCardAndMaterialsPreviewsLevelsSavesAndReleases()
	{
		Enter( "Card Leveling" );
		// Four gold is one short of the level cost seen later, where 50 becomes 45.
		PM.TotalGold = 4;
		Pick( "LevelSlot", "Sir Patric" );
		// Picking the card to level takes its only library copy out, so its count drops to 0.
		Assert.Equal( 0, Copies( 1, 0 ) );
		Assert.Equal( "Sir Patric", Find( "Card0" ).GetComponent<HandCard>().card.csName );
		// With no materials, the third material slot shows a black cog, the first colour in the
		// rarity table of MaterialRarityFollowsCardRarityAndLevel.
		Assert.Equal( Color.black, Slot( "MaterialSlot3" ).Cog.color );
		Do( "click PreviewBtn" );
		PreviewScreen preview = Object.FindObjectOfType<PreviewScreen>();
		// The preview offers the two mutations a mutation-0 card can level into, the same pair
		// LevelResultFollowsMutation expects for card 1.
		Assert.Equal( new[] { 1, 2 }, new int[] { preview.Card1.card.sMutationNumber, preview.Card2.card.sMutationNumber } );
		Click( preview.transform.Find( "OkBtn" ).gameObject );
		// The level button checks in a fixed order: card count, then gold, then materials. Each
		// refusal is cleared by supplying just what it asks for, so the next click reaches the
		// next check.
		Do( "click LevelBtn" );
		Assert.StartsWith( "You cannot level unless you have at least 20 cards", Text( "MediumMsgBox(Clone)/Text" ) );
		Do( "click MediumMsgBox(Clone)/OkBtn" );
		// Four more Boots clear the card-count check, so the next refusal is about gold.
		Add( "Boots", 4 );
		Do( "click LevelBtn" );
		Assert.Equal( "You don't have enough gold.", Message() );
		Do( "click 3MsgBox(Clone)/OkBtn" );
		PM.TotalGold = 50;
		Do( "click LevelBtn" );
		Assert.Equal( "Please add more cards.", Message() );
		Do( "click 3MsgBox(Clone)/OkBtn" );
		Pick( "MaterialSlot1", "Sow" );
		Pick( "MaterialSlot2", "Sow" );
		Pick( "MaterialSlot3", "Farmer" );
		Assert.Equal( 50, PM.TotalGold );
		// The wait gives the level time to complete before the result is read.
		Do( "click LevelBtn", "wait 2.1" );
		// One level costs 5 gold: 50 becomes 45, and the Coins label shows the same figure.
		Assert.Equal( 45, PM.TotalGold );
		Assert.Equal( "45", Text( "Coins" ) );
		// Which of the two mutations comes out is random, so it is kept in nMut for the later
		// checks.
		int nMut = Find( "InfoCard Base" ).GetComponentInChildren<HandCard>().card.sMutationNumber;
		Assert.Contains( nMut, new[] { 1, 2 } );
		// The mutation-0 copy that was leveled and the consumed materials are gone from the
		// library.
		Assert.Null( LM.RetrieveLibCard( 1, 0 ) );
		Assert.Equal( 0, Copies( 27, 0 ) );
		Assert.Equal( 1, Copies( 24, 0 ) );
		Do( "click InfoCard Base/OkBtn" );
		// A card picked where a consumed material from deck 1 lay goes back to the library alone.
		Add( "Plated Boots", 1 );
		Pick( "MaterialSlot1", "Plated Boots" );
		// Leaving the scene puts the leveled card back in the library and in deck 1 under its new
		// mutation.
		Do( "click BackBtn", "wait 0.1" );
		Assert.Equal( "Cogsmith", Application.loadedLevelName );
		Assert.Equal( 1, Copies( 1, nMut ) );
		Assert.Contains( PM.arPlayerDeck1.Cast<CardCreator.Card>(), c => c.sCardNumber == 1 && c.sMutationNumber == nMut );
		Assert.DoesNotContain( PM.arPlayerDeck1.Cast<CardCreator.Card>(), c => c.csName == "Plated Boots" );
		NoErrors();
		// Restart shows that the spent gold and the new card were saved.
		Restart();
		Assert.Equal( 45, PM.TotalGold );
		Assert.Equal( 1, Copies( 1, nMut ) );
	}

	[Fact]
	public void CreationRefusesAnInvalidRecipeAndMakesTheRecipesCard()
	{
		Enter( "CardMeld" );
		PM.TotalGold = 100;
		// An invalid mix of Boots and Sow is tried first. Its refusal must leave both the gold and
		// the slots untouched.
		Add( "Fighting Club", 4 );
		foreach ( string s in new[] { "1:Boots", "2:Sow", "3:Boots", "4:Sow" } )
			Pick( "MaterialSlot" + s.Split( ':' )[ 0 ], s.Split( ':' )[ 1 ] );
		Do( "click CreateBtn" );
		Assert.Equal( "Invalid card combination. Please try again.", Message() );
		Do( "click 3MsgBox(Clone)/OkBtn" );
		Assert.Equal( 100, PM.TotalGold );
		// The materials stay in their slots after a refusal, so the fourth slot still holds Sow.
		Assert.Equal( "Sow", Slot( "MaterialSlot4" ).Card.csName );
		// Picking Fighting Club into each filled slot sends the Boots and Sow it replaces back to
		// the library, which is why card 35 counts 2 again.
		for ( int i = 1; i <= 4; i++ )
			Pick( "MaterialSlot" + i, "Fighting Club" );
		Assert.Equal( 2, Copies( 35, 0 ) );
		Do( "click CreateBtn" );
		// Creation costs 5 gold, and the four-Fighting-Club recipe yields Farmer.
		Assert.Equal( 95, PM.TotalGold );
		Assert.Equal( "Farmer", Find( "InfoCard Base" ).GetComponentInChildren<HandCard>().card.csName );
		// A successful creation empties the material slots.
		Assert.Null( Slot( "MaterialSlot1" ).Card );
		Assert.Equal( 3, Copies( 24, 0 ) );
		Assert.Equal( 1, Copies( 50, 0 ) );
		NoErrors();
		Restart();
		Assert.Equal( 95, PM.TotalGold );
		Assert.Equal( 3, Copies( 24, 0 ) );
	}

	void Next( int nTimes ) { for ( int i = 0; i < nTimes; i++ ) Do( "click NextTut" ); }

	[Fact]
	public void LevelingTutorialRunsFromFirstLineToLastOnANewProfile()
	{
		// A profile without the cogsmith tutorials starts the leveling tutorial with exactly 5
		// gold, enough for its one level.
		Enter( "Card Leveling", false );
		Assert.True( PM.SmithTutorial );
		Assert.Equal( 5, PM.TotalGold );
		Assert.StartsWith( "Welcome to the card leveling", Text( "TutTxt" ) );
		// Before the tutorial reaches its pick step, the picker opens empty, so the player cannot
		// pick early.
		Do( "click LevelSlot" );
		Assert.Null( Find( "Window/Content/Card0" ) );
		Next( 1 );
		// NextTut is hidden while the tutorial waits for the player to pick a card.
		Assert.Null( Find( "NextTut" ) );
		Pick( "LevelSlot", "Sir Patric" );
		Next( 4 );
		Assert.StartsWith( "Click on the Preview button", Text( "TutTxt" ) );
		Do( "click PreviewBtn" );
		Click( Object.FindObjectOfType<PreviewScreen>().transform.Find( "OkBtn" ).gameObject );
		// The tutorial uses three more Sir Patric copies as materials.
		for ( int i = 1; i <= 3; i++ )
			Pick( "MaterialSlot" + i, "Sir Patric" );
		Next( 1 );
		Assert.Equal( "Click the Level button. This will cost 5 coins.", Text( "TutTxt" ) );
		Do( "click LevelBtn", "wait 2.1" );
		// The 5 gold are spent down to 0, and the leveled card is in the library under its new
		// mutation.
		Assert.Equal( 0, PM.TotalGold );
		Assert.NotNull( LM.RetrieveLibCard( 1, Find( "InfoCard Base" ).GetComponentInChildren<HandCard>().card.sMutationNumber ) );
		Assert.Equal( "Congratulations, you have leveled your first card!", Text( "TutTxt" ) );
		Do( "click InfoCard Base/OkBtn" );
		Next( 6 );
		Assert.Equal( "Have fun, and enjoy your new card.", Text( "TutTxt" ) );
		// The last line marks leveling done and clears the tutorial flag. One more click removes
		// the tutorial text.
		Assert.True( PM.SmithComplete );
		Assert.False( PM.SmithTutorial );
		Next( 1 );
		Assert.Null( Find( "TutTxt" ) );
		NoErrors();
	}

	/// <summary>
	/// Sums the copies over every library entry, so both new entries and extra copies raise the
	/// total.
	/// </summary>
	static int Total() { return PM.arLib.Cast<LibraryCard>().Sum( l => l.Copies ); }

	/// <summary>Buys the pack and returns the cards it shows, closing the display.</summary>
	CardCreator.Card[] Buy( string szBooster )
	{
		// Reads the pack's cards from the display before its OkBtn closes it.
		Do( "click " + szBooster );
		CardCreator.Card[] arCards = Find( "ScrollableArea_Booster(Clone)/Content" ).GetComponentsInChildren<HandCard>().Select( h => h.card ).ToArray();
		Do( "click ScrollableArea_Booster(Clone)/OkBtn" );
		return arCards;
	}

	[Fact]
	public void StoreSellsBoostersAndDecksAndSwitchesPanels()
	{
		Enter( "Store" );
		// 40 gold is too little for a booster or for deck 3. Both refusals must leave the gold and
		// the unlock flags alone.
		PM.TotalGold = 40;
		Do( "click Booster0" );
		Assert.Equal( "You need more coins to make this purchase.", Message() );
		Do( "click 3MsgBox(Clone)/OkBtn", "click Deck3Btn" );
		Assert.Equal( "You need more coins to make this purchase.", Message() );
		Do( "click 3MsgBox(Clone)/OkBtn" );
		Assert.Equal( 40, PM.TotalGold );
		Assert.False( PM.Deck3Unlocked );
		PM.TotalGold = 1000;
		Assert.Equal( 5, Buy( "Booster0" ).Length );
		Assert.Equal( 5, Buy( "Booster1" ).Length );
		Assert.Equal( 5, Buy( "Booster2" ).Length );
		// Three boosters cost 300 in all and add 15 cards to the 20 already held, giving the 35
		// checked next.
		Assert.Equal( 700, PM.TotalGold );
		Assert.Equal( 35, Total() );
		// Three clicks, two of them on Deck4, take 200 gold in all and unlock both decks.
		Do( "click Deck3Btn", "click Deck4Btn", "click Deck4Btn" );
		Assert.Equal( 500, PM.TotalGold );
		Assert.Equal( "500", Text( "Coins" ) );
		Assert.True( PM.Deck3Unlocked && PM.Deck4Unlocked );
		Do( "click NextPanel" );
		// NextPanel plays a swipe pair: the booster panel leaves to the left while the deck panel
		// comes in from the right. Neither shade object exists at that point.
		Assert.True( Find( "BoosterPanel" ).animation.IsPlaying( "PanelSwipeC-L" ) && Find( "DeckPanel" ).animation.IsPlaying( "PanelSwipeR-C" ) );
		Assert.Null( Find( "NextShade" ) );
		Assert.Null( Find( "PrevShade" ) );
		Do( "click PrevPanel" );
		Assert.True( Find( "BoosterPanel" ).animation.IsPlaying( "PanelSwipeL-C" ) && Find( "DeckPanel" ).animation.IsPlaying( "PanelSwipeC-R" ) );
		// Starting back at the booster panel, three clicks move the view until the
		// remaining-episode panel leaves and the next-episode panel enters.
		Do( "click NextPanel", "click NextPanel", "click NextPanel" );
		Assert.True( Find( "RemainingEpisodePanel" ).animation.IsPlaying( "PanelSwipeC-L" ) && Find( "NextEpisodePanel" ).animation.IsPlaying( "PanelSwipeR-C" ) );
		NoErrors();
		Restart();
		Assert.Equal( 500, PM.TotalGold );
		Assert.Equal( 35, Total() );
		Assert.True( PM.Deck3Unlocked && PM.Deck4Unlocked );
	}

	[Fact]
	public void EpisodePurchaseUnpaidUnlocksNothingAndPaidUnlocks()
	{
		Boot( "Cogsmith" );
		PM.EpisodesOwned = 2;
		// Without Billing.Paid, both episode buttons change nothing and show no success box. The
		// labels show episode 3 as the next one and the bundle's price.
		Do( "click StoreBtn", "wait 0.1", "click NextEpBtn", "click RemainingBtn" );
		Assert.Equal( 2, PM.EpisodesOwned );
		Assert.Equal( "3", Text( "EpNum" ) );
		Assert.Equal( "Cost: $7.99", Text( "BundleCost" ) );
		Assert.Null( Find( "LongMsgBox(Clone)" ) );
		// The finally block resets Billing.Paid even when an assert fails, so the paid state does
		// not carry past this test.
		Billing.Paid = true;
		try
		{
			Do( "click NextEpBtn" );
			Assert.Equal( 3, PM.EpisodesOwned );
			Assert.Equal( "4", Text( "EpNum" ) );
			// Buying episode 3 moves the label to 4 and lowers the price of the bundle for the
			// episodes left.
			Assert.Equal( "Cost: $5.99", Text( "BundleCost" ) );
			Assert.Contains( "Your purchase was successful", Text( "LongMsgBox(Clone)/Text" ) );
			Do( "click RemainingBtn", "wait 0.1" );
			// The bundle buys the rest, taking ownership from 3 to 6, and its label turns to
			// Unlocked.
			Assert.Equal( 6, PM.EpisodesOwned );
			Assert.Equal( "Unlocked", Text( "BundleCost" ) );
			Do( "click NextEpBtn" );
		}
		finally { Billing.Paid = false; }
		// With all six episodes owned, the next-episode button only shows a refusal.
		Assert.Equal( "You already own all the episodes.", Message() );
		Assert.Empty( Engine.Errors );
		Restart();
		Assert.Equal( 6, PM.EpisodesOwned );
	}

	/// <summary>
	/// Each row gives a card, its mutation and three digits, one per material slot, that index the
	/// cog colours in arCogs. For example, 7, 2, "112" expects the second colour on slots 1 and 2
	/// and yellow on slot 3.
	/// </summary>
	[Theory]
	[InlineData( 1, 0, "000" )]
	[InlineData( 1, 2, "001" )]
	[InlineData( 1, 4, "011" )]
	[InlineData( 8, 0, "001" )]
	[InlineData( 8, 5, "111" )]
	[InlineData( 7, 2, "112" )]
	[InlineData( 3, 1, "222" )]
	[InlineData( 3, 3, "223" )]
	[InlineData( 35, 2, "011" )]
	[InlineData( 65, 0, "122" )]
	[InlineData( 61, 1, "112" )]
	[InlineData( 56, 2, "334" )]
	public void MaterialRarityFollowsCardRarityAndLevel( int nCard, int nMut, string szRarities )
	{
		Enter( "Card Leveling" );
		// Sow goes into slot 1 first, so the test can see whether the slot's rarity keeps it there
		// or sends it back.
		Pick( "MaterialSlot1", "Sow" );
		// The card is put straight into the level slot. InputManager is set to stage 0 with
		// bSetLvlCard, so that ValidStage handles it as a newly set level card and recolours the
		// material cogs.
		Slot( "LevelSlot" ).Card = LM.RetrieveCard( nCard, nMut );
		InputManager.Instance.CardSelectStage = 0;
		InputManager.Instance.bSetLvlCard = true;
		Assert.True( InputManager.Instance.ValidStage() );
		Color[] arCogs = { Color.black, new Color( .6705f, .3843f, .1294f ), Color.yellow, Color.white, Color.blue };
		for ( int i = 0; i < 3; i++ )
			Assert.Equal( arCogs[ szRarities[ i ] - '0' ], Slot( "MaterialSlot" + ( i + 1 ) ).Cog.color );
		// A first digit of 0 keeps Sow in slot 1 and card 27 at one copy. Any other first digit
		// sends Sow back, giving two copies and an empty slot.
		Assert.Equal( szRarities[ 0 ] == '0' ? 1 : 2, Copies( 27, 0 ) );
		Assert.Equal( szRarities[ 0 ] == '0', Slot( "MaterialSlot1" ).Card != null );
	}

	[Fact]
	public void LevelResultFollowsMutation()
	{
		Enter( "Card Leveling" );
		PM.TotalGold = 1000;
		Add( "Boots", 20 );
		// A fixed seed makes the random outcomes repeatable, so eight levels per character
		// mutation show both possible results.
		Random.seed = 7;
		// arPairs[nMut] holds the two mutations card 1 can level into from nMut; for example,
		// mutation 3 gives 6 or 8.
		int[][] arPairs = { new[] { 1, 2 }, new[] { 3, 5 }, new[] { 4, 5 }, new[] { 6, 8 }, new[] { 7, 9 }, new[] { 6, 7 } };
		// Card 1 is tried at mutations 0 to 5, eight times each, and cards 35 and 58 at mutations
		// 0 to 2, once each: 54 levels in all.
		foreach ( int nCard in new[] { 1, 35, 58 } )
			for ( int nMut = 0; nMut < ( nCard == 1 ? 6 : 3 ); nMut++ )
			{
				System.Collections.Generic.HashSet<int> arSeen = new System.Collections.Generic.HashSet<int>();
				for ( int i = 0; i < ( nCard == 1 ? 8 : 1 ); i++ )
				{
					// Setting the slots directly skips the picker, so the library is not drawn on
					// and every round starts from the same card.
					Slot( "LevelSlot" ).Card = LM.RetrieveCard( nCard, nMut );
					for ( int j = 1; j <= 3; j++ )
						Slot( "MaterialSlot" + j ).Card = LM.RetrieveCard( "Boots" );
					Do( "click LevelBtn", "wait 2.1", "click InfoCard Base/OkBtn" );
					Assert.Equal( nCard, Slot( "LevelSlot" ).Card.sCardNumber );
					arSeen.Add( Slot( "LevelSlot" ).Card.sMutationNumber );
				}
				// Items have a single outcome, nMut + 1, while the character's set of seen results
				// must equal its pair.
				Assert.Equal( nCard == 1 ? arPairs[ nMut ] : new[] { nMut + 1 }, arSeen.OrderBy( n => n ) );
			}
		NoErrors();
	}

	/// <summary>A level that gives a character above mutation 5 or an item at mutation 3 leaves a card at its max level in the
	/// slot: its message shows, and the level button refuses it, keeping the gold and the materials.</summary>
	[Fact]
	public void LevelButtonRefusesAMaxLevelCard()
	{
		Enter( "Card Leveling" );
		PM.TotalGold = 50;
		// Twenty copies of Plated Boots cover the twelve material picks across both cards.
		Add( "Plated Boots", 20 );
		// Declared inside the test method and called twice per card: once to supply materials for
		// the level that reaches max, and again after that level has used them up.
		void Materials()
		{
			for ( int j = 1; j <= 3; j++ )
				Pick( "MaterialSlot" + j, "Plated Boots" );
		}
		foreach ( CardCreator.Card c in new[] { LM.RetrieveCard( 17, 4 ), LM.RetrieveCard( 36, 2 ) } )
		{
			// The card is added to the library first so that the picker lists it.
			PM.arLib.Add( new LibraryCard( c, 1 ) );
			Pick( "LevelSlot", c.csName );
			Materials();
			// The first level reaches max, so its max-level box is dismissed after the result
			// card.
			Do( "click LevelBtn", "wait 2.1", "click InfoCard Base/OkBtn", "click MaxLvlMsgBox(Clone)/OkBtn" );
			Materials();
			// The refused second attempt must keep this gold figure and leave the materials in
			// their slots.
			int nGold = PM.TotalGold;
			Do( "click LevelBtn", "wait 2.1" );
			Assert.Equal( "This card is at its max level and cannot be leveled.", Text( "MaxLvlMsgBox(Clone)/Text" ) );
			Assert.Equal( nGold, PM.TotalGold );
			Assert.NotNull( Slot( "MaterialSlot3" ).Card );
			// Leaving for the Cogsmith scene and coming back resets the leveling scene for the
			// next card.
			Do( "click MaxLvlMsgBox(Clone)/OkBtn", "click BackBtn", "wait 0.1", "click LevelingBtn", "wait 0.1" );
		}
		NoErrors();
	}

	/// <summary>The picked card's enlarged view (Info, closed by a click on it) gives the Scavenger's chance of its level.</summary>
	[Fact]
	public void ScavengerChanceGrowsWithItsLevel()
	{
		Enter( "Card Leveling" );
		// Five gold pays for the one level between the two readings.
		PM.TotalGold = 5;
		Add( "Plated Boots", 20 );
		Add( "Scavenger", 1 );
		// Opens the enlarged view from the picker, checks the chance line, then closes the view by
		// clicking the card.
		void Shows( string szChance )
		{
			Do( "click Info" );
			Assert.StartsWith( szChance + " chance", Text( "InfoCard Base/Flavor" ) );
			Do( "click InfoCard Base", "wait 0.05" );
		}
		Pick( "LevelSlot", "Scavenger", () => Shows( "25%" ) );
		for ( int j = 1; j <= 3; j++ )
			Pick( "MaterialSlot" + j, "Plated Boots" );
		Do( "click LevelBtn", "wait 2.1", "click InfoCard Base/OkBtn" );
		// After one level, the chance reads 42% instead of 25%.
		Pick( "LevelSlot", "Scavenger", () => Shows( "42%" ) );
		NoErrors();
	}

	[Fact]
	public void RecipesMatchInAnyOrder()
	{
		Boot();
		// The same four names in three orders must all give Vera, so recipe matching ignores slot
		// order.
		foreach ( string[] ar in new[] { new[] { "Boots", "Boots", "Dagger", "Farmer" }, new[] { "Farmer", "Dagger", "Boots", "Boots" }, new[] { "Dagger", "Boots", "Farmer", "Boots" } } )
			Assert.Equal( "Vera", LM.ThisIsTooEasy( ar[ 0 ], ar[ 1 ], ar[ 2 ], ar[ 3 ] ).csName );
	}

	[Fact]
	public void BoosterContentsFollowTheirType()
	{
		Boot( "Cogsmith" );
		// Owning only episode 1 limits every pack to the twenty names in arEp1. Thirty rounds give
		// the random draws many chances to break the rules.
		PM.EpisodesOwned = 1;
		PM.TotalGold = 100000;
		Do( "click StoreBtn", "wait 0.1" );
		string[] arEp1 = { "Sir Patric", "Sir Gawain", "Dark Wrench", "Gwyllgi", "Farmer", "Sow", "Collar", "Pitchfork", "Short Sword", "Fighting Club",
			"Jerkin", "Boots", "Hunting Bow", "Mechanic", "Glastonberry Well", "Wind Up", "Wind Down", "Adar Llwch Gwin", "C-Clamp", "Loupes" };
		for ( int i = 0; i < 30; i++ )
		{
			CardCreator.Card[] ar0 = Buy( "Booster0" ), ar1 = Buy( "Booster1" ), ar2 = Buy( "Booster2" );
			Assert.All( ar0.Concat( ar1 ).Concat( ar2 ), c => Assert.Contains( c.csName, arEp1 ) );
			// In boosters 1 and 2, the fourth and fifth cards are never Common, and booster 2's
			// fifth card is always Loupes.
			Assert.All( ar1.Skip( 3 ).Concat( ar2.Skip( 3 ) ), c => Assert.NotEqual( "Common", c.csRarity ) );
			Assert.Equal( "Loupes", ar2[ 4 ].csName );
		}
		Assert.Empty( Engine.Errors );
	}

	[Fact]
	public void CreationTutorialRunsFromFirstLineToLastOnANewProfile()
	{
		// A fresh creation tutorial starts with 5 gold and five copies of card 50.
		Enter( "CardMeld", false );
		Assert.True( PM.MeldTutorial );
		Assert.Equal( 5, PM.TotalGold );
		Assert.Equal( 5, Copies( 50, 0 ) );
		Next( 3 );
		Assert.Equal( "Click the first spot here on the left.", Text( "TutTxt" ) );
		for ( int i = 1; i <= 4; i++ )
			Pick( "MaterialSlot" + i, "Fighting Club" );
		Next( 1 );
		Assert.StartsWith( "Click the Create button", Text( "TutTxt" ) );
		Do( "click CreateBtn" );
		Assert.Equal( "Perfect! You made a Farmer character card.", Text( "TutTxt" ) );
		Assert.Equal( "Farmer", Find( "InfoCard Base" ).GetComponentInChildren<HandCard>().card.csName );
		// The creation spends all 5 gold.
		Assert.Equal( 0, PM.TotalGold );
		Do( "click InfoCard Base/OkBtn" );
		Next( 1 );
		Assert.StartsWith( "Feel free to experiment", Text( "TutTxt" ) );
		Assert.True( PM.MeldComplete );
		Next( 1 );
		Assert.Null( Find( "TutTxt" ) );
		NoErrors();
		Restart();
		// The count of 3 for card 24 survives a restart.
		Assert.Equal( 3, Copies( 24, 0 ) );
	}

	[Fact]
	public void AScavengedUnitDyingGivesAFreeCard()
	{
		Boot( "Cogsmith" );
		// A fixed seed and the scripted waits and clicks take a mission through its opening: the
		// intro box is closed, then Card0/Card and square s30 are clicked.
		Random.seed = 7;
		PM.Commander = LM.RetrieveCard( "Sir Patric" );
		Application.LoadLevel( "GameGrid" );
		Do( "wait 6", "click MediumMsgBox(Clone)/OkBtn", "wait 1", "click Card0/Card", "wait 1", "click s30", "wait 1" );
		Token e = (Token)TokenManager.Instance.EnemyTokens[ 0 ];
		// The first enemy is moved to square 3,1 and left with 1 HP, and the first player token
		// gets accuracy 100, so a single attack kills it.
		Put( e, 3, 1 );
		( (Token)TokenManager.Instance.PlayerTokens[ 0 ] ).sAccuracy = 100;
		e.sCurrHP = 1;
		// Scavenged marks the enemy so that its death grants a card.
		e.Scavenged = true;
		int nGold = PM.TotalGold, nTotal = Total();
		Do( "click Sir Patric", "wait 1", "click " + e.name, "wait 1", "click AttackBtn", "wait 1" );
		Assert.Empty( TokenManager.Instance.EnemyTokens );
		// The death adds exactly one library copy and no gold, and the granted card is shown in
		// InfoCard Base.
		Assert.Equal( nTotal + 1, Total() );
		Assert.Equal( nGold, PM.TotalGold );
		Assert.NotNull( Find( "InfoCard Base" ).GetComponentInChildren<HandCard>().card );
		Assert.Empty( Engine.Errors );
		Restart();
		Assert.Equal( nTotal + 1, Total() );
	}
}
