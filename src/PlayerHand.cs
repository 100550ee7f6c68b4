/*
 * Keeps one player's hand as a list of CardCreator.Card plus a selected index. For player 1,
 * cardSelected toggles the selection, shows the card in DeckManager's display, and either spawns a
 * placeable token for a Character or flashes target squares for a Skill; removeCard drops the
 * selected card, destroys its display and re-lays the other hand cards. For player 2 only the list
 * and index change, and DeckManager redraws the enemy hand. removeCard acts on the index
 * cardSelected last set.
 */
using UnityEngine;
using System.Collections;

public class PlayerHand : MonoBehaviour
{
    /// <summary>
    /// Used as the list's starting capacity and as the number of Card0 to Card5 slot names
    /// removeCard scans.
    /// </summary>
    private const int MAX_CARDS = 6;
    private const int INVALID_CARD = -1;

    private System.Collections.ArrayList arrHand;
    /// <summary>
    /// Index into arrHand of the chosen card, or INVALID_CARD (-1) when none is chosen.
    /// </summary>
    private int nSelectedCard;
    public int nPlayer;

    /// <summary>
    /// Awake sets it to zero and each removal lowers it by one.
    /// </summary>
    public int DrawnCards { get; set; }

    public void addCard(CardCreator.Card card)
    {
        arrHand.Add(card);
    }

    public CardCreator.Card getCard(int nIndex)
    {
        // The cast assumes every entry is a CardCreator.Card; an index outside the list makes
        // ArrayList throw ArgumentOutOfRangeException.
        return (CardCreator.Card)arrHand[nIndex];
    }

    public int getIndex()
    {
        return nSelectedCard;
    }

    public int getHandTotal()
    {
        return arrHand.Count;
    }

