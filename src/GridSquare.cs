/*
 * Lets a board square register itself with GridManager and turn a selection of it into a move
 * order for the current token. On Start the square adds itself to the grid and, when it has an
 * Animation component, gains a flash clip. Update clears the occupied flag whenever the grid
 * reports the square empty. objectSelected first applies the tutorial gating, then asks
 * GridManager.canMove. If the move is allowed it queues a PVP message, sets the token's
 * destination, spawns a translucent ghost sprite and starts the path coroutine; otherwise it
 * deselects the token.
 */
using UnityEngine;

public class GridSquare : MonoBehaviour
{

    /// <summary>
    /// Grid coordinates, compared with GridManager's cells and copied into the token's destination.
    /// </summary>
    public int Row;
    public int Col;
    /// <summary>
    /// Only cleared by Update; nothing here sets it back to true.
    /// </summary>
    public bool occupied;
    public GameObject Token { get; set; }
    // Use this for initialization

    void Start()
    {
        GridManager.Instance.addSquare(this.gameObject);
        // Uses the legacy Animation component; the clip is registered under "EnemyFlash" so it can
        // later be played by that name.
        if (this.gameObject.animation != null)
        {
            AnimationClip clip = (AnimationClip)Resources.Load("EnemyFlash");
            this.animation.AddClip(clip, "EnemyFlash");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (GridManager.Instance.getGridSquare(Row, Col) == (int)GridManager.gridType.EMPTY)
        {
            this.occupied = false;
        }
    }
    void objectSelected()
    {
        // While a token ability is active, clicks on squares are ignored entirely.
        if (TokenManager.Instance.AbilityActive)
            return;
        GameObject flasher = null;
        if (TokenManager.Instance.goCurrToken != null)
        {
            //do the correct tutorial thing first...
            if (InputManager.Instance.LevelName.Equals("Tutorial"))
            {
                int nStep = InputManager.Instance.TutorialNum;
                // In the Tutorial level only the listed steps accept a square click, and each step
                // accepts only its scripted square and token.
                if(nStep != 5 && nStep != 7 && nStep!= 9 && nStep != 21 && nStep != 29 && nStep != 34)
                    return; //if it's not a tutorial movement step, return
                if(nStep == 5 && ((this.Row == 3) && (this.Col == 1))) //if they click on the right square, the tutorial
                {                                                    //picks up where we left off
                    InputManager.Instance.NextLine();
                }
                else if((((nStep == 7) || (nStep == 21) || (nStep == 29)) && ((TokenManager.Instance.goCurrToken.name.Equals("Sow")) && 
                        (((this.Row == 4) && (this.Col == 3)) || ((this.Row == 3) && (this.Col == 3)))))||
                (nStep == 9) && (TokenManager.Instance.goCurrToken.name.Equals("Sir Gawain") && ((this.Row == 3) && (this.Col == 2))) ||
                        (nStep == 34) && (TokenManager.Instance.goCurrToken.name.Equals("Sir Patric") && ((this.Row == 3) && (this.Col == 3))))
                {
                    // On step 21 the arrow is repositioned instead of advancing the tutorial.
                    if(InputManager.Instance.TutorialNum == 21)
                    {
                        InputManager.Instance.TutArrow.transform.position = new Vector3(35.4f,20.2f, -20.1f);
                        InputManager.Instance.TutArrow.transform.rotation = Quaternion.identity;
                        InputManager.Instance.TutArrow.transform.Rotate(0f, 0f, 0f);
                    }
                    if(InputManager.Instance.TutorialNum != 21)
                        InputManager.Instance.NextLine();
                }
                else //wrong square for this tutorial step, so ignore the click
                {
                    return;
                }
            }
            //end of the tutorial pre-check
            //if this is a target circle
            if (TokenManager.Instance.goTargetToken)
            {
                TokenManager.Instance.GetCurrToken().selectTarget(true);
            }
            if (DeckManager.Instance.SelectedHandCard1 != null)
            {
                DeckManager.Instance.SelectedHandCard1.resetColors();
            }
            Token currTok = TokenManager.Instance.GetCurrToken();
            // canMove decides with this square's Row and Col; when it refuses, the else branch
            // deselects the current token.
            if (GridManager.Instance.canMove(Row, Col))
            {
                if (InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent)
                {
                    int index = TokenManager.Instance.PlayerTokens.IndexOf(currTok);
                    // Messages end with '/' so several can queue in PendingMessage; e.g. token
                    // index 2 moving to row 3, col 1 gives "M;2;3;1/".
                    string toSend = "M;" + index + ";" + Row + ";" + Col + "/";
                    ClientManager.Instance.PendingMessage += toSend;
                }

                AudioClip tileClickSound = Resources.Load("Audio/Sound Effects/Click2") as AudioClip;
                // The volume setting is divided by 10, so a setting of 7 plays at 0.7.
                AudioSource.PlayClipAtPoint(tileClickSound, Vector3.one, PlayerManager.Instance.SFXVolume / 10.0f);
                flasher = GameObject.Find("SelectCursor");
                if (flasher)
                {
                    flasher.transform.position = this.transform.position; //flasher object is now over the dest.
                }
                currTok.vDestination = this.transform.position; //Copies dest. to vDestination variable
                currTok.DestRow = (short)this.Row;
                currTok.DestCol = (short)this.Col;
                GameObject go = (GameObject)(Instantiate(Resources.Load("Prefabs/GhostPlayer")));
                // The ghost mirrors the square's x, keeps y and sits at z -5; a square at (4, 2,
                // 0) gives (-4, 2, -5).
                go.transform.position = new Vector3(-1 * this.transform.position.x, this.transform.position.y, -5);
                go.GetComponent<tk2dSprite>().SetSprite(currTok.name);
                go.name = "GhostToken";
                go.GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, .65f);
                // Runs only after the destination fields above are set, so the traversal coroutine
                // can read them.
                StartCoroutine(GridManager.Instance.traversePath(Row, Col));
            }
            else
            {
                TokenManager.Instance.deselectToken(true);
            }
        }
        else
        {
            TokenManager.Instance.deselectToken(true);
        }

    }
}
