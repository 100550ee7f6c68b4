/*
 * Sells booster packs of cards and adds what is drawn to the player's card collection. Init builds
 * a pool of cards grouped by rarity tier, chosen by how many episodes the player owns. A purchase
 * charges gold, then draws one or more sub-packs. Each sub-pack builds a weighted deck of 1-based
 * pool positions, shuffles it and copies its top entries into a five-slot pack. Drawn cards are
 * added to PlayerManager's library as a new entry or one more copy, collected in ShowLib,
 * displayed, and the profile is saved. The tier sizes set in Init must match the order and length
 * of the pool, since every drawn number becomes a pool position by subtracting one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;	

public class BoosterBtn : MonoBehaviour {

	// Library numbers
	public int CommonCardsInLibrary;
	/// <summary>
	/// Copies of each common placed in the draw deck, which makes it the tier's weight: with 17
	/// commons and a multiplier of 3, commons take 51 deck slots.
	/// </summary>
	public int CommonCardMultiplier;
	
	public int UncommonCardsInLibrary;
	public int UncommonCardMultiplier;
	
	public int RareCardsInLibrary;
	public int RareCardMultiplier;
	
	public int FabledCardsInLibrary;
	public int FabledMultiplier;
	
	/// <summary>
	/// The legendary tier has no multiplier: its cards enter the deck once each, and only when the
	/// legendary roll hits.
	/// </summary>
	public int LegendaryCardsInLibrary;
	
	/// <summary>
	/// Pack kind: 0 draws five from the full pool; 1 draws three plus two without commons; 2 draws
	/// three, then one without commons, then one rare or fabled, with better legendary odds; 3
	/// draws a single card that objectSelected does not charge for.
	/// </summary>
	public  int Type;
	/// <summary>
	/// Incremented by objectSelected and by each pass of the testing loop.
	/// </summary>
	public int ClickCnt = 0;
	
	/// <summary>
	/// Gold deducted per purchase for every Type except 3.
	/// </summary>
	public int Cost;
	public TxtUpdate CoinCount;
	
	public GameObject FreeBtn;
	
	/// <summary>
	/// Five slots of 1-based BoosterLib positions filled by GetBoosterPack; a value n stands for
	/// BoosterLib[n - 1].
	/// </summary>
	private int[] BoosterPack;
	/// <summary>
	/// Next BoosterPack slot that GetBoosterPack writes; it wraps to 0 when it equals 5 at the
	/// start of a draw.
	/// </summary>
	private int currentBooster;
	
	/// <summary>
	/// Pool of CardCreator.Card entries in tier order: common, uncommon, rare, fabled, legendary.
	/// </summary>
	private ArrayList BoosterLib;
	/// <summary>
	/// Cards drawn since the last display; showBoosterResults shows them and then clears the list.
	/// </summary>
	private ArrayList ShowLib;


	// Use this for initialization
	void Awake()
	{
		// Init runs in Awake, so PlayerManager.Instance and LibraryManager.Instance must already
		// exist when this object wakes.
		Init();
	}
	
	
	public void Init()
	{
		// New lists are made on every call, so calling Init again rebuilds the pool and drops any
		// undisplayed ShowLib entries.
		BoosterLib = new ArrayList ();
		ShowLib = new ArrayList (); 
		
		// Five slots cover the largest pack; Type 3 uses slot 0 only.
		BoosterPack = new int[5];
		
		
		// Each branch lists its pool in tier order and then sets the matching tier sizes. An
		// EpisodesOwned value outside 1 to 6 leaves the pool empty and the tier counts at their
		// prior values.
		if (PlayerManager.Instance.EpisodesOwned == 1)
		{
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sir Patric"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sir Gawain"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Dark Wrench"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Gwyllgi"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Farmer"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sow"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Collar"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Pitchfork"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Short Sword"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Fighting Club"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Jerkin"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Boots"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Hunting Bow"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Mechanic"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Glastonberry Well"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Wind Up"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Wind Down"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Adar Llwch Gwin"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("C-Clamp"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Loupes"));
			
			// 17 + 2 + 1 = 20 entries, so positions 18 and 19 (Adar Llwch Gwin, C-Clamp) are the
			// uncommons and 20 (Loupes) is the rare; reordering the list above moves cards between
			// tiers.
			CommonCardsInLibrary = 17;
			UncommonCardsInLibrary = 2;
			RareCardsInLibrary = 1;
			FabledCardsInLibrary = 0;
			LegendaryCardsInLibrary = 0;
		}
		else if (PlayerManager.Instance.EpisodesOwned == 2)
		{
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sir Patric"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sir Gawain"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Dark Wrench"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Gwyllgi"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Farmer"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sow"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Cogsmith"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Vera"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Collar"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Buckler"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Pitchfork"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Short Sword"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Fighting Club"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Jerkin"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Boots"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Hunting Bow"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Wrench"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Buster Bar"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Mechanic"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Glastonberry Well"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Wind Up"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Wind Down"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sir Taswell"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Steam Hulk"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Adar Llwch Gwin"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Spanner"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("C-Clamp"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Loupes"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Turtle"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Scavenger"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Broad Sword"));
			
			// The sizes sum to 31, the number of cards added above, which makes the last entry,
			// Broad Sword, the lone fabled card.
			CommonCardsInLibrary = 22;
			UncommonCardsInLibrary = 5;
			RareCardsInLibrary = 3;
			FabledCardsInLibrary = 1;
			LegendaryCardsInLibrary = 0;
		}
		else if (PlayerManager.Instance.EpisodesOwned == 3)
		{
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sir Patric"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sir Gawain"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Dark Wrench"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Gwyllgi"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Farmer"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sow"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Cogsmith"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Vera"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Collar"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Buckler"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Pitchfork"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Short Sword"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Fighting Club"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Cap"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Jerkin"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Boots"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Hunting Bow"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Dagger"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Wrench"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Buster Bar"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Mechanic"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Glastonberry Well"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Wind Up"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Wind Down"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Grease Fire"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sprockets of War"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Boiler Maker"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sir Taswell"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Abdes"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Steam Hulk"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Adar Llwch Gwin"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Long Bow"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Helm"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Spanner"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("C-Clamp"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Steamunculus"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Apothecary"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Loupes"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Turtle"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Scavenger"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Mordrid"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Broad Sword"));
			
			// The sizes sum to 42, matching the list, so entries 41 and 42 (Mordrid, Broad Sword)
			// form the fabled tier.
			CommonCardsInLibrary = 27;
			UncommonCardsInLibrary = 8;
			RareCardsInLibrary = 5;
			FabledCardsInLibrary = 2;
			LegendaryCardsInLibrary = 0;
		}
		else if (PlayerManager.Instance.EpisodesOwned == 4)
		{
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sir Patric"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sir Gawain"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Tess"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Dark Wrench"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Gwyllgi"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Farmer"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sow"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Cogsmith"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Vera"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Collar"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Buckler"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Pitchfork"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Short Sword"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Fighting Club"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Cap"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Jerkin"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Boots"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Hunting Bow"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Dagger"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Spring Boot"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Bomb"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Wrench"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Buster Bar"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Mechanic"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Glastonberry Well"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Wind Up"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Wind Down"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Grease Fire"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sprockets of War"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Boiler Maker"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Round Table"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Oil Slick"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sir Taswell"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Abdes"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Marilyn"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Steam Hulk"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Adar Llwch Gwin"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Foderati"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Long Bow"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Helm"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Spanner"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Pike"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("C-Clamp"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Funny Tom"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Steamunculus"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Apothecary"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Steam Lance"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Turtle"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Loupes"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Scavenger"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Mordrid"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Broad Sword"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Rust"));
			
			// The sizes sum to 53; Mordrid, Broad Sword and Rust are the fabled tier, and this
			// pool has no legendary.
			CommonCardsInLibrary = 32;
			UncommonCardsInLibrary = 11;
			RareCardsInLibrary = 7;
			FabledCardsInLibrary = 3;
			LegendaryCardsInLibrary = 0;
		}
		else if (PlayerManager.Instance.EpisodesOwned == 5)
		{
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sir Patric"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sir Gawain"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Tess"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Dark Wrench"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Gwyllgi"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Bandit"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Farmer"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sow"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Cogsmith"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Vera"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Collar"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Buckler"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Pitchfork"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Short Sword"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Fighting Club"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Cap"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Jerkin"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Boots"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Hunting Bow"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Dagger"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Spring Boot"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Bomb"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Wrench"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Buster Bar"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Mechanic"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Glastonberry Well"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Wind Up"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Wind Down"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Grease Fire"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sprockets of War"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Boiler Maker"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Round Table"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Oil Slick"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Crushing Gears"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sir Taswell"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Sir Robyn"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Abdes"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Marilyn"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Steam Hulk"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Adar Llwch Gwin"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Foderati"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Militia"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Long Bow"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Cog Mail"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Plated Boots"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Helm"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Spanner"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Main Gauche"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Pike"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("C-Clamp"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Funny Tom"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Steamunculus"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Apothecary"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Tower Shield"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Steam Lance"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Loupes"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Turtle"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Cog-nition"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Scavenger"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Mordrid"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Broad Sword"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Rust"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Morgana's Favor"));
			BoosterLib.Add (LibraryManager.Instance.RetrieveCard("Phoenix Blade"));
			
			// The sizes sum to 64; the single legendary is the last entry, Phoenix Blade, and the
			// four entries before it form the fabled tier.
			CommonCardsInLibrary = 34;
			UncommonCardsInLibrary = 16;
			RareCardsInLibrary = 9;
			FabledCardsInLibrary = 4;
			LegendaryCardsInLibrary = 1;
		}
		else if (PlayerManager.Instance.EpisodesOwned == 6)
		{
			// Five passes over the full library, one per rarity string, keep the pool grouped by
			// tier whatever order arCardInformation uses. Matching is exact and case-sensitive, so
			// a rarity spelled differently from the pass's string is left out.
			foreach (CardCreator.Card c in LibraryManager.Instance.arCardInformation)
			{
				if (c.csRarity.Equals("Common")){
					BoosterLib.Add (c);
				}
			}
			
			foreach (CardCreator.Card c in LibraryManager.Instance.arCardInformation)
			{
				if (c.csRarity.Equals("UnCommon")){
					BoosterLib.Add (c);
				}
			}
			
			foreach (CardCreator.Card c in LibraryManager.Instance.arCardInformation)
			{
				if (c.csRarity.Equals("Rare")){
					BoosterLib.Add (c);
				}
			}
			
			foreach (CardCreator.Card c in LibraryManager.Instance.arCardInformation)
			{
				if (c.csRarity.Equals("Fabled")){
					BoosterLib.Add (c);
				}
			}
			
			foreach (CardCreator.Card c in LibraryManager.Instance.arCardInformation)
			{
				if (c.csRarity.Equals("Legendary")){
					BoosterLib.Add (c);
				}
			}
			
			// These fixed sizes are not derived from the passes above. They must equal what each
			// pass adds, or drawn positions fall into the wrong tier or past the end of
			// BoosterLib.
			CommonCardsInLibrary = 37;
			UncommonCardsInLibrary = 20;
			RareCardsInLibrary = 11;
			FabledCardsInLibrary = 5;
			LegendaryCardsInLibrary = 2;

		}

	}

	
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Opens packs of the current Type over and over, adding every card to the collection, until a
	/// pack contains a Legendary card; ClickCnt then has grown by the number of packs opened. It
	/// neither charges gold, displays, clears ShowLib nor saves.
	/// </summary>
	IEnumerator testing()
	{
		bool BustOut = false;
		while (!BustOut)
		{
			// The wait is shorter than any frame, so in practice one pack is drawn per frame.
			yield return new WaitForSeconds(0.000001f);
			ClickCnt++;
			
			// Same sub-pack mix as PurchasePack for Types 0 to 2; Type 3 has no branch here, so
			// nothing new is drawn into BoosterPack.
			if (Type != 0)
			{
				if (Type == 1 )
				{
					BoosterShuffleBtnClick(3);
					BoosterShuffleBtnClick(2, 0);			
				}
				else if (Type == 2)
				{
					BoosterShuffleBtnClick(3);
					BoosterShuffleBtnClick(1, 0);			
					BoosterShuffleBtnClick(1, 0, 0);
				}
			}
			else
			{
				BoosterShuffleBtnClick(5);						
			}
			
			for (int i =0; i < 5; i++)
			{
				// Pack values are 1-based, hence the minus one.
				CardCreator.Card currCard = (CardCreator.Card)BoosterLib[BoosterPack[i]-1];
				if (currCard.csRarity.Equals("Legendary"))
				{
					// The flag ends the loop only after all five slots of this pack are recorded.
					BustOut = true;
				}
				ShowLib.Add (currCard);
						
				LibraryCard lc = 
					LibraryManager.Instance.RetrieveLibCard((int)currCard.sCardNumber, 
					                                        (int)currCard.sMutationNumber);
				
				if (lc == null)
				{
					PlayerManager.Instance.arLib.Add(new LibraryCard(currCard, 1));
				}
				else
				{
					lc.Copies++;
				}
				
			}
		}

	}
	
	/// <summary>
	/// Fills BoosterPack for the current Type, records each drawn card in the player's library and
	/// in ShowLib, and then displays them. It does not touch gold; objectSelected charges before
	/// calling it for paid Types.
	/// </summary>
	public void PurchasePack()
	{
		if (Type != 0)
		{
			if (Type == 1 )
			{
				// Three cards from the full pool fill slots 0 to 2 and leave currentBooster at 3,
				// so the next call writes slots 3 and 4; passing Com 0 drops commons from that
				// second deck.
				BoosterShuffleBtnClick(3);
				BoosterShuffleBtnClick(2, 0);			
			}
			else if (Type == 2)
			{
				// Slots 0 to 2 come from the full pool, slot 3 comes from a deck without commons,
				// and slot 4 comes from rares and fabled only, plus legendaries if rolled.
				BoosterShuffleBtnClick(3);
				BoosterShuffleBtnClick(1, 0);			
				BoosterShuffleBtnClick(1, 0, 0);
			}
			else if (Type == 3)
			{
				// The single card lands in the slot currentBooster points at, which is 0 after the
				// reset below.
				BoosterShuffleBtnClick(1);			
			}
		}
		else
		{
			// One deck of all tiers supplies all five slots.
			BoosterShuffleBtnClick(5);						
		}
		
		if (Type != 3)
		{
			for (int i =0; i < 5; i++)
			{
				CardCreator.Card currCard = (CardCreator.Card)BoosterLib[BoosterPack[i]-1];
				ShowLib.Add (currCard);
						
				// Owned cards are matched by card and mutation number; a new LibraryCard starts
				// with one copy, and an existing entry gains a copy.
				LibraryCard lc = 
					LibraryManager.Instance.RetrieveLibCard((int)currCard.sCardNumber, 
					                                        (int)currCard.sMutationNumber);
				
				if (lc == null)
				{
					PlayerManager.Instance.arLib.Add(new LibraryCard(currCard, 1));
				}
				else
				{
					lc.Copies++;
				}
				
			}
		}
		else
		{
				// Only slot 0 is read for a single-card purchase.
				CardCreator.Card currCard = (CardCreator.Card)BoosterLib[BoosterPack[0]-1];
				ShowLib.Add (currCard);
						
				LibraryCard lc = 
					LibraryManager.Instance.RetrieveLibCard((int)currCard.sCardNumber, 
					                                        (int)currCard.sMutationNumber);
				
				if (lc == null)
				{
					PlayerManager.Instance.arLib.Add(new LibraryCard(currCard, 1));
				}
				else
				{
					lc.Copies++;
				}
				
			// Reset so the next single-card draw writes slot 0 again; otherwise it would write
			// slot 1 while this branch keeps reading slot 0.
			currentBooster = 0;
		}
		
		showBoosterResults();
	}


	/// <summary>
	/// Handles a press of the button. For paid Types it checks the gold, deducts Cost, plays the
	/// spend sound and refreshes the coin display before drawing; Type 3 draws with no charge in
	/// this method.
	/// </summary>
	void objectSelected()
	{
		ClickCnt++;
		
		if (Type != 3)
		{
			// Gold equal to Cost is enough. A shortfall plays an error sound, shows a message box
			// and returns before anything is drawn or deducted.
			if (PlayerManager.Instance.TotalGold < Cost)
			{			
				//play sound
				AudioSource.PlayClipAtPoint((Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip),
			                                Vector3.one,
			                                PlayerManager.Instance.SFXVolume/10);
				
				
				GameObject tmpMsgBox = (GameObject)Instantiate(Resources.Load("Prefabs/3MsgBox"));
				tmpMsgBox.GetComponent<MessageBox>().SetMessage("You need more coins to make this purchase.");
				return;
			}
			
			// Gold is deducted before the draw, and the coin text is then updated from the new
			// total.
			PlayerManager.Instance.TotalGold -= Cost;
			
			AudioSource.PlayClipAtPoint
						((Resources.Load("Audio/Sound Effects/Spend") as AudioClip),
						              Vector3.one,
						              PlayerManager.Instance.SFXVolume/10);
						
			CoinCount.updateText(PlayerManager.Instance.TotalGold.ToString());
			PurchasePack();
		}
		else
		{
			PurchasePack();
		}
		
	}
	
	/// <summary>
	/// Builds the on-screen result: a horizontal scroll strip of card prefabs for packs, or a full
	/// new-card screen for a Type 3 purchase. Every card's csType must be Character, Equipment or
	/// Skill, since any other value leaves cloneCard null and the next access to it throws.
	/// </summary>
	void showBoosterResults()
	{
		if (Type != 3)
		{			
			GameObject scrollableArea = (GameObject)Instantiate (Resources.Load ("Prefabs/ScrollableArea_Booster"));
			
			tk2dUIScrollableArea scrollView = scrollableArea.GetComponent<tk2dUIScrollableArea> ();  
			
			int cnt = 0;
			foreach (CardCreator.Card addCard in ShowLib)
			{
				GameObject cloneCard = null;
				// Content length grows by 14 per card, matching the card spacing below; after the
				// fifth card (cnt 4) it is 68.881673.
				scrollView.ContentLength = 12.881673f+14*(cnt);	
				
				if (addCard.csType.Equals("Character"))
				{
					cloneCard = (GameObject)Instantiate (Resources.Load ("Prefabs/DE_CardC"));
					
				}
				else if (addCard.csType.Equals("Equipment"))
				{
					cloneCard = (GameObject)Instantiate (Resources.Load ("Prefabs/DE_CardE"));
					
					// In this view the Equipment prefab has its InfoCard component removed.
					Destroy(cloneCard.GetComponent<InfoCard>());
				}
				else if (addCard.csType.Equals("Skill"))
				{
					cloneCard = (GameObject)Instantiate (Resources.Load ("Prefabs/DE_CardS"));
				}
				
				
				// The collider is turned off so the shown cards do not take clicks.
				cloneCard.collider.enabled = false;
				
				HandCard hc = cloneCard.GetComponent<HandCard>();
				
				hc.Init(addCard, false);
				// Cards are spaced 14 units apart along x: slot 0 sits at 16.5 and slot 4 at 72.5.
				// The world position is set before parenting, and assigning transform.parent keeps
				// the world position.
				cloneCard.transform.position = new Vector3(16.5f+cnt*14, 20 , -11.5f);
				cloneCard.transform.localScale = new Vector3(1,1,1);
				
				cloneCard.transform.parent = scrollView.contentContainer.transform;
				
				cnt++;
			}
			
			
		}//Type == 3 single card purchasing
		else
		{			
			//The purchased card is displayed in a new card screen, similar to
			//receiving a gift or earning a card
			
			GameObject cloneCard = null;
			
			// Type 3 shows only the first drawn card.
			CardCreator.Card addCard = (CardCreator.Card)ShowLib[0];
			
			if (addCard.csType.Equals("Character"))
			{
				cloneCard = (GameObject)Instantiate (Resources.Load ("Prefabs/Screen_NewCard_C"));
			}
			else if (addCard.csType.Equals("Equipment"))
			{				
				cloneCard = (GameObject)Instantiate (Resources.Load ("Prefabs/Screen_NewCard_E"));
			}
			else if (addCard.csType.Equals("Skill"))
			{
				cloneCard = (GameObject)Instantiate (Resources.Load ("Prefabs/Screen_NewCard_S"));
			}
			
			cloneCard.GetComponentInChildren<HandCard>().Init(addCard, false);
			cloneCard.name = "InfoCard Base";
						
		}
		
		// Cleared after display so the next purchase shows only its own cards.
		ShowLib.Clear();
		
		// The profile is saved after every display, once this purchase's gold and library changes
		// have been made.
		PlayerManager.Instance.SaveProfile();
		
		
	}
	
	
	
	/// <summary>
	/// Draws nBoosterSize cards into BoosterPack from a freshly built deck. Com and Uncom pick the
	/// tiers: both -1 uses every tier, Com 0 with Uncom -1 drops commons, and both 0 leaves only
	/// rare and fabled. Legendaries join the deck only when a roll hits 42.
	/// </summary>
	void BoosterShuffleBtnClick(int nBoosterSize, int Com = -1, int Uncom = -1)
	{
		// With this value the loop body runs exactly once.
		int numBackgrounds = 1;
		
		for (int i = 0; i < numBackgrounds; i++)
		{
			// The wrap check happens before drawing, so a Type 1 second call at currentBooster 3
			// continues into slots 3 and 4, and only the next purchase starts over at 0.
			if (currentBooster == 5) {currentBooster = 0;}
			
			int nNumCards = 0;
			
			// With episode 1 sizes and multipliers of 3, 2 and 1, all tiers give 17*3 + 2*2 + 1*1
			// = 56 deck entries, Com 0 gives 5, and both 0 give 1.
			if (Com == -1 && Uncom == -1)
				nNumCards = CommonCardsInLibrary*CommonCardMultiplier + 
						UncommonCardsInLibrary*UncommonCardMultiplier + RareCardsInLibrary*RareCardMultiplier + FabledCardsInLibrary*FabledMultiplier;
			else if (Com == 0 && Uncom == -1)
				nNumCards = CommonCardsInLibrary*0 + 
						UncommonCardsInLibrary*UncommonCardMultiplier + RareCardsInLibrary*RareCardMultiplier + FabledCardsInLibrary*FabledMultiplier;
			else if (Com == 0 && Uncom == 0)
				nNumCards = CommonCardsInLibrary*0 + 
						UncommonCardsInLibrary*0 + RareCardsInLibrary*RareCardMultiplier + FabledCardsInLibrary*FabledMultiplier;

			//Legendary
			int nLegendRoll = 0;
			if (Type != 2)
			{
				// Random.Range with ints excludes the upper bound, so this picks from 1 to 99 and
				// 42 comes up about once in 99 draws; Type 2 picks from 40 to 49, about once in
				// 10.
				nLegendRoll = Random.Range(1, 100);
			}
			else
			{
				nLegendRoll = Random.Range(40, 50);
			}
			
			
			// On a hit the deck grows by one slot per legendary card; CreateBoosterDeck detects
			// the extra room and fills it.
			if (nLegendRoll == 42)
				nNumCards += LegendaryCardsInLibrary;
				
			int[] nBoosterDeck = new int[nNumCards];
			
			// Uses the same tier choice as the size calculation above, so the multipliers passed
			// here fill the array exactly.
			if (Com == -1 && Uncom == -1)
				CreateBoosterDeck(CommonCardsInLibrary, CommonCardMultiplier,
					UncommonCardsInLibrary, UncommonCardMultiplier, RareCardsInLibrary, 
					RareCardMultiplier, FabledCardsInLibrary, FabledMultiplier, LegendaryCardsInLibrary, nNumCards, nBoosterDeck);
			else if (Com == 0 && Uncom == -1)
				CreateBoosterDeck(CommonCardsInLibrary, 0,
					UncommonCardsInLibrary, UncommonCardMultiplier, RareCardsInLibrary, 
					RareCardMultiplier, FabledCardsInLibrary, FabledMultiplier, LegendaryCardsInLibrary, nNumCards, nBoosterDeck);
			else if (Com == 0 && Uncom == 0)
				CreateBoosterDeck(CommonCardsInLibrary, 0,
					UncommonCardsInLibrary, 0, RareCardsInLibrary, 
					RareCardMultiplier, FabledCardsInLibrary, FabledMultiplier, LegendaryCardsInLibrary, nNumCards, nBoosterDeck);
			
			GetBoosterPack(nBoosterDeck, nNumCards, nBoosterSize);
		}
	}
	
	/// <summary>
	/// Fills nBoosterDeck with 1-based BoosterLib positions, with each tier repeated by its
	/// multiplier. Offsets always add the full size of the lower tiers, even when their multiplier
	/// is 0, so the numbers keep pointing at the right pool entries: with the 17 commons excluded,
	/// the first uncommon is still 18.
	/// </summary>
	void CreateBoosterDeck(int ComCardsInLib, int ComCardMult, int UncomCardsInLib, int UncomCardMult,
	                       int RareCardsInLib, int RareCardMult, int FabledCardsInLib, int FabledCardMult,
	                       int LegendaryCardsInLib,int nNumCards, int[] nBoosterDeck)
	{
		int cnt = 0;

		for (int i = 0; i < ComCardMult; ++i)
		{
			for (int j = 1; j <= ComCardsInLib; ++j)
			{
				nBoosterDeck[cnt] = j;
				++cnt;
			}
		}

		// Add uncommon cards
		for (int i = 0; i < UncomCardMult; ++i)
		{
			for (int j = 1; j <= UncommonCardsInLibrary; ++j)
			{
				nBoosterDeck[cnt] = j + ComCardsInLib;
				++cnt;
			}
		}
		
		
		for (int i = 0; i < RareCardMult; ++i)
		{
			for (int j = 1; j <= RareCardsInLib; ++j)
			{
				nBoosterDeck[cnt] = j + ComCardsInLib + UncomCardsInLib;
				++cnt;
			}
		}
		
		
		for (int i = 0; i < FabledCardMult; ++i)
		{
			for (int j = 1; j <= FabledCardsInLib; ++j)
			{
				nBoosterDeck[cnt] = j + ComCardsInLib + UncomCardsInLib + RareCardsInLib;
				++cnt;
			}
		}

		// Add legendary
		if (nNumCards - cnt == LegendaryCardsInLib)
		{
			// Legendaries are written only when the space left equals their count, which happens
			// when the roll enlarged the deck. With no hit the leftover is 0 and they are skipped,
			// and with a legendary count of 0 the loop adds nothing.
			for (int i = 1; i <= LegendaryCardsInLib; ++i)
			{
				nBoosterDeck[cnt] = i + ComCardsInLib + UncomCardsInLib + RareCardsInLib + FabledCardsInLib;
				++cnt;
			}
		}
	}

	/// <summary>
	/// Shuffles the whole deck and copies its first nBoosterSize values into BoosterPack, starting
	/// at currentBooster. The deck must hold at least nBoosterSize entries, and currentBooster plus
	/// nBoosterSize must not exceed 5.
	/// </summary>
	void GetBoosterPack(int[] nBDeck, int nDeckSize, int nBoosterSize)
	{	
		Shuffle(nBDeck, nDeckSize);

		for (int i = 0; i < nBoosterSize; ++i)
		{
			BoosterPack[currentBooster] = nBDeck[i];
			++currentBooster;
		}
	}
	
	/// <summary>
	/// Each position in turn is swapped with one picked from the whole deck, since the int
	/// Random.Range excludes nDeckSize; a size of 0 or 1 leaves the deck unchanged.
	/// </summary>
	void Shuffle(int[] nDeck, int nDeckSize)
	{
		
		for (int i = 0; i < nDeckSize; ++i)
		{
			int index = Random.Range(0, nDeckSize);

			int card = nDeck[i];
			nDeck[i] = nDeck[index];
			nDeck[index] = card;
		}
	}
	


}
