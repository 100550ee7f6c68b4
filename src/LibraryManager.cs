/*
 * Loads every card definition from two binary text resources into in-memory lists, then serves
 * card lookups, deck edits, scroll-list building and card melding over those lists and over the
 * library and current deck held by PlayerManager. Awake publishes the object through the static
 * Instance and keeps it across scene loads. It fills the base list before the mutation list, so
 * every lookup here expects Awake to have finished. Each scroll-area method destroys the entries
 * already in a tk2d scrollable area, rebuilds them from the library, the deck or a discard pile,
 * and grows the content length per entry. AddCard and RemoveCard pass deck changes through
 * LibraryCard and show a message-box prefab when a change is refused. ThisIsTooEasy and MeldCards
 * turn four card names into one new card by fixed recipes.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

/// <summary>
/// Singleton MonoBehaviour; the other scripts reach it through Instance rather than holding their
/// own reference.
/// </summary>
public class LibraryManager : MonoBehaviour {

	/// <summary>
	/// Set only in Awake; if another LibraryManager wakes later, the reference switches to that
	/// object.
	/// </summary>
	static LibraryManager instance;
	
	/// <summary>
	/// Base card definitions in the order the first resource stores them. RetrieveCard(int) and
	/// PopulateEnemyDeck index into this list by position, so reordering the resource changes which
	/// cards those positions give.
	/// </summary>
	public ArrayList arCardInformation;
	/// <summary>
	/// Mutated variants from the second resource. They are found by card number plus mutation
	/// number, or by card number plus stats, never by list position.
	/// </summary>
	public ArrayList arCardMutationInfo;
	
	/// <summary>
	/// Its UpdateNumCards is called after every successful AddCard or RemoveCard, so the shown card
	/// count follows each change.
	/// </summary>
	public PlayerDeck Deck;

	/// <summary>
	/// Area rebuilt by PopulateCardScrollArea(int); it must carry a tk2dUIScrollableArea component.
	/// </summary>
	public GameObject ScrollAreaLibrary;
	public GameObject ScrollDeck;
	/// <summary>
	/// Area filled by PopulateDeckCommScrollArea with one entry for each distinct non-flying
	/// Character card in the current deck.
	/// </summary>
	public GameObject ScrollDeckComm;
	/// <summary>
	/// SetCommander reads libCard from this slot, so it must be assigned before that call.
	/// </summary>
	public CardSlotButton SelectedSlot;

	/// <summary>
	/// Type filters for PopulateCardScrollArea(int): each flag that is true admits cards whose
	/// csType is Character, Equipment or Skill. Awake turns all three on. When all three are false,
	/// no filter branch matches and nothing is listed.
	/// </summary>
	public bool ShowChars;
	public bool ShowEquip;
	public bool ShowSkill;
	/// <summary>
	/// When true, PopulateCardScrollArea(int) lists distinct cards from the current deck instead of
	/// the whole library. Awake never sets it, so it starts false unless the inspector sets it.
	/// </summary>
	public bool ShowDeck;

	/// <summary>
	/// Returns the static reference as stored, so it is null until some LibraryManager has run
	/// Awake. Code that runs earlier, such as another object's Awake, cannot rely on it.
	/// </summary>
	public static LibraryManager Instance
	{
		get {
			if( instance == null ) {}
			return instance;
		}
	}
	
	void Awake()
	{
		// Set before the cards load. MeldCards reaches the card lists through Instance rather than
		// through this, so the reference must point at the loaded object.
		instance = this;
		// Keeps this object and its parsed lists alive across scene loads, so the next scene uses
		// them without parsing the resources again.
		DontDestroyOnLoad( this.gameObject );

		// Both lists must exist before LoadCards runs, because LoadCards only appends to them.
		arCardInformation = new ArrayList();
		arCardMutationInfo = new ArrayList();

		// Base cards load first into arCardInformation. The true flag on the next call sends the
		// mutations to arCardMutationInfo instead.
		this.LoadCards( "Docs/Steamalot", false );
		this.LoadCards( "Docs/SteamalotMutations", true );

		// All three type filters start on, so the first library listing shows cards of every type.
		ShowChars = true;
		ShowEquip = true;
		ShowSkill = true;
	}

	// Use this for initialization
	void Start() {

	}

	public int CardsInDeck()
	{
		// Counts every entry in PlayerManager's current deck, so each repeated copy of a card
		// counts on its own; AddCard compares this same count with 20.
		return PlayerManager.Instance.GetCurrentDeck().Count;
	}

	void Update() {

	}

	/// <summary>
	/// This function is called at the beginning of the game to 
	/// populate the player's library with all of the cards they
	/// are supposed to have.
	/// </summary>
	public void PopulatePersonalLib(bool bFound = false)
	{
		// Does nothing when bFound is true. Otherwise it builds a starter library of twelve
		// LibraryCards taken from arCardInformation by list position, with one or two copies each,
		// and makes one AddORRemoveCurrDeck(true) call per copy. The copies add up to 1 + 8 × 2 +
		// 3 × 1 = 20, the same as the 20-card deck limit that AddCard enforces.
		if( !bFound )
		{
			// Sets PlayerManager's EpisodesOwned to 6 as part of this fresh-start state.
			PlayerManager.Instance.EpisodesOwned = 6;

			// Uses the private position-based RetrieveCard, so 0 means the first card in the base
			// resource. The second constructor argument is the copy count, and the number of
			// AddORRemoveCurrDeck(true) calls after it matches that count for every entry here.
			LibraryCard libCard = new LibraryCard( this.RetrieveCard(0), 1 );
			libCard.AddORRemoveCurrDeck(true);
			// Each entry joins arLib only after its deck calls have run.
			PlayerManager.Instance.arLib.Add( libCard );
			// Positions 3, 23, 26, 30, 32, 34, 36 and 44 each get two copies and two add calls.
			libCard = new LibraryCard( this.RetrieveCard(3), 2 );
			libCard.AddORRemoveCurrDeck(true);
			libCard.AddORRemoveCurrDeck(true);
			PlayerManager.Instance.arLib.Add( libCard );
			libCard = new LibraryCard( this.RetrieveCard(23), 2 );
			libCard.AddORRemoveCurrDeck(true);
			libCard.AddORRemoveCurrDeck(true);
			PlayerManager.Instance.arLib.Add( libCard );
			libCard = new LibraryCard( this.RetrieveCard(26), 2 );
			libCard.AddORRemoveCurrDeck(true);
			libCard.AddORRemoveCurrDeck(true);
			PlayerManager.Instance.arLib.Add( libCard );
			libCard = new LibraryCard( this.RetrieveCard(30), 2 );
			libCard.AddORRemoveCurrDeck(true);
			libCard.AddORRemoveCurrDeck(true);
			PlayerManager.Instance.arLib.Add( libCard );
			libCard = new LibraryCard( this.RetrieveCard(32), 2 );
			libCard.AddORRemoveCurrDeck(true);
			libCard.AddORRemoveCurrDeck(true);
			PlayerManager.Instance.arLib.Add( libCard );
			libCard = new LibraryCard( this.RetrieveCard(34), 2 );
			libCard.AddORRemoveCurrDeck(true);
			libCard.AddORRemoveCurrDeck(true);
			PlayerManager.Instance.arLib.Add( libCard );
			libCard = new LibraryCard( this.RetrieveCard(36), 2 );
			libCard.AddORRemoveCurrDeck(true);
			libCard.AddORRemoveCurrDeck(true);
			PlayerManager.Instance.arLib.Add( libCard );
			libCard = new LibraryCard( this.RetrieveCard(44), 2 );
			libCard.AddORRemoveCurrDeck(true);
			libCard.AddORRemoveCurrDeck(true);
			PlayerManager.Instance.arLib.Add( libCard );
			// The last three entries, positions 49, 58 and 69, get one copy and one add call each.
			libCard = new LibraryCard( this.RetrieveCard(49), 1 );
			libCard.AddORRemoveCurrDeck(true);
			PlayerManager.Instance.arLib.Add( libCard );
			libCard = new LibraryCard( this.RetrieveCard(58), 1 );
			libCard.AddORRemoveCurrDeck(true);
			PlayerManager.Instance.arLib.Add( libCard );
			libCard = new LibraryCard( this.RetrieveCard(69), 1 );
			libCard.AddORRemoveCurrDeck(true);
			PlayerManager.Instance.arLib.Add( libCard );

		}
	}

	/// <summary>
	/// Rebuilds the library scroll area with ScrollCard prefabs. Only Type 0 creates entries; any
	/// other value just clears the area. The entries come either from distinct current-deck cards
	/// (ShowDeck) or from every library entry, filtered by the three Show flags, and are stacked
	/// downward 2.55 units apart with slot numbers from 0.
	/// </summary>
	public void PopulateCardScrollArea(int Type) {

		// ScrollAreaLibrary must carry a tk2dUIScrollableArea for this lookup and the clearing
		// loop below.
		tk2dUIScrollableArea ScrollArea = ScrollAreaLibrary.GetComponent<tk2dUIScrollableArea>();
		
		// first clear all decentries residing in this scroll area, so that we have a clean slate to work with
		foreach( CardSlotButton controller in ScrollArea.contentContainer.GetComponentsInChildren<CardSlotButton>() )
		{
			// Unity's Destroy takes effect at the end of the frame, so the old entries still exist
			// while the new ones are made below. Only children that carry a CardSlotButton are
			// removed.
			UnityEngine.Object.Destroy( controller.gameObject );
		}
		
		// Index of the next entry; it sets the slot number, the vertical offset and the content
		// length.
		int iCounter = 0;
		if( Type == 0 )
		{
			if( this.ShowDeck )
			{
				// get the list of section headers and entries in the appropriate order
				ArrayList uniqueIDs = new ArrayList();
				// Parallel lists: index yy of both holds one (card number, mutation number) pair
				// already listed, so they must always grow together.
				ArrayList uniqueMuts = new ArrayList();

				// The deck may hold the same card more than once; the check below lists each
				// card/mutation pair only once.
				foreach( CardCreator.Card card in PlayerManager.Instance.GetCurrentDeck() ) 
				{
					bool bContinue = false;

					for( int yy = 0; yy < uniqueIDs.Count; yy++ )
					{
						// Unboxing with (short) needs the boxed values to be exactly short.
						// Whatever type is added to these lists must match that cast.
						if( (short) uniqueIDs[yy] == card.sCardNumber && (short) uniqueMuts[yy] == card.sMutationNumber ) 
						{
							bContinue = true;
							break;
						}
					}

					// A pair already listed is skipped, so three copies of one card give a single
					// entry.
					if( bContinue )
						continue;

					// All filters on: every distinct card is listed. The six branches below cover
					// the other on/off combinations, and each admits only the matching csType
					// strings. Comparisons are exact and case-sensitive.
					if( ShowChars && ShowEquip && ShowSkill ) 
					{	
						// A pair is recorded only when an entry is created. Cards rejected by the
						// filter are not recorded, and a later copy is rejected again the same
						// way.
						uniqueIDs.Add( card.sCardNumber );
						uniqueMuts.Add( card.sMutationNumber );
						// Set from the index before it grows, so n entries leave 8.481673 + 2.55 ×
						// (n − 1). For example, three entries give 8.481673 + 5.1 = 13.581673.
						ScrollArea.ContentLength = 8.481673f + (iCounter*2.55f);
						GameObject inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/ScrollCard"));
						// Looks up the library entry for this card and mutation pair. If the
						// library lacks that pair, RetrieveLibCard returns null and updateText
						// receives null.
						inCard.GetComponent<CardSlotButton>().updateText( RetrieveLibCard( card.sCardNumber, card.sMutationNumber ), false );
						inCard.GetComponent<CardSlotButton>().updateSlot( iCounter );
						inCard.transform.parent = ScrollArea.contentContainer.transform;
						// Parenting keeps the world position, and this line then lowers the entry
						// by 2.55 per index from the prefab's own start, at z −1. Index 4, for
						// example, sits 10.2 units below the first entry.
						inCard.transform.position = new Vector3( inCard.transform.position.x, inCard.transform.position.y - ( iCounter*2.55f ), -1f);
						iCounter++;
					}
					else if( ShowChars && !ShowEquip && !ShowSkill )
					{
						// Characters only.
						if( card.csType.Equals("Character") ) 
						{
							uniqueIDs.Add( card.sCardNumber );
							uniqueMuts.Add( card.sMutationNumber );
							ScrollArea.ContentLength = 8.481673f + (iCounter*2.55f);
							GameObject inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/ScrollCard"));
							inCard.GetComponent<CardSlotButton>().updateText( RetrieveLibCard( card.sCardNumber, card.sMutationNumber ), false );
							inCard.GetComponent<CardSlotButton>().updateSlot( iCounter );
							inCard.transform.parent = ScrollArea.contentContainer.transform;
							inCard.transform.position = new Vector3( inCard.transform.position.x, inCard.transform.position.y - ( iCounter*2.55f ), -1f);
							iCounter++;
						}
					}
					else if( !ShowChars && ShowEquip && !ShowSkill )
					{
						// Equipment only.
						if( card.csType.Equals("Equipment") ) 
						{
							uniqueIDs.Add( card.sCardNumber );
							uniqueMuts.Add( card.sMutationNumber );
							ScrollArea.ContentLength = 8.481673f + (iCounter*2.55f);
							GameObject inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/ScrollCard"));
							inCard.GetComponent<CardSlotButton>().updateText( RetrieveLibCard( card.sCardNumber, card.sMutationNumber ), false );
							inCard.GetComponent<CardSlotButton>().updateSlot( iCounter );
							inCard.transform.parent = ScrollArea.contentContainer.transform;
							inCard.transform.position = new Vector3( inCard.transform.position.x, inCard.transform.position.y - ( iCounter*2.55f ), -1f);
							iCounter++;
						}
					}
					else if( !ShowChars && !ShowEquip && ShowSkill )
					{
						// Skills only.
						if( card.csType.Equals("Skill") ) 
						{
							uniqueIDs.Add( card.sCardNumber );
							uniqueMuts.Add( card.sMutationNumber );
							ScrollArea.ContentLength = 8.481673f + (iCounter*2.55f);
							GameObject inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/ScrollCard"));
							inCard.GetComponent<CardSlotButton>().updateText( RetrieveLibCard( card.sCardNumber, card.sMutationNumber ), false );
							inCard.GetComponent<CardSlotButton>().updateSlot( iCounter );
							inCard.transform.parent = ScrollArea.contentContainer.transform;
							inCard.transform.position = new Vector3( inCard.transform.position.x, inCard.transform.position.y - ( iCounter*2.55f ), -1f);
							iCounter++;
						}
					}
					else if( ShowChars && !ShowEquip && ShowSkill )
					{
						// Characters and skills; equipment hidden.
						if( card.csType.Equals("Character") || card.csType.Equals("Skill" ) ) 
						{
							uniqueIDs.Add( card.sCardNumber );
							uniqueMuts.Add( card.sMutationNumber );
							ScrollArea.ContentLength = 8.481673f + (iCounter*2.55f);
							GameObject inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/ScrollCard"));
							inCard.GetComponent<CardSlotButton>().updateText( RetrieveLibCard( card.sCardNumber, card.sMutationNumber ), false );
							inCard.GetComponent<CardSlotButton>().updateSlot( iCounter );
							inCard.transform.parent = ScrollArea.contentContainer.transform;
							inCard.transform.position = new Vector3( inCard.transform.position.x, inCard.transform.position.y - ( iCounter*2.55f ), -1f);
							iCounter++;
						}
					}
					else if( !ShowChars && ShowEquip && ShowSkill )
					{
						// Equipment and skills; characters hidden.
						if( card.csType.Equals("Equipment") || card.csType.Equals("Skill" ) ) 
						{
							uniqueIDs.Add( card.sCardNumber );
							uniqueMuts.Add( card.sMutationNumber );
							ScrollArea.ContentLength = 8.481673f + (iCounter*2.55f);
							GameObject inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/ScrollCard"));
							inCard.GetComponent<CardSlotButton>().updateText( RetrieveLibCard( card.sCardNumber, card.sMutationNumber ), false );
							inCard.GetComponent<CardSlotButton>().updateSlot( iCounter );
							inCard.transform.parent = ScrollArea.contentContainer.transform;
							inCard.transform.position = new Vector3( inCard.transform.position.x, inCard.transform.position.y - ( iCounter*2.55f ), -1f);
							iCounter++;
						}
					}
					else if( ShowChars && ShowEquip && !ShowSkill )
					{
						// Characters and equipment; skills hidden.
						if( card.csType.Equals("Character") || card.csType.Equals("Equipment" ) ) 
						{
							uniqueIDs.Add( card.sCardNumber );
							uniqueMuts.Add( card.sMutationNumber );
							ScrollArea.ContentLength = 8.481673f + (iCounter*2.55f);
							GameObject inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/ScrollCard"));
							inCard.GetComponent<CardSlotButton>().updateText( RetrieveLibCard( card.sCardNumber, card.sMutationNumber ), false );
							inCard.GetComponent<CardSlotButton>().updateSlot( iCounter );
							inCard.transform.parent = ScrollArea.contentContainer.transform;
							inCard.transform.position = new Vector3( inCard.transform.position.x, inCard.transform.position.y - ( iCounter*2.55f ), -1f);
							iCounter++;
						}
					}
				}
			}
			else
			{
				// Library branch: every LibraryCard in arLib is listed in library order, without
				// de-duplication. The type test reads card.BaseCard.csType.
				foreach( LibraryCard card in PlayerManager.Instance.arLib ) 
				{	
					// Same filter table as the deck branch, but each LibraryCard goes to
					// updateText directly instead of being looked up by number.
					if( ShowChars && ShowEquip && ShowSkill ) 
					{	
						ScrollArea.ContentLength = 8.481673f + (iCounter*2.55f);
						GameObject inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/ScrollCard"));
						// The false flag matches the deck branch; PopulateDeckCommScrollArea
						// passes true for its commander entries.
						inCard.GetComponent<CardSlotButton>().updateText( card, false );
						inCard.GetComponent<CardSlotButton>().updateSlot( iCounter );
						inCard.transform.parent = ScrollArea.contentContainer.transform;
						inCard.transform.position = new Vector3( inCard.transform.position.x, inCard.transform.position.y - ( iCounter*2.55f ), -1f);
						iCounter++;
					}
					else if( ShowChars && !ShowEquip && !ShowSkill )
					{
						if( card.BaseCard.csType.Equals("Character") ) 
						{
							ScrollArea.ContentLength = 8.481673f + (iCounter*2.55f);
							GameObject inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/ScrollCard"));
							inCard.GetComponent<CardSlotButton>().updateText( card, false );
							inCard.GetComponent<CardSlotButton>().updateSlot( iCounter );
							inCard.transform.parent = ScrollArea.contentContainer.transform;
							inCard.transform.position = new Vector3( inCard.transform.position.x, inCard.transform.position.y - ( iCounter*2.55f ), -1f);
							iCounter++;
						}
					}
					else if( !ShowChars && ShowEquip && !ShowSkill )
					{
						if( card.BaseCard.csType.Equals("Equipment") ) 
						{
							ScrollArea.ContentLength = 8.481673f + (iCounter*2.55f);
							GameObject inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/ScrollCard"));
							inCard.GetComponent<CardSlotButton>().updateText( card, false );
							inCard.GetComponent<CardSlotButton>().updateSlot( iCounter );
							inCard.transform.parent = ScrollArea.contentContainer.transform;
							inCard.transform.position = new Vector3( inCard.transform.position.x, inCard.transform.position.y - ( iCounter*2.55f ), -1f);
							iCounter++;
						}
					}
					else if( !ShowChars && !ShowEquip && ShowSkill )
					{
						if( card.BaseCard.csType.Equals("Skill") ) 
						{
							ScrollArea.ContentLength = 8.481673f + (iCounter*2.55f);
							GameObject inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/ScrollCard"));
							inCard.GetComponent<CardSlotButton>().updateText( card, false );
							inCard.GetComponent<CardSlotButton>().updateSlot( iCounter );
							inCard.transform.parent = ScrollArea.contentContainer.transform;
							inCard.transform.position = new Vector3( inCard.transform.position.x, inCard.transform.position.y - ( iCounter*2.55f ), -1f);
							iCounter++;
						}
					}
					else if( ShowChars && !ShowEquip && ShowSkill )
					{
						if( card.BaseCard.csType.Equals("Character") || card.BaseCard.csType.Equals("Skill" ) ) 
						{
							ScrollArea.ContentLength = 8.481673f + (iCounter*2.55f);
							GameObject inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/ScrollCard"));
							inCard.GetComponent<CardSlotButton>().updateText( card, false );
							inCard.GetComponent<CardSlotButton>().updateSlot( iCounter );
							inCard.transform.parent = ScrollArea.contentContainer.transform;
							inCard.transform.position = new Vector3( inCard.transform.position.x, inCard.transform.position.y - ( iCounter*2.55f ), -1f);
							iCounter++;
						}
					}
					else if( !ShowChars && ShowEquip && ShowSkill )
					{
						if( card.BaseCard.csType.Equals("Equipment") || card.BaseCard.csType.Equals("Skill" ) ) 
						{
							ScrollArea.ContentLength = 8.481673f + (iCounter*2.55f);
							GameObject inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/ScrollCard"));
							inCard.GetComponent<CardSlotButton>().updateText( card, false );
							inCard.GetComponent<CardSlotButton>().updateSlot( iCounter );
							inCard.transform.parent = ScrollArea.contentContainer.transform;
							inCard.transform.position = new Vector3( inCard.transform.position.x, inCard.transform.position.y - ( iCounter*2.55f ), -1f);
							iCounter++;
						}
					}
					else if( ShowChars && ShowEquip && !ShowSkill )
					{
						if( card.BaseCard.csType.Equals("Character") || card.BaseCard.csType.Equals("Equipment" ) ) 
						{
							ScrollArea.ContentLength = 8.481673f + (iCounter*2.55f);
							GameObject inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/ScrollCard"));
							inCard.GetComponent<CardSlotButton>().updateText( card, false );
							inCard.GetComponent<CardSlotButton>().updateSlot( iCounter );
							inCard.transform.parent = ScrollArea.contentContainer.transform;
							inCard.transform.position = new Vector3( inCard.transform.position.x, inCard.transform.position.y - ( iCounter*2.55f ), -1f);
							iCounter++;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Removes only HandCard children of the given area. The parameter has the same name as the
	/// field and hides it, so the field is not used here. CardSlotButton entries are left in place.
	/// </summary>
	public void ClearCardScrollArea(GameObject ScrollAreaLibrary ) {

		tk2dUIScrollableArea ScrollArea = ScrollAreaLibrary.GetComponent<tk2dUIScrollableArea>();

		// first clear all decentries residing in this scroll area, so that we have a clean slate to work with
		foreach( HandCard controller in ScrollArea.contentContainer.GetComponentsInChildren<HandCard>() )
		{
			UnityEngine.Object.Destroy( controller.gameObject );
		}
	}

	/// <summary>
	/// If no parameters are passed in, then the function retrieves everything in the player's
	/// deck, and if Type is something, retrieves a specific type of cards from the player's
	/// deck.
	/// </summary>
	/// <param name='ScrollAreaLibrary'>
	/// Scroll area library.
	/// </param>
	/// <param name='Type'>
	/// Type.
	/// </param>
	public void PopulateCardScrollArea(GameObject ScrollAreaLibrary, int Type = -1  ) {
		
		// Rebuilds a HandCard scroll area from one of three sources chosen by Type: −2 lists
		// DeckManager's arrDiscard2, −3 lists arrDiscard1, and any other value lists the player's
		// library with a filter. Cards are laid out left to right, 14 units apart. Library entries
		// get an enabled collider on the CardSlot layer, while discard entries get their collider
		// turned off.
		tk2dUIScrollableArea ScrollArea = ScrollAreaLibrary.GetComponent<tk2dUIScrollableArea>();
		
		// first clear all decentries residing in this scroll area, so that we have a clean slate to work with
		foreach( HandCard controller in ScrollArea.contentContainer.GetComponentsInChildren<HandCard>() )
		{
			// Same clearing step as the other listings, but for HandCard children; the removal
			// completes at the end of the frame.
			UnityEngine.Object.Destroy( controller.gameObject );
		}
		
		int iCounter = 0;
		// Every value other than −2 and −3 takes the library path, including the default −1.
		if( Type != -2 && Type != -3 ) // we are in collection stage, show entire deck
		{
			foreach( LibraryCard card in PlayerManager.Instance.arLib ) 
			{	
				if( Type == 0 ) 
				{
					// Type 0 skips Equipment and Skill cards at mutation 3 and Character cards
					// above mutation 5. A card of any other type passes.
					if ( card.BaseCard.csType.Equals("Equipment") || card.BaseCard.csType.Equals("Skill") ) 
					{
						if( card.Mutation == 3 )
							continue;
					} 
					else if( card.BaseCard.csType.Equals("Character") ) 
					{
						if( card.Mutation > 5 )
							continue;
					}
				} 
				else if ( Type == 1)
				{
					// Type 1 keeps every rarity except Common.
					if ( card.BaseCard.csRarity.Equals("Common") ) 
						continue;
				} 
				else if ( Type == 2) 
				{
					// Type 2 also drops UnCommon.
					if ( card.BaseCard.csRarity.Equals("Common") || card.BaseCard.csRarity.Equals("UnCommon"))
						continue;
				} 
				else if ( Type == 3) 
				{
					// Type 3 also drops Rare.
					if ( card.BaseCard.csRarity.Equals("Common") || card.BaseCard.csRarity.Equals("UnCommon") || card.BaseCard.csRarity.Equals("Rare"))
						continue;
				} 
				else if ( Type == 4) 
				{
					// Type 4 also drops Fabled. Other Type values, including −1, skip all of these
					// filters. Rarity tests are exact strings, so a rarity spelled any other way
					// passes every level.
					if ( card.BaseCard.csRarity.Equals("Common") || card.BaseCard.csRarity.Equals("UnCommon") || card.BaseCard.csRarity.Equals("Rare") || card.BaseCard.csRarity.Equals("Fabled"))
						continue;
				}

				// While the meld tutorial flag is set, the filter above still applies, but only
				// the library entry with ID 50 is shown, and its Copies count need not be above
				// zero.
				if( PlayerManager.Instance.MeldTutorial )
				{
					if( card.ID == 50 ) // meld is the only card we are using for the meld tutorial
					{
						GameObject inCard = null;
						ScrollArea.ContentLength = 12.881673f + (iCounter*14f);
						// The equipment-style prefab is used here whatever the card's type, and
						// its InfoCard is removed as in the regular Equipment case.
						inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/DE_CardE"));
						UnityEngine.Object.Destroy( inCard.GetComponent<InfoCard>() );
						inCard.layer = LayerMask.NameToLayer("CardSlot");
						inCard.collider.enabled = true;
						inCard.GetComponent<HandCard>().Init( card.BaseCard, false );
						inCard.GetComponent<HandCard>().UpdateLevelCard( card.Copies );
						// iCounter does not grow in this branch, so the card sits at x 16.5 and
						// the content length stays 12.881673.
						inCard.transform.position = new Vector3( 16.5f + (iCounter*14), 20f, -4.5f );
						inCard.transform.parent = ScrollArea.contentContainer.transform;
					}
					
				}
				else if( card.Copies > 0 ) 
				{
					// Library entries with zero copies are not shown. The length is set before the
					// index grows, so n entries leave 12.881673 + 14 × (n − 1); three entries give
					// 40.881673.
					GameObject inCard = null;
					ScrollArea.ContentLength = 12.881673f + (iCounter*14f);
					// Prefab by type: DE_CardC for Character, DE_CardE for Equipment, DE_CardS for
					// Skill. Only the equipment prefab has its InfoCard removed.
					if ( card.BaseCard.csType.Equals("Character") ) 
					{
						inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/DE_CardC"));
					} 
					else if ( card.BaseCard.csType.Equals("Equipment") ) 
					{
						inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/DE_CardE"));
						UnityEngine.Object.Destroy( inCard.GetComponent<InfoCard>() );
					} 
					else if ( card.BaseCard.csType.Equals("Skill") ) 
					{
						inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/DE_CardS"));
					}
					// have to do this here because we are dynamically instantiating the right card and we cannot have
					// a box collider on our prefab cards while landscape mode, because they are PDA cards for landscape, and
					// will interfere with the portrait gameplay processes
					inCard.layer = LayerMask.NameToLayer("CardSlot");
					// Together with the CardSlot layer set just before, enabling the collider lets
					// library entries be picked. The discard listings below turn it off instead.
					inCard.collider.enabled = true;
					inCard.GetComponent<HandCard>().Init( card.BaseCard, false );
					// Shows the library copy count on the card.
					inCard.GetComponent<HandCard>().UpdateLevelCard( card.Copies );
					// x = 16.5 + 14 × index, so the third entry (index 2) sits at x 44.5, with
					// every entry at y 20 and z −4.5. These are world coordinates, which parenting
					// afterwards keeps.
					inCard.transform.position = new Vector3( 16.5f + (iCounter*14), 20f, -4.5f );
					// Scale is reset to 1 before the entry joins the container.
					inCard.transform.localScale = new Vector3( 1f, 1f, 1f );
					inCard.transform.parent = ScrollArea.contentContainer.transform;
					iCounter++;
				}
			}
		}
		else if( Type == -2 )
		{
			// Lists every card in arrDiscard2 in order, with no filter, no de-duplication and no
			// copy count.
			foreach( CardCreator.Card card in DeckManager.Instance.arrDiscard2 ) 
			{
				GameObject inCard = null;
				ScrollArea.ContentLength = 12.881673f + (iCounter*14f);
				if ( card.csType.Equals("Character") ) 
				{
					inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/DE_CardC"));
				} 
				else if ( card.csType.Equals("Equipment") ) 
				{
					inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/DE_CardE"));
					UnityEngine.Object.Destroy( inCard.GetComponent<InfoCard>() );
				} 
				else if ( card.csType.Equals("Skill") ) 
				{
					inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/DE_CardS"));
				}
				// have to do this here because we are dynamically instantiating the right card and we cannot have
				// a box collider on our prefab cards while landscape mode, because they are PDA cards for landscape, and
				// will interfere with the portrait gameplay processes
				inCard.collider.enabled = false;
				// Discard entries get neither the CardSlot layer nor an enabled collider, and they
				// sit at z −11.5 instead of −4.5.
				inCard.GetComponent<HandCard>().Init( card, false );
				inCard.transform.position = new Vector3( 16.5f + (iCounter*14), 20f, -11.5f );
				inCard.transform.localScale = new Vector3( 1f, 1f, 1f );
				inCard.transform.parent = ScrollArea.contentContainer.transform;
				iCounter++;
			}
		}
		else
		{
			// Only −3 reaches this branch; it lists arrDiscard1 the same way.
			foreach( CardCreator.Card card in DeckManager.Instance.arrDiscard1 ) 
			{
				GameObject inCard = null;
				ScrollArea.ContentLength = 12.881673f + (iCounter*14f);
				if ( card.csType.Equals("Character") ) 
				{
					inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/DE_CardC"));
				} 
				else if ( card.csType.Equals("Equipment") ) 
				{
					inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/DE_CardE"));
					UnityEngine.Object.Destroy( inCard.GetComponent<InfoCard>() );
				} 
				else if ( card.csType.Equals("Skill") ) 
				{
					inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/DE_CardS"));
				}
				// have to do this here because we are dynamically instantiating the right card and we cannot have
				// a box collider on our prefab cards while landscape mode, because they are PDA cards for landscape, and
				// will interfere with the portrait gameplay processes
				inCard.collider.enabled = false;
				inCard.GetComponent<HandCard>().Init( card, false );
				inCard.transform.position = new Vector3( 16.5f + (iCounter*14), 20f, -11.5f );
				inCard.transform.localScale = new Vector3( 1f, 1f, 1f );
				inCard.transform.parent = ScrollArea.contentContainer.transform;
				iCounter++;
			}
		}
	}
	
	/// <summary>
	/// Parses one binary card resource into arCardInformation, or into arCardMutationInfo when
	/// bMutations is true. The layout is an Int16 count, then for each card a common header, a
	/// block chosen by csType, sixteen shared booleans, and extra fields for Characters and Skills.
	/// Fields are read strictly in sequence, so the resource must be written in exactly this order;
	/// one field out of place shifts every later read.
	/// </summary>
	private void LoadCards( string szFilePath, bool bMutations = false ) 
	{
		// Load all of the cards in the game, including their statistics
		TextAsset txtAsset = Resources.Load( szFilePath ) as TextAsset;
		// The path must name a TextAsset; its raw bytes are wrapped in a memory stream for
		// BinaryReader.
		Stream mStream = new MemoryStream( txtAsset.bytes );
		BinaryReader mReader = new BinaryReader( mStream );
		
		// A signed 16-bit count; zero or a negative value loads no cards.
		short sCardCount = mReader.ReadInt16();
		
		for (int xx = 0; xx < sCardCount; xx++) 
		{	
			CardCreator.Card card = new CardCreator.Card();
			
			// ReadString expects the length-prefixed strings that BinaryWriter.Write(string)
			// produces.
			card.csName = mReader.ReadString();
			card.csRarity = mReader.ReadString();
			card.csArtPathAndFN = mReader.ReadString();
			card.csArtFN = mReader.ReadString();
			card.csFlavorText = mReader.ReadString();
			card.sCardNumber = mReader.ReadInt16();
			// Cards numbered above 44 get the art collection "CardArt2". The others keep whatever
			// the Card constructor sets.
			if( card.sCardNumber > 44 )
			{
				card.csArtCollection = "CardArt2";
			}
			card.sMutationNumber = mReader.ReadInt16();
			// csType chooses the block that follows. A type other than Character, Equipment or
			// Skill reads no type block and goes straight to the shared booleans.
			card.csType = mReader.ReadString();
			
			if ( card.csType.Equals("Character") ) 
			{
				// A subtype flag is set when either of the two subtype slots names it exactly.
				card.csCharSubType1 = mReader.ReadString();
				card.csCharSubType2 = mReader.ReadString();
				if ( card.csCharSubType1.Equals("Beast") || card.csCharSubType2.Equals("Beast") )
					card.bBeast = true;
				if ( card.csCharSubType1.Equals("Commoner") || card.csCharSubType2.Equals("Commoner") )
					card.bCommoner = true;
				if ( card.csCharSubType1.Equals("Engineer") || card.csCharSubType2.Equals("Engineer") )
					card.bEngineer = true;
				if ( card.csCharSubType1.Equals("Knight") || card.csCharSubType2.Equals("Knight") )
					card.bKnight = true;
				if ( card.csCharSubType1.Equals("Homunculus") || card.csCharSubType2.Equals("Homunculus") )
					card.bHomunculus = true;
				if ( card.csCharSubType1.Equals("Witch") || card.csCharSubType2.Equals("Witch") )
					card.bWitch = true;
				card.csCharFaction = mReader.ReadString();
				card.sAttackForce = mReader.ReadInt16();
				card.sHealth = mReader.ReadInt16();
				card.sAccuracy = mReader.ReadInt16();
				card.sMovementRange = mReader.ReadInt16();
				card.csMovementType = mReader.ReadString();
				card.sAllRange = mReader.ReadInt16();
				card.sArmor = mReader.ReadInt16();
				card.sAttackRange = mReader.ReadInt16();
				card.bAttackAnyDirection = mReader.ReadBoolean();
				card.sAttackAnyDirectionRange = mReader.ReadInt16();
				card.bAdept = mReader.ReadBoolean();
				card.bAdvanced = mReader.ReadBoolean();
				card.bBow = mReader.ReadBoolean();
				card.bDualWield = mReader.ReadBoolean();
				card.bLancer = mReader.ReadBoolean();

				// Per-level bonuses for levels 2 to 4, attack values first, then health.
				card.sCharAttackBonusLvl2 = mReader.ReadInt16();
				card.sCharAttackBonusLvl3 = mReader.ReadInt16();
				card.sCharAttackBonusLvl4 = mReader.ReadInt16();
				card.sCharHealthBonusLvl2 = mReader.ReadInt16();
				card.sCharHealthBonusLvl3 = mReader.ReadInt16();
				card.sCharHealthBonusLvl4 = mReader.ReadInt16();

				// Character flavor text may carry tags after '#', '@' and '~'. The shown text is
				// cut at the first of these markers that exists, checked in that order rather than
				// by position: "Bold.@Reinforce,#Rogue," becomes "Bold.@Reinforce,". Every search
				// runs on the untrimmed copy in FlavorText.
				bool bFirstLineRead = false;
				string FlavorText = card.csFlavorText;
				int iTagPos = FlavorText.IndexOf('#');
				if( iTagPos != -1 )
				{
					if( !bFirstLineRead )
					{
						card.csFlavorText = FlavorText.Substring( 0, iTagPos );
						bFirstLineRead = true;
					}

					// Example: "Brave.#Rogue,Tank," splits "Rogue,Tank," into "Rogue", "Tank" and
					// an empty last piece. The loop stops before the last piece, so a tag counts
					// only when a comma follows it; here both bRogue and bTank are set. The split
					// takes all text after '#', including any later markers.
					string checkThis = FlavorText.Substring( iTagPos+1 );
					string[] substrings = checkThis.Split(',');
					for( int c = 0; c < substrings.Length-1; c++ )
					{
						if( substrings[c].Equals("Rogue") )
						{
							card.bRogue = true;
						}
						else if( substrings[c].Equals("Comani") )
						{
							card.bComani = true;
						}
						else if( substrings[c].Equals("Tank") )
						{
							card.bTank = true;
						}
					}
				}
				// '@' tags follow the same rules for Reinforce and Eagle Eye.
				iTagPos = FlavorText.IndexOf('@');
				if( iTagPos != -1 )
				{
					if( !bFirstLineRead )
					{
						card.csFlavorText = FlavorText.Substring( 0, iTagPos );
						bFirstLineRead = true;
					}

					string checkThis = FlavorText.Substring( iTagPos+1 );
					string[] substrings = checkThis.Split(',');
					for( int c = 0; c < substrings.Length-1; c++ )
					{
						if( substrings[c].Equals("Reinforce") )
						{
							card.bReinforce = true;
						}
						else if( substrings[c].Equals("Eagle Eye") )
						{
							card.bEagleEye = true;
						}
					}
				}
				iTagPos = FlavorText.IndexOf('~');
				if( iTagPos != -1 )
				{
					if( !bFirstLineRead )
					{
						card.csFlavorText = FlavorText.Substring( 0, iTagPos );
						bFirstLineRead = true;
					}

					// Everything after '~' up to the end becomes csAdditionalText, including any
					// other tags placed after it.
					card.csAdditionalText = FlavorText.Substring( iTagPos+1 );	
				}
			} 
			else if ( card.csType.Equals("Equipment") ) 
			{

				// Equipment block: two subtype strings, eight Int16 bonuses, then four booleans.
				card.csEquipmentSubType = mReader.ReadString();
				card.csWeaponSubType = mReader.ReadString();
				card.sArmorBonus = mReader.ReadInt16();
				card.sAttackBonus = mReader.ReadInt16();
				card.sHealthPoints = mReader.ReadInt16();
				card.sRandomAttackDefenseBonus = mReader.ReadInt16();
				card.sAccuracyBonus = mReader.ReadInt16();
				card.sRangeBonus = mReader.ReadInt16();
				card.sAccuracyDeBuffOnOpponents = mReader.ReadInt16();
				card.sMovementBonus = mReader.ReadInt16();
				card.bInclusion = mReader.ReadBoolean();
				card.bExclusion = mReader.ReadBoolean();
				card.bDrawCardWhenPlayed = mReader.ReadBoolean();
				card.bIgnoreObstacles = mReader.ReadBoolean();

				// Equipment markers: '$' flags advanced armor or an adept weapon, '#' carries a
				// class attack bonus and class names, '*' only trims the text on inclusion or
				// exclusion cards, and '~' holds additional text.
				bool bFirstLineRead = false;
				string FlavorText = card.csFlavorText;
				int iTagPos = FlavorText.IndexOf('$');
				if( iTagPos != -1 )
				{
					// '$' is checked first, so when present it always sets the cut. A subtype
					// other than Armor or Weapon gets neither flag.
					card.csFlavorText = FlavorText.Substring( 0, iTagPos );
					bFirstLineRead = true;

					if( card.csEquipmentSubType.Equals("Armor") )
						card.bAdvancedArmor = true;
					else if( card.csEquipmentSubType.Equals("Weapon") )
						card.bAdeptWeapon = true;
				}
				iTagPos = FlavorText.IndexOf('#');
				if( iTagPos != -1 )
				{
					if( !bFirstLineRead )
					{
						card.csFlavorText = FlavorText.Substring( 0, iTagPos );
						bFirstLineRead = true;
					}

					string checkThis = FlavorText.Substring( iTagPos+1 );
					string[] substrings = checkThis.Split(',');
					// The text after '#' must start with a number and hold at least one comma.
					// Convert.ToInt16 throws FormatException on a non-numeric first piece, and
					// substrings[1] needs a second piece. For example, "#2,Knight,Witch," gives a
					// class bonus of 2 and sets bKnightBonusAttack and bWitchBonusAttack.
					card.sClassAttackBonus = System.Convert.ToInt16( substrings[0] );
					// A second piece "Shield" moves the number into sSnSATKBonus: "#3,Shield,"
					// leaves sClassAttackBonus 0 and sSnSATKBonus 3, and no class names are read.
					if( substrings[1].Equals("Shield") )
					{
						card.sSnSATKBonus = card.sClassAttackBonus;
						card.sClassAttackBonus = 0;
					}
					else
					{
						// Class names start at index 1 and, as with the character tags, are read
						// only when a comma follows them.
						for( int c = 1; c < substrings.Length-1; c++ )
						{
							if( substrings[c].Equals("Knight") )
							{
								card.bKnightBonusAttack = true;
							}
							else if( substrings[c].Equals("Witch") )
							{
								card.bWitchBonusAttack = true;
							}
							else if( substrings[c].Equals("Lancer") )
							{
								card.bLancerBonusAttack = true;
							}
							else if( substrings[c].Equals("Rogue") )
							{
								card.bRogueBonusAttack = true;
							}
							else if( substrings[c].Equals("Engineer") )
							{
								card.bEngineerBonusAttack = true;
							}
							else if( substrings[c].Equals("Flying") )
							{
								card.bFlyingWeapon = true;
							}
							else if( substrings[c].Equals("Homunculus") )
							{
								card.bHomunculusBonusAttack = true;
							}
							else if( substrings[c].Equals("Commoner") )
							{
								card.bCommonerBonusAttack = true;
							}
							else if( substrings[c].Equals("Comani") )
							{
								card.bComaniBonusAttack = true;
							}
							else if( substrings[c].Equals("Tank") )
							{
								card.bTankWeapon = true;
							}
						}
					}
				}
				// '*' is honoured only on inclusion or exclusion cards, and only to trim the shown
				// text; nothing after it is stored here.
				if( card.bInclusion || card.bExclusion )
				{
					iTagPos = FlavorText.IndexOf('*');
					if( iTagPos != -1 )
					{
						if( !bFirstLineRead )
						{
							card.csFlavorText = FlavorText.Substring( 0, iTagPos );
							bFirstLineRead = true;
						}
					}
				}
				iTagPos = FlavorText.IndexOf('~');
				if( iTagPos != -1 )
				{
					if( !bFirstLineRead )
					{
						card.csFlavorText = FlavorText.Substring( 0, iTagPos );
						bFirstLineRead = true;
					}
					card.csAdditionalText = FlavorText.Substring( iTagPos+1 );	
				}
			} 
			else if ( card.csType.Equals("Skill") ) 
			{

				// Skill block: a fixed run of Int16, Boolean and two Double fields, read in this
				// order.
				card.sDurationOfEffect = mReader.ReadInt16();
				card.sMovementUp = mReader.ReadInt16();
				card.sMovementDown = mReader.ReadInt16();
				card.sArmorDown = mReader.ReadInt16();
				card.bTranslateSlideUnitOffPlayerPath = mReader.ReadBoolean();
				card.sDamageOverTime = mReader.ReadInt16();
				card.sReduceAttack = mReader.ReadInt16();
				card.sReduceAccuracy = mReader.ReadInt16();
				card.bDrawCard = mReader.ReadBoolean();
				card.bRemoveSkillCardStatusEffect = mReader.ReadBoolean();
				card.bRemoveNegativeStatusEffect = mReader.ReadBoolean();
				card.sReduceHealth = mReader.ReadInt16();
				card.dChanceToPickUpCards = mReader.ReadDouble();
				card.dHealthRecover = mReader.ReadDouble();
				card.sCardinalMove = mReader.ReadInt16();
				card.sDiagonalMove = mReader.ReadInt16();
				card.sSkillAttackBonus = mReader.ReadInt16();
				card.sSkillAccuracyBonus = mReader.ReadInt16();

				string FlavorText = card.csFlavorText;
				// Skills recognise only '~': the text before it stays as flavor text and the text
				// after it becomes additional text.
				int iTagPos = FlavorText.IndexOf('~');
				if( iTagPos != -1 )
				{
					card.csFlavorText = FlavorText.Substring( 0, iTagPos );
					card.csAdditionalText = FlavorText.Substring( iTagPos+1 );
				}
			}
			
			// Sixteen ability booleans, read for every card type after its type block.
			card.bPierce = mReader.ReadBoolean();
			card.bPressure = mReader.ReadBoolean();
			card.bFrontFlip = mReader.ReadBoolean();
			card.bVigilance = mReader.ReadBoolean();
			card.bHack = mReader.ReadBoolean();
			card.bFortify = mReader.ReadBoolean();
			card.bFervor = mReader.ReadBoolean();
			card.bLivenUp = mReader.ReadBoolean();
			card.bPrecision = mReader.ReadBoolean();
			card.bSweepAttack = mReader.ReadBoolean();
			card.bPass = mReader.ReadBoolean();
			card.bThrow = mReader.ReadBoolean();
			card.bSpringLoad = mReader.ReadBoolean();
			card.bCognition = mReader.ReadBoolean();
			card.bKiss = mReader.ReadBoolean();
			card.bMarionette = mReader.ReadBoolean();
			// Flying is stored only for Characters. A flying character's first subtype is then
			// replaced with "Flier", after the subtype flags above were already worked out from
			// the old value.
			if ( card.csType.Equals("Character") ) 
			{
				card.bFlying = mReader.ReadBoolean();
				if ( card.bFlying )
					card.csCharSubType1 = "Flier";
			}
			// Heal and the reincarnation flag exist only in Character and Skill records; Equipment
			// records end after the shared booleans.
			if ( card.csType.Equals("Character") || card.csType.Equals("Skill") ) 
			{
				card.bHeal = mReader.ReadBoolean();
				card.bReIncardnation = mReader.ReadBoolean();
			}
			
			// The order in which cards arrive becomes their list position, which the
			// position-based lookups depend on.
			if( !bMutations )
			{
				arCardInformation.Add( card );
			}
			else
			{
				arCardMutationInfo.Add( card );
			}

			card = null;
		}

		mReader.Close();
		mStream.Close();	
    }

	/// <summary>
	/// This function, provides a quick way to retrieve a card at a specific index
	/// within the cards that are provided by the game.
	/// </summary>
	/// <returns>
	/// The card.
	/// </returns>
	/// <param name='index'>
	/// Index.
	/// </param>
	private CardCreator.Card RetrieveCard( int index ) {
		// Position lookup into the base list, used by PopulatePersonalLib and PopulateEnemyDeck.
		// ArrayList throws ArgumentOutOfRangeException for any index outside 0 to Count − 1.
		return (CardCreator.Card) arCardInformation[index];
	}

	/// <summary>
	/// Linear search of the base cards by exact, case-sensitive name; returns the first match or
	/// null. Mutations are not searched, so MeldCards always gets its results from the base set.
	/// </summary>
	public CardCreator.Card RetrieveCard( string szName ) {

		foreach( CardCreator.Card card in arCardInformation ) 
		{
			if( card.csName.Equals( szName ) ) 
			{
				return card;
			}
		}
		return null;
	}

	public CardCreator.Card RetrieveCard( int ID, int mut ) {
		// Mutation 0 means a base card, matched by card number alone in arCardInformation. Any
		// other value searches arCardMutationInfo for the exact number and mutation pair. Both
		// paths return the first match, or null.
		if( mut == 0 )
		{
			foreach( CardCreator.Card card in arCardInformation ) 
			{
				if( card.sCardNumber == ID ) 
				{
					return card;
				}
			}
		}
		else
		{
			foreach( CardCreator.Card card in arCardMutationInfo ) 
			{
				if( card.sCardNumber == ID && card.sMutationNumber == mut  ) 
				{
					return card;
				}				
			}
		}
		return null;
	}

	public CardCreator.Card RetrieveCard( int ID, int Atk, int HP ) {

		// Finds a mutation by card number plus exact attack and health values. Only
		// arCardMutationInfo is searched, so a base card is never returned.
		foreach( CardCreator.Card card in arCardMutationInfo ) 
		{
			if( card.sCardNumber == ID && card.sAttackForce == Atk && card.sHealth == HP ) 
			{
				return card;
			}				
		}

		return null;
	}

	/// <summary>
	/// This function provides an easy way to retrieve a library card that is in the 
	/// player's library, from an index inside of that library.
	/// </summary>
	/// <returns>
	/// The Library card.
	/// </returns>
	/// <param name='index'>
	/// Index.
	/// </param>
	public LibraryCard RetrieveLibCard( int index ) {
		// Position lookup into PlayerManager's library; out-of-range indices throw from ArrayList.
		return (LibraryCard) PlayerManager.Instance.arLib[index];
	}

	public LibraryCard RetrieveLibCard( int ID, int Mutation ) {
		// Returns the first library entry whose ID and mutation both match, or null. AddCard and
		// RemoveCard call into the result directly, so they need a pair that is in the library.
		foreach( LibraryCard card in PlayerManager.Instance.arLib ) 
		{
			if( card.ID == ID && card.Mutation == Mutation ) 
			{
				return card;
			}
		}

		return null;
	}

	/// <summary>
	/// This function lets us retrieve a card from the player's deck.
	/// </summary>
	/// <returns>
	/// The deck card.
	/// </returns>
	/// <param name='index'>
	/// Index.
	/// </param>
	public CardCreator.Card RetrieveDeckCard( int index ) {
		// Position lookup into the current deck list.
		return (CardCreator.Card)PlayerManager.Instance.GetCurrentDeck()[index];
	}

	/// <summary>
	/// This function builds the enemy deck used for the boss battle of this episode.
	/// </summary>
	/// <returns>
	/// The enemy deck.
	/// </returns>
	public ArrayList PopulateEnemyDeck( bool Hard, bool Tutorial = false ) {

		ArrayList DeckToReturn = new ArrayList();
		// This local hides the Deck field for the rest of the method.
		LibraryDeck Deck = null;

		// The tutorial ignores Hard and LevelName and loads the "Tutorial-Player" level with Hard
		// false.
		if( !Tutorial )
		{
			Deck = PlayerManager.Instance.GetCurrentLevel( Hard, InputManager.Instance.LevelName );
		}
		else
		{
			Deck = PlayerManager.Instance.GetCurrentLevel( false, "Tutorial-Player" );
		}

		CardCreator.Card card = null;
		// Always reads exactly 20 entries, so MainIndices and MutIndices must each hold at least
		// 20.
		for( int i = 0; i < 20; i++ ) 
		{
			// Mutation 0 takes a base card by list position MainIndices[i] − 1, treating the
			// stored number as one-based: 5 reads position 4. Other values search the mutations by
			// number and mutation, and a pair that is not found adds null to the returned deck.
			if( Deck.MutIndices[i] == 0 )
			{
				card = this.RetrieveCard( Deck.MainIndices[i]-1 );
			}
			else
			{
				card = this.RetrieveCard( Deck.MainIndices[i], Deck.MutIndices[i] );
			}
			DeckToReturn.Add( card );
		}

		return DeckToReturn;
	}

	/// <summary>
	/// Adds one copy of (ID, Mutation) to the current deck. The checks run in order: the deck must
	/// hold fewer than 20 cards, then a card numbered below 28 is refused if 9 such cards are
	/// already in the deck, then LibraryCard.AddORRemoveCurrDeck decides. Returns true only when
	/// that call returns 0; each refusal shown here opens a MediumMsgBoxLevel prefab with its
	/// message.
	/// </summary>
	public bool AddCard( int ID, int Mutation, bool bDeck)
	{
		// Size is checked first, so a full deck shows the 20-card message even when the character
		// limit would also refuse the card.
		if( PlayerManager.Instance.GetCurrentDeck().Count < 20 )
		{
			// Character status here comes from the card number, not from csType; only numbers
			// below 28 go through the count.
			if( ID < 28 )
			{
				int iCharCountInDeck = 0;
				foreach (CardCreator.Card card in PlayerManager.Instance.GetCurrentDeck ()) 
				{
					if( card.sCardNumber < 28 )
					{
						iCharCountInDeck++;
					}
				}

				// Counts deck cards numbered below 28. With exactly 9 present, another one is
				// refused, while cards numbered 28 or more can still be added.
				if( iCharCountInDeck == 9 )
				{
					GameObject MsgBox = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/MediumMsgBoxLevel"));
					MsgBox.GetComponent<MessageBox>().SetMessage("You can`t have more than 9 character cards in a deck.");
					return false;
				}
			}

			LibraryCard LibCard = RetrieveLibCard( ID, Mutation );
			// 0 means added. −1 and −3 show the copy-limit and no-copies-left messages. Any other
			// code returns false with no message.
			int iVal = LibCard.AddORRemoveCurrDeck( true );
			if( iVal == 0 ) 
			{
				// The deck display refreshes only after a successful change.
				this.Deck.UpdateNumCards();
				return true;
			} 
			else if ( iVal == -1 ) 
			{
				// show a message saying that you cant have more than three copies of a card inside of a deck..
				GameObject MsgBox = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/MediumMsgBoxLevel"));
				MsgBox.GetComponent<MessageBox>().SetMessage("You can`t have more than three copies of a card in a deck at once.");
			}
			else if ( iVal == -3 )
			{
				GameObject MsgBox = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/MediumMsgBoxLevel"));
				MsgBox.GetComponent<MessageBox>().SetMessage("You have no more copies of this card to add to your current deck.");
			}
			return false;
		}
		else
		{
			// show a message saying that you cant have more than 20 cards inside of a deck at once!
			GameObject MsgBox = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/MediumMsgBoxLevel"));
			MsgBox.GetComponent<MessageBox>().SetMessage("You can`t have more than 20 cards in a deck. Please remove a card to add this card to the deck.");
		}
		return false;
	}

	/// <summary>
	/// Removes one copy of (ID, Mutation) from the current deck through the same LibraryCard call
	/// with false. 0 refreshes the deck count and returns true; −2 shows a message; any other code
	/// returns false silently.
	/// </summary>
	public bool RemoveCard( int ID, int Mutation, bool bDeck ) 
	{
		LibraryCard LibCard = RetrieveLibCard( ID, Mutation );
		int iVal = LibCard.AddORRemoveCurrDeck( false );
		if( iVal == 0 ) 
		{
			this.Deck.UpdateNumCards();
			return true;
		} 
		else if ( iVal == -2 ) 
		{
			// show a message here saying that there are no copies of a card to remove..
			GameObject MsgBox = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/MediumMsgBoxLevel"));
			MsgBox.GetComponent<MessageBox>().SetMessage("There are no copies of this card to remove from your current deck.");
			return false;
		}
		return false;
	}

	
	public void PopulateDeckCommScrollArea() {
		
		// ScrollDeckComm must carry a tk2dUIScrollableArea.
		tk2dUIScrollableArea ScrollArea = ScrollDeckComm.GetComponent<tk2dUIScrollableArea>();
		
		int iCounter = 0;

		ArrayList uniqueIDs = new ArrayList();
		ArrayList uniqueMuts = new ArrayList();
		
		// Same pair de-duplication as the library deck listing: each card and mutation pair gets
		// one entry whatever its copy count.
		foreach( CardCreator.Card card in PlayerManager.Instance.GetCurrentDeck() ) 
		{
			bool bContinue = false;
			for( int yy = 0; yy < uniqueIDs.Count; yy++ )
			{
				if( (short) uniqueIDs[yy] == card.sCardNumber && (short) uniqueMuts[yy] == card.sMutationNumber ) 
				{
					bContinue = true;
					break;
				}
			}
			if( bContinue )
				continue;
			
			// Flying characters are left out; bFlying is only ever read for Character records, so
			// other types never pass this test anyway.
			if( card.csType.Equals("Character") && !card.bFlying )
			{
				uniqueIDs.Add( card.sCardNumber );
				uniqueMuts.Add( card.sMutationNumber );
				GameObject inCard = (GameObject) GameObject.Instantiate(Resources.Load ("Prefabs/ScrollCardComm"));
				// The true flag marks these as commander entries, unlike the false used in the
				// library listing.
				inCard.GetComponent<CardSlotButton>().updateText( RetrieveLibCard( card.sCardNumber, card.sMutationNumber ), true );
				// The slot holds the card number minus one, not the running index that the library
				// listing uses.
				inCard.GetComponent<CardSlotButton>().updateSlot( card.sCardNumber-1 );
				inCard.transform.parent = ScrollArea.contentContainer.transform;
				// Fixed x 21.5 and z −15, each entry 2.5 units lower than the one before.
				inCard.transform.position = new Vector3( 21.5f, inCard.transform.position.y - ( iCounter*2.5f ), -15f);
				iCounter++;
			}
		}

		// Set once after the loop: 26 + 3 × (entries − 10). Twelve entries give 32, ten give 26,
		// and four give 8.
		ScrollArea.ContentLength = 26 + ((iCounter-10)*3);
	}
	
	/// <summary>
	/// This function is called when a player determines who their commander will be.
	/// At that time, we store this card as the Commander in the player's manager.
	/// </summary>
	public void SetCommander() 
	{
		// Copies the selected slot's base card reference into PlayerManager as the commander.
		PlayerManager.Instance.Commander = SelectedSlot.libCard.BaseCard;
	}

	/// <summary>
	/// Calls MeldCards on all 24 orderings of the four names and returns the first result that is
	/// not null, so a recipe matches whatever order the cards come in. Returns null when no
	/// ordering matches. When names repeat, some orderings are identical and are simply tried
	/// again.
	/// </summary>
	public CardCreator.Card ThisIsTooEasy( string Card1, string Card2, string Card3, string Card4 )
	{
		CardCreator.Card card = null; 

		card = MeldCards( Card1, Card2, Card3, Card4 );
		// Each later call runs only while nothing has been found yet; a hit is returned at the
		// next check. The first six orderings keep Card1 in front.
		if( card == null )
			card = MeldCards( Card1, Card2, Card4, Card3 );
		else
			return card;

		if( card == null )
			card = MeldCards( Card1, Card3, Card4, Card2 );
		else
			return card;
		if( card == null )
			card = MeldCards( Card1, Card3, Card2, Card4 );
		else
			return card;
		if( card == null )
			card = MeldCards( Card1, Card4, Card2, Card3 );
		else
			return card;
		if( card == null )
			card = MeldCards( Card1, Card4, Card3, Card2 );
		else
			return card;

		// Six orderings with Card2 in front.
		if( card == null )
			card = MeldCards( Card2, Card1, Card3, Card4 );
		else
			return card;
		if( card == null )
			card = MeldCards( Card2, Card1, Card4, Card3 );
		else
			return card;
		if( card == null )
			card = MeldCards( Card2, Card3, Card1, Card4 );
		else
			return card;
		if( card == null )
			card = MeldCards( Card2, Card3, Card4, Card1 );
		else
			return card;
		if( card == null )
			card = MeldCards( Card2, Card4, Card3, Card1 );
		else
			return card;
		if( card == null )
			card = MeldCards( Card2, Card4, Card1, Card3 );
		else
			return card;

		// Six orderings with Card3 in front.
		if( card == null )
			card = MeldCards( Card3, Card2, Card1, Card4 );
		else
			return card;
		if( card == null )
			card = MeldCards( Card3, Card2, Card4, Card1 );
		else
			return card;
		if( card == null )
			card = MeldCards( Card3, Card1, Card2, Card4 );
		else
			return card;
		if( card == null )
			card = MeldCards( Card3, Card1, Card4, Card2 );
		else
			return card;
		if( card == null )
			card = MeldCards( Card3, Card4, Card1, Card2 );
		else
			return card;
		if( card == null )
			card = MeldCards( Card3, Card4, Card2, Card1 );
		else
			return card;

		// Six orderings with Card4 in front.
		if( card == null )
			card = MeldCards( Card4, Card1, Card2, Card3 );
		else
			return card;
		if( card == null )
			card = MeldCards( Card4, Card1, Card3, Card2 );
		else
			return card;
		if( card == null )
			card = MeldCards( Card4, Card2, Card1, Card3 );
		else
			return card;
		if( card == null )
			card = MeldCards( Card4, Card2, Card3, Card1 );
		else
			return card;
		if( card == null )
			card = MeldCards( Card4, Card3, Card1, Card2 );
		else
			return card;
		if( card == null )
			card = MeldCards( Card4, Card3, Card2, Card1 );
		else
			return card;

		// Holds the last ordering's result, which is null if no recipe matched.
		return card;
	}

	/// <summary>
	/// Checks the four names, in this exact order and with exact case, against a fixed chain of
	/// recipes; the first branch that matches names the result. That name is looked up among the
	/// base cards and passed to a new CardCreator.Card, so the caller gets a new object rather than
	/// the list entry. Returns null when no recipe matches; ThisIsTooEasy supplies the other
	/// orderings.
	/// </summary>
	public CardCreator.Card MeldCards( string Card1, string Card2, string Card3, string Card4 )
	{
		// HACKY CODE ALERT!
		CardCreator.Card card = null;
		// Holds the result name of the matched recipe.
		string checkThis = string.Empty;
		// A recipe may repeat a name; each repeat must then be a separate input, so "Boots" has to
		// appear twice.
		if( ( Card1.Equals( "Boots" ) && Card2.Equals( "Boots" ) && Card3.Equals( "Dagger" ) && Card4.Equals( "Farmer" )  ) 
		   )
		{
			checkThis = "Vera";
			// Looks up through the static Instance, whose lists were filled in Awake.
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Morgana" ) && Card2.Equals( "Apothecary" ) && Card3.Equals( "Oil Slick" ) && Card4.Equals( "Round Table" ) ) 
		         )
		{
			checkThis = "Mordrid";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Dark Wrench" ) && Card2.Equals( "Wrench" ) && Card3.Equals( "Wind Up" ) && Card4.Equals( "Mechanic" ) ) 
			     )
		{
			checkThis = "Marilyn";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Boiler Maker" ) && Card2.Equals( "Funny Tom" ) && Card3.Equals( "Sir Robyn" ) && Card4.Equals( "Sow" ) ) 
			     )
		{
			checkThis = "Morgana";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Wrench" ) && Card2.Equals( "Wrench" ) && Card3.Equals( "Wrench" ) && Card4.Equals( "Wrench" ) ) 
			     )
		{
			// Four identical inputs; every ordering tried by ThisIsTooEasy is the same here.
			checkThis = "Dark Wrench";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Scavenger" ) && Card2.Equals( "Crushing Gears" ) && Card3.Equals( "Chop Shop" ) && Card4.Equals( "Steam Zeppelin" ) ) 
			     )
		{
			checkThis = "Steamunculus";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Sir Taswell" ) && Card2.Equals( "Jerkin" ) && Card3.Equals( "Wind Down" ) && Card4.Equals( "Buckler" ) ) 
			     )
		{
			checkThis = "Steam Hulk";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Bomb" ) && Card2.Equals( "Grease Fire" ) && Card3.Equals( "Militia" ) && Card4.Equals( "Spring Boot" ) ) 
			     )
		{
			checkThis = "War Balloon";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Sow" ) && Card2.Equals( "Sow" ) && Card3.Equals( "Cap" ) && Card4.Equals( "Short Sword" ) ) 
			     )
		{
			checkThis = "Gwyllgi";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Gwyllgi" ) && Card2.Equals( "Spring Boot" ) && Card3.Equals( "War Balloon" ) && Card4.Equals( "Pitchfork" ) ) 
			     )
		{
			checkThis = "Adar Llwch Gwin";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Sow" ) && Card2.Equals( "Gwyllgi" ) && Card3.Equals( "Round Table" ) && Card4.Equals( "Pike" ) ) 
		     )
		{
			checkThis = "Sir Taswell";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Bandit" ) && Card2.Equals( "Long Bow" ) && Card3.Equals( "Sprockets of War" ) && Card4.Equals( "Round Table" ) )
				 )
		{
			checkThis = "Sir Gawain";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Bandit" ) && Card2.Equals( "Boots" ) && Card3.Equals( "Wind Up" ) && Card4.Equals( "Round Table" ) )
				 )
		{
			checkThis = "Sir Robyn";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Steamunculus" ) && Card2.Equals( "Tower Shield" ) && Card3.Equals( "Fighting Club" ) && Card4.Equals( "Round Table" ) )
				 )
		{
			checkThis = "Sir Alec";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Loupes" ) && Card2.Equals( "Buster Bar" ) && Card3.Equals( "Concertina" ) && Card4.Equals( "Collar" ) )
				 )
		{
			checkThis = "Funny Tom";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Vera" ) && Card2.Equals( "Pitchfork" ) && Card3.Equals( "Grease Fire" ) && Card4.Equals( "Glastonberry Well" ) )
				 )
		{
			checkThis = "Tess";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Cogsmith" ) && Card2.Equals( "Long Bow" ) && Card3.Equals( "Short Sword" ) && Card4.Equals( "Dagger" ) )
				 )
		{
			checkThis = "Abdes";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "War Balloon" ) && Card2.Equals( "Cap" ) && Card3.Equals( "Jerkin" ) && Card4.Equals( "Boiler Maker" ) )
				 )
		{
			checkThis = "Steam Zeppelin";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Concertina" ) && Card2.Equals( "Gwyllgi" ) && Card3.Equals( "Fighting Club" ) && Card4.Equals( "C-Clamp" ) )
				 )
		{
			checkThis = "Bard";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Dagger" ) && Card2.Equals( "Boots" ) && Card3.Equals( "Sir Gawain" ) && Card4.Equals( "Dark Wrench" ) )
				 )
		{
			checkThis = "Bandit";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Buckler" ) && Card2.Equals( "Long Bow" ) && Card3.Equals( "Cogsmith" ) && Card4.Equals( "Jerkin" ) )
				 )
		{
			checkThis = "Militia";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Merlin's Remedy" ) && Card2.Equals( "Boiler Maker" ) && Card3.Equals( "Glastonberry Well" ) && Card4.Equals( "Bomb" ) )
				 )
		{
			checkThis = "Apothecary";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Fighting Club" ) && Card2.Equals( "Fighting Club" ) && Card3.Equals( "Fighting Club" ) && Card4.Equals( "Fighting Club" ) )
				 )
		{
			// Four identical inputs again, so ordering makes no difference for this recipe.
			checkThis = "Farmer";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Wrench" ) && Card2.Equals( "Wrench" ) && Card3.Equals( "Fighting Club" ) && Card4.Equals( "Fighting Club" ) )
				 )
		{
			// Two pairs of repeated names; ThisIsTooEasy's orderings still reach this exact slot
			// order.
			checkThis = "Cogsmith";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Cog Mail" ) && Card2.Equals( "Bard" ) && Card3.Equals( "Buster Bar" ) && Card4.Equals( "Sow" ) )
				 )
		{
			checkThis = "Foderati";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Boots" ) && Card2.Equals( "Jerkin" ) && Card3.Equals( "Cap" ) && Card4.Equals( "Short Sword" ) )
				 )
		{
			checkThis = "Sow";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Buster Bar" ) && Card2.Equals( "Concertina" ) && Card3.Equals( "Hunting Bow" ) && Card4.Equals( "Spring Boot" ) )
				 )
		{
			checkThis = "Buckler";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Mandolin" ) && Card2.Equals( "Glastonberry Well" ) && Card3.Equals( "Short Sword" ) && Card4.Equals( "Steam Lance" ) )
				 )
		{
			checkThis = "Tower Shield";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Collar" ) && Card2.Equals( "Buckler" ) && Card3.Equals( "Wind Down" ) && Card4.Equals( "Cap" ) )
				 )
		{
			checkThis = "Short Sword";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Sir Gawain" ) && Card2.Equals( "Boots" ) && Card3.Equals( "Merlin's Remedy" ) && Card4.Equals( "Tower Shield" ) )
				 )
		{
			checkThis = "Broad Sword";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Collar" ) && Card2.Equals( "Pitchfork" ) && Card3.Equals( "Wind Up" ) && Card4.Equals( "Dagger" ) )
				 )
		{
			checkThis = "Hunting Bow";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Boots" ) && Card2.Equals( "Oil Slick" ) && Card3.Equals( "Main Gauche" ) && Card4.Equals( "Boots" ) )
				 )
		{
			// "Boots" fills the first and last slots; the orderings in ThisIsTooEasy also cover
			// any other placement.
			checkThis = "Long Bow";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Buster Bar" ) && Card2.Equals( "Concertina" ) && Card3.Equals( "Grease Fire" ) && Card4.Equals( "Buckler" ) )
				 )
		{
			checkThis = "Boots";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Mandolin" ) && Card2.Equals( "Farmer" ) && Card3.Equals( "Sprockets of War" ) && Card4.Equals( "Long Bow" ) )
				 )
		{
			checkThis = "Plated Boots";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Buster Bar" ) && Card2.Equals( "Cogsmith" ) && Card3.Equals( "Round Table" ) && Card4.Equals( "Boots" ) )
				 )
		{
			checkThis = "Collar";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Buster Bar" ) && Card2.Equals( "Bandit" ) && Card3.Equals( "Chop Shop" ) && Card4.Equals( "Collar" ) )
				 )
		{
			checkThis = "Jerkin";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Mandolin" ) && Card2.Equals( "Concertina" ) && Card3.Equals( "Boiler Maker" ) && Card4.Equals( "Plated Boots" ) )
				 )
		{
			checkThis = "Cog Mail";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Buster Bar" ) && Card2.Equals( "Bard" ) && Card3.Equals( "Crushing Gears" ) && Card4.Equals( "Jerkin" ) )
				 )
		{
			checkThis = "Cap";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Mandolin" ) && Card2.Equals( "Dark Wrench" ) && Card3.Equals( "Short Sword" ) && Card4.Equals( "Oil Slick" ) )
				 )
		{
			checkThis = "Helm";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Collar" ) && Card2.Equals( "Tess" ) && Card3.Equals( "Spring Boot" ) && Card4.Equals( "Wrench" ) )
				 )
		{
			checkThis = "Bomb";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Boots" ) && Card2.Equals( "Concertina" ) && Card3.Equals( "Wind Down" ) && Card4.Equals( "Helm" ) )
				 )
		{
			checkThis = "TnT Bundle";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Collar" ) && Card2.Equals( "Vera" ) && Card3.Equals( "Glastonberry Well" ) && Card4.Equals( "Pitchfork" ) )
				 )
		{
			checkThis = "Wrench";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Boots" ) && Card2.Equals( "Gwyllgi" ) && Card3.Equals( "Wind Up" ) && Card4.Equals( "TnT Bundle" ) )
				 )
		{
			checkThis = "Spanner";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Collar" ) && Card2.Equals( "Sow" ) && Card3.Equals( "Grease Fire" ) && Card4.Equals( "Buster Bar" ) )
				 )
		{
			checkThis = "Pitchfork";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Boots" ) && Card2.Equals( "Buckler" ) && Card3.Equals( "Oil Slick" ) && Card4.Equals( "Spanner" ) ) 
				 )
		{
			checkThis = "Pike";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Cap" ) && Card2.Equals( "Glastonberry Well" ) && Card3.Equals( "C-Clamp" ) && Card4.Equals( "Loupes" ) ) 
				 )
		{
			checkThis = "Steam Lance";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Collar" ) && Card2.Equals( "Jerkin" ) && Card3.Equals( "Sprockets of War" ) && Card4.Equals( "Dagger" ) ) 
				 )
		{
			checkThis = "Buster Bar";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Collar" ) && Card2.Equals( "Boots" ) && Card3.Equals( "Chop Shop" ) && Card4.Equals( "Fighting Club" ) ) 
				 )
		{
			checkThis = "Dagger";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Boots" ) && Card2.Equals( "Glastonberry Well" ) && Card3.Equals( "Crushing Gears" ) && Card4.Equals( "Pike" ) ) 
				 )
		{
			checkThis = "Main Gauche";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Collar" ) && Card2.Equals( "Wrench" ) && Card3.Equals( "Boiler Maker" ) && Card4.Equals( "Concertina" ) ) 
				 )
		{
			checkThis = "Fighting Club";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Boots" ) && Card2.Equals( "Glastonberry Well" ) && Card3.Equals( "Mechanic" ) && Card4.Equals( "Main Gauche" ) ) 
				 )
		{
			checkThis = "Mandolin";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Collar" ) && Card2.Equals( "Helm" ) && Card3.Equals( "Pitchfork" ) && Card4.Equals( "Bomb" ) ) 
				 )
		{
			checkThis = "Concertina";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Short Sword" ) && Card2.Equals( "Hunting Bow" ) && Card3.Equals( "Pitchfork" ) && Card4.Equals( "Turtle" ) ) 
				 )
		{
			checkThis = "Loupes";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Buster Bar" ) && Card2.Equals( "Boots" ) && Card3.Equals( "Fighting Club" ) && Card4.Equals( "Bomb" ) ) 
				 )
		{
			checkThis = "Spring Boot";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Wind Up" ) && Card2.Equals( "Grease Fire" ) && Card3.Equals( "Boiler Maker" ) && Card4.Equals( "Round Table" ) ) 
				 )
		{
			checkThis = "Wind Down";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Wind Down" ) && Card2.Equals( "Round Table" ) && Card3.Equals( "Buckler" ) && Card4.Equals( "Short Sword" ) ) 
				 )
		{
			checkThis = "Wind Up";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Crushing Gears" ) && Card2.Equals( "Chop Shop" ) && Card3.Equals( "Sprockets of War" ) && Card4.Equals( "Round Table" ) ) 
				 )
		{
			// Results can themselves be recipe inputs elsewhere in this chain, so one meld's
			// output can feed another.
			checkThis = "Glastonberry Well";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Round Table" ) && Card2.Equals( "Glastonberry Well" ) && Card3.Equals( "TnT Bundle" ) && Card4.Equals( "Cog-nition" ) ) 
				 )
		{
			checkThis = "Merlin's Remedy";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Oil Slick" ) && Card2.Equals( "Glastonberry Well" ) && Card3.Equals( "Wind Up" ) && Card4.Equals( "Scavenger" ) ) 
				 )
		{
			checkThis = "Cog-nition";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Crushing Gears" ) && Card2.Equals( "Grease Fire" ) && Card3.Equals( "Mechanic" ) && Card4.Equals( "Tower Shield" ) ) 
				 )
		{
			checkThis = "Turtle";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Mechanic" ) && Card2.Equals( "Sprockets of War" ) && Card3.Equals( "Boiler Maker" ) && Card4.Equals( "Wind Up" ) ) 
				 )
		{
			checkThis = "Oil Slick";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Oil Slick" ) && Card2.Equals( "Wind Down" ) && Card3.Equals( "Boiler Maker" ) && Card4.Equals( "Chop Shop" ) ) 
				 )
		{
			checkThis = "Grease Fire";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Glastonberry Well" ) && Card2.Equals( "Grease Fire" ) && Card3.Equals( "Turtle" ) && Card4.Equals( "Scavenger" ) ) 
				 )
		{
			checkThis = "Rust";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Wind Up" ) && Card2.Equals( "Mechanic" ) && Card3.Equals( "Crushing Gears" ) && Card4.Equals( "Sprockets of War" ) ) 
				 )
		{
			checkThis = "Round Table";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Oil Slick" ) && Card2.Equals( "Sprockets of War" ) && Card3.Equals( "Farmer" ) && Card4.Equals( "TnT Bundle" ) ) 
				 )
		{
			checkThis = "C-Clamp";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Wind Down" ) && Card2.Equals( "Grease Fire" ) && Card3.Equals( "Boiler Maker" ) && Card4.Equals( "Mechanic" ) ) 
				 )
		{
			checkThis = "Sprockets of War";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Crushing Gears" ) && Card2.Equals( "Round Table" ) && Card3.Equals( "Concertina" ) && Card4.Equals( "Cogsmith" ) ) 
				 )
		{
			checkThis = "Chop Shop";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Oil Slick" ) && Card2.Equals( "Chop Shop" ) && Card3.Equals( "Wind Down" ) && Card4.Equals( "Round Table" ) ) 
				 )
		{
			checkThis = "Mechanic";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Wind Down" ) && Card2.Equals( "Grease Fire" ) && Card3.Equals( "Bandit" ) && Card4.Equals( "Sprockets of War" ) ) 
				 )
		{
			checkThis = "Boiler Maker";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Crushing Gears" ) && Card2.Equals( "Glastonberry Well" ) && Card3.Equals( "Scavenger" ) && Card4.Equals( "Cog-nition" ) ) 
				 )
		{
			checkThis = "Morgana's Favor";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Oil Slick" ) && Card2.Equals( "Chop Shop" ) && Card3.Equals( "Boiler Maker" ) && Card4.Equals( "Merlin's Remedy" ) ) 
				 )
		{
			checkThis = "Scavenger";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}
		else if ( ( Card1.Equals( "Wind Up" ) && Card2.Equals( "Glastonberry Well" ) && Card3.Equals( "Chop Shop" ) && Card4.Equals( "Mechanic" ) ) 
				 )
		{
			checkThis = "Crushing Gears";
			card = new CardCreator.Card( Instance.RetrieveCard( checkThis ) );
		}

		// Null when no branch matched this exact order.
		return card;
	}
}