	// Use this for initialization
	void Awake () {
        // The list and selection start empty here, so addCard or cardSelected before Awake would
        // find arrHand null.
        arrHand = new ArrayList(MAX_CARDS);
        nSelectedCard = INVALID_CARD;
        DrawnCards = 0;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void resetSelectedCard()
    {
        nSelectedCard = INVALID_CARD;
    }

    public void cardSelected(int nCard) 
    {
        if (nPlayer == 1)
        {
            // Destroy the currently selected token if it exists
            if (TokenManager.Instance.pPlaceableToken)
                DestroyImmediate(TokenManager.Instance.pPlaceableToken);

            // Clicking the already selected card deselects it: flashers are turned off for a
            // Character, colors and DeckManager's selection are cleared, and the index goes back
            // to -1.
            if (nSelectedCard == nCard)
            {
                CardCreator.Card card = (CardCreator.Card)arrHand[nSelectedCard];
                if (card.csType.Equals("Character"))
                {
                    DeckManager.Instance.TurnOffFlashers();

                    // Get rid of the placeable token
                    if (TokenManager.Instance.pPlaceableToken)
                        DestroyImmediate(TokenManager.Instance.pPlaceableToken);
                }

                // Reset any selected cards to non-selected
                DeckManager.Instance.SelectedHandCard1.resetColors();
                if (DeckManager.Instance.getSelectedCard(nPlayer) != null)
                    DeckManager.Instance.setSelectedCard(nPlayer, null);

                // Reset the hand's selected card to non-selected
                resetSelectedCard();
                return;
            }

            // An index past the end of the hand stops here and leaves the selection as it was.
            if (arrHand.Count <= nCard)
                return;

            // Set the hand's selected card and display it in the deck's display
            nSelectedCard = nCard;

            CardCreator.Card card1 = (CardCreator.Card)arrHand[nSelectedCard];

            DeckManager.Instance.setSelectedCard(nPlayer, card1);
            // Raises the display card to y 2.75 while keeping its x and z.
            DeckManager.Instance.SelectedHandCard1.transform.position = new Vector3(DeckManager.Instance.SelectedHandCard1.transform.position.x, 2.75f, DeckManager.Instance.SelectedHandCard1.transform.position.z);

            // A Character card spawns a placeable token from the prefab, marks it player owned,
            // loads the card's stats into it and prints them.
            if (card1.csType.Equals("Character"))
            {
                GridManager.Instance.FlashAllySquare(0, 0, true);
                TokenManager.Instance.deselectToken(false);
                TokenManager.Instance.TokenToPlace = true;
                TokenManager.Instance.pPlaceableToken = (GameObject)(Instantiate(Resources.Load("Prefabs/Patrick")));
                TokenManager.Instance.pPlaceableToken.GetComponent<Token>().bPlayerOwned = true;
                TokenManager.Instance.pPlaceableToken.GetComponent<Token>().setToken(card1);
                TokenManager.Instance.PrintStats(3, TokenManager.Instance.pPlaceableToken.GetComponent<Token>());

                // track unique tokens so we don't place more than once on the board
                if (TokenManager.Instance.pPlaceableToken.GetComponent<Token>().Unique)
                {
                    // For a unique card already on the board under the same name, the new token is
                    // destroyed and TokenToPlace cleared, but the card stays selected and flashers
                    // stay off.
                    bool bFoundIt = false;
                    foreach (Token tok in TokenManager.Instance.PlayerTokens)
                        if (tok.name.Equals(card1.csName))
                        {
                            bFoundIt = true;
                            break;
                        }

                    if (bFoundIt)
                    {
                        DestroyImmediate(TokenManager.Instance.pPlaceableToken);
                        TokenManager.Instance.TokenToPlace = false;
                        return;
                    }
                }

                DeckManager.Instance.TurnOnFlashers();
            }
            else
            {
                // Non-Character cards turn flashers off; only Skill cards go on to flash squares.
                DeckManager.Instance.TurnOffFlashers();
                // Flash Either Enemies or Allies
                if (card1.csType.Equals("Skill"))
                {
                    TokenManager.Instance.deselectToken(true);
                    // Flash Allies
                    if (((card1.sMovementUp > 0) || (card1.dHealthRecover > 0.0)
                        || card1.bFortify || card1.bFervor || (card1.sSkillAttackBonus > 0)
                        || (card1.sSkillAccuracyBonus > 0) || card1.bRemoveNegativeStatusEffect
                        || card1.bRemoveSkillCardStatusEffect || (card1.dChanceToPickUpCards > 0.0)))
                    {
                        foreach (Token tok in TokenManager.Instance.PlayerTokens)
                            GridManager.Instance.FlashAllySquare(tok.Row, tok.Col, false);
                    }
                    // Flash Enemies
                    if (((card1.bTranslateSlideUnitOffPlayerPath) || (card1.sMovementDown > 0)
                        || (card1.sArmorDown > 0) || (card1.sDamageOverTime > 0) || (card1.sReduceHealth > 0)
                        || (card1.sReduceAttack > 0) || card1.bCognition || (card1.csName.Equals("C-Clamp"))
                        || (card1.dChanceToPickUpCards > 0.0)))
                    {
                        foreach (Token tok in TokenManager.Instance.EnemyTokens)
                            GridManager.Instance.FlashEnemySquare(tok.Row, tok.Col);
                    }
                }
            }
        }
        else if (nPlayer == 2)
        {
            // Player 2 only records the index; no display or token work happens.
            nSelectedCard = nCard;
        }
    }

    public void removeCard()
    {
        // In PVP with nothing selected, the call only clears the selection and removes no card.
        if (nSelectedCard == INVALID_CARD && InputManager.Instance.bPVP)
        {
            resetSelectedCard();
            DeckManager.Instance.setSelectedCard(nPlayer, null);
            return;
        }

        if (nPlayer == 1)
        {
            arrHand.RemoveAt(nSelectedCard);

            --DrawnCards;

            // The selected display card's parent object is destroyed, not just the card itself.
            GameObject card = DeckManager.Instance.SelectedHandCard1.gameObject;

            if (card)
            {
                DeckManager.Instance.TurnOffFlashers();

                DestroyImmediate(card.transform.parent.gameObject);
                card = null;
            }

            // Each Card0 to Card5 object still found gets the next consecutive index, the card at
            // that index, and x = 1 + 6 × slot, so the third found lands at index 2 and x = 13.
            int nCardSlot = 0;
            for (int i = 0; i < MAX_CARDS; i++)
            {
                card = GameObject.Find("Card" + i);
                if (card)
                {
                    HandCard handCard = card.GetComponentInChildren<HandCard>();

                    handCard.Index = nCardSlot;

                    handCard.Init((CardCreator.Card)arrHand[nCardSlot], false);

                    card.transform.position = new Vector3(1f + (nCardSlot * 6f), card.transform.position.y, card.transform.position.z);
                    nCardSlot++;
                }
            }
            resetSelectedCard();
            if (DeckManager.Instance.getSelectedCard(nPlayer) != null)
                DeckManager.Instance.setSelectedCard(nPlayer, null);
        }
        else if (nPlayer == 2)
        {
            arrHand.RemoveAt(nSelectedCard);

            --DrawnCards;

            resetSelectedCard();
            if (DeckManager.Instance.getSelectedCard(nPlayer) != null)
                DeckManager.Instance.setSelectedCard(nPlayer, null);

            // DeckManager redraws the enemy hand after the removal.
            DeckManager.Instance.UpdateEnemyHand();
        }
    }
}
