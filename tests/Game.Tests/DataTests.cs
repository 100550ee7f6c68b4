/*
 * Loads the shipped data through the game's own managers and checks that every card, booster slot,
 * recipe, enemy deck and map resolves. The card test walks card numbers and mutations, fills the
 * boosters for each episode count, and pulls the recipes out of LibraryManager.cs with a regular
 * expression. The level test collects level names from the mission button prefabs, then loads each
 * level's deck and map in both difficulties.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The shipped card data, enemy decks and maps, read by the game's own readers.</summary>
public class DataTests : GameTest
{
	/// <summary>
	/// CallerFilePath supplies this file's path at compile time, so the src folder is found two
	/// levels above it whatever the working directory.
	/// </summary>
	static string Source( string szFile, [System.Runtime.CompilerServices.CallerFilePath] string szThis = "" )
	{
		return File.ReadAllText( Path.Combine( Path.GetDirectoryName( szThis ), "..", "..", "src", szFile ) );
	}

	[Fact]
	public void CardsBoostersAndRecipesResolve()
	{
		Boot();
		LibraryManager lib = LibraryManager.Instance;
		int[] arRarity = new int[ 5 ];
		string[] arNames = { "Common", "UnCommon", "Rare", "Fabled", "Legendary" };
		// Cards 1 to 27 are characters with mutations 0 to 9, and the rest are items with
		// mutations 0 to 3. The mutation one past the top must not exist.
		for ( int n = 1; n <= 75; n++ )
		{
			CardCreator.Card c = lib.RetrieveCard( n, 0 );
			Assert.Equal( n, c.sCardNumber );
			Assert.Equal( n <= 27, c.csType == "Character" );
			arRarity[ System.Array.IndexOf( arNames, c.csRarity ) ]++;
			int nMuts = n <= 27 ? 9 : 3;
			Assert.NotNull( lib.RetrieveCard( n, nMuts ) );
			Assert.Null( lib.RetrieveCard( n, nMuts + 1 ) );
		}
		// The counts follow arNames order and cover all 75 cards.
		Assert.Equal( new int[] { 37, 20, 11, 5, 2 }, arRarity );

		BoosterBtn booster = new GameObject( "Booster" ).AddComponent<BoosterBtn>();
		for ( int nEp = 1; nEp <= 6; nEp++ )
		{
			PlayerManager.Instance.EpisodesOwned = nEp;
			booster.Init();
			// BoosterLib is private, so reflection reads it to check that Init left no slot null.
			foreach ( object o in (ArrayList)typeof( BoosterBtn ).GetField( "BoosterLib", BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( booster ) )
				Assert.NotNull( o );
		}

		Regex recipe = new Regex( "Card1.Equals\\( \"([^\"]+)\" \\) && Card2.Equals\\( \"([^\"]+)\" \\) && Card3.Equals\\( \"([^\"]+)\" \\) && Card4.Equals\\( \"([^\"]+)\" \\)" );
		int nRecipes = 0;
		foreach ( System.Text.RegularExpressions.Match m in recipe.Matches( Source( "LibraryManager.cs" ) ) )
		{
			Assert.NotNull( lib.ThisIsTooEasy( m.Groups[ 1 ].Value, m.Groups[ 2 ].Value, m.Groups[ 3 ].Value, m.Groups[ 4 ].Value ) );
			for ( int i = 1; i <= 4; i++ )
				Assert.True( lib.RetrieveCard( m.Groups[ i ].Value ) != null, m.Groups[ i ].Value );
			nRecipes++;
		}
		// More than 20 matches shows that the pattern still finds the recipes in the source.
		Assert.True( nRecipes > 20 );
	}

	[Fact]
	public void EveryMissionLevelHasADeckAndAMap()
	{
		Boot();
		ArrayList arLevels = new ArrayList { "Tutorial-Player" };
		for ( int nEp = 1; nEp <= 6; nEp++ )
			foreach ( LevelButton b in ( (GameObject)Resources.Load( "Prefabs/MissionButtons" + nEp ) ).GetComponentsInChildren<LevelButton>( true ) )
				arLevels.Add( b.Level );
		// The tutorial plus the mission buttons of six episodes give 45 levels.
		Assert.Equal( 45, arLevels.Count );
		foreach ( bool bHard in new bool[] { false, true } )
			foreach ( string szLevel in arLevels )
			{
				LibraryDeck deck = PlayerManager.Instance.GetCurrentLevel( bHard, szLevel );
				Assert.Equal( szLevel, deck.Name );
				for ( int i = 0; i < 20; i++ )
					Assert.NotNull( LibraryManager.Instance.RetrieveCard( deck.MainIndices[ i ], deck.MutIndices[ i ] ) );
				Assert.True( LibraryManager.Instance.RetrieveCard( deck.CommMain, deck.CommMut ).csType == "Character" );
				Assert.NotNull( LibraryManager.Instance.RetrieveCard( deck.RewardID, 0 ) );
				GameObject map = (GameObject)Resources.Load( szLevel == "Tutorial" ? "Prefabs/Grid - Tutorial" : "Prefabs/Grid - " + deck.GridNum );
				// Every map has 63 grid squares, inactive ones included.
				Assert.Equal( 63, map.GetComponentsInChildren<GridSquare>( true ).Length );
			}
	}
}
