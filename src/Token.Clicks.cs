/*
 * Handles mouse clicks on a board token. A single click is routed by the current selection state
 * in TokenManager: with nothing selected it selects or targets this token; on the selected token
 * it equips, uses a skill or deselects; with another token selected it resolves attack-square
 * abilities, heals or item passing on help squares, or switches selection. In the tutorial level a
 * click only counts at certain steps, and some actions advance the script with NextLine. In PVP,
 * while player 1 is current, each resolved action appends a "/"-terminated command to
 * ClientManager.PendingMessage. TurnSides applies the Cognition side switch or the Kiss effect. A
 * double click on an opposing token either attacks it at once or starts a move-then-attack
 * coroutine.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class Token : MonoBehaviour
{
    /// <summary>
    /// Single-click handler. The branch taken depends on whether TokenManager has a current token,
    /// whether this token is that token, and what the grid square under this token is marked as.
    /// </summary>
    private void objectSelected()
    {
        if (InputManager.Instance.LevelName.Equals("Tutorial"))
        {
            // The tutorial step number decides whether this click is accepted at all.
            int nStep = InputManager.Instance.TutorialNum;
            // Clicks are ignored at every tutorial step not in this list. For example, at step 5
            // the method returns here, while step 4 continues.
            if (nStep != 4 && nStep != 7 && nStep != 9 && nStep != 12 && nStep != 15 && nStep != 17 && nStep != 21 && nStep != 23 && nStep != 24 && nStep != 28 && nStep != 30 && nStep != 31 && nStep != 33 && nStep != 35)
            { return; }
            // At some accepted steps only named tokens respond. At step 21 either "Sow" or
            // "Gwyllgi" may be clicked; at step 28 only "Sow". Clicking "Sir Gawain" at step 12
            // returns here.
            if (((nStep == 12 || nStep == 33) && !this.name.Equals("Sir Patric")) || ((nStep == 15 || nStep == 23 || nStep == 31) && !this.name.Equals("Sir Gawain")) || (nStep == 21 && !this.name.Equals("Sow") && !this.name.Equals("Gwyllgi")) || ((nStep == 24 || nStep == 30 || nStep == 35) && !this.name.Equals("Gwyllgi")) || (nStep == 28 && !this.name.Equals("Sow"))) { return; }
        }
        //Play UI Click Sound
        GameObject goCursor = null;
        // At these tutorial steps the tutorial arrow is placed at a fixed position and turned
        // about the z axis. The rotation is reset to identity first so that Rotate gives an
        // absolute angle rather than adding to the previous one. Step 21 moves the arrow only when
        // "Sow" is clicked.
        if (InputManager.Instance.TutorialNum == 7) { InputManager.Instance.TutArrow.transform.position = new Vector3(25.2f, 23.7f, -20.1f); InputManager.Instance.TutArrow.transform.rotation = Quaternion.identity; InputManager.Instance.TutArrow.transform.Rotate(0, 0, 180); }
        else if (InputManager.Instance.TutorialNum == 9) { InputManager.Instance.TutArrow.transform.position = new Vector3(25.2f, 16.8f, -20.1f); InputManager.Instance.TutArrow.transform.rotation = Quaternion.identity; InputManager.Instance.TutArrow.transform.Rotate(0, 0, 270); }
        else if (InputManager.Instance.TutorialNum == 21 && this.name.Equals("Sow")) { InputManager.Instance.TutArrow.transform.position = new Vector3(28.7f, 16.9f, -20.1f); InputManager.Instance.TutArrow.transform.rotation = Quaternion.identity; InputManager.Instance.TutArrow.transform.Rotate(0, 0, 270); }
        else if (InputManager.Instance.TutorialNum == 30) { InputManager.Instance.TutArrow.transform.position = new Vector3(17.2f, 20.4f, -20.1f); InputManager.Instance.TutArrow.transform.rotation = Quaternion.identity; InputManager.Instance.TutArrow.transform.Rotate(0, 0, 0); }
        else if (InputManager.Instance.TutorialNum == 33) { InputManager.Instance.TutArrow.transform.position = new Vector3(17.2f, 8.4f, -20.1f); InputManager.Instance.TutArrow.transform.rotation = Quaternion.identity; InputManager.Instance.TutArrow.transform.Rotate(0, 0, 90); }
        // The click sound plays for every click that got past the tutorial gate, at SFXVolume
        // divided by 10.
        AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click2") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10);
        // No token is selected yet, so this click either selects this token or marks it as a
        // target.
        if (!TokenManager.Instance.goCurrToken)
        {
            if (InputManager.Instance.LevelName.Equals("Tutorial"))
            {
                // Step 4 advances only on "Sir Patric", and steps 23 and 31 only on "Sir Gawain".
                // This happens before the selection below.
                if ((InputManager.Instance.TutorialNum == 4 && this.name.Equals("Sir Patric")) || ((InputManager.Instance.TutorialNum == 23 || InputManager.Instance.TutorialNum == 31) && this.name.Equals("Sir Gawain")))
                { InputManager.Instance.NextLine(); }
            }
            // A token on the side whose turn it is becomes the current token. An opposing token is
            // instead targeted: the selection cursor object is found by name and destroyed, and
            // selectTarget(false) is called.
            if (GridManager.Instance.bPlayer1IsCurrent == bPlayerOwned) TokenManager.Instance.selectCurrentToken(gameObject);
            else
            {
                goCursor = GameObject.Find("SelectCursor");
                if (goCursor) Destroy(goCursor);
                selectTarget(false);
            }
        }
        else if (gameObject == TokenManager.Instance.goCurrToken && !TokenManager.Instance.AbilityActive)
        {
            // The cursor is looked up before equipItem and useSkill run. The restyling below uses
            // it in both success branches.
            goCursor = GameObject.Find("SelectCursor");
            // A click on the already selected token first tries equipItem, then useSkill, and only
            // if both return false deselects the token. Equipping therefore takes precedence over
            // skills.
            if (equipItem())
            {
                if (InputManager.Instance.LevelName.Equals("Tutorial"))
                {
                    if (InputManager.Instance.TutorialNum == 12)
                    { InputManager.Instance.NextLine(); }
                    // Step 33 advances only once this token has both Weapon1 and Chestpiece set,
                    // so the step can span several equip clicks.
                    if (InputManager.Instance.TutorialNum == 33 && Weapon1 != null && Chestpiece != null)
                    { InputManager.Instance.NextLine(); }
                }
                // After a successful equip, the stats panel is refreshed. The cursor's animation
                // adapter is disabled, its sprite is tinted cyan and its animation is stopped.
                TokenManager.Instance.PrintStats(0, null);
                goCursor.GetComponent<tk2dAnimationAdapter>().enabled = false;
                goCursor.GetComponent<tk2dSprite>().color = Color.cyan;
                goCursor.animation.Stop();
            }
            else if (useSkill(false))
            {
                // Tutorial step 28 advances when a skill is used.
                if (InputManager.Instance.LevelName.Equals("Tutorial") && InputManager.Instance.TutorialNum == 28)
                { InputManager.Instance.NextLine(); }
                TokenManager.Instance.PrintStats(0, null);
                goCursor.GetComponent<tk2dAnimationAdapter>().enabled = false;
                goCursor.GetComponent<tk2dSprite>().color = Color.cyan;
                goCursor.animation.Stop();
            }
            else TokenManager.Instance.deselectToken(true); //Deselect this token on click again
        }
        //If a token is currently selected (click again to perform action)
        else if (TokenManager.Instance.goCurrToken) 
        {
            // The square under this token is marked as attackable, so this click targets it for a
            // normal attack or for the active ability.
            if (GridManager.Instance.getGridSquare(Row, Col) == (int)GridManager.gridType.T_ATTACK)
            {
                // Each branch below checks one ability on the current token. If an ability is
                // active but none of these match, no branch returns, selectTarget is skipped, and
                // control falls through to the tutorial check after the else.
                if(TokenManager.Instance.AbilityActive)
                {
                    if(TokenManager.Instance.GetCurrToken().IsAbilityActive((int)Ability.enAbility.KISS))
                    {
                        // The click is ignored unless the attack square under this token is still
                        // animating. Every ability branch repeats this check.
                        if(!GridManager.Instance.getSquare(Row,Col).animation.isPlaying) return;
                        selectTarget(false);
                        // Only player 1 in a PVP game sends commands. The attacker index comes
                        // from PlayerTokens and the defender index from EnemyTokens.
                        if(InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent) 
                        {
                            int attack = TokenManager.Instance.PlayerTokens.IndexOf(TokenManager.Instance.GetCurrToken());
                            int defend = TokenManager.Instance.EnemyTokens.IndexOf(this);
                            // The command has the form "TA;attacker;defender;*name*;result/". For
                            // example, attacker 2 and defender 0 give "TA;2;0;*Kiss*;H/". Kiss
                            // always reports H.
                            string cmd = "TA" + ";" + attack + ";" + defend + ";*Kiss*;H" +  "/";
                            ClientManager.Instance.PendingMessage += cmd;
                        }
                        // Applies Kiss to the clicked token. TurnSides ignores the turn count for
                        // Type 1 and always records 2 turns.
                        TurnSides(1, 1);
                        // Kiss removes the ability and ends ability mode, but leaves the current
                        // token selected and does not change its MovesLeft.
                        TokenManager.Instance.GetCurrToken().RemoveAbility((int)Ability.enAbility.KISS, false);
                        TokenManager.Instance.AbilityStarted(false, false);
                        return;
                    }
                    else if(TokenManager.Instance.GetCurrToken().IsAbilityActive((int)Ability.enAbility.FRONT_FLIP))
                    {
                        // Front Flip resolves as a full attack: the ability index is cleared,
                        // ability mode is ended, the attacker's moves are zeroed and it is marked
                        // as having attacked, and then attackToken runs.
                        if(!GridManager.Instance.getSquare(Row,Col).animation.isPlaying) return;
                        selectTarget(false);
                        if(InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent) 
                        {
                            int attack = TokenManager.Instance.PlayerTokens.IndexOf(TokenManager.Instance.GetCurrToken());
                            int defend = TokenManager.Instance.EnemyTokens.IndexOf(this);
                            // Front Flip always reports H, whatever attackToken returns.
                            string cmd = "TA" + ";" + attack + ";" + defend + ";*Front Flip*;H" +  "/";
                            ClientManager.Instance.PendingMessage += cmd;
                        }
                        TokenManager.Instance.nActiveAbility = -1;
                        TokenManager.Instance.AbilityStarted(false, false);
                        TokenManager.Instance.GetCurrToken().MovesLeft = 0;
                        TokenManager.Instance.GetCurrToken().AttackedOrDefended(true);
                        // The target is stored on the attacker before attackToken is called, so it
                        // is already set while the attack runs.
                        TokenManager.Instance.GetCurrToken().FrontFlipTarget = this;
                        TokenManager.Instance.GetCurrToken().attackToken(this, TokenManager.Instance.PVPHit, true);
                        TokenManager.Instance.GetCurrToken().RemoveAbility((int)Ability.enAbility.FRONT_FLIP, false);
                        TokenManager.Instance.deselectToken(true);
                        return;
                    }
                    else if(TokenManager.Instance.GetCurrToken().IsAbilityActive((int)Ability.enAbility.PIERCE))
                    {
                        // Pierce follows the Front Flip sequence. Its command, however, is
                        // finished only after the attack, so that it can report the result.
                        if(!GridManager.Instance.getSquare(Row,Col).animation.isPlaying) return;
                        selectTarget(false);
                        // The command stays empty outside PVP-as-player-1. It is only completed
                        // and sent under that same condition.
                        string cmd = String.Empty;
                        bool bHit = false;
                        if(InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent) 
                        {
                            int attack = TokenManager.Instance.PlayerTokens.IndexOf(TokenManager.Instance.GetCurrToken());
                            int defend = TokenManager.Instance.EnemyTokens.IndexOf(this);
                            cmd = "TA" + ";" + attack + ";" + defend + ";*Pierce*";
                        }
                        TokenManager.Instance.nActiveAbility = -1;
                        TokenManager.Instance.AbilityStarted(false, false);
                        TokenManager.Instance.GetCurrToken().MovesLeft = 0;
                        TokenManager.Instance.GetCurrToken().AttackedOrDefended(true);
                        // attackToken's return value decides whether the command ends in ";H/"
                        // (hit) or ";M/" (miss).
                        bHit = TokenManager.Instance.GetCurrToken().attackToken(this, TokenManager.Instance.PVPHit, true);
                        // For example, with attacker 1 and defender 3, a miss produces
                        // "TA;1;3;*Pierce*;M/".
                        if(InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent) { if(bHit) cmd += ";H" + "/"; else cmd += ";M" + "/"; ClientManager.Instance.PendingMessage += cmd; }
                        TokenManager.Instance.GetCurrToken().RemoveAbility((int)Ability.enAbility.PIERCE, false);
                        TokenManager.Instance.deselectToken(true);
                        return;
                    }
                    else if(TokenManager.Instance.GetCurrToken().IsAbilityActive((int)Ability.enAbility.SWEEP_ATTACK))
                    {
                        // Sweep Attack uses the same attack sequence and hit-or-miss reporting as
                        // Pierce.
                        if(!GridManager.Instance.getSquare(Row,Col).animation.isPlaying) return;
                        selectTarget(false);
                        string cmd = String.Empty;
                        bool bHit = false;
                        if(InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent) 
                        {
                            int attack = TokenManager.Instance.PlayerTokens.IndexOf(TokenManager.Instance.GetCurrToken());
                            int defend = TokenManager.Instance.EnemyTokens.IndexOf(this);
                            cmd = "TA" + ";" + attack + ";" + defend + ";*Sweep Attack*";
                        }
                        TokenManager.Instance.nActiveAbility = -1;
                        TokenManager.Instance.AbilityStarted(false, false);
                        TokenManager.Instance.GetCurrToken().MovesLeft = 0;
                        TokenManager.Instance.GetCurrToken().AttackedOrDefended(true);
                        bHit = TokenManager.Instance.GetCurrToken().attackToken(this, TokenManager.Instance.PVPHit, true);
                        if(InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent) { if(bHit) cmd += ";H" + "/"; else cmd += ";M" + "/"; ClientManager.Instance.PendingMessage += cmd; }
                        TokenManager.Instance.GetCurrToken().RemoveAbility((int)Ability.enAbility.SWEEP_ATTACK, false);
                        TokenManager.Instance.deselectToken(true);
                        return;
                    }
                    else if(TokenManager.Instance.GetCurrToken().IsAbilityActive((int)Ability.enAbility.GIANT_BOMB))
                    {
                        // The GIANT_BOMB ability uses the Pierce sequence.
                        if(!GridManager.Instance.getSquare(Row,Col).animation.isPlaying) return;
                        selectTarget(false);
                        string cmd = String.Empty;
                        bool bHit = false;
                        if(InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent) 
                        {
                            int attack = TokenManager.Instance.PlayerTokens.IndexOf(TokenManager.Instance.GetCurrToken());
                            int defend = TokenManager.Instance.EnemyTokens.IndexOf(this);
                            // The command label for this ability is "*Bomb Assault*", which is not
                            // the enum name.
                            cmd = "TA" + ";" + attack + ";" + defend + ";*Bomb Assault*";
                        }
                        TokenManager.Instance.nActiveAbility = -1;
                        TokenManager.Instance.AbilityStarted(false, false);
                        TokenManager.Instance.GetCurrToken().MovesLeft = 0;
                        TokenManager.Instance.GetCurrToken().AttackedOrDefended(true);
                        bHit = TokenManager.Instance.GetCurrToken().attackToken(this, TokenManager.Instance.PVPHit, true);
                        if(InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent) { if(bHit) cmd += ";H" + "/"; else cmd += ";M" + "/"; ClientManager.Instance.PendingMessage += cmd; }
                        TokenManager.Instance.GetCurrToken().RemoveAbility((int)Ability.enAbility.GIANT_BOMB, false);
                        TokenManager.Instance.deselectToken(true);
                        return;
                    }
                    else if(TokenManager.Instance.GetCurrToken().IsAbilityActive((int)Ability.enAbility.COGNITION))
                    {
                        // Cognition sends an unconditional H and then switches the clicked token's
                        // side.
                        if(!GridManager.Instance.getSquare(Row,Col).animation.isPlaying) return;
                        selectTarget(false);
                        if(InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent) 
                        {
                            int attack = TokenManager.Instance.PlayerTokens.IndexOf(TokenManager.Instance.GetCurrToken());
                            int defend = TokenManager.Instance.EnemyTokens.IndexOf(this);
                            string cmd = "TA" + ";" + attack + ";" + defend + ";*Cognition*;H" +  "/";
                            ClientManager.Instance.PendingMessage += cmd;
                        }
                        // Type 0 makes TurnSides record a one-turn Cognition ability on the
                        // target. The current token is then spent: its moves are zeroed, it is
                        // marked as attacked, and it stays selected.
                        TurnSides(1, 0);
                        TokenManager.Instance.GetCurrToken().MovesLeft = 0;
                        TokenManager.Instance.GetCurrToken().AttackedOrDefended(true);
                        TokenManager.Instance.GetCurrToken().RemoveAbility((int)Ability.enAbility.COGNITION, false);
                        TokenManager.Instance.AbilityStarted(false, false);
                        return;
                    }
                }
                else selectTarget(false);
                // This runs after a plain target selection, and also when an ability was active
                // but matched none of the branches above.
                if (InputManager.Instance.LevelName.Equals("Tutorial"))
                {
                    // Step 21 advances only when the current token is in row 3. Steps 24 and 35
                    // advance with no extra condition, and all three require the clicked token to
                    // be "Gwyllgi".
                    if ((InputManager.Instance.TutorialNum == 21 && TokenManager.Instance.GetCurrToken().Row == 3) || InputManager.Instance.TutorialNum == 24 || InputManager.Instance.TutorialNum == 35)
                    {
                        if (this.name.Equals("Gwyllgi"))
                        {
                            // The attack button plays its "FlashButton" animation at the same
                            // moment the tutorial advances.
                            GameObject.Find("AttackBtn").animation.Play("FlashButton");

                            InputManager.Instance.NextLine(); 
                        }
                    }
                }
            }
            else if(GridManager.Instance.getGridSquare(Row, Col) == (int)GridManager.gridType.T_HELP && TokenManager.Instance.AbilityActive)
            {
                // Help squares mark allies that an active ability can affect. Heal is resolved
                // first, then item passing below.
                if(TokenManager.Instance.GetCurrToken().IsAbilityActive((int)Ability.enAbility.HEAL))
                {
                    if(!GridManager.Instance.getSquare(Row,Col).animation.isPlaying) return;
                    // healToken is given 0.25. purgeSkills(false) also runs on the healed token
                    // before the Heal ability is removed and ability mode ends.
                    healToken(0.25);
                    purgeSkills(false);
                    TokenManager.Instance.GetCurrToken().RemoveAbility((int)Ability.enAbility.HEAL, false);
                    TokenManager.Instance.AbilityStarted(false, false);
                    if(InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent) 
                    {
                        int nHealer = TokenManager.Instance.PlayerTokens.IndexOf(TokenManager.Instance.GetCurrToken());
                        int nHealed = TokenManager.Instance.PlayerTokens.IndexOf(this);
                        // The first index is the healer and the second the healed token, both
                        // taken from PlayerTokens, in the "TA" layout.
                        string cmd = "TA" + ";" + nHealer  + ";" + nHealed  + ";*Heal*;H" + "/";
                        ClientManager.Instance.PendingMessage += cmd;
                    }
                }
                
                // Item passing is not an else of Heal. If the current token also has Receiving or
                // Sending set, this block runs after a heal on the same click.
                if (TokenManager.Instance.GetCurrToken().Receiving || TokenManager.Instance.GetCurrToken().Sending)
                {
                    // As with attacks, a help-square click counts only while the square is
                    // animating.
                    if(!GridManager.Instance.getSquare(Row,Col).animation.isPlaying) return;
                    AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Spring Tick") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10);
                    // The clicked token is registered as the ability's target token before the
                    // pass is resolved.
                    TokenManager.Instance.selectAbilityToken(gameObject);
                    Token ttSend = TokenManager.Instance.GetCurrToken();
                    bool bPVPSend = false;
                    // This flag is captured once so that every equipment branch decides the PS
                    // message the same way.
                    if(InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent) bPVPSend = true;
                    // If the sender has already chosen a slot (SendingType is not -1), the item is
                    // transferred now. Otherwise this click only starts the choice of an item.
                    if (ttSend.Sending == true && ttSend.SendingType != -1)
                    {
                        if (ttSend.SendingType == (int)Equipment.equipType.HELMET)
                        {
                            if(bPVPSend)
                            {
                                int nSender = TokenManager.Instance.PlayerTokens.IndexOf(ttSend);
                                int nReceiver = TokenManager.Instance.PlayerTokens.IndexOf(this);
                                // The pass command lists the receiver index before the sender
                                // index, both taken from PlayerTokens, for example "PS;4;1;Helm/".
                                ClientManager.Instance.PendingMessage += ("PS;" + nReceiver + ";" + nSender + ";Helm" + "/");
                            }
                            // The receiver's existing item in the slot is removed first.
                            // passEquipment then runs while the sender still holds the item, and
                            // the sender's copy is removed last, with true. Reversing the last two
                            // calls would pass an item the sender no longer references.
                            if(Headpiece != null) removeEquipment(Headpiece, (int)Equipment.equipType.HELMET, false);
                            passEquipment(ttSend.Headpiece, ttSend.SendingType);
                            ttSend.removeEquipment(ttSend.Headpiece, ttSend.SendingType, true);
                        }
                        else if (ttSend.SendingType == (int)Equipment.equipType.CHEST)
                        {
                            if(bPVPSend)
                            {
                                int nSender = TokenManager.Instance.PlayerTokens.IndexOf(ttSend);
                                int nReceiver = TokenManager.Instance.PlayerTokens.IndexOf(this);
                                ClientManager.Instance.PendingMessage += ("PS;" + nReceiver + ";" + nSender + ";Chest" + "/");
                            }
                            if(Chestpiece != null) removeEquipment(Chestpiece, (int)Equipment.equipType.CHEST, false);
                            passEquipment(ttSend.Chestpiece, ttSend.SendingType);
                            ttSend.removeEquipment(ttSend.Chestpiece, ttSend.SendingType, true);
                        }
                        else if (ttSend.SendingType == (int)Equipment.equipType.FEET)
                        {
                            if(bPVPSend)
                            {
                                int nSender = TokenManager.Instance.PlayerTokens.IndexOf(ttSend);
                                int nReceiver = TokenManager.Instance.PlayerTokens.IndexOf(this);
                                ClientManager.Instance.PendingMessage += ("PS;" + nReceiver + ";" + nSender + ";Feet" + "/");
                            }
                            if(Boots != null) removeEquipment(Boots, (int)Equipment.equipType.FEET, false);
                            passEquipment(ttSend.Boots, ttSend.SendingType);
                            ttSend.removeEquipment(ttSend.Boots, ttSend.SendingType, true);
                        }
                        else if (ttSend.SendingType == (int)Equipment.equipType.SHIELD)
                        {
                            if(bPVPSend)
                            {
                                int nSender = TokenManager.Instance.PlayerTokens.IndexOf(ttSend);
                                int nReceiver = TokenManager.Instance.PlayerTokens.IndexOf(this);
                                ClientManager.Instance.PendingMessage += ("PS;" + nReceiver + ";" + nSender + ";Shield" + "/");
                            }
                            if(Shield != null) removeEquipment(Shield, (int)Equipment.equipType.SHIELD, false);
                            passEquipment(ttSend.Shield, ttSend.SendingType);
                            ttSend.removeEquipment(ttSend.Shield, ttSend.SendingType, true);
                        }
                        else if (ttSend.SendingType == (int)Equipment.equipType.WEAPON1)
                        {
                            if(bPVPSend)
                            {
                                int nSender = TokenManager.Instance.PlayerTokens.IndexOf(ttSend);
                                int nReceiver = TokenManager.Instance.PlayerTokens.IndexOf(this);
                                ClientManager.Instance.PendingMessage += ("PS;" + nReceiver + ";" + nSender + ";Weapon1" + "/");
                            }
                            if(Weapon1 != null) removeEquipment(Weapon1, (int)Equipment.equipType.WEAPON1, false);
                            passEquipment(ttSend.Weapon1, ttSend.SendingType);
                            ttSend.removeEquipment(ttSend.Weapon1, ttSend.SendingType, true);
                        }
                        else if (ttSend.SendingType == (int)Equipment.equipType.WEAPON2)
                        {
                            if(bPVPSend)
                            {
                                int nSender = TokenManager.Instance.PlayerTokens.IndexOf(ttSend);
                                int nReceiver = TokenManager.Instance.PlayerTokens.IndexOf(this);
                                ClientManager.Instance.PendingMessage += ("PS;" + nReceiver + ";" + nSender + ";Weapon2" + "/");
                            }
                            // A passed Weapon2 goes to the receiver's Weapon2 slot when it
                            // dual-wields, and otherwise to its Weapon1 slot. Whichever slot is
                            // filled is cleared first.
                            if (Weapon2 != null || Weapon1 != null)
                            {
                                if (DualWield) removeEquipment(Weapon2, (int)Equipment.equipType.WEAPON2, false);
                                else removeEquipment(Weapon1, (int)Equipment.equipType.WEAPON1, false);
                            }
                            // The slot type given to passEquipment follows the receiver's
                            // DualWield. The sender always removes from its own Weapon2 slot.
                            if (DualWield) passEquipment(ttSend.Weapon2, ttSend.SendingType);
                            else passEquipment(ttSend.Weapon2, (int)Equipment.equipType.WEAPON1);
                            ttSend.removeEquipment(ttSend.Weapon2, ttSend.SendingType, true);
                        }

                        // After any transfer, ability mode ends and the guide plate plays
                        // "GuidePlateOut". The sender's Sending flag and SendingType are reset, so
                        // a further click starts a fresh pass.
                        TokenManager.Instance.AbilityStarted(false, false);
                        GridManager.Instance.goGuidePlate.animation.Play("GuidePlateOut");
                        ttSend.Sending = false;
                        ttSend.SendingType = -1;
                        // The sender's equipped items are laid out again once its item is gone.
                        ttSend.ItemsEquipped(false, false, 0);
                    }
                    else 
                    { 
                        // No slot is chosen yet. The clicked token shows its items in the
                        // selectable layout and becomes the ability token, and the guide plate
                        // asks for an item.
                        ItemsEquipped(false, true, 0);
                        TokenManager.Instance.selectAbilityToken(gameObject);
                        GridManager.Instance.goGuidePlate.GetComponent<TxtUpdate>().updateText("Select an item to pass.");
                        // Tutorial step 17 advances when "Sir Patric" is shown the item choice.
                        if (InputManager.Instance.LevelName.Equals("Tutorial") && InputManager.Instance.TutorialNum == 17 && this.name.Equals("Sir Patric"))
                        { InputManager.Instance.NextLine(); }
                    }
                }
            }
            else if (GridManager.Instance.bPlayer1IsCurrent == bPlayerOwned && !TokenManager.Instance.AbilityActive) 
            { 
                // Clicking a different token of the side whose turn it is, with no ability active,
                // moves the selection to it.
                SelectDiffPlayerToken();
                if (InputManager.Instance.LevelName.Equals("Tutorial") && InputManager.Instance.TutorialNum == 15 && this.name.Equals("Sir Gawain"))
                { InputManager.Instance.NextLine(); }
            }
        }
    }

    /// <summary>
    /// Applies Cognition (Type 0) or Kiss (Type 1) to this token unless ProNegative or ProBoth is
    /// set. With ProNegative only the MechanicDispell particles play; with ProBoth alone the
    /// ChopShopDispell particles play. Any other Type has no effect.
    /// </summary>
    public void TurnSides(int Turns, int Type)
    {
        if(!ProNegative && !ProBoth)
        {
            if (Type == 0) //Turncloak
            {
                Turncloak = true;
                Ability ability = new Ability();
                ability.nTurns = Turns;
                ability.nType = (int)Ability.enAbility.COGNITION;
                ability.bActivated = true;
                Abilities.Add(ability);
                // Cognition adds an activated COGNITION ability that lasts Turns, sets Turncloak,
                // plays the swirl particles and then flips the token's side.
                CognitionSwirl.particleSystem.Play();
                // A player token moves from PlayerTokens to the enemy list through addEnemyToken
                // and gets a ReptileBrain component. An enemy token leaves EnemyTokens,
                // ReptileBrain.nCreated is decremented, and the token is appended to PlayerTokens.
                if(bPlayerOwned) 
                {
                    bPlayerOwned = false;
                    TokenManager.Instance.PlayerTokens.Remove(this);
                    TokenManager.Instance.addEnemyToken(this);
                    this.gameObject.AddComponent<ReptileBrain>();
                }
                else 
                {
                    bPlayerOwned = true;
                    TokenManager.Instance.EnemyTokens.Remove(this);
                    ReptileBrain.nCreated--;
                    TokenManager.Instance.PlayerTokens.Add(this);
                }
                // startOfTurn(true) runs after the switch, so it sees the token already on its new
                // side.
                startOfTurn(true);
            }
            else if (Type == 1) //Kiss
            {
                Kissed = true;
                Ability ability = new Ability();
                // Kiss always records 2 turns and ignores the Turns argument. It also marks the
                // token as having attacked or defended.
                ability.nTurns = 2;
                ability.nType = (int)Ability.enAbility.KISS;
                ability.bActivated = true;
                Abilities.Add(ability);
                AttackedOrDefended(true);
                StunHearts.particleSystem.Play();
            }
        }
        else if(ProNegative)
        {
            MechanicDispell.particleSystem.Play();
        }
        else ChopShopDispell.particleSystem.Play();
    }

    /// <summary>
    /// Clears any pending item pass on the current token before making this token current, so a
    /// half-started pass cannot carry over to the new selection.
    /// </summary>
    private void SelectDiffPlayerToken()
    {
        //If left clicked on token owned by another player after current has been selected
        //Clear pass settings in case sent null item
        clearPassTokenSettings();
        TokenManager.Instance.selectCurrentToken(gameObject);
    }
    /// <summary>
    /// Resets item-passing state. It stops the flashing on this token's square and, if there is a
    /// current token, clears its Receiving and Sending flags and its SendingType, then lays out its
    /// items again.
    /// </summary>
    public void clearPassTokenSettings()
    {
        GridManager.Instance.FlashAllySquare(Row, Col, true); //Cancel PASS flashing
        Token pChar = TokenManager.Instance.GetCurrToken();
        // With no current token only the square flashing is cancelled.
        if (pChar != null)
        {
            if (pChar.Receiving == true) pChar.Receiving = false; //Reset receiving settings
            if (pChar.Sending == true) { pChar.Sending = false;  pChar.SendingType = -1; } // Reset sending settings
            pChar.ItemsEquipped(false, false, 0); //Reset equipped item positions
        }
    }

    /// <summary>
    /// Double-click handler. It acts only when both a current token and a target token are selected
    /// and this token is on the opposite side to the current one.
    /// </summary>
    private void objectDoubleClicked()
    {
        if (TokenManager.Instance.goCurrToken && TokenManager.Instance.goTargetToken)
        {
            Token tCurr = TokenManager.Instance.GetCurrToken();
            // An immediate attack needs the target to be attackable from the current position and
            // the attacker to be neither defending nor already attacked. In every other case,
            // including an adjacent target with a spent attacker, MoveAndAttackTarget is started
            // as a coroutine.
            if (bPlayerOwned != tCurr.bPlayerOwned)
            {
                // Double clicks are ignored while an ability is waiting for a target.
                if(TokenManager.Instance.AbilityActive) return;
                //If adjacent, simply attack, otherwise move and attack target
                if (GridManager.Instance.canAttack(Row, Col) && !tCurr.IsDefending && !tCurr.HasAttacked)
                    AttackMe(tCurr);
                else StartCoroutine(MoveAndAttackTarget(tCurr, this));
            }
        }
    }
}
