/*
 * Shows deck-building figures: the total number of copies in the player's library, the card count
 * of the current deck, and the current deck's label.
 */
using UnityEngine;

public class PlayerDeck : MonoBehaviour {

    public tk2dTextMesh NumCards;
    public tk2dTextMesh DeckName;
    public tk2dTextMesh TotalCards;

    public CardCreator.Card CommanderName;

	// Use this for initialization
	void Awake () 
    {
        // Stores this component on LibraryManager as its deck display and fills in the library
        // total immediately.
        LibraryManager.Instance.Deck = this;

        UpdateTotalCards();
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    public void UpdateTotalCards()
    {
        int totalCards = 0;
        // Copies are summed rather than entries counted: two library cards with 3 and 1 copies
        // show 4.
        foreach (LibraryCard card in PlayerManager.Instance.arLib)
            totalCards += card.Copies;
        TotalCards.text = totalCards.ToString();
        TotalCards.Commit();
    }

    public void UpdateNumCards()
    {
        NumCards.text = PlayerManager.Instance.GetCurrentDeck().Count.ToString();
        NumCards.Commit();
    }

    public void UpdateDeckName()
    {
        // Deck number 2, for example, is shown as "Deck 2:".
        DeckName.text = ("Deck " + PlayerManager.Instance.CurrentDeckNum + ":");
        DeckName.Commit();
    }
}
