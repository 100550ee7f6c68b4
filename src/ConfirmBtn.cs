/*
 * Shows, hides and handles one action button on the game board, chosen by nType: cancel move,
 * attack, ability, defend or end turn. Each frame, Update reads the current token and target from
 * TokenManager and the turn flag from GridManager, then plays the matching slide-in or slide-out
 * animation. bSlidOut records which side the button is on, so each animation and sound plays once
 * per change. objectSelected handles a click, after tutorial filtering and a short press effect
 * that Update undoes. With bIsConfirmed set it carries out the action and sets GridManager's
 * confirm flag through setTypeConfirmation; otherwise it undoes a pending move and clears that
 * flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConfirmBtn : MonoBehaviour
{
    /// <summary>
    /// Values are compared against nType as ints, so the order of these members must match the
    /// numbers set on each button.
    /// </summary>
    public enum confirmTypes
    { 
        MOVE = 0, 
        ATTACK = 1,
        ABILITY = 2,
        DEFEND = 3,
        ENDTURN = 4
    }; 

    /// <summary>
    /// Background sprite swapped between "Button_Depress" on a click and "Button_NotDepress" when
    /// Update pops the button back up.
    /// </summary>
    public tk2dSprite BtnBG;

    /// <summary>
    /// Picks the branch in objectSelected: true runs the confirm actions, false runs the cancel
    /// path, which only does work for MOVE buttons.
    /// </summary>
    public bool bIsConfirmed;

    /// <summary>
    /// bMoveConfirmed stops a later cancel from refunding moves; bActive tells whether the ability
    /// button has something to offer and gates opening the ability menu; bDepressed marks the
    /// pressed look (and, in the tutorial, latches the end-turn button); bSlidOut marks that the
    /// button is on screen.
    /// </summary>
    bool bMoveConfirmed, bActive, bDepressed, bSlidOut;

    /// <summary>
    /// Holds a confirmTypes value as an int and decides every branch in Update, objectSelected and
    /// setTypeConfirmation.
    /// </summary>
    public int nType; //confirmTypes

    /// <summary>
    /// Time.time of the last press, used by Update to release the pressed look.
    /// </summary>
    float fTimer;

    /// <summary>
    /// Makes the tutorial step 26 reset of bDepressed happen only once.
    /// </summary>
    int nCnt;

    // Use this for initialization
    void Start()
    {
        // Only private state is reset here; bIsConfirmed and nType keep the values assigned on the
        // component.
        bMoveConfirmed = false;
        bActive = false;
        bDepressed = false;
        bSlidOut = false;

        fTimer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Releases the pressed look 0.2 s (200 * .001) after the click. End-turn buttons never get
        // the pressed look in objectSelected, so they are skipped.
        if (bDepressed && Time.time - fTimer >= 200 * .001f && nType != (int)confirmTypes.ENDTURN) //popup
        {
            BtnBG.SetSprite("Button_NotDepress");
            // MOVE buttons are not shrunk on a click, so their scale is left alone. Others are set
            // back to exactly 1, not by undoing the 0.05 shrink.
            if (nType != (int)confirmTypes.MOVE)
                transform.localScale = new Vector3(1, 1, 1);
            bDepressed = false;
        }

        // Set when any ability rule below matches this frame; if none matches, bActive is cleared
        // even if it was set on an earlier frame.
        bool bMatch = false;
            // Buttons only slide in on player 1's turn (in PVP, not while the opponent's turn is
            // replayed); in every other case the else branch below slides out any button that is
            // showing.
            if (GridManager.Instance.bPlayer1IsCurrent == true)
            {

                if (nType == (int)confirmTypes.ABILITY)
                {

                    // With no selected token, the ability button is treated as inactive and slides
                    // out.
                    if (TokenManager.Instance.goCurrToken)
                    {
                        Token tCurr = TokenManager.Instance.GetCurrToken();

                        // An ability is offered only if the token has uses left and has not been
                        // kissed, attacked or defended this turn.
                        if (tCurr.AbilityCount > 0 && !tCurr.Kissed && !tCurr.HasAttacked && !tCurr.IsDefending)
                        {
                            if (tCurr.BaseCard.bPass)
                            {
                                bActive = true;
                                bMatch = true;
                            }
                            // Hack is offered only when the token is not itself hacked, has items
                            // equipped per ItemsEquipped(true, false, 0), and at least one of them
                            // is not yet hacked.
                            if (tCurr.BaseCard.bHack && !tCurr.Hacked && tCurr.ItemsEquipped(true, false, 0) && tCurr.ItemsNotHacked() > 0)
                            {
                                bActive = true;
                                bMatch = true;
                            }

                            //Ability menus

                            //+1 move abilities
                            if (tCurr.MovesLeft > 1)
                            {
                                // These abilities need MovesLeft above 1, so a token with 2 moves
                                // left qualifies and one with 1 does not.
                                if (tCurr.Fortify || tCurr.Heal || tCurr.Pressure || tCurr.Pierce ||
                                    tCurr.FrontFlip || tCurr.BaseCard.bLivenUp || tCurr.BaseCard.bThrow ||
                                    tCurr.SweepAttack || tCurr.GB)
                                {
                                    bActive = true;
                                    bMatch = true;
                                }
                            }

                            //+2 move abilities
                            if (tCurr.MovesLeft > 2)
                            {
                                // These need MovesLeft above 2, e.g. 3 moves left; with exactly 2
                                // only the +1 group above can match.
                                if (tCurr.BaseCard.bKiss || tCurr.BaseCard.bCognition)
                                {
                                    bActive = true;
                                    bMatch = true;
                                }
                            }

                            if (!bMatch) bActive = false;
                        }
                        else
                            bActive = false;
                    }
                    else
                        bActive = false;


                    // The bSlidOut check makes the slide animation and sound run once on each
                    // change, not every frame while the condition holds.
                    if (bActive)
                    {
                        if (!bSlidOut)
                        {
                            animation.Play("AbilitySlideIn");
                            // Slide sounds play at half the effect volume: SFXVolume 8 gives 8 /
                            // 10 / 2 = 0.4.
                            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Button Slide") as AudioClip, Vector3.one, ((float)PlayerManager.Instance.SFXVolume / 10) / 2 );
                            bSlidOut = true;
                            if (InputManager.Instance.LevelName.Equals("Tutorial"))
                            {
                                // In tutorial steps 13 and 16 the button flashes once its slide-in
                                // finishes, to draw the player to it.
                                if (InputManager.Instance.TutorialNum == 13 || InputManager.Instance.TutorialNum == 16)
                                {
                                    StartCoroutine(FlashButton());
                                }
                            }
                        }
                    }
                    else
                    {
                        if (bSlidOut)
                        {
                            animation.Play("AbilitySlideOut");
                            bSlidOut = false;
                        }
                    }
                }
                else if (nType == (int)confirmTypes.DEFEND)
                {
                    // With no current token the button slides out, and the return ends this
                    // frame's Update.
                    if (TokenManager.Instance.GetCurrToken() == null)
                    {
                        if (bSlidOut)
                        {
                            animation.Play("DefendSlideOut");
                            bSlidOut = false;
                        }
                        return;
                    }

                    // Defend is offered only before the token has used any movement (MovesLeft
                    // still equals getMovement(true)) and while it has neither attacked nor
                    // defended.
                    if (TokenManager.Instance.GetCurrToken().MovesLeft == TokenManager.Instance.GetCurrToken().getMovement(true) && !TokenManager.Instance.GetCurrToken().HasAttacked && !TokenManager.Instance.GetCurrToken().IsDefending)
                    {
                        if (!bSlidOut)
                        {
                            animation.Play("DefendSlideIn");
                            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Button Slide") as AudioClip, Vector3.one, ((float)PlayerManager.Instance.SFXVolume / 10) / 2);
                            bSlidOut = true;
                            
                            if (InputManager.Instance.LevelName.Equals("Tutorial"))
                            {
                                
                                // Tutorial step 32 flashes the defend button.
                                if (InputManager.Instance.TutorialNum == 32)
                                {
                                    StartCoroutine(FlashButton());
                                }
                            }
                           
                        }
                    }
                    else
                    {
                        if (bSlidOut)
                        {
                            animation.Play("DefendSlideOut");
                            bSlidOut = false;
                        }
                    }
                }
                else if (nType == (int)confirmTypes.ATTACK)
                {
                    // The second half of this test reduces to "no target", so the button hides
                    // whenever there is no current token or no target token.
                    if (TokenManager.Instance.goCurrToken == null || (TokenManager.Instance.goCurrToken != null && TokenManager.Instance.goTargetToken == null))
                    {
                        if (bSlidOut)
                        {
                            animation.Play("AttackSlideOut");
                            bSlidOut = false;
                        }
                        return;
                    }

                    Token tTarget = TokenManager.Instance.goTargetToken.GetComponent<Token>();

                    // Shown only while the current token can still attack and GridManager reports
                    // the target's square as attackable; otherwise it slides out below.
                    if (!TokenManager.Instance.GetCurrToken().HasAttacked && tTarget != null && GridManager.Instance.canAttack(tTarget.Row, tTarget.Col))
                    {
                        if (!bSlidOut)
                        {
                            animation.Play("AttackSlideIn"); 
                            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Button Slide") as AudioClip, Vector3.one, ((float)PlayerManager.Instance.SFXVolume / 10) / 2);
                            bSlidOut = true;
                        
                            if (InputManager.Instance.LevelName.Equals("Tutorial"))
                            {
                                // Tutorial steps 22, 25 and 30 flash the attack button.
                                if (InputManager.Instance.TutorialNum == 22 || InputManager.Instance.TutorialNum == 25 || InputManager.Instance.TutorialNum == 30)
                                {
                                    StartCoroutine(FlashButton());
                                } 
                            }
                           
                        }
                    }
                    else
                    {
                        if (bSlidOut)
                        {
                            animation.Play("AttackSlideOut");
                            bSlidOut = false;
                        }
                    }
                }
                else if (nType == (int)confirmTypes.MOVE)
                {
                    // The cancel button hides with no selected token; objectSelected plays an
                    // error sound in that case anyway.
                    if (TokenManager.Instance.GetCurrToken() == null)
                    {
                        if (bSlidOut)
                        {
                            animation.Play("CancelSlideOut");
                            bSlidOut = false;
                        }
                        return;
                    }

                    // && binds tighter than ||, so cancel shows when the token has moved without
                    // attacking or defending, or whenever an ability is active, whatever the
                    // token's state.
                    if (TokenManager.Instance.GetCurrToken().MovesMade > 0 && !TokenManager.Instance.GetCurrToken().HasAttacked && !TokenManager.Instance.GetCurrToken().IsDefending || TokenManager.Instance.AbilityActive)
                    {
                        if (!bSlidOut)
                        {
                            animation.Play("CancelSlideIn");
                            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Button Slide") as AudioClip, Vector3.one, ((float)PlayerManager.Instance.SFXVolume / 10) / 2);
                            bSlidOut = true;
                        }
                    }
                    else
                    {
                        if (bSlidOut)
                        {
                            animation.Play("CancelSlideOut");
                            bSlidOut = false;
                        }
                    }
                }
            }
            else
            {
                // Off turn, each button type plays its own slide-out. The end-turn button has no
                // slide animation and is never moved here.
                if (nType == (int)confirmTypes.ATTACK && bSlidOut)
                {
                    animation.Play("AttackSlideOut");
                    bSlidOut = false;
                }
                else if (nType == (int)confirmTypes.ABILITY && bSlidOut)
                {
                    animation.Play("AbilitySlideOut");
                    bSlidOut = false;
                }
                else if (nType == (int)confirmTypes.DEFEND && bSlidOut)
                {
                    animation.Play("DefendSlideOut");
                    bSlidOut = false;
                }
                else if (nType == (int)confirmTypes.MOVE && bSlidOut)
                {
                    animation.Play("CancelSlideOut");
                    bSlidOut = false;
                }
            }
    }

    /// <summary>
    /// Polls every 0.1 s until no animation is playing, so the slide-in finishes first, then plays
    /// FlashButton once and ends the coroutine.
    /// </summary>
    IEnumerator FlashButton()
    {
        while (true)
        {
            yield return new WaitForSeconds(100 * .001f);
            if (animation.isPlaying == false)
            {
                animation.Play("FlashButton");
                break;
            }
        }
    }

    /// <summary>
    /// Copies a yes/no decision into the GridManager flag for this button's type; the end-turn type
    /// has no flag and sets nothing.
    /// </summary>
    void setTypeConfirmation(bool bDecision)
    {
        if (nType == (int)confirmTypes.MOVE)
            GridManager.Instance.bConfirmMove = bDecision;
        else if (nType == (int)confirmTypes.ATTACK)
            GridManager.Instance.bConfirmAttack = bDecision;
        else if (nType == (int)confirmTypes.ABILITY)
            GridManager.Instance.bConfirmAbility = bDecision;
        else if (nType == (int)confirmTypes.DEFEND)
            GridManager.Instance.bConfirmDefend = bDecision;
    }

    /// <summary>
    /// Handles the actions for the batten depending on its 
    /// type confirmation of a certain moved throws away changes
    /// endturn forfeits the turn for the current player
    /// </summary>
    void objectSelected()
    {
        
        // In the tutorial, clicks count only on the listed steps and only on the button each step
        // teaches: steps 10 and 26 take end turn; 13, 16 and 34 take ability; 22, 25, 30 and 36
        // take attack. Step 32 passes every button type.
        if (InputManager.Instance.LevelName.Equals("Tutorial"))
        {
            int nTutorialNum = InputManager.Instance.TutorialNum;

            if (nTutorialNum != 13 && nTutorialNum != 10 && nTutorialNum != 16 && nTutorialNum != 22 && nTutorialNum != 25
                && nTutorialNum != 26 && nTutorialNum != 30 && nTutorialNum != 32 && nTutorialNum != 34 && nTutorialNum != 36)
            {
                return;
            }

            if (((nTutorialNum == 10) || (nTutorialNum == 26)) && nType != (int)confirmTypes.ENDTURN)
            {
                return;
            }

            if (((nTutorialNum == 13) || (nTutorialNum == 16) || (nTutorialNum == 34)) && nType != (int)confirmTypes.ABILITY)
            {
                return;
            }

            if (((nTutorialNum == 22) || (nTutorialNum == 25) || (nTutorialNum == 30) || (nTutorialNum == 36)) && nType != (int)confirmTypes.ATTACK)
            {
                return;
            }

            // The first click at step 26 clears bDepressed so the end-turn latch below does not
            // block it; nCnt keeps this from happening again.
            if (nTutorialNum == 26 && nCnt == 0)
            {
                bDepressed = false;
                nCnt = 1;
            }
        }
       
        // Press effect: the sprite changes, and non-MOVE buttons shrink by 0.05 on x and y. Update
        // undoes this 0.2 s after fTimer.
        if (!bDepressed && nType != (int)confirmTypes.ENDTURN)
        {
            BtnBG.SetSprite("Button_Depress");
            if (nType != (int)confirmTypes.MOVE)
                transform.localScale -= new Vector3(.05f, .05f, 0);
            fTimer = Time.time;
            bDepressed = true;
        }

        GameObject goSelectCursor = null;
        GameObject goCurr = null;
        Token tCurr = null;

        // tCurr stays null when no token is selected, and each later branch checks for that before
        // using it.
        goCurr = TokenManager.Instance.goCurrToken;
        if (goCurr)
            tCurr = goCurr.GetComponent<Token>();

        if (bIsConfirmed)
        {
            // The flag is set before any checks, so it stays true even when a branch below returns
            // early.
            setTypeConfirmation(true);
            
            if (tCurr)
            {

                // Attack and defend are only carried out for a token that has not yet defended or
                // attacked this turn.
                if (tCurr.IsDefending == false && !tCurr.HasAttacked)
                {
                    if (nType == (int)confirmTypes.ATTACK
                        || nType == (int)confirmTypes.DEFEND)
                    {
                        // While an ability is active, attack and defend clicks return here, which
                        // also skips the MovePathNum reset at the end.
                        if (TokenManager.Instance.AbilityActive)
                        {
                            return;
                        }

                        //do this first as some abilities are placing target tokens underneath cards...
                        if (tCurr.BaseCard.bPass)
                        {
                            tCurr.clearPassTokenSettings();
                        }

                        // Defend needs a token that is not Clamped and has not used any movement
                        // this turn.
                        if (nType == (int)confirmTypes.DEFEND && !tCurr.Clamped && tCurr.MovesLeft == tCurr.getMovement(true))
                        {


                            if (InputManager.Instance.LevelName.Equals("Tutorial"))
                            {
                                InputManager.Instance.NextLine();
                            }
                            // Defending marks the token as acted, greys its sprite, clears its
                            // move origins and sets MovesLeft to 0, so it cannot move again this
                            // turn.
                            tCurr.AttackedOrDefended(false);
                            goCurr.GetComponent<tk2dSprite>().SetSprite(tCurr.BaseCard.csName + "_Greyscale");
                            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Gear Wind") as AudioClip, Vector3.one, (float)PlayerManager.Instance.SFXVolume / 10);
                            TokenManager.Instance.ResetOrigins(false);
                            tCurr.MovesLeft = 0;
                            
                            // In PVP, player 1's defend is queued as "D;" + the token's index in
                            // PlayerTokens + "/", e.g. index 2 gives "D;2/", and is sent with the
                            // next game update.
                            if (InputManager.Instance.bPVP == true && GridManager.Instance.bPlayer1IsCurrent == true)
                            {
                                int nTokenIndex = TokenManager.Instance.PlayerTokens.IndexOf(tCurr);
                                string csMessage = ("D" + ";" + nTokenIndex + "/");

                                ClientManager.Instance.PendingMessage += csMessage;
                            }

                            TokenManager.Instance.deselectToken(true);

                            // A win check runs after each defend.
                            GridManager.Instance.checkForWinner();
                        }
                        else if (nType == (int)confirmTypes.ATTACK)
                        {
                            if (TokenManager.Instance.goTargetToken)
                            {
                                Token tTarget = TokenManager.Instance.goTargetToken.GetComponent<Token>();
                                // Only tokens with a different owner are attacked. A same-owner
                                // target falls through with no return, so MovePathNum is still
                                // reset.
                                if (tTarget.bPlayerOwned != tCurr.bPlayerOwned)
                                {
                                    
                                    // Range is checked again at click time, because the target can
                                    // change after Update showed the button.
                                    if (GridManager.Instance.canAttack(tTarget.Row, tTarget.Col))
                                    {
                                        // The target is stored on the attacker before attackToken
                                        // runs, using TokenManager's PVPHit value.
                                        tCurr.FrontFlipTarget = tTarget;

                                        tCurr.attackToken(tTarget, TokenManager.Instance.PVPHit, false);

                                        TokenManager.Instance.ResetOrigins(false);
                                         
                                        tCurr.AttackedOrDefended(true);

                                        //vigilance allows a token to attack then move
                                        if (tCurr.BaseCard.bVigilance || 
                                            (tCurr.Weapon1 != null && tCurr.Weapon1.EquippedCard.bVigilance) ||
                                            (tCurr.Weapon2 != null && tCurr.Weapon2.EquippedCard.bVigilance))
                                        {
                                            tCurr.MovesMade = 0;
                                        }
                                        else
                                        {
                                            tCurr.MovesLeft = 0;
                                            TokenManager.Instance.deselectToken(true);
                                        }

                                                if (InputManager.Instance.LevelName.Equals("Tutorial"))
                                                {
                                                    // The tutorial script advances on each attack except
                                                    // at step 36. StaticButton replaces any flash
                                                    // animation.
                                                    if (InputManager.Instance.TutorialNum != 36)
                                                    {
                                                        InputManager.Instance.NextLine();
                                                    }
                                                    animation.Play("StaticButton");
                                                }
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                }
            }

                // Confirming a move empties the token's current grid square and sets
                // bMoveConfirmed, so a later cancel puts the token back without refunding its
                // moves.
                if (nType == (int)confirmTypes.MOVE)
                {
                    // Pass settings are cleared first, as in the attack and defend path above.
                    if (tCurr && tCurr.BaseCard.bPass)
                    {
                        tCurr.clearPassTokenSettings();
                    }

                    if (tCurr)
                    {
                        TokenManager.Instance.ResetOrigins(false);
                        GridManager.Instance.setGridSquare(tCurr.Row, tCurr.Col, (int)GridManager.gridType.EMPTY);
                        GridManager.Instance.refreshSquares();
                        bMoveConfirmed = true;
                        AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Pulley Clang") as AudioClip, Vector3.one, (float)PlayerManager.Instance.SFXVolume / 10);
                    }
                }

                if (nType == (int)confirmTypes.ABILITY)
                {
                    // The ability menu opens only if Update last judged that the token has an
                    // ability to offer.
                    if ( bActive)
                    {
                        if (InputManager.Instance.LevelName.Equals("Tutorial"))
                        {
                            if (InputManager.Instance.TutorialNum != 34)
                            {
                                InputManager.Instance.NextLine();
                            }
                            // At tutorial step 34 the script does not advance; the tutorial arrow
                            // is moved to a fixed spot and turned 270 degrees about z.
                            if (InputManager.Instance.TutorialNum == 34)
                            {
                                InputManager.Instance.TutArrow.transform.position = new Vector3(21.9f, 25.8f, -20.1f);
                                InputManager.Instance.TutArrow.transform.rotation = Quaternion.identity;
                                InputManager.Instance.TutArrow.transform.Rotate(0, 0, 270);
                            }
                            animation.Play("StaticButton");
                        }
                        Instantiate(Resources.Load("Prefabs/Ability Select" ));
                    }
                }

            if (nType == (int)confirmTypes.ENDTURN)
            {

                // The end-turn button never gets the pressed look, so in the tutorial bDepressed
                // is a latch that ignores every click after the first one.
                if (InputManager.Instance.LevelName.Equals("Tutorial"))
                {
                    if (bDepressed)
                    {
                        return;
                    }
                    bDepressed = true;
                }
                //can not end turn while having ability active
                if (TokenManager.Instance.AbilityActive)
                {
                    return;
                }

                //allow player one to select commander in beginning of game
                if (GridManager.Instance.TurnNum < 2 && GridManager.Instance.bPlayer1IsCurrent == true)
                {
                    bool bComm = false;
                    foreach (Token t in TokenManager.Instance.PlayerTokens)
                    {
                        if (t.BaseCard.bCommander)
                        {
                            bComm = true;
                            break;
                        }
                    }

                    if (!bComm)
                    {
                        Instantiate(Resources.Load("Prefabs/PlayCommMsgBox"));

                        return;
                    }
                }

                // In PVP the turn is sent once (bEndedTurn blocks repeats): match turn 0 starts
                // the game, later turns send an update. Then TurnNum is increased and copied to
                // the match, and message polling starts on a 30 s interval.
                if (InputManager.Instance.bPVP == true && InputManager.Instance.bEndedTurn == false)
                {
                    if (InputManager.Instance.CurrMatch.Turn == 0)
                    {
                        ClientManager.Instance.StartGame();
                    }
                    else
                    {
                        ClientManager.Instance.SendGameUpdate();
                    }

                    GridManager.Instance.goGuidePlate.GetComponent<TxtUpdate>().updateText("Waiting for opponent to respond.");
                    GridManager.Instance.goGuidePlate.animation.Play("GuidePlateIn");

                    InputManager.Instance.bEndedTurn = true;
                    GridManager.Instance.TurnNum++;
                    InputManager.Instance.CurrMatch.Turn = GridManager.Instance.TurnNum;
                    ClientManager.Instance.CheckInterval = 30.0f;
                    // The polling coroutine runs on this button's component, so it is tied to this
                    // object's lifetime.
                    StartCoroutine(ClientManager.Instance.GetMessages(false));
                }
               

                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Pulley Clang") as AudioClip, Vector3.one, (float)PlayerManager.Instance.SFXVolume / 10);

                // The selected token's square is emptied and its origin set to -1 before
                // deselection, so no undo point carries into the next turn.
                if (tCurr)
                {
                    GridManager.Instance.setGridSquare(tCurr.Row, tCurr.Col, (int)GridManager.gridType.EMPTY);

                    tCurr.OriginCol = tCurr.OriginRow = -1;
                }

                //clear selected token momements list, etc...
                TokenManager.Instance.deselectToken(true);

                // Player 1's hand selection is cleared so no card stays highlighted or chosen
                // across the turn change.
                if (DeckManager.Instance.SelectedHandCard1 != null)
                {
                    DeckManager.Instance.SelectedHandCard1.resetColors();
                }

                if (DeckManager.Instance.getSelectedCard(1) != null)
                {
                    DeckManager.Instance.setSelectedCard(1, null);            
                }

                DeckManager.Instance.getHand(1).resetSelectedCard();

                // The turn flag must flip before InitPlayer so it receives the player whose turn
                // now begins.
                GridManager.Instance.bPlayer1IsCurrent = !GridManager.Instance.bPlayer1IsCurrent;

               

                GridManager.Instance.InitPlayer(GridManager.Instance.bPlayer1IsCurrent);
            }

            // Runs after every confirm click that did not return early, whatever the button type.
            GridManager.Instance.MovePathNum = 0;
        }
        else
        {
            // On the cancel side only MOVE buttons do any work; the other types just clear their
            // confirm flag.
            if (nType == (int)confirmTypes.MOVE)
            {
                // With no selected token, this returns after the error sound, before the confirm
                // flag is cleared.
                if (tCurr == null)
                {
                    AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, (float)PlayerManager.Instance.SFXVolume / 10);
                    return;
                }

                // Cancelling while an ability is active ends it and undoes hack or pass selection,
                // hiding the guide plate each time.
                if (TokenManager.Instance.AbilityActive)
                {
                    TokenManager.Instance.AbilityStarted(false, true);//do this only when canceled when showing potential abilities

                    if (tCurr.Hacked == true)
                    {
                        tCurr.Hacked = false;
                        GridManager.Instance.goGuidePlate.animation.Play("GuidePlateOut");
                    }
                    if (tCurr.Sending == true || tCurr.Receiving == true)
                    {
                        tCurr.clearPassTokenSettings();
                        GridManager.Instance.goGuidePlate.animation.Play("GuidePlateOut");
                    }
                }

                // Any chosen target is unmarked so a new one can be picked.
                if (TokenManager.Instance.goTargetToken)
                {
                    Token tTarget = TokenManager.Instance.goTargetToken.GetComponent<Token>();

                    tTarget.selectTarget(false);
                }

                // The first Liven Up entry that deactivates successfully is removed. The loop
                // breaks right after RemoveAt, so the shifted indices are never read.
                if (tCurr.IsAbilityActive((int)Ability.enAbility.LIVEN_UP))
                {
                    //find it and undo it
                    for (int i = 0; i < tCurr.Abilities.Count; i++)
                    {
                        Ability a = (Ability)tCurr.Abilities[i];

                        if (a.nType == (int)Ability.enAbility.LIVEN_UP)
                        {
                            bool bResult = tCurr.deactivateAbility(a, true);

                            if (bResult)
                            {
                                tCurr.Abilities.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }

                //if moves have been made then reset
                //dont resest if token has attacked this turn...
                if (tCurr.MovesMade > 0 && !tCurr.IsDefending && !tCurr.HasAttacked)
                {
                    // Row, column, the token and the select cursor all go back to the stored
                    // origin, then the origin is cleared to -1.
                    tCurr.Row = tCurr.OriginRow;
                    tCurr.Col = tCurr.OriginCol;

                    goSelectCursor = GameObject.Find("SelectCursor");

                    if (goSelectCursor)
                    {
                        goSelectCursor.transform.position = tCurr.vOrigin;
                    }

                    tCurr.transform.position = tCurr.vOrigin;
                    tCurr.OriginCol = tCurr.OriginRow = -1;

                    // Without a confirmed move, the spent moves are refunded and capped at full
                    // movement: movement 4, MovesLeft 1 and MovesMade 3 give 4.
                    if (!bMoveConfirmed)
                    {
                        tCurr.MovesLeft += tCurr.MovesMade;
                        if (tCurr.MovesLeft > tCurr.getMovement(true)) tCurr.MovesLeft = tCurr.getMovement(true);
                    }

                    //reset and clear move array
                    tCurr.MovesMade = 0;
                    // The move path is cleared and the squares and stats are redrawn to match the
                    // restored position.
                    GridManager.Instance.MovePath.Clear();

                    GridManager.Instance.refreshSquares();
                    TokenManager.Instance.PrintStats(0, null);

                    AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Pulley Clang") as AudioClip, Vector3.one, (float)PlayerManager.Instance.SFXVolume / 10);
                }
                else
                {
                    // Nothing to undo, so the error sound plays.
                    AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, (float)PlayerManager.Instance.SFXVolume / 10);
                }
            }

            // Clears this button's GridManager confirm flag once the cancel is done.
            setTypeConfirmation(false);
        }
    }
}
