/*
 * Handles a click on a grid square. After tutorial and turn checks, it places the token waiting in
 * TokenManager onto the square and marks the square and the grid as occupied. It then initialises
 * the token, queues a network message in player-versus-player games, and removes the card from the
 * owning hand. The square's GridSquare is fetched in Start, so a click is only handled correctly
 * after Start.
 */
using UnityEngine;

public class SpawnBehavior : MonoBehaviour 
{
    private GridSquare square;
    /// <summary>
    /// True for squares on the player's side; it decides which turn may place a token here and
    /// whether hand flashers are turned off.
    /// </summary>
    public bool bPlayerOwned;
	// Use this for initialization
	void Start () 
    {
        square = gameObject.GetComponent<GridSquare>();
	}
	
	// Update is called once per frame
	void Update () 
    {
	     
	}

    void objectSelected()
    {
        // In the tutorial, placement on the player's side is allowed only at steps 3, 6 and 8, and
        // only for the card that step expects, on a free square with a card chosen.
        if (InputManager.Instance.LevelName.Equals("Tutorial") && bPlayerOwned)
        {
            int tutNum = InputManager.Instance.TutorialNum;

            if ((tutNum != 3 && tutNum != 6 && tutNum != 8) || square.occupied || !TokenManager.Instance.pPlaceableToken)
                return;

            if (tutNum == 3 && !TokenManager.Instance.pPlaceableToken.name.Equals("Sir Patric"))
                return;

            if (tutNum == 6 && !TokenManager.Instance.pPlaceableToken.name.Equals("Sow"))
                return;

            if (tutNum == 8 && !TokenManager.Instance.pPlaceableToken.name.Equals("Sir Gawain"))
                return;

            // A matching tutorial placement advances the tutorial text and then falls through to
            // the turn checks and the normal placement.
            InputManager.Instance.NextLine();
        }

        // In player-versus-player games, a placement is refused only while bPlayer1IsCurrent is
        // set and the square belongs to the other side, as judged by CurrMatch.PlayerOne.
        // Otherwise a square may be used only on its own side's turn: player-owned squares while
        // bPlayer1IsCurrent is true, the others while it is false.
        if (InputManager.Instance.bPVP)
        {
            if(InputManager.Instance.CurrMatch.PlayerOne && !bPlayerOwned && GridManager.Instance.bPlayer1IsCurrent) 
                return;
            if(!InputManager.Instance.CurrMatch.PlayerOne && bPlayerOwned && GridManager.Instance.bPlayer1IsCurrent) 
                return;
            
        }
        else if ((!bPlayerOwned && GridManager.Instance.bPlayer1IsCurrent) || 
            (bPlayerOwned && !GridManager.Instance.bPlayer1IsCurrent))
        {
            return;
        }

        if (!square.occupied && TokenManager.Instance.TokenToPlace)
        {
            if(bPlayerOwned)
                DeckManager.Instance.TurnOffFlashers();

            // Grid state, token position and the token's Row and Col are all set before Init and
            // startOfTurn run on it. The token is placed at z of -4.
            GridManager.Instance.OccupySquare(square.Row, square.Col, true);
            //Replace current square.
            TokenManager.Instance.pPlaceableToken.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -4);
            square.Token = TokenManager.Instance.pPlaceableToken;
            square.Token.GetComponent<Token>().Row = (short) square.Row;
            square.Token.GetComponent<Token>().Col = (short) square.Col;

            // The placement is queued for the opponent as "CC;card;mutation;row;col;commander/" only when
            // Player One makes the move.
            if(InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent)
            {
                string Send = "CC;"+square.Token.GetComponent<Token>().BaseCard.sCardNumber + ";"+ square.Token.GetComponent<Token>().BaseCard.sMutationNumber + ";" + square.Row + ";" + square.Col + ";" + square.Token.GetComponent<Token>().BaseCard.bCommander + "/";
                ClientManager.Instance.PendingMessage += Send;
            }
            square.Token.GetComponent<Token>().Init();

            square.Token.GetComponent<Token>().startOfTurn(false);

            // Sound volume is SFXVolume divided by ten, so a setting of 7 plays at 0.7.
            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Play Card") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume/10.0f);

            // Clearing the pending token ends this placement, so the next click needs a new card;
            // square.Token still holds the reference.
            TokenManager.Instance.pPlaceableToken = null;
            TokenManager.Instance.TokenToPlace = false;
            square.occupied = true;

            //Remove token from hand
            if (square.Token.GetComponent<Token>().bPlayerOwned)
            {
                DeckManager.Instance.getHand(1).removeCard();
            }
            else
            {
                DeckManager.Instance.getHand(2).removeCard();
            }
        }
    }
}
