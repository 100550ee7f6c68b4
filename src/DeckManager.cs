/*
 * Keeps both players' decks, hands and discard piles, and runs the computer's side of the match:
 * drawing, discarding, playing cards, and replaying an opponent's recorded turn. Awake builds the
 * two decks. drawRequestedCard takes one named card out of a deck and reshuffles the
 * shuffled-index array that drawCard then walks with a counter. In this file indices1 and indices2
 * are filled only by drawRequestedCard, so it has to run before the first drawCard for that
 * player. PlayAIHand, Discard and PlaybackEnemy set pSelectedCard2 and the PlayerHand selection
 * right before each equip, skill or placement call.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Singleton component: Awake stores itself in instance, so Instance stays null until this object
/// has woken.
/// </summary>
public class DeckManager : MonoBehaviour
{

	/// <summary>
	/// HandCard view of player 1's chosen card; setSelectedCard resets its colors and clears it
	/// when the selection is cleared.
	/// </summary>
	public HandCard SelectedHandCard1 {get; set;}
	public HandCard SelectedHandCard1Prev {get; set;}
	/// <summary>
	/// Player 2 counterpart; setSelectedCard nulls it on clear but does not reset any colors.
	/// </summary>
	public HandCard SelectedHandCard2 {get; set;}
	/// <summary>
	/// Spawn-point highlights. Awake looks up the second one only on grid types outside the five
	/// enum values, and the flasher methods use its presence to decide whether to handle one
	/// flasher or two.
	/// </summary>
	private GameObject SpawnPointFlasher1;
	private GameObject SpawnPointFlasher2;
	/// <summary>
	/// Its values are cast to int and compared with InputManager.Instance.GridType in Awake.
	/// </summary>
	enum GridType { STANDARD, CLASH_RIVER, VILLAGE, ASCENSION, FORTUNES }

	/// <summary>
	/// Player 1 deck as an ArrayList of CardCreator.Card; Awake replaces the empty list with the
	/// imported deck.
	/// </summary>
	public ArrayList arrCards1 ; 
	/// <summary>
	/// Computer deck, filled by LibraryManager.PopulateEnemyDeck in Awake.
	/// </summary>
	public ArrayList arrCards2 ; 

	public GameObject PlayerHand1 ; 
	public GameObject PlayerHand2 ; 
	public GameObject TCardsLeft ; 	
	public GameObject TEnemyHandNum ; 
	public GameObject DiscardTop1;
	public GameObject DiscardTop2;	

	/// <summary>
	/// Number of cards player 1 has drawn through drawCard; it is the position in indices1 of the
	/// next card to draw.
	/// </summary>
	int nCurrCard1 ; 
	int nCurrCard2 ; 
	/// <summary>
	/// Set to DECK - 1 in Awake; the counters show nCardsLeft - (draw position + 1), so with DECK
	/// 20 the first drawCard(1) shows 19 - 1 = 18.
	/// </summary>
	int nCardsLeft ; 

	/// <summary>
	/// Hand limit: drawCard refuses a draw once DrawnCards exceeds 5, and RaiseORLowerCards walks
	/// Card0 to Card5.
	/// </summary>
	public const int HAND = 6 ; 
	public const int DECK = 20 ; 

	PlayerHand pHand1 ; 
	PlayerHand pHand2 ; 

	/// <summary>
	/// Shuffled permutation of positions in arrCards1; drawCard reads
	/// arrCards1[indices1[nCurrCard1]].
	/// </summary>
	public int[] indices1 ; 
	public int[] indices2 ; 

	/// <summary>
	/// Card the player is acting with; getSelectedCard and setSelectedCard read and write it, and
	/// PlaybackEnemy sets it for player-side "TC" actions.
	/// </summary>
	CardCreator.Card pSelectedCard1 ; 
	CardCreator.Card pSelectedCard2 ; 

	tk2dTextMesh txtCardsLeft; 
	tk2dTextMesh txtEnemyHandNum ; 

	private static DeckManager instance ; 

	/// <summary>
	/// Becomes true after the first non-load-state drawRequestedCard for player 1, which is the
	/// only one flagged as commander by this class.
	/// </summary>
	private bool bCom = false ; 
	
	// PVP
	public tk2dSprite SprDiscard1 , SprDiscard2 ; 
	public tk2dTextMesh TEnemyCommName , TEnemyDeckNum ; 
	public tk2dSpriteCollectionData CA1 , CA2  ; 

	/// <summary>
	/// Discard piles; AddDiscard appends and DiscardCount reports their sizes.
	/// </summary>
	public ArrayList arrDiscard1 , arrDiscard2 ; 

	/// <summary>
	/// True from the start of PlaybackEnemy until it has handed the turn back.
	/// </summary>
	public bool PlaybackActive ; 

	public static DeckManager Instance
	{
		get
		{
			return instance ; 
		}
	}

	// returns the hand of the given player 
	public PlayerHand getHand(int nPlayer)
	{
		// Any value other than 1, including 0 or 3, returns player 2's hand.
		if(nPlayer == 1)
		{
			return pHand1 ; 
		}

		return pHand2 ; 
	}

	// returns the selected card of the given player 
	public CardCreator.Card getSelectedCard(int nPlayer)
	{
		if(nPlayer == 1)
		{
			return pSelectedCard1 ; 
		}

		return pSelectedCard2 ; 
	}

	// sets the selected card of the given player (null clears the selection)
	public void setSelectedCard(int nPlayer , CardCreator.Card card)
	{
		// Player 1 is only cleared when a HandCard is actually selected. Player 2 is cleared
		// whenever card is null. Other player numbers change nothing.
		if(nPlayer == 1)
		{
			if(card == null && SelectedHandCard1)
			{
				SelectedHandCard1.resetColors() ; 
				pHand1.resetSelectedCard() ; 
				SelectedHandCard1 = null ; 
			}

			// A non-null card replaces the selection without touching the HandCard or the hand.
			pSelectedCard1 = card ; 
		}
		else if(nPlayer == 2)
		{
			if(card == null)
			{
				pHand2.resetSelectedCard() ; 
				SelectedHandCard2 = null ; 
			}

			pSelectedCard2 = card ; 
		}
	}

	// adds a card to the discard pile and shows it on top 
	public void AddDiscard(CardCreator.Card currCard , int Player)
	{
		// The sprite on top of each pile shows the most recently added card. The art collection
		// name picks CA1 or CA2. SetSprite returns false when the name is not in that collection,
		// and then a "ComingSoon" sprite is shown. A collection name other than the two leaves the
		// sprite showing the previous card.
		if(Player == 1)
		{
			arrDiscard1.Add(currCard) ; 
			DiscardTop1.SetActive(true) ; 

			if(currCard.csArtCollection.Equals("CardArt1"))
			{
				if(!SprDiscard1.SetSprite(CA1 , currCard.csName))
				{
					// For CardArt1 the fallback is looked up by id in the sprite's current
					// collection; the CardArt2 branch below takes it from CA1 by name.
					SprDiscard1.SetSprite(SprDiscard1.GetSpriteIdByName("ComingSoon")) ; 
				}
			}
			else if(currCard.csArtCollection.Equals("CardArt2") && !SprDiscard1.SetSprite(CA2 , currCard.csName))
			{
				SprDiscard1.SetSprite(CA1 , "ComingSoon") ; 
			}
		}
		else if(Player == 2)
		{
			// Same as player 1, using the player 2 pile and sprite.
			arrDiscard2.Add(currCard) ; 
			DiscardTop2.SetActive(true) ; 

			if(currCard.csArtCollection.Equals("CardArt1"))
			{
				if(!SprDiscard2.SetSprite(CA1 , currCard.csName))
				{
					SprDiscard2.SetSprite(SprDiscard2.GetSpriteIdByName("ComingSoon")) ; 
				}
			}
			else if(currCard.csArtCollection.Equals("CardArt2") && !SprDiscard2.SetSprite(CA2 , currCard.csName))
			{
				SprDiscard2.SetSprite(CA1 , "ComingSoon") ; 
			}
		}
	}

	// number of cards in the discard pile 
	public int DiscardCount(int Player)
	{
		// Player numbers other than 1 and 2 count as an empty pile.
		if(Player == 1)
		{
			return arrDiscard1.Count ; 
		}

		if(Player == 2)
		{
			return arrDiscard2.Count ; 
		}

		return 0 ; 
	}

	// Use this for initialization
	void Awake ()
	{
		// Set first so the singleton exists before the rest of the scene asks for
		// DeckManager.Instance.
		instance = this ; 
		SpawnPointFlasher1 = GameObject.FindGameObjectWithTag ("SpawnPoint1 Flasher");
		// The second flasher is looked up only when the grid type matches none of the five listed
		// values; otherwise it stays null and the flasher methods handle flasher 1 alone.
		if(InputManager.Instance.GridType != ((int)GridType.STANDARD) && InputManager.Instance.GridType != ((int)GridType.CLASH_RIVER)
		   && InputManager.Instance.GridType != ((int)GridType.VILLAGE) && InputManager.Instance.GridType != ((int)GridType.ASCENSION)
		   && InputManager.Instance.GridType != ((int)GridType.FORTUNES))
		{
			SpawnPointFlasher2 = GameObject.FindGameObjectWithTag ("SpawnPoint2 Flasher");
		} 


		nCurrCard1 = 0 ; 
		nCurrCard2 = 0 ; 
		nCardsLeft = DECK - 1 ; 

		// PlayerHand1, PlayerHand2, TCardsLeft and TEnemyHandNum must be assigned, since their
		// components are fetched without checks.
		pHand1 = PlayerHand1.GetComponent<PlayerHand>() ; 
		pHand2 = PlayerHand2.GetComponent<PlayerHand>() ; 
		txtCardsLeft = TCardsLeft.GetComponent<tk2dTextMesh> () ; 
		txtEnemyHandNum = TEnemyHandNum.GetComponent<tk2dTextMesh> () ; 

		// The discard lists stay as created; both deck lists are replaced just below.
		arrCards1 = new ArrayList() ; 
		arrCards2 = new ArrayList() ; 
		arrDiscard1 = new ArrayList() ; 
		arrDiscard2 = new ArrayList() ; 

		// import deck 
		if(InputManager.Instance.LevelName.Equals("Tutorial"))
		{
			// In the tutorial the player's deck comes from the enemy-deck builder with the second
			// flag set, not from the saved deck.
			arrCards1 = LibraryManager.Instance.PopulateEnemyDeck(false,true) ; 
		}
		else 
		{
			// ArrayList.Clone is a shallow copy, so removing cards from arrCards1 leaves the list
			// held by PlayerManager intact, while the Card objects themselves are shared.
			arrCards1 = (ArrayList) PlayerManager.Instance.GetCurrentDeck().Clone() ; 
		}
		arrCards2 = LibraryManager.Instance.PopulateEnemyDeck(PlayerManager.Instance.HardDifficulty,false) ; 

		// In PVP the header shows the opponent's match name; a later drawRequestedCard(2)
		// overwrites it with the level name.
		if(InputManager.Instance.bPVP)
		{
			TEnemyCommName.text = "VS " + InputManager.Instance.CurrMatch.Name ; 
			TEnemyCommName.Commit() ; 
		}
	}

	// Destroys all info cards 
	public bool DestroyInfoCards()
	{
		// Returns true when any InfoCard or the InfoCard Base was destroyed. The fade overlay is
		// removed too but does not count.
		bool bFound = false ; 
		// In the tutorial, only when TutorialNum equals 20 does closing an info card move
		// the tutorial on by one line.
		if(InputManager.Instance.LevelName.Equals("Tutorial") && 
		   InputManager.Instance.TutorialNum == 20 && GameObject.Find ("InfoCard Base"))
		{
			// Only y is changed, to 0; x and z are kept.
			GridManager.Instance.goTutorial.transform.position = new Vector3(GridManager.Instance.goTutorial.transform.position.x,
			                                                                  0f,GridManager.Instance.goTutorial.transform.position.z) ; 
			InputManager.Instance.NextLine() ; 
		}

		// Destroy InfoCards 
		GameObject goInfo = GameObject.Find ("InfoCard") ; 
		// GameObject.Find returns one object per call. DestroyImmediate removes it at once, so the
		// next Find returns another copy or null and the loop ends. With a deferred Destroy, Find
		// would keep returning the same object.
		while (goInfo)
		{
			UnityEngine.Object.DestroyImmediate (goInfo);
			goInfo = GameObject.Find ("InfoCard");
			bFound = true ; 
		}

		goInfo = GameObject.Find ("InfoCard Base") ; 
		if (goInfo)
			{
				UnityEngine.Object.DestroyImmediate (goInfo);
				bFound = true ; 
			}

		goInfo = GameObject.Find ("Card Info Fade(Clone)") ; 
		if (goInfo)
		{
			UnityEngine.Object.DestroyImmediate (goInfo);
		}

		return bFound ; 
	}

	// Turns off flashers 
	public void TurnOffFlashers()
	{
		// Flashers are hidden by stopping the animation and setting the adapter color to clear. A
		// pending placement flag is dropped when a placeable token exists.
		if (SpawnPointFlasher2)
		{ 
			// for now turn animations off 
            SpawnPointFlasher1.animation.Stop ();
            SpawnPointFlasher1.GetComponent<tk2dAnimationAdapter>().color = Color.clear ;   // turn off visiblilt
			SpawnPointFlasher2.animation.Stop ();
            SpawnPointFlasher2.GetComponent<tk2dAnimationAdapter>().color = Color.clear ;   // turn off visiblilt
		}
		else 
		{
			SpawnPointFlasher1.animation.Stop ();
            SpawnPointFlasher1.GetComponent<tk2dAnimationAdapter>().color = Color.clear ;   // turn off visiblilt 
		}

		if (TokenManager.Instance.pPlaceableToken)
		{
			TokenManager.Instance.TokenToPlace = false ; 
		}
	}

	// Turns on flashers 
	public void TurnOnFlashers()
	{
		// A flasher whose square is occupied is stopped and made clear; a free one plays its
		// animation.
		if(SpawnPointFlasher2) 
		{
			if(GridManager.Instance.CheckOccupySquare (SpawnPointFlasher1.GetComponent<Square>().Row ,
			                                           SpawnPointFlasher1.GetComponent<Square>().Col))
			{
				SpawnPointFlasher1.animation.Stop () ;
                SpawnPointFlasher1.GetComponent<tk2dAnimationAdapter>().color = Color.clear ;   // turn off visiblilt 
			}
			else 
			{
				SpawnPointFlasher1.animation.Play ();
			}


			if(GridManager.Instance.CheckOccupySquare (SpawnPointFlasher2.GetComponent<Square>().Row , 
			                                           SpawnPointFlasher2.GetComponent<Square>().Col))
			{
				SpawnPointFlasher2.animation.Stop ();
                SpawnPointFlasher2.GetComponent<tk2dAnimationAdapter>().color = Color.clear ;   // turn off visiblilt 
			}
			else
			{
				SpawnPointFlasher2.animation.Play ();
			}

		}
		else 
		{	
			if(GridManager.Instance.CheckOccupySquare (SpawnPointFlasher1.GetComponent<Square>().Row , 
			                                           SpawnPointFlasher1.GetComponent<Square>().Col))
			{
				SpawnPointFlasher1.animation.Stop () ;
                SpawnPointFlasher1.GetComponent<tk2dAnimationAdapter>().color = Color.clear ;   // turn off visiblilt 
			}
			else 
			{
				SpawnPointFlasher1.animation.Play();
			}
		}
	}

	// shuffle deck method 
	private void Shuffle(ref int [] nDeck , int nDeckSize)
	{
		// Each position is swapped with a random position across the whole range, so the array
		// stays a permutation. For example {0,1,2} could become {2,0,1}. A size of 0 does nothing.
		for(int i = 0 ; i < nDeckSize ; ++i)
		{
			// Random.Range with ints excludes the upper bound, so any slot up to nDeckSize - 1 may
			// be picked.
			int nRandIndex = UnityEngine.Random.Range(0 , nDeckSize) ; 	
			int nTemp = nDeck[i] ; 
			nDeck[i] = nDeck[nRandIndex] ; 
			nDeck[nRandIndex] = nTemp ;   
		}
	}
	
	// draw requested method (draws card requested from animation sequence)
	public void drawRequestedCard(int nPlayer , int Num = 0 , int Mut = 0 , bool bLoadState = false)
	{
		// player 1	

		if(nPlayer == 1)
		{
			CardCreator.Card newCard = null ; 
			int nCardIndex = 0 ; 

			if(!bLoadState)
			{
				// Linear search; on a match the card is wrapped in a new Card, and its position is
				// saved for removal.
				foreach(CardCreator.Card currCard in arrCards1)
				{
					if(currCard.sCardNumber == Num && currCard.sMutationNumber == Mut)
					{
						newCard = new CardCreator.Card(currCard) ; 
						nCardIndex = arrCards1.IndexOf(currCard) ; 
						break ; 
					}
				}

				// nCardIndex stays 0 when no card matches Num/Mut, so without a match the first card of
				// the deck is removed while newCard stays null.
				arrCards1.RemoveAt(nCardIndex) ; 

				// The deck has shrunk by one, so the permutation is rebuilt over the new size.
				// nCurrCard1 is not reset, so later draws continue from that position in the new
				// order.
				indices1 = new int[arrCards1.Count] ; 

				for(int i = 0 ; i < arrCards1.Count ; ++i)
				{
					indices1[i] = i ; 
				}

				Shuffle (ref indices1 , arrCards1.Count) ; 

				// The first card requested this way is flagged as the commander; later requested
				// cards keep whatever flag they had.
				if(!bCom)
				{
					newCard.bCommander = true ; 
					bCom = true ; 
				}
			}
			else
			{
				newCard = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(Num,Mut)) ; 
			}

			pHand1.addCard(newCard) ; 

			// CardIndex gets DrawnCards before the increment, so the first card is index 0 and
			// plays DrawCard1. Indices 0 to 5 map to DrawCard1 to DrawCard6, and larger values
			// play no animation.
			GameObject topCard = (GameObject)Instantiate(Resources.Load("Prefabs/TopCard"));
			topCard.GetComponent<TopCard>().CardIndex = pHand1.DrawnCards;

			//Play Sounds
			if(pHand1.DrawnCards == 0)
			{
				topCard.animation.Play("DrawCard1");
			}
			else if(pHand1.DrawnCards == 1)
			{
				topCard.animation.Play("DrawCard2");
			}
			else if(pHand1.DrawnCards == 2)
			{
				topCard.animation.Play("DrawCard3");
			}
			else if(pHand1.DrawnCards == 3)
			{
				topCard.animation.Play("DrawCard4");
			}
			else if(pHand1.DrawnCards == 4)
			{
				topCard.animation.Play("DrawCard5");
			}
			else if(pHand1.DrawnCards == 5)
			{
				topCard.animation.Play("DrawCard6");
			}
			// Lift sound at Vector3.one, with the volume taken from the SFX setting divided by 10.
			AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Deck Card Lift3") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume/10);
			pHand1.DrawnCards++ ; 
		}

		// Player 2 has no load-state path; the requested card always gets the commander flag, and
		// the enemy name label switches to the level name.
		if(nPlayer == 2)
		{
			CardCreator.Card newCard = null ; 
			int nCardIndex = 0 ; 

			foreach(CardCreator.Card currCard in arrCards2)
			{
				if(currCard.sCardNumber == Num && currCard.sMutationNumber == Mut)
				{
					newCard = new CardCreator.Card(currCard) ; 
					nCardIndex = arrCards2.IndexOf(currCard) ; 
					break ; 
				}
			}	

			newCard.bCommander = true ; 
			TEnemyCommName.text = InputManager.Instance.LevelName ; 
			TEnemyCommName.Commit() ; 

			// As with player 1, the index stays 0 without a match.
			arrCards2.RemoveAt(nCardIndex) ; 
			
			indices2 = new int[arrCards2.Count] ; 

			for(int i = 0 ; i < arrCards2.Count ; ++i)
			{
				indices2[i] = i ; 
			}
			
			Shuffle (ref indices2 , arrCards2.Count) ; 

			pHand2.addCard(newCard) ; 

			// No top-card animation or sound is used for the computer's hand.
			pHand2.DrawnCards++ ; 
		}
	}

	// Raises cards if true, lowers cards if false 
	public void RaiseORLowerCards(bool bRaise)
	{
		// Raised cards sit at z = -16 and lowered ones at z = 0. x is laid out as 1 + 6i, so Card0
		// is at 1 and Card5 at 31, and y is kept.
		float nHeight ; 

		if(bRaise)
		{
			nHeight = -16f ; 
		}
		else 
		{
			nHeight = 0f ; 
		}

		for (int i = 0 ; i < DeckManager.HAND ; ++i)
		{
			GameObject HandItem = GameObject.Find ("Card" + i.ToString()) ;  
			
			// Missing hand slots are skipped, so a partly filled hand works.
			if(HandItem) 
			{
				HandItem.transform.position = new Vector3(1 + (i * 6), HandItem.transform.position.y, nHeight); 
			}
		}
	}

	// draw card method 
	public int drawCard(int nPlayer)
	{
		// Returns 0 when the deck is used up, -1 when the hand is full, and 1 after a draw. Player
		// numbers other than 1 and 2 also get 1 without drawing.
		if(nPlayer == 1)
		{
			// drawCard never shrinks the deck; the counter walks the permutation, so running out
			// means every remaining index has been used.
			if(nCurrCard1 >= arrCards1.Count)
			{
				return 0 ; 
			}

			// A full hand (six cards) raises the cards and opens the discard prompt; nothing is
			// drawn and the counter stays put.
			if(pHand1.DrawnCards > 5)
			{
				RaiseORLowerCards(true) ; 

				Instantiate(Resources.Load("Prefabs/DiscardMsgBox")) ; 

				return -1 ; 
			}

			// The card stays in arrCards1; only the counter moves past it.
			CardCreator.Card newCard = (CardCreator.Card)arrCards1[indices1[nCurrCard1]] ; 

			pHand1.addCard(newCard) ; 

			GameObject topCard = (GameObject)Instantiate(Resources.Load("Prefabs/TopCard"));
			topCard.GetComponent<TopCard>().CardIndex = pHand1.DrawnCards ;

			//Play Sounds
			if(pHand1.DrawnCards == 0)
			{
				topCard.animation.Play("DrawCard1");
			}
			else if(pHand1.DrawnCards == 1)
			{
				topCard.animation.Play("DrawCard2");
			}
			else if(pHand1.DrawnCards == 2)
			{
				topCard.animation.Play("DrawCard3");
			}
			else if(pHand1.DrawnCards == 3)
			{
				topCard.animation.Play("DrawCard4");
			}
			else if(pHand1.DrawnCards == 4)
			{
				topCard.animation.Play("DrawCard5");
			}
			else if(pHand1.DrawnCards == 5)
			{
				topCard.animation.Play("DrawCard6");
			}

			pHand1.DrawnCards++ ; 

			// Uses the position before the increment: with nCardsLeft 19 and nCurrCard1 at 3, it
			// shows 19 - 4 = 15.
			txtCardsLeft.text = ((nCardsLeft - (nCurrCard1 + 1)).ToString()) ; 
			txtCardsLeft.Commit() ; 

			nCurrCard1++ ; 
		}
		else if(nPlayer == 2)
		{
			if(nCurrCard2 >= arrCards2.Count)
			{
				return 0 ; 
			}

			// The computer discards automatically. Discard, with its default argument, calls
			// drawCard(2) again itself, but this call still returns -1.
			if(pHand2.DrawnCards > 5)
			{
				Discard() ; 
				return -1 ; 
			}

			CardCreator.Card newCard = (CardCreator.Card)arrCards2[indices2[nCurrCard2]] ; 
			
			pHand2.addCard(newCard) ; 

			pHand2.DrawnCards++ ; 

			// Same formula as the player counter, using the computer's draw position.
			TEnemyDeckNum.text = ((nCardsLeft - (nCurrCard2 + 1)).ToString()) ; 
			TEnemyDeckNum.Commit() ; 

			nCurrCard2++ ; 

			// Refreshes the label that shows how many cards the computer holds.
			UpdateEnemyHand() ; 
		}
		return 1 ; 
	}

	/// <summary>
	/// Sets player 1's draw position directly; the next drawCard(1) takes
	/// arrCards1[indices1[cards]].
	/// </summary>
	public void SetCardNum(int cards)
	{
		nCurrCard1 = cards ; 
	}
	/// <summary>
	/// One more than the draw position: after three drawCard(1) calls it returns 4.
	/// </summary>
	public int ReturnCardNum()
	{
		return nCurrCard1 + 1; 
	}

	/// <summary>
	/// Recomputes the player deck label from the current position without drawing.
	/// </summary>
	public void UpdatePlayerDeck()
	{
		txtCardsLeft.text = ((nCardsLeft - (nCurrCard1 + 1)).ToString()) ; 
		txtCardsLeft.Commit() ; 
	}

	public void UpdateEnemyHand()
	{
		txtEnemyHandNum.text = (pHand2.DrawnCards.ToString()) ; 
		txtEnemyHandNum.Commit () ; 
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Picks which computer card to throw away in passes. Pass 1 only looks at equipment no enemy
	/// token can use right now. Pass 2 adds skills, taking the first one followed by a lower
	/// rarity. Pass 3 also allows characters, and pass 4 any equipment, so some card is picked.
	/// </summary>
	public void Discard(bool bGreaseFire = false)
	{
		// -1 means no card has been picked yet, and the pass loop runs until that changes. nIndex
		// is the hand's selected index before removal, used at the end when bGreaseFire is set.
		int nWeakestCard = -1 ; 
		int nIndex = pHand2.getIndex() ; 
		bool bCommandersHandled = false ; 
		bool bItemsHandled = false ; 
		bool bCharsHandled = false ; 
		while(nWeakestCard == -1)
		{
			for(int i = 0 ; i < pHand2.DrawnCards ; i++) // each card	
			{
				// A break below ends the scan for this pass; continue only skips to the next card.
				CardCreator.Card currCard = pHand2.getCard(i) ; 

				// ITEM CASE
				if(currCard.csType.Equals("Equipment"))
				{
					// With no enemy tokens every equipment card is useless, so the first one found
					// is picked.
					if(TokenManager.Instance.EnemyTokens.Count == 0)
					{
						// The pile receives the library's copy of the card, looked up by card and
						// mutation number, not the hand's Card object.
						nWeakestCard = i ; 
						AddDiscard(LibraryManager.Instance.RetrieveCard((int)currCard.sCardNumber,
						                                                (int)currCard.sMutationNumber), 2) ; 
						break ; 
					}
					else
					{	int nEligibles = 0 ; 
						foreach(Token currToken in TokenManager.Instance.EnemyTokens)
						{
							if(currCard.canEquip(currToken))
							{
								// Collars occupy the head slot, so they need an empty Headpiece.
								if(currCard.csEquipmentSubType.Equals("Collar") && currToken.Headpiece == null)
								{
									nEligibles++ ; 
								}
								else if(currCard.csEquipmentSubType.Equals("Armor"))
								{
									if(currCard.csWeaponSubType.Equals("Head Piece") && currToken.Headpiece == null)
									{
										nEligibles++ ; 
									}
									else if(currCard.csWeaponSubType.Equals("Chest Piece") && currToken.Chestpiece == null)
									{
										nEligibles++ ; 
									}
									else if(currCard.csWeaponSubType.Equals("Boots") && currToken.Boots == null)
									{
										nEligibles++ ; 
									}
									else if(currCard.csWeaponSubType.Equals("Shield") && currToken.Shield == null)
									{
										nEligibles++ ; 
									}
								}
								else if(currCard.csEquipmentSubType.Equals("Weapon"))
								{
									// A weapon fits when Weapon1 is empty, or the base card can
									// dual wield and Weapon2 is empty. The tank-weapon case used
									// in PlayAIHand is not checked here.
									if(currToken.Weapon1 == null || 
									   (currToken.BaseCard.bDualWield && currToken.Weapon2 == null))
									{
										nEligibles++ ; 
									}
								}
							}
						}

						// The equipment is discarded when no token has a free slot for it, or on
						// the last pass; otherwise the scan moves on to the next card.
						if(nEligibles == 0 || bCharsHandled)
						{
							nWeakestCard = i ; 
							AddDiscard(LibraryManager.Instance.RetrieveCard((int)currCard.sCardNumber,
							                                                (int)currCard.sMutationNumber), 2) ; 
							break ; 
						}
						else
						{
							continue ; 
						}
					}
				}
				// SKILL CASE
				else if(currCard.csType.Equals("Skill") && bCommandersHandled)
				{
					// The scan stops at the first later card with lower rarity (Common < UnCommon
					// < Rare < Fabled), so it need not be the lowest overall. The later card's
					// type is not checked. For example, a Rare skill at 0, an UnCommon at 1 and a
					// Common at 2 gives index 1, and a Fabled skill at 0 with a Common character
					// at 2 gives the character.
					int nLowestRank = i ; 
					for(int j = i+1 ; j < pHand2.DrawnCards ; j++) // then compare with rest (find lowest rank and toss)
					{
						CardCreator.Card cmpCard = pHand2.getCard(j) ; 
						if(currCard.csRarity.Equals("UnCommon") && cmpCard.csRarity.Equals("Common") ||
						   currCard.csRarity.Equals("Rare") && cmpCard.csRarity.Equals("Common") ||
						   currCard.csRarity.Equals("Fabled") && cmpCard.csRarity.Equals("Common") || 
						   currCard.csRarity.Equals("Rare") && cmpCard.csRarity.Equals("UnCommon") || 
						   currCard.csRarity.Equals("Fabled") && cmpCard.csRarity.Equals("UnCommon") ||
						   currCard.csRarity.Equals("Fabled") && cmpCard.csRarity.Equals("Rare"))
						{
							nLowestRank = j ; 
							currCard = cmpCard ; 
							break ; 
						}
					}

					nWeakestCard = nLowestRank ; 

					AddDiscard(LibraryManager.Instance.RetrieveCard((int)currCard.sCardNumber,
					                                                (int)currCard.sMutationNumber), 2) ; 
					break ; 
				}
				// CHARACTER CASE
				else if(currCard.csType.Equals("Character") && bCommandersHandled && bItemsHandled)
				{
					// Same rarity scan as for skills, reached from the third pass on.
					int nLowestRank = i ; 
					for(int j = i+1 ; j < pHand2.DrawnCards ; j++) // then compare with rest (find lowest rank and toss)
					{
						CardCreator.Card cmpCard = pHand2.getCard(j) ; 
						if(currCard.csRarity.Equals("UnCommon") && cmpCard.csRarity.Equals("Common") ||
						   currCard.csRarity.Equals("Rare") && cmpCard.csRarity.Equals("Common") ||
						   currCard.csRarity.Equals("Fabled") && cmpCard.csRarity.Equals("Common") || 
						   currCard.csRarity.Equals("Rare") && cmpCard.csRarity.Equals("UnCommon") || 
						   currCard.csRarity.Equals("Fabled") && cmpCard.csRarity.Equals("UnCommon") ||
						   currCard.csRarity.Equals("Fabled") && cmpCard.csRarity.Equals("Rare"))
						{
							nLowestRank = j ; 
							currCard = cmpCard ; 
							break ; 
						}
					}

					nWeakestCard = nLowestRank ; 

					AddDiscard(LibraryManager.Instance.RetrieveCard((int)currCard.sCardNumber,
					                                                (int)currCard.sMutationNumber), 2) ; 
					break ; 
				}
			}

			// The order of these checks matters. The first pass sets only bCommandersHandled, the
			// second sets bItemsHandled, the third bCharsHandled, so characters become eligible
			// only from pass 3 on and usable equipment on pass 4.
			if(bItemsHandled)
			{
				bCharsHandled = true ; 
			}
			if(bCommandersHandled)
			{
				bItemsHandled = true ;  
			}
			if(!bCommandersHandled)
			{
				bCommandersHandled = true ; 
			}
		}                               

		// after
		pHand2.cardSelected(nWeakestCard) ; 
		pHand2.removeCard() ; 

		// draw card 

		if(!bGreaseFire)
		{
			drawCard(2) ; 
		}
		else if(nIndex <= pHand2.DrawnCards - 1)
		{
			pHand2.cardSelected(nIndex) ; 
		}
		else 
		{
			pHand2.cardSelected(nIndex - 1) ; 
		}
	}

	// AI Playback code 
	public IEnumerator PlaybackEnemy(string szMessage, bool Beginning = false)
	{
		// turn off messages (FOR PVP)
		PlaybackActive = true ; 
		// Shows the opponent-turn message and clears the ended-turn flag before any action is
		// replayed.
		GridManager.Instance.goGuidePlate.GetComponent<TxtUpdate>().updateText("Opponent Turn.") ; 
		InputManager.Instance.bEndedTurn = false ; 
		// turn off current 
		GridManager.Instance.bPlayer1IsCurrent = false ; 
		// When startOfTurn sets SwitchedSides, the token at i has left EnemyTokens, so i-- visits
		// the token that moved into its slot and no token is skipped or handled twice.
		for(int i = 0 ; i < TokenManager.Instance.EnemyTokens.Count ; i++)
		{
			Token currToken = (Token)TokenManager.Instance.EnemyTokens[i] ; 

			// restore stuff 
			currToken.startOfTurn(false) ; 
			if(TokenManager.Instance.SwitchedSides)
			{
				TokenManager.Instance.SwitchedSides = false ; 
				i-- ; 
			}
		}

		// The message lists actions separated by '/', each with ';'-separated fields and a code
		// first. For example, "M;0;3;4" moves enemy token 0 to square (3,4).
		string [] messages = szMessage.Split('/') ; 

		foreach(string currMsg in messages)
		{
			string [] msgPieces = currMsg.Split(';') ; 

			// wait until play back plus finishing is done 
			while(GridManager.Instance.bIsTraversing) 
			{
				yield return new WaitForSeconds(0.001f) ; 		
			}
			// Summon: fields are card number, mutation, X, Y and a commander flag. An unknown
			// square skips the action, and because continue is used it also skips the one-second
			// pause.
			if(msgPieces[0].Equals("CC") && msgPieces.Length >= 6) // card creator code
			{
				// unselecting the token (incase user has a token to place)
				TokenManager.Instance.deselectToken(true) ; 

				int ID = Convert.ToInt32(msgPieces[1]) ; 
				int Mut = Convert.ToInt32(msgPieces[2]) ; 
				int X = Convert.ToInt32(msgPieces[3]) ; 
				int Y = Convert.ToInt32(msgPieces[4]) ; 

				GridSquare summonPnt = GridManager.Instance.getSquare(X,Y) ; 
				if(summonPnt == null)
				{
					continue ; 
				}

				// create card populating TokenToPlace 
				CardCreator.Card currCard = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(ID,Mut)) ; 
				// Only the exact text "True" sets the commander flag.
				currCard.bCommander = msgPieces[5].Equals("True") ; 

				// set up place token 
				TokenManager.Instance.TokenToPlace = true ; 
				// Builds an opponent-owned placeable token. Sending objectSelected to the square
				// then places it.
				TokenManager.Instance.pPlaceableToken= ((GameObject)Instantiate(Resources.Load("Prefabs/WolfPlayer"))) ; 
				TokenManager.Instance.pPlaceableToken.GetComponent<Token>().bPlayerOwned=false ;
				TokenManager.Instance.pPlaceableToken.GetComponent<Token>().setToken(currCard) ; 
				pSelectedCard2 = currCard ; 

				// create token on X , Y 
				summonPnt.SendMessage("objectSelected"); 
			}

			// playback checks 
			else if(msgPieces[0].Equals("TC") && msgPieces.Length >= 6) // token create 
			{
				// Token card: field 1 "E" means equip rather than skill, field 2 "E" means the
				// enemy side rather than the player's, then token index, card number and mutation.
				bool Equip = false ;
				bool Enemy = false ; ;

				if(msgPieces[1].Equals("E"))
				{
					Equip = true ; 
				}
				else 
				{
					Equip = false ; 
				}

				if(msgPieces[2].Equals("E"))
				{
					Enemy = true ; 
				}
				else 
				{
					Enemy = false ; 
				}

				int Index = Convert.ToInt32(msgPieces[3]) ;
				int ID = Convert.ToInt32(msgPieces[4]) ; 
				int Mut = Convert.ToInt32(msgPieces[5]) ; 

				// The index is checked against the list of the side named in field 2, since the
				// same field decides which list is indexed.
				int nTokenCount = Enemy ? TokenManager.Instance.EnemyTokens.Count : TokenManager.Instance.PlayerTokens.Count ; 
				if(Index < 0 || Index >= nTokenCount)
				{
					continue ; 
				}

				CardCreator.Card currCard = LibraryManager.Instance.RetrieveCard(ID,Mut) ; 
				// The side's selected card is set before equipItem or useSkill is called on the
				// token.
				if(Enemy)
				{
					pSelectedCard2 = currCard ; 
				}
				else 
				{
					pSelectedCard1 = currCard ; 
				}
				if(Equip)
				{
					if(Enemy)
					{
						((Token)TokenManager.Instance.EnemyTokens[Index]).equipItem() ; 
					}
					else
					{
						((Token)TokenManager.Instance.PlayerTokens[Index]).equipItem() ; 
					}
				}
				else
				{
					// skill card 
					if(Enemy)
					{
						((Token)TokenManager.Instance.EnemyTokens[Index]).useSkill(true) ; 
					}
					else 
					{
						((Token)TokenManager.Instance.PlayerTokens[Index]).useSkill(false) ; 
					}
				}
			}
			else if(msgPieces[0].Equals("D") && msgPieces.Length >= 2) // defend
			{
				// Defend: selects the enemy token and presses the Defend button object found by
				// name.
				int Index = Convert.ToInt32(msgPieces[1]) ; 	
				if(Index < 0 || Index >= TokenManager.Instance.EnemyTokens.Count)
				{
					continue ; 
				}

				TokenManager.Instance.selectCurrentToken(((Token)TokenManager.Instance.EnemyTokens[Index]).gameObject) ; 
				GameObject.Find ("Defend").SendMessage("objectSelected") ; 
			}
			else if(msgPieces[0].Equals("A") && msgPieces.Length >= 4) // attack 
			{
				// Attack: attacker index into EnemyTokens, target index into PlayerTokens, then an
				// "H" flag.
				int IndexA = Convert.ToInt32(msgPieces[1]) ; 
				int IndexP = Convert.ToInt32(msgPieces[2]) ; 
				if(IndexA < 0 || IndexA >= TokenManager.Instance.EnemyTokens.Count ||
				   IndexP < 0 || IndexP >= TokenManager.Instance.PlayerTokens.Count)
				{
					continue ; 
				}

				// pass messages to check for hit or miss for PVP 
				if(msgPieces[3].Equals("H"))
				{
					TokenManager.Instance.PVPHit = true; 
				}
				else 
				{
					TokenManager.Instance.PVPHit = false; 
				}
				
				TokenManager.Instance.selectCurrentToken(((Token)TokenManager.Instance.EnemyTokens[IndexA]).gameObject) ; 
				((Token)TokenManager.Instance.PlayerTokens[IndexP]).selectTarget(false) ; 

				// Short pause between selecting the target and pressing attack.
				yield return new WaitForSeconds(0.25f) ; 

				GameObject.Find ("AttackBtn").SendMessage("objectSelected") ; 
			}
			else if(msgPieces[0].Equals("TA") && msgPieces.Length >= 5) // target ability 
			{
				// Target ability: attacker index, target index, ability name, hit flag. "*Heal*"
				// targets the opponent's own tokens; any other ability targets player tokens.
				int IndexA = Convert.ToInt32(msgPieces[1]) ; 
				int IndexT = Convert.ToInt32(msgPieces[2]) ; 
				int nTargetCount = msgPieces[3].Equals("*Heal*") ? TokenManager.Instance.EnemyTokens.Count : TokenManager.Instance.PlayerTokens.Count ; 
				if(IndexA < 0 || IndexA >= TokenManager.Instance.EnemyTokens.Count ||
				   IndexT < 0 || IndexT >= nTargetCount)
				{
					continue ; 
				}

				TokenManager.Instance.selectCurrentToken(((Token)TokenManager.Instance.EnemyTokens[IndexA]).gameObject) ; 
				TokenManager.Instance.GetCurrToken().selectAbility(msgPieces[3]) ; 

				// pass messages to check for hit or miss 
				if(msgPieces[4].Equals("H"))
				{
					TokenManager.Instance.PVPHit = true ; 
				}
				else 
				{
					TokenManager.Instance.PVPHit = false ; 
				}

				yield return new WaitForSeconds (0.25f) ; 

				if(msgPieces[3].Equals("*Heal*"))
				{
					((Token)TokenManager.Instance.EnemyTokens[IndexT]).SendMessage("objectSelected") ; 
				}
				else 
				{
					((Token)TokenManager.Instance.PlayerTokens[IndexT]).SendMessage("objectSelected") ; 
				}
			}
			else if(msgPieces[0].Equals("BA") && msgPieces.Length >= 3) // before attack (override)
			{
				// Before-attack ability: selects the token and ability, with no target step.
				int Index = Convert.ToInt32(msgPieces[1]) ; 
				if(Index < 0 || Index >= TokenManager.Instance.EnemyTokens.Count)
				{
					continue ; 
				}
				
				TokenManager.Instance.selectCurrentToken(((Token)TokenManager.Instance.EnemyTokens[Index]).gameObject) ; 
				TokenManager.Instance.GetCurrToken().selectAbility(msgPieces[2]) ; 
			}
			else if(msgPieces[0].Equals("HK") && msgPieces.Length >= 4) // hack 
			{
				// Hack: slot names map Helm to Headpiece, Chest to Chestpiece, Feet to Boots, and
				// Shield, Weapon1 and Weapon2 to themselves. Any other name selects the token and
				// does nothing else.
				int Index = Convert.ToInt32(msgPieces[1]) ; 
				int Hack = Convert.ToInt32(msgPieces[3]) ; 
				if(Index < 0 || Index >= TokenManager.Instance.EnemyTokens.Count)
				{
					continue ; 
				}

				TokenManager.Instance.selectCurrentToken(((Token)TokenManager.Instance.EnemyTokens[Index]).gameObject) ; 
				if(msgPieces[2].Equals("Helm"))
				{
					TokenManager.Instance.GetCurrToken().Headpiece.HackItem(Hack) ; 
				}
				else if(msgPieces[2].Equals("Chest"))
				{
					TokenManager.Instance.GetCurrToken().Chestpiece.HackItem(Hack) ; 
				}
				else if(msgPieces[2].Equals("Feet"))
				{
					TokenManager.Instance.GetCurrToken().Boots.HackItem(Hack) ; 
				}
				else if(msgPieces[2].Equals("Shield"))
				{
					TokenManager.Instance.GetCurrToken().Shield.HackItem(Hack) ; 
				}
				else if(msgPieces[2].Equals("Weapon1"))
				{
					TokenManager.Instance.GetCurrToken().Weapon1.HackItem(Hack) ; 
				}
				else if(msgPieces[2].Equals("Weapon2"))
				{
					TokenManager.Instance.GetCurrToken().Weapon2.HackItem(Hack) ; 
				}
			}
			else if(msgPieces[0].Equals("PS") && msgPieces.Length >= 4) // pass equipment 
			{
				// get tokens 
				int recInd = Convert.ToInt32(msgPieces[1]) ; 
				// Pass equipment: receiver index, sender index, slot name. Both must be enemy
				// tokens.
				int senInd = Convert.ToInt32(msgPieces[2]) ; 
				if(recInd < 0 || recInd >= TokenManager.Instance.EnemyTokens.Count ||
				   senInd < 0 || senInd >= TokenManager.Instance.EnemyTokens.Count)
				{
					continue ; 
				}

				Token rec	= (Token)TokenManager.Instance.EnemyTokens[recInd] ; 
				Token sen	= (Token)TokenManager.Instance.EnemyTokens[senInd] ; 

				// whichever item 
				if(msgPieces[3].Equals("Helm"))
				{
					// The receiver's existing item in that slot is removed first (false flag). The
					// sender's item is passed on and then removed from the sender (true flag).
					if(rec.Headpiece != null)
					{
						rec.removeEquipment(rec.Headpiece,(int)Equipment.equipType.HELMET,false) ; 
					}

					rec.passEquipment(sen.Headpiece,(int)Equipment.equipType.HELMET) ; 
					sen.removeEquipment(sen.Headpiece,(int)Equipment.equipType.HELMET,true) ; 
				}
				else if(msgPieces[3].Equals("Chest"))
				{
					if(rec.Chestpiece != null)
					{
						rec.removeEquipment(rec.Chestpiece,(int)Equipment.equipType.CHEST,false) ; 
					}
					rec.passEquipment(sen.Chestpiece,(int)Equipment.equipType.CHEST) ; 
					sen.removeEquipment(sen.Chestpiece,(int)Equipment.equipType.CHEST,true) ; 
				}
				else if(msgPieces[3].Equals("Feet"))
				{
					if(rec.Boots != null)
					{
						rec.removeEquipment(rec.Boots,(int)Equipment.equipType.FEET,false) ; 
					}

					rec.passEquipment(sen.Boots,(int)Equipment.equipType.FEET) ; 
					sen.removeEquipment(sen.Boots,(int)Equipment.equipType.FEET,true) ; 
				}
				else if(msgPieces[3].Equals("Shield"))
				{
					if(rec.Shield != null)
					{
						rec.removeEquipment(rec.Shield,(int)Equipment.equipType.SHIELD,false) ; 
					}

					rec.passEquipment(sen.Shield,(int)Equipment.equipType.SHIELD) ; 
					sen.removeEquipment(sen.Shield,(int)Equipment.equipType.SHIELD,true) ; 
				}
				else if(msgPieces[3].Equals("Weapon1"))
				{
					if(rec.Weapon1 != null)
					{
						rec.removeEquipment(rec.Weapon1,(int)Equipment.equipType.WEAPON1,false) ; 
					}

					rec.passEquipment(sen.Weapon1,(int)Equipment.equipType.WEAPON1) ; 
					sen.removeEquipment(sen.Weapon1,(int)Equipment.equipType.WEAPON1,true) ; 
				}
				else if(msgPieces[3].Equals("Weapon2"))
				{
					if(rec.Weapon2 != null)
					{
						rec.removeEquipment(rec.Weapon2,(int)Equipment.equipType.WEAPON2,false) ; 
					}

					rec.passEquipment(sen.Weapon2,(int)Equipment.equipType.WEAPON2) ; 
					sen.removeEquipment(sen.Weapon2,(int)Equipment.equipType.WEAPON2,true) ; 
				}
			}
			else if(msgPieces[0].Equals("M") && msgPieces.Length >= 4) // movement 
			{
				// Move: token index then X and Y. The token is selected and shown for 0.25 s
				// before the square is clicked. A missing square is ignored.
				int Index = Convert.ToInt32(msgPieces[1]) ; 
				int X = Convert.ToInt32(msgPieces[2]) ; 
				int Y = Convert.ToInt32(msgPieces[3]) ; 
				if(Index < 0 || Index >= TokenManager.Instance.EnemyTokens.Count)
				{
					continue ; 
				}

				// select currToken 
				TokenManager.Instance.selectCurrentToken(((Token)TokenManager.Instance.EnemyTokens[Index]).gameObject) ; 

				// wait a little 
				yield return new WaitForSeconds(0.25f) ; 

				// select movement on X,Y 
				GridSquare moveSpot = GridManager.Instance.getSquare(X,Y) ; 
				if(moveSpot != null)
				{
					moveSpot.SendMessage("objectSelected") ; 
				}
			}

			// small wait time
			yield return new WaitForSeconds(1f) ; 
		}

		// make current true 
		if(!Beginning)
		{
			AudioSource.PlayClipAtPoint (Resources.Load("Audio/Sound Effects/End Turn_PlayCard") as AudioClip, 
			                             Vector3.one, PlayerManager.Instance.SFXVolume/10);
			GridManager.Instance.bPlayer1IsCurrent = true ; 
			TokenManager.Instance.deselectToken(true) ; 
			// make player0n
			GridManager.Instance.InitPlayer(true) ; 
		}
		else // beginning - draw cards for player1
		{
			AudioSource.PlayClipAtPoint (Resources.Load("Audio/Sound Effects/Deck Shuffle2") as AudioClip, 
			                             Vector3.one, PlayerManager.Instance.SFXVolume/10);
			// The commander is requested first so the bCom flag marks it and indices1 exists
			// before the three drawCard calls.
			Instance.drawRequestedCard(1,PlayerManager.Instance.Commander.sCardNumber,
			                           PlayerManager.Instance.Commander.sMutationNumber,false);
			Instance.drawCard(1) ; 
			Instance.drawCard(1) ; 
			Instance.drawCard(1) ; 
			
			// deselect whatever is currently there 
			TokenManager.Instance.deselectToken(true) ; 

			// make current true 
			GridManager.Instance.bPlayer1IsCurrent = true ; 

			// turn on player 
			GridManager.Instance.InitPlayer(true) ; 
		}

		// Cleared only after the turn has been handed back.
		PlaybackActive = false ; 
		GridManager.Instance.goGuidePlate.animation.Play("GuidePlateOut") ; 

		yield break ; 
	}

	// Play AI Hand 
	public IEnumerator PlayAIHand(bool bBeginning = false , bool bEndofTurn = false)
	{
		// let the player see 
		yield return new WaitForSeconds(0.5f) ; 

		// draw card 	
		if(!bEndofTurn)
		{
			// Except at end of turn, the computer draws one card and restarts its tokens. The i--
			// handles tokens leaving the list, as in PlaybackEnemy.
			drawCard(2) ; 

			for(int i = 0 ; i < TokenManager.Instance.EnemyTokens.Count ; i++)
			{
				Token currToken = (Token)TokenManager.Instance.EnemyTokens[i] ; 

				// restore stuff 
				currToken.startOfTurn(false) ; 
				if(TokenManager.Instance.SwitchedSides)
				{
					TokenManager.Instance.SwitchedSides = false ; 
					i-- ; 
				}
			}
		}

		// Each hand card is tried in order. When equipItem or useSkill returns true, i-- revisits
		// the same index for the next card. A placed character resets i to -1 and rescans the
		// whole hand.
		for(int i = 0 ; i < pHand2.DrawnCards ; i++) // each card
		{
			CardCreator.Card currCard = pHand2.getCard(i) ; 
			if(currCard.csType.Equals("Equipment")) // if item 
			{														
				// No equipment is played during the opening setup.
				if(bBeginning)
				{
					continue ; 
				}																
				// for Each token 							
				if(TokenManager.Instance.EnemyTokens.Count != 0)
				{
					// i need to create a list of eligibles 
					ArrayList arrEligibles = new ArrayList();
					
					foreach(Token currToken in TokenManager.Instance.EnemyTokens)
					{
						if(currCard.canEquip(currToken))
						{
							if(currCard.csEquipmentSubType.Equals("Collar") && currToken.Headpiece == null) // if eligible // yes, then store in list (if not, ignore)
							{
								arrEligibles.Add(currToken);
							}
							else if(currCard.csEquipmentSubType.Equals("Armor"))
							{
								if(currCard.csWeaponSubType.Equals("Head Piece") && currToken.Headpiece == null)
								{
									arrEligibles.Add(currToken);
								}
								else if(currCard.csWeaponSubType.Equals("Chest Piece") && currToken.Chestpiece == null)
								{
									arrEligibles.Add(currToken);
								}
								else if(currCard.csWeaponSubType.Equals("Boots") && currToken.Boots == null)
								{
									arrEligibles.Add(currToken);
								}
								else if(currCard.csWeaponSubType.Equals("Shield") && currToken.Shield == null)
								{
									arrEligibles.Add(currToken);
								}
							}
							else if(currCard.csEquipmentSubType.Equals("Weapon"))
							{
								// Same slot tests as Discard, plus one more: a tank whose Weapon1
								// is a tank weapon can take another tank weapon.
								if(currToken.Weapon1 == null || (currToken.BaseCard.bTank && currCard.bTankWeapon &&
								                                 currToken.Weapon1 != null && currToken.Weapon1.EquippedCard.bTankWeapon) ||
								   (currToken.BaseCard.bDualWield && currToken.Weapon2 == null))
								{
									arrEligibles.Add(currToken);
								}
							}
						}
					}

					if(arrEligibles.Count > 0)
					{
						Token tokInitial = (Token)arrEligibles[0] ; 
						int next = 1 ; 
						// && binds tighter than ||, so the pick moves to the next token when it
						// has more HP and no headpiece, or whenever the current pick already has
						// one. For example, A(5 HP, no helm) then B(8 HP, no helm) gives B, and if
						// A has a helm, B wins whatever its HP.
						while(next < arrEligibles.Count)
						{
							Token tokNext = (Token)arrEligibles[next] ; 
							if(tokInitial.sCurrHP < tokNext.sCurrHP && tokNext.Headpiece == null || tokInitial.Headpiece != null)
							{
								tokInitial = tokNext ; 
							}

							next++ ; 
						}
				
						// check eligible list 
						// run checks
						// make selection 
						TokenManager.Instance.selectCurrentToken(tokInitial.gameObject) ; 
						pHand2.cardSelected(i);
						pSelectedCard2 = currCard ; 

						if(tokInitial.equipItem())
						{
							i-- ;
						}

						// continue skips the half-second pause; equipment with no eligible token
						// falls through to that pause instead.
						continue ; 
					}
				}
			}
			else if(currCard.csType.Equals("Skill")) // if skill 
			{
				// Skills are considered only when the computer has tokens or the card removes
				// status effects.
				if(TokenManager.Instance.EnemyTokens.Count > 0 || currCard.bRemoveNegativeStatusEffect || currCard.bRemoveSkillCardStatusEffect)
				{
					// run checks depending on what the card does and what token it should be used with 
					if(!bBeginning)
					{
						// C-Clamp goes on the player's commander when that token is not clamped
						// and not protected. Otherwise it goes on the highest-HP player token,
						// though the first token stays the start even if clamped: [A 10 HP
						// clamped, B 4 HP] keeps A.
						if(currCard.csName.Equals("C-Clamp") && TokenManager.Instance.PlayerTokens.Count > 0)
						{
							// grab reference , check for larn 
							if(ReptileBrain.tokCommander != null && !ReptileBrain.tokCommander.Clamped &&
							   !ReptileBrain.tokCommander.ProBoth && !ReptileBrain.tokCommander.ProNegative)
							{
								pHand2.cardSelected(i) ; 
								pSelectedCard2 = currCard ; 
								if(ReptileBrain.tokCommander.useSkill(true))
								{
									i-- ;
								}
							}
							else
							{
								// for each token 
								Token tokInitial = (Token)TokenManager.Instance.PlayerTokens[0] ; 
								int next = 1 ; 
								
								while(next < TokenManager.Instance.PlayerTokens.Count)
								{
									Token tokNext = (Token)TokenManager.Instance.PlayerTokens[next] ; 
									if(tokInitial.sCurrHP < tokNext.sCurrHP && ! tokNext.Clamped)
									{
										tokInitial = tokNext ; 
									}
									
									next++ ; 
								}
								
								pHand2.cardSelected(i) ; 
								pSelectedCard2 = currCard ; 
								if(tokInitial.useSkill(true))
								{
									i-- ;
								}
							}

							continue ; 
						}
						else if((currCard.sMovementDown > 0 || currCard.sDamageOverTime > 0) && TokenManager.Instance.PlayerTokens.Count > 0)
						{
							if(ReptileBrain.tokCommander != null &&
							   !ReptileBrain.tokCommander.ProBoth && !ReptileBrain.tokCommander.ProNegative)
							{
								pHand2.cardSelected(i) ; 
								pSelectedCard2 = currCard ; 
								if(ReptileBrain.tokCommander.useSkill(true))
								{
									i-- ;
								}
							}
							else
							{
								// for each token 
								Token tokInitial = (Token)TokenManager.Instance.PlayerTokens[0] ; 
								int next = 1 ; 

								while(next < TokenManager.Instance.PlayerTokens.Count)
								{
									Token tokNext = (Token)TokenManager.Instance.PlayerTokens[next] ; 
									if(tokInitial.sCurrHP < tokNext.sCurrHP )
									{
										tokInitial = tokNext ; 
									}
									
									next++ ; 
								}
								
								pHand2.cardSelected(i) ; 
								pSelectedCard2 = currCard ; 
								if(tokInitial.useSkill(true))
								{
									i-- ;
								}
							}

							continue ; 
						}
						else if(currCard.sSkillAttackBonus == 0 && currCard.sReduceHealth > 0 && TokenManager.Instance.EnemyTokens.Count > 0)
						{
							Token tokInitial = (Token)TokenManager.Instance.EnemyTokens[0] ; 
							int Surrounded = TokenManager.Instance.FriendFinder(42,tokInitial.Row,tokInitial.Col,false) ; 	
							
							// compair to rest 
							int next = 1 ; 
							
							while(next < TokenManager.Instance.EnemyTokens.Count)
							{
								Token tokNext = (Token)TokenManager.Instance.EnemyTokens[next] ; 
								int nextSurrounded = TokenManager.Instance.FriendFinder(42,tokNext.Row,tokNext.Col,false) ; 
								if(nextSurrounded > Surrounded)
								{
									tokInitial = tokNext ; 
									Surrounded = nextSurrounded ; 
								}
								
								next++ ; 
							}
							
							pHand2.cardSelected(i) ; 
							pSelectedCard2 = currCard ; 
							if(tokInitial.useSkill(true))
							{
								i-- ;
							}

							continue ; 
						}
						else if(currCard.bTranslateSlideUnitOffPlayerPath && TokenManager.Instance.PlayerTokens.Count > 0)
						{

							if(ReptileBrain.tokCommander != null &&
							   !ReptileBrain.tokCommander.ProBoth && !ReptileBrain.tokCommander.ProNegative)
							{
								pHand2.cardSelected(i) ; 
								pSelectedCard2 = currCard ; 
								if(ReptileBrain.tokCommander.useSkill(true))
								{
									i-- ;
								}
							}
							else
							{
								Token tokInitial = (Token)TokenManager.Instance.PlayerTokens[0] ; 
								int next = 1 ; 
								
								while(next < TokenManager.Instance.PlayerTokens.Count)
								{
									Token tokNext = (Token)TokenManager.Instance.PlayerTokens[next] ; 
									if(tokInitial.getMovement(true) < tokNext.getMovement(true) )
									{
										tokInitial = tokNext ; 
									}
									
									next++ ; 
								}
								
								pHand2.cardSelected(i) ; 
								pSelectedCard2 = currCard ; 
								if(tokInitial.useSkill(true))
								{
									i-- ;
								}
							}

							continue ; 
						}
						else if(currCard.sArmorDown > 0 && TokenManager.Instance.PlayerTokens.Count > 0)
						{
							// The commander is chosen only if it also has armor above 0. Otherwise
							// the highest-armor player token is used, and if even that has no
							// armor the card stays in hand.
							if(ReptileBrain.tokCommander != null && ReptileBrain.tokCommander.getArmor() > 0 &&
							   !ReptileBrain.tokCommander.ProBoth && !ReptileBrain.tokCommander.ProNegative)
							{
								pHand2.cardSelected(i) ; 
								pSelectedCard2 = currCard ; 
								if(ReptileBrain.tokCommander.useSkill(true))
								{
									i-- ;
								}
							}
							else
							{
								Token tokInitial = (Token)TokenManager.Instance.PlayerTokens[0] ; 
								int next = 1 ; 
								
								while(next < TokenManager.Instance.PlayerTokens.Count)
								{
									Token tokNext = (Token)TokenManager.Instance.PlayerTokens[next] ; 
									if(tokInitial.getArmor() < tokNext.getArmor() )
									{
										tokInitial = tokNext ; 
									}
									
									next++ ; 
								}

								if(tokInitial.getArmor() <= 0)
								{
									continue ; 
								}
								
								pHand2.cardSelected(i) ; 
								pSelectedCard2 = currCard ; 
								if(tokInitial.useSkill(true))
								{
									i-- ;
								}
							}

							continue ; 
						}
						// only check for low health if not turn recovery card
						else if(currCard.dHealthRecover > 0) 
						{
							// check for low hp token on ai team 
							foreach(Token currToken in TokenManager.Instance.EnemyTokens)
							{
								float fHealthRatio = (float) currToken.sCurrHP / (float)currToken.getMaxHP() ; 
								if(fHealthRatio <= .25f)
								{
									// make selection and use skill 
									pHand2.cardSelected(i) ; 
									pSelectedCard2 = currCard ; 
									if(currToken.useSkill(true))
									{
										i-- ;
									}
									break; 
								}
							}
						}

						// make sure these check for no playback 
						if(!bEndofTurn)
						{
							// remove negative status effect
							if(currCard.bRemoveNegativeStatusEffect || currCard.bRemoveSkillCardStatusEffect)
							{
								bool bUsed = false ; 
								foreach(Token currToken in TokenManager.Instance.PlayerTokens)
								{
									if(currToken.Turncloak)
									{
										pHand2.cardSelected(i) ; 
										pSelectedCard2 = currCard ; 
										if(currToken.useSkill(true))
										{
											i-- ;
											bUsed = true ; 
										}

										break ; // get it out of the token loop
									}
								}

								// A card already used on a turncloaked token is not used again.
								foreach(Token currToken in TokenManager.Instance.EnemyTokens)
								{
									if(bUsed)
									{
										break ; 
									}
									if(currToken.Kissed || currToken.Clamped || currToken.IsAbilityActive((int)Ability.enAbility.COGNITION)
									   || currToken.sMovDebuff > 0 || currToken.sAttackDebuff > 0)
									{
										pHand2.cardSelected(i) ; 
										pSelectedCard2 = currCard ; 
										if(currToken.useSkill(true))
										{
											i-- ;
										}
										
										break ; 
									}
								}
							}

							// do something if they have a higer skill level than you or something like priority equipment 
							if(currCard.sMovementUp > 0 || currCard.sSkillAttackBonus > 0 && currCard.sReduceHealth == 0 && TokenManager.Instance.EnemyTokens.Count > 0)
							{
								Token tokInitial = (Token)TokenManager.Instance.EnemyTokens[0] ; 
								int next = 1 ; 

								while(next < TokenManager.Instance.EnemyTokens.Count)
								{
									Token tokNext = (Token)TokenManager.Instance.EnemyTokens[next] ; 
									if(tokInitial.sCurrHP < tokNext.sCurrHP)
									{
										tokInitial = tokNext ; 
									}

									next++ ; 
								}
								
								pHand2.cardSelected(i) ; 
								pSelectedCard2 = currCard ; 
								if(tokInitial.useSkill(true))
								{
									i-- ;
								}

								continue ; 
							}
							else if(currCard.sSkillAttackBonus > 0 && currCard.sReduceHealth > 0 && TokenManager.Instance.EnemyTokens.Count > 0)
							{
								// for each token 
								Token tokInitial = (Token)TokenManager.Instance.EnemyTokens[0] ; 
								int next = 1 ; 
								
								while(next < TokenManager.Instance.EnemyTokens.Count)
								{
									Token tokNext = (Token)TokenManager.Instance.EnemyTokens[next] ; 
									if(tokInitial.sCurrHP < tokNext.sCurrHP)
									{
										tokInitial = tokNext ; 
									}
									
									next++ ; 
								}

								if(TokenManager.Instance.FriendFinder(42,tokInitial.Row,tokInitial.Col,false) > 1)
								{
									pHand2.cardSelected(i) ; 
									pSelectedCard2 = currCard ; 
									if(tokInitial.useSkill(true))
									{
										i-- ;
									}
								}

								continue ; 
							}
							else if(currCard.bFervor && TokenManager.Instance.EnemyTokens.Count > 0)
							{
								Token tokInitial = (Token)TokenManager.Instance.EnemyTokens[0] ; 
								int next = 1 ; 
								
								while(next < TokenManager.Instance.EnemyTokens.Count)
								{
									Token tokNext = (Token)TokenManager.Instance.EnemyTokens[next] ; 
									if(tokInitial.getAttack() < tokNext.getAttack())
									{
										tokInitial = tokNext ; 
									}
									
									next++ ; 
								}
								
								pHand2.cardSelected(i) ; 
								pSelectedCard2 = currCard ; 
								if(tokInitial.useSkill(true))
								{
									i-- ;
								}

								continue ; 
							}
							else if(currCard.bCognition && TokenManager.Instance.PlayerTokens.Count > 0)
							{
								// Cognition goes on the player token with the highest attack,
								// skipping protected or turncloaked ones as replacements; the
								// first token is still the starting pick.
								Token tokInitial = (Token)TokenManager.Instance.PlayerTokens[0] ; 
								int next = 1 ; 
								
								while(next < TokenManager.Instance.PlayerTokens.Count)
								{
									Token tokNext = (Token)TokenManager.Instance.PlayerTokens[next] ; 
									// same issue on player target is that i'm relying on AI sorted list 
									// to just grab next after current , not necesaairly highes stat one on the list 
									if(tokInitial.getAttack() < tokNext.getAttack() && !tokNext.ProBoth && !tokNext.ProNegative && !tokNext.Turncloak)
									{
										tokInitial = tokNext ; 
									}
									
									next++ ; 
								}
								
								pHand2.cardSelected(i) ; 
								pSelectedCard2 = currCard ; 
								if(tokInitial.useSkill(true))
								{
									i-- ;
								}

								continue ; 
							}
							else if(currCard.bFortify && TokenManager.Instance.EnemyTokens.Count > 0)
							{
								// Fortify goes on the computer token with the highest getArmor.
								Token tokInitial = (Token)TokenManager.Instance.EnemyTokens[0] ; 
								int next = 1 ; 
								
								while(next < TokenManager.Instance.EnemyTokens.Count)
								{
									Token tokNext = (Token)TokenManager.Instance.EnemyTokens[next] ; 
									if(tokInitial.getArmor() < tokNext.getArmor() )
									{
										tokInitial = tokNext ; 
									}
									
									next++ ; 
								}
								
								pHand2.cardSelected(i) ; 
								pSelectedCard2 = currCard ; 
								if(tokInitial.useSkill(true))
								{
									i-- ;
								}

								continue ; 
							}
						}
					}
				}
			}
			else if(currCard.csType.Equals("Character")) // else if card type 
			{
				// get summon point 
				GameObject summonPnt = null ; 
				// Uses the first free enemy spawn point; with none free, the character stays in
				// hand.
				foreach(GameObject go in GridManager.Instance.EnemySpawnPoints)
				{
					if(go.GetComponent<GridSquare>().occupied == false)
					{
						summonPnt = go ; 
						break ; 
					}
				}

				if(summonPnt != null)
				{
					// get the token
					pHand2.cardSelected(i) ; 
					pSelectedCard2 = currCard ; 

					// The selection can switch to a later character with a longer move range, the
					// same range plus attack-any-direction, or Diagonal movement over Normal at
					// equal or +1 range. Each switch becomes the new basis: a range-2 Normal card,
					// then a range-3 card, then a range-3 any-direction card ends on the last.
					if(!currCard.bCommander && !currCard.bSpringLoad)// (if it's not a commander do the following checks)
					{
							// you each card after 
							for(int j = i + 1 ; j < pHand2.DrawnCards ; j++)
							{
								// if card has bigger movement 
								CardCreator.Card diffCard = pHand2.getCard(j) ; 
								if(diffCard.sMovementRange > currCard.sMovementRange || 				// check bigger range
								   (diffCard.sMovementRange == currCard.sMovementRange && 					// check same range 
								    !currCard.bAttackAnyDirection && diffCard.bAttackAnyDirection) || 		// check different direction
								   ( (diffCard.sMovementRange == currCard.sMovementRange || 
								      diffCard.sMovementRange == currCard.sMovementRange + 1)                 // check push over 1 range 
								      && (currCard.csMovementType.Equals("Normal") && 						// normal can go diagonal
								          diffCard.csMovementType.Equals("Diagonal"))))						// diagonal can't go  horizontal / vertical
								  							
								{	
									currCard = diffCard ;   
									pHand2.cardSelected(j) ; 
								}
							}
						
					}


					// visual feedback 
					TokenManager.Instance.TokenToPlace = true ; 
					// The Wolf prefab becomes an opponent-owned placeable token. The square's
					// objectSelected places it.
					TokenManager.Instance.pPlaceableToken= ((GameObject)Instantiate(Resources.Load("Prefabs/Wolf"))) ; 
					TokenManager.Instance.pPlaceableToken.GetComponent<Token>().bPlayerOwned=false ; 
					TokenManager.Instance.pPlaceableToken.GetComponent<Token>().setToken(currCard) ; 		
					pSelectedCard2 = currCard ; 
					
					// PLACE TOKEN AS CHILD 
					TokenManager.Instance.deselectToken(true) ;
					summonPnt.SendMessage("objectSelected") ; 
					
					// check rest only if not beginning tokens 
					if(!bBeginning)
					{	
						// have to do this here because the placeable token doesnt actually become 
						// a token until it's placed (in grid square)
						TokenManager.Instance.deselectToken(true) ;
						// have to yield return the load 
						yield return StartCoroutine(((Token)TokenManager.Instance.EnemyTokens[TokenManager.Instance.EnemyTokens.Count-1]).GetComponent<ReptileBrain>().InitNeurons()) ; 
					}
					
					// Rescans from the first card, since the hand and the board have changed.
					i = -1 ; 
					continue ; 
				}
			}
			
			// Half-second pause after each card that was not handled by a continue.
			yield return new WaitForSeconds(0.5f) ; 
		}
		
		// unselect the token 
		if(!bBeginning)
		{
			// unselect 
			TokenManager.Instance.deselectToken(true) ; 
						
			// state machine 
			ReptileBrain.nCurrent = 0 ; 
			
			// for each token, call the ai behavior 

			for(int i = 0 ; i < TokenManager.Instance.EnemyTokens.Count; ++i)
			{
				if(GridManager.Instance.bPlayer1IsCurrent)
				{
					break ; 
				}

				Token currToken = (Token)TokenManager.Instance.EnemyTokens[i] ; 

				StartCoroutine(currToken.GetComponent<ReptileBrain>().InitNeurons()) ;    
			}
			
			// if the AI didnt have any tokens to move, swap turns ASAP (and not enough time to draw)
			if(TokenManager.Instance.EnemyTokens.Count == 0 && !GridManager.Instance.bPlayer1IsCurrent)// this is in case AI has no tokens  
			{
				AudioSource.PlayClipAtPoint (Resources.Load("Audio/Sound Effects/End Turn_PlayCard") as AudioClip, 
				                             Vector3.one, PlayerManager.Instance.SFXVolume/10);
				GridManager.Instance.bPlayer1IsCurrent = true ; 
				TokenManager.Instance.deselectToken(true) ; 
				// make player0n
				GridManager.Instance.InitPlayer(true) ; 
			}
		}
		else // beginning - draw cards for player1
		{
			AudioSource.PlayClipAtPoint (Resources.Load("Audio/Sound Effects/Deck Shuffle2") as AudioClip, 
			                             Vector3.one, PlayerManager.Instance.SFXVolume/10);

			// The tutorial deals four fixed cards by number, all mutation 0; the first one gets
			// the commander flag through bCom.
			if(InputManager.Instance.LevelName.Equals("Tutorial"))
			{
				Instance.drawRequestedCard(1, 1, 0, false) ;
				Instance.drawRequestedCard(1, 4, 0, false) ; 
				Instance.drawRequestedCard(1, 27, 0, false) ; 
				Instance.drawRequestedCard(1, 33, 0, false) ; 
			}
			else 
			{
				// Outside the tutorial the opening hand is the commander plus three shuffled
				// draws, as in PlaybackEnemy.
				Instance.drawRequestedCard(1,PlayerManager.Instance.Commander.sCardNumber,
				                           PlayerManager.Instance.Commander.sMutationNumber,false);
				Instance.drawCard(1) ; 
				Instance.drawCard(1) ; 
				Instance.drawCard(1) ; 
			}


			// make current true 
			GridManager.Instance.InitPlayer(true) ; 
		}
	}
}
