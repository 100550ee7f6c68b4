/*
 * Token abilities: a UI button name is turned into a move-point charge, a timed Ability entry and,
 * for targeted abilities, flashed target squares on the grid. selectAbility checks the cost and
 * calls activateAbility, which applies immediate effects and adds an entry to Abilities.
 * deactivateAbility counts an entry down and undoes its effect once it runs out. Callers then drop
 * finished entries, either through RemoveAbility or through purgeSkills, which also reverses stat
 * changes from Skills. Side-wide effects act on the shared TokenManager PlayerTokens and
 * EnemyTokens lists, and the grid is redrawn after changes.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class Token : MonoBehaviour
{
    /// <summary>
    /// Matches szAbility exactly, stars included, against each button label. Fortify, Bomb Assault,
    /// Pierce and Sweep Attack are separate if tests; Front Flip starts the else-if chain that
    /// holds the rest. The labels differ, so at most one branch runs. A name that matches no
    /// branch, or whose guard fails, does nothing.
    /// </summary>
    public void selectAbility(string szAbility) //functions for each button on unit manager
    {
        // Fortify takes effect at once through activateAbility and needs no target, so it starts
        // no ability mode on TokenManager.
        if (szAbility.Equals("*Fortify*"))
        {
            // The cost is checked before anything changes. With 1 move left the player sees a
            // message box and an error sound, and MovesLeft and MovesMade stay as they were.
            if (MovesLeft < 2)
            {
                GameObject msgbox = (GameObject)Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
                msgbox.GetComponent<MessageBox>().SetMessage("You don`t have enough movement points to use this ability.");
                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                return;
            }

            // The two counters move together, so MovesLeft + MovesMade stays the same. For example
            // 5 left and 0 made becomes 3 and 2.
            MovesLeft -= 2;
            MovesMade += 2;
            activateAbility((int)Ability.enAbility.FORTIFY);

            // Queued for network sync only in PVP while player 1 is current. The token is
            // identified by its index in PlayerTokens.
            if (InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent)
            {
                int n = TokenManager.Instance.PlayerTokens.IndexOf(this);
                string szSend = "BA;" + n + ";" + szAbility + "/";
                ClientManager.Instance.PendingMessage += szSend;
            }
        }

        // Targeted attack abilities share this pattern: charge 2 moves, add the timed entry,
        // switch TokenManager into ability mode with this type as nActiveAbility, then flash every
        // opposing token that AdjacentCheck accepts from this square.
        if (szAbility.Equals("*Bomb Assault*"))
        {
            if (MovesLeft < 2)
            {
                GameObject msgbox = (GameObject)Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
                msgbox.GetComponent<MessageBox>().SetMessage("You don`t have enough movement points to use this ability.");
                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                return;
            }

            MovesMade += 2;
            MovesLeft -= 2;
            activateAbility((int)Ability.enAbility.GIANT_BOMB);
            // nActiveAbility is set right after AbilityStarted, so whatever later handles the
            // clicked square can tell which attack is pending.
            TokenManager.Instance.AbilityStarted(true, false);
            TokenManager.Instance.nActiveAbility = (int)Ability.enAbility.GIANT_BOMB;
            // Opponents depend on ownership: a player token targets EnemyTokens and an enemy token
            // targets PlayerTokens. The same code therefore serves both sides.
            if (bPlayerOwned)
            {
                foreach (Token t in TokenManager.Instance.EnemyTokens)
                {
                    // bAttackAnyDir is passed through, so this unit's own adjacency rule decides
                    // which squares count as in reach.
                    if (TokenManager.Instance.AdjacentCheck(Row, Col, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                }
            }
            else
            {
                foreach (Token t in TokenManager.Instance.PlayerTokens)
                {
                    if (TokenManager.Instance.AdjacentCheck(Row, Col, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                }
            }
        }

        // Same flow as Bomb Assault, with PIERCE recorded as the active ability.
        if (szAbility.Equals("*Pierce*"))
        {
            if (MovesLeft < 2)
            {
                GameObject msgbox = (GameObject)Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
                msgbox.GetComponent<MessageBox>().SetMessage("You don`t have enough movement points to use this ability.");
                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                return;
            }

            MovesMade += 2;
            MovesLeft -= 2;
            activateAbility((int)Ability.enAbility.PIERCE);
            TokenManager.Instance.AbilityStarted(true, false);
            TokenManager.Instance.nActiveAbility = (int)Ability.enAbility.PIERCE;
            if (bPlayerOwned)
            {
                foreach (Token t in TokenManager.Instance.EnemyTokens)
                {
                    if (TokenManager.Instance.AdjacentCheck(Row, Col, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                }
            }
            else
            {
                foreach (Token t in TokenManager.Instance.PlayerTokens)
                {
                    if (TokenManager.Instance.AdjacentCheck(Row, Col, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                }
            }
        }

        // Same flow as Bomb Assault, with SWEEP_ATTACK recorded as the active ability.
        if (szAbility.Equals("*Sweep Attack*"))
        {
            if (MovesLeft < 2)
            {
                GameObject msgbox = (GameObject)Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
                msgbox.GetComponent<MessageBox>().SetMessage("You don`t have enough movement points to use this ability.");
                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                return;
            }

            MovesMade += 2;
            MovesLeft -= 2;
            activateAbility((int)Ability.enAbility.SWEEP_ATTACK);
            TokenManager.Instance.AbilityStarted(true, false);
            TokenManager.Instance.nActiveAbility = (int)Ability.enAbility.SWEEP_ATTACK;
            if (bPlayerOwned)
            {
                foreach (Token t in TokenManager.Instance.EnemyTokens)
                {
                    if (TokenManager.Instance.AdjacentCheck(Row, Col, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                }
            }
            else
            {
                foreach (Token t in TokenManager.Instance.PlayerTokens)
                {
                    if (TokenManager.Instance.AdjacentCheck(Row, Col, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                }
            }
        }

        // Same flow as Bomb Assault, with FRONT_FLIP recorded as the active ability. The else-if
        // chain of the remaining abilities hangs off this test.
        if (szAbility.Equals("*Front Flip*"))
        {
            if (MovesLeft < 2)
            {
                GameObject msgbox = (GameObject)Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
                msgbox.GetComponent<MessageBox>().SetMessage("You don`t have enough movement points to use this ability.");
                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                return;
            }

            MovesMade += 2;
            MovesLeft -= 2;
            activateAbility((int)Ability.enAbility.FRONT_FLIP);
            TokenManager.Instance.AbilityStarted(true, false);
            TokenManager.Instance.nActiveAbility = (int)Ability.enAbility.FRONT_FLIP;
            if (bPlayerOwned)
            {
                foreach (Token t in TokenManager.Instance.EnemyTokens)
                {
                    if (TokenManager.Instance.AdjacentCheck(Row, Col, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                }
            }
            else
            {
                foreach (Token t in TokenManager.Instance.PlayerTokens)
                {
                    if (TokenManager.Instance.AdjacentCheck(Row, Col, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                }
            }
        }

        else if (szAbility.Equals("*Pressure*"))
        {
            if (MovesLeft < 2)
            {
                GameObject msgbox = (GameObject)Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
                msgbox.GetComponent<MessageBox>().SetMessage("You don`t have enough movement points to use this ability.");
                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                return;
            }

            MovesMade += 2;
            MovesLeft -= 2;
            // The steam effect and loop sound play here. activateAbility then sets MovesLeft to 0,
            // so the 2-point deduction above only adds to MovesMade.
            PressureSteam.particleSystem.Play();
            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/PressureLoop") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
            activateAbility((int)Ability.enAbility.PRESSURE);

            if (InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent)
            {
                int n = TokenManager.Instance.PlayerTokens.IndexOf(this);
                string szSend = "BA;" + n + ";" + szAbility + "/";
                ClientManager.Instance.PendingMessage += szSend;
            }
        }

        else if (szAbility.Equals("*Heal*"))
        {
            if (MovesLeft < 2)
            {
                GameObject msgbox = (GameObject)Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
                msgbox.GetComponent<MessageBox>().SetMessage("You don`t have enough movement points to use this ability.");
                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                return;
            }

            // Heal starts ability mode but sets no nActiveAbility. Its targets are this token's
            // own side, flashed as ally squares.
            TokenManager.Instance.AbilityStarted(true, false);
            MovesMade += 2;
            MovesLeft -= 2;
            activateAbility((int)Ability.enAbility.HEAL);
            // Allies are chosen by ownership: PlayerTokens for a player token, EnemyTokens for an
            // enemy one.
            if (bPlayerOwned)
            {
                foreach (Token t in TokenManager.Instance.PlayerTokens)
                {
                    if (TokenManager.Instance.AdjacentCheck(Row, Col, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashAllySquare(t.Row, t.Col, false);
                    }
                }
            }
            else
            {
                foreach (Token t in TokenManager.Instance.EnemyTokens)
                {
                    if (TokenManager.Instance.AdjacentCheck(Row, Col, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashAllySquare(t.Row, t.Col, false);
                    }
                }
            }
        }

        else if (szAbility.Equals("*Liven Up*") && !IsAbilityActive((int)Ability.enAbility.LIVEN_UP))
        {
            if (MovesLeft < 2)
            {
                GameObject msgbox = (GameObject)Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
                msgbox.GetComponent<MessageBox>().SetMessage("You don`t have enough movement points to use this ability.");
                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                return;
            }

            // Reached only if this token has no activated LIVEN_UP entry. A second press while it
            // is active matches no branch and does nothing.
            MovesMade += 2;
            MovesLeft -= 2;
            activateAbility((int)Ability.enAbility.LIVEN_UP);
            if (InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent)
            {
                int n = TokenManager.Instance.PlayerTokens.IndexOf(this);
                string szSend = "BA;" + n + ";" + szAbility + "/";
                ClientManager.Instance.PendingMessage += szSend;
            }
        }

        else if (szAbility.Equals("*Cognition*"))
        {
            // Cognition and Kiss cost 3 moves instead of 2. Both counters still move by the same
            // amount.
            if (MovesLeft < 3)
            {
                GameObject msgbox = (GameObject)Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
                msgbox.GetComponent<MessageBox>().SetMessage("You don`t have enough movement points to use this ability.");
                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                return;
            }

            TokenManager.Instance.AbilityStarted(true, false);
            MovesLeft -= 3;
            MovesMade += 3;
            activateAbility((int)Ability.enAbility.COGNITION);
            // Reach is one square wider than a normal attack: adjacency is tested from this square
            // and from each of its four orthogonal neighbours. A token at (3,3) tests from (3,3),
            // (4,3), (2,3), (3,4) and (3,2). The else-if chain flashes each target at most once.
            // Tokens already under Turncloak are skipped.
            if (bPlayerOwned)
            {
                foreach (Token t in TokenManager.Instance.EnemyTokens)
                {
                    // A target is skipped only when its own Turncloak flag is set; this token's
                    // flag is not checked.
                    if (TokenManager.Instance.AdjacentCheck(Row, Col, bAttackAnyDir, t.Row, t.Col, -1) && !t.Turncloak)
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                    else if (TokenManager.Instance.AdjacentCheck(Row + 1, Col, bAttackAnyDir, t.Row, t.Col, -1) && !t.Turncloak)
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                    else if (TokenManager.Instance.AdjacentCheck(Row - 1, Col, bAttackAnyDir, t.Row, t.Col, -1) && !t.Turncloak)
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                    else if (TokenManager.Instance.AdjacentCheck(Row, Col + 1, bAttackAnyDir, t.Row, t.Col, -1) && !t.Turncloak)
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                    else if (TokenManager.Instance.AdjacentCheck(Row, Col - 1, bAttackAnyDir, t.Row, t.Col, -1) && !t.Turncloak)
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                }
            }
            else
            {
                foreach (Token t in TokenManager.Instance.PlayerTokens)
                {
                    if (TokenManager.Instance.AdjacentCheck(Row, Col, bAttackAnyDir, t.Row, t.Col, -1) && !t.Turncloak)
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                    else if (TokenManager.Instance.AdjacentCheck(Row + 1, Col, bAttackAnyDir, t.Row, t.Col, -1) && !t.Turncloak)
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                    else if (TokenManager.Instance.AdjacentCheck(Row - 1, Col, bAttackAnyDir, t.Row, t.Col, -1) && !t.Turncloak)
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                    else if (TokenManager.Instance.AdjacentCheck(Row, Col + 1, bAttackAnyDir, t.Row, t.Col, -1) && !t.Turncloak)
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                    else if (TokenManager.Instance.AdjacentCheck(Row, Col - 1, bAttackAnyDir, t.Row, t.Col, -1) && !t.Turncloak)
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                }
            }
        }

        else if (szAbility.Equals("*Kiss*"))
        {
            // Same widened reach as Cognition, but without the Turncloak filter, so every opposing
            // token in range flashes.
            if (MovesLeft < 3)
            {
                GameObject msgbox = (GameObject)Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
                msgbox.GetComponent<MessageBox>().SetMessage("You don`t have enough movement points to use this ability.");
                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                return;
            }

            TokenManager.Instance.AbilityStarted(true, false);
            MovesLeft -= 3;
            MovesMade += 3;
            activateAbility((int)Ability.enAbility.KISS);
            if (bPlayerOwned)
            {
                foreach (Token t in TokenManager.Instance.EnemyTokens)
                {
                    // The five origin squares are tried in the same order as for Cognition. The
                    // first one that reaches the target flashes it, and the rest are skipped.
                    if (TokenManager.Instance.AdjacentCheck(Row, Col, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                    else if (TokenManager.Instance.AdjacentCheck(Row + 1, Col, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                    else if (TokenManager.Instance.AdjacentCheck(Row - 1, Col, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                    else if (TokenManager.Instance.AdjacentCheck(Row, Col + 1, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                    else if (TokenManager.Instance.AdjacentCheck(Row, Col - 1, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                }
            }
            else
            {
                foreach (Token t in TokenManager.Instance.PlayerTokens)
                {
                    if (TokenManager.Instance.AdjacentCheck(Row, Col, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                    else if (TokenManager.Instance.AdjacentCheck(Row + 1, Col, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                    else if (TokenManager.Instance.AdjacentCheck(Row - 1, Col, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                    else if (TokenManager.Instance.AdjacentCheck(Row, Col + 1, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                    else if (TokenManager.Instance.AdjacentCheck(Row, Col - 1, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        GridManager.Instance.FlashEnemySquare(t.Row, t.Col);
                    }
                }
            }
        }

        else if (szAbility.Equals("*Hack*") && !Hacked)
        {
            // Hack costs no move points here. It is allowed only while Hacked is false, and Hacked
            // is set below as soon as the selection starts.
            TokenManager.Instance.AbilityStarted(true, false);
            selectTarget(true);
            GridManager.Instance.goGuidePlate.GetComponent<TxtUpdate>().updateText("Select an item to hack.");
            GridManager.Instance.goGuidePlate.animation.Play("GuidePlateIn"); // make visible and play animation
            // Hacked is set before any item is picked, so the button does nothing for the rest of
            // the time the flag stays set.
            Hacked = true;
            TokenManager.Instance.FlashCrystals(true, false);
        }

        //new support function
        else if (szAbility.Equals("*Pass*"))
        {
            // Runs unless both Sending and Receiving are already set. In that case the pass mode
            // is already open and the press is ignored.
            if (!Receiving || !Sending)
            {
                // A token on its first turn cannot pass items. The message box is pushed to z =
                // -22 so it is drawn in front.
                if (bFirstTurn)
                {
                    GameObject msgbox = (GameObject)Instantiate(Resources.Load("Prefabs/3MsgBox"));
                    msgbox.transform.position = new Vector3(msgbox.transform.position.x, msgbox.transform.position.y, -22f);
                    msgbox.GetComponent<MessageBox>().SetMessage("You cannot equip a unit on the first turn it is played.");
                    AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                    return;
                }

                // Sending is only set when ItemsEquipped(true) reports something to give. In that
                // case the crystals flash so an item can be picked.
                if (ItemsEquipped(true))
                {
                    Sending = true; //flag type mandated when this card has a piece that can be given away
                    TokenManager.Instance.FlashCrystals(true, true);
                }

                // Receiving is always true after this step, so the slot checks below run on every
                // pass.
                if (!Receiving)
                {
                    Receiving = true; //flag type mandated when this card has an empty slot a piece can go into
                }

                // Only PlayerTokens are searched for pass partners, whatever this token's
                // ownership.
                bool bAnyNeighbor = false;
                foreach (Token t in TokenManager.Instance.PlayerTokens)
                {
                    if (TokenManager.Instance.AdjacentCheck(Row, Col, bAttackAnyDir, t.Row, t.Col, -1))
                    {
                        bool bWantToFlash = false;

                        // A neighbour is highlighted if at least one of its filled slots holds an
                        // item this unit may handle. Advanced armor needs an advanced BaseCard;
                        // adept weapons need an adept BaseCard. Ordinary items always qualify. A
                        // neighbour with every slot empty is never highlighted.
                        if (Receiving)
                        {
                            //radioman special rules, so that he doesn't highlight people who can't accept pieces from him
                            if (t.Headpiece != null){
                                // For example, with a non-advanced BaseCard, a neighbour whose
                                // headpiece is advanced armor does not qualify through this slot.
                                // Its other slots can still make it flash.
                                if (!t.Headpiece.EquippedCard.bAdvancedArmor || (t.Headpiece.EquippedCard.bAdvancedArmor && BaseCard.bAdvanced))
                                {
                                    bWantToFlash = true;
                                }
                            }
                            if (t.Chestpiece != null)
                            {
                                if (!t.Chestpiece.EquippedCard.bAdvancedArmor || (t.Chestpiece.EquippedCard.bAdvancedArmor && BaseCard.bAdvanced))
                                {
                                    bWantToFlash = true;
                                }
                            }
                            if (t.Boots != null)
                            {
                                if (!t.Boots.EquippedCard.bAdvancedArmor || (t.Boots.EquippedCard.bAdvancedArmor && BaseCard.bAdvanced))
                                {
                                    bWantToFlash = true;
                                }
                            }
                            if (t.Shield != null)
                            {
                                if (!t.Shield.EquippedCard.bAdvancedArmor || (t.Shield.EquippedCard.bAdvancedArmor && BaseCard.bAdvanced))
                                {
                                    bWantToFlash = true;
                                }
                            }
                            // Weapon slots use the adept flags instead of the advanced-armor
                            // flags. Otherwise the rule is the same.
                            if (t.Weapon1 != null)
                            {
                                if (!t.Weapon1.EquippedCard.bAdeptWeapon || (t.Weapon1.EquippedCard.bAdeptWeapon && BaseCard.bAdept))
                                {
                                    bWantToFlash = true;
                                }
                            }
                            if (t.Weapon2 != null)
                            {
                                if (!t.Weapon2.EquippedCard.bAdeptWeapon || (t.Weapon2.EquippedCard.bAdeptWeapon && BaseCard.bAdept))
                                {
                                    bWantToFlash = true;
                                }
                            }
                        }

                        // bAnyNeighbor records whether any square was flashed. Together with
                        // Sending it chooses the guide text, and if both are false the press only
                        // plays an error sound.
                        if (bWantToFlash)
                        {
                            GridManager.Instance.FlashAllySquare(t.Row, t.Col, false);
                            bAnyNeighbor = true;
                        }
                    }
                }

                //what should guide say?
                if (Sending || bAnyNeighbor)
                {
                    // Three cases give three guide texts: able to give and to reach a neighbour,
                    // only a neighbour, or only an item to give.
                    if (Sending && bAnyNeighbor)
                        GridManager.Instance.goGuidePlate.GetComponent<TxtUpdate>().updateText("Pass an item or select a unit to pass an item.");
                    else if (bAnyNeighbor)
                        GridManager.Instance.goGuidePlate.GetComponent<TxtUpdate>().updateText("Select a unit to pass an item.");
                    else if (Sending && !bAnyNeighbor)
                        GridManager.Instance.goGuidePlate.GetComponent<TxtUpdate>().updateText("Select an item to pass to a unit.");
                    GridManager.Instance.goGuidePlate.animation.Play("GuidePlateIn"); // make visible and play animation
                    TokenManager.Instance.AbilityStarted(true, false);
                    // The origin is reset to -1 and MovesMade to 0, so opening pass mode records
                    // neither a move nor any spent points.
                    OriginCol = OriginRow = -1;
                    MovesMade = 0; //this will prevent the default end-of-activation costing four Act Points
                }
                else
                {
                    // With nothing to give and no neighbour to receive, only the error sound
                    // plays. Sending and Receiving stay as set above.
                    AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                }
            }
        }
    }

    /// <summary>
    /// Linear scan of Abilities. It returns true only if an entry of this type is still marked
    /// activated. Expired entries still in the list do not count.
    /// </summary>
    public bool IsAbilityActive(int nType)
    {
        foreach (Ability a in Abilities)
        {
            if (a.nType == nType && a.bActivated)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Removes at most one entry of nType. The entry must be activated with zero turns left, unless
    /// bRemove forces the first match of the type to go.
    /// </summary>
    public void RemoveAbility(int nType, bool bRemove = false) //so OnTurnStart() can remove expired guard
    {
        int n = -1;
        foreach (Ability a in Abilities)
        {
            if (a.nType == nType)
            {
                // The index is saved and the loop broken, and removal happens after the loop.
                // Calling RemoveAt inside the foreach would change the list during enumeration and
                // throw.
                if ((a.bActivated && a.nTurns == 0) || bRemove)
                {
                    n = Abilities.IndexOf(a);
                    break;
                }
            }
        }

        // If nothing matched, n stays -1 and the list is left unchanged.
        if (n != -1)
        {
            Abilities.RemoveAt(n);
        }
    }

    /// <summary>
    /// Builds a new activated entry and applies the immediate effect for its type. Nothing checks
    /// for an entry of the same type already in the list, so repeated calls stack. Types with no
    /// branch here keep whatever nTurns a new Ability starts with.
    /// </summary>
    public void activateAbility(int nType, int nTurns = 0)
    {
        Ability a = new Ability();
        a.nType = nType;
        a.bActivated = true;

        // Fortify adds 3 to sArmorMod. deactivateAbility subtracts the same 3 when the entry ends,
        // so the two must stay paired.
        if (nType == (int)Ability.enAbility.FORTIFY)
        {
            sArmorMod += 3;
            FortifyShield.particleSystem.Play();
            // nTurns 0 means "use the default of 1". Any other value sets the duration directly.
            if (nTurns != 0)
                a.nTurns = nTurns;
            else
                a.nTurns = 1;
        }

        else if (nType == (int)Ability.enAbility.FERVOR)
        {
            if (nTurns != 0)
                a.nTurns = nTurns;
            else
                a.nTurns = 1;
        }


        else if (nType == 11) // second wind
        { 
            if (nTurns != 0)
                a.nTurns = nTurns;
            else
                a.nTurns = 1;
        }
        else if (nType == (int)Ability.enAbility.FRONT_FLIP) // front flip
        {
            // Front Flip, Sweep Attack, Bomb Assault and Liven Up always last 1 turn; the nTurns
            // argument is ignored for them.
            a.nTurns = 1;
        }
        else if (nType == (int)Ability.enAbility.SWEEP_ATTACK) //sweep attack
        {
            a.nTurns = 1;
        }
        else if (nType == (int)Ability.enAbility.GIANT_BOMB) // bomb assault
        {
            a.nTurns = 1;
        }
        else if (nType == (int)Ability.enAbility.LIVEN_UP) // liven up
        {
            a.nTurns = 1;
            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Liven Up Mandolin") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
            // Every token on the caster's side has bLivened cleared, so each one can be livened
            // again.
            if (bPlayerOwned)
            {
                foreach (Token t in TokenManager.Instance.PlayerTokens)
                {
                    t.bLivened = false;
                }
            }
            else
            {
                foreach (Token t in TokenManager.Instance.EnemyTokens)
                {
                    t.bLivened = false;
                }
            }
        }

        else if (nType == (int)Ability.enAbility.PRESSURE)
        {
            // Pressure ends this token's movement at once, marks it as having attacked or
            // defended, and sets Pressurized.
            MovesLeft = 0;
            AttackedOrDefended(true);
            Pressurized = true;
        }

        // The grid is redrawn before the entry is added, and stats are printed after.
        GridManager.Instance.refreshSquares();
        Abilities.Add(a);
        TokenManager.Instance.PrintStats(0, null);
    }

    /// <summary>
    /// Counts an entry down by one turn and reports whether the caller should remove it. It returns
    /// true once the effect has been undone, or if nTurns had already passed zero. bPurge ends the
    /// effect even with turns left. Types with no branch here, such as Pierce, Heal and Pressure,
    /// always return false.
    /// </summary>
    public bool deactivateAbility(Ability abi, bool bPurge = false)
    {
        if (abi.nType == (int)Ability.enAbility.FORTIFY) // fortify shield
        {
            // Example: an entry with nTurns 1 drops to 0, so the armor bonus and shield effect end
            // and true is returned. With nTurns 2 it drops to 1 and false is returned, unless
            // purging.
            abi.nTurns--;
            // An entry already at zero goes below it and is reported for removal without undoing
            // the armor a second time.
            if (abi.nTurns < 0)
                return true;

            if (abi.nTurns == 0 || bPurge)
            {
                abi.bActivated = false;
                sArmorMod -= 3;

                FortifyShield.particleSystem.Stop();
                return true;
            }
        }
        else if (abi.nType == (int)Ability.enAbility.FERVOR || abi.nType == (int)Ability.enAbility.FRONT_FLIP || abi.nType == (int)Ability.enAbility.SWEEP_ATTACK || abi.nType == (int)Ability.enAbility.GIANT_BOMB || abi.nType == 11)
        {
            // These types hold no stat change, so ending them only clears bActivated. Fervor also
            // stops its particle effect.
            abi.nTurns--;
            if (abi.nTurns < 0)
                return true;

            if (abi.nTurns == 0 || bPurge)
            {
                if (abi.nType == (int)Ability.enAbility.FERVOR)
                    Fervor.particleSystem.Stop();
                
                abi.bActivated = false;
                return true;
            }
        }

        else if (abi.nType == (int)Ability.enAbility.COGNITION) // turncloak
        {
            // Cognition swaps the owner of the affected token when it ends. The token returns to
            // the side opposite its current bPlayerOwned.
            abi.nTurns--;
            if (abi.nTurns < 0)
                return true;

            if (abi.nTurns == 0 || bPurge)
            {
                Turncloak = false;
                // bPlayerOwned is flipped first, then the token moves between TokenManager's
                // lists. Going to the enemy side uses addEnemyToken.
                if (bPlayerOwned)
                {
                    bPlayerOwned = false;
                    TokenManager.Instance.PlayerTokens.Remove(this);
                    TokenManager.Instance.addEnemyToken(this);
                }
                else
                {
                    bPlayerOwned = true;
                    TokenManager.Instance.EnemyTokens.Remove(this);
                    // Coming back to the player, the ReptileBrain count is lowered and the
                    // component is destroyed at once, so this token no longer has a ReptileBrain
                    // once the swap completes.
                    ReptileBrain.nCreated--;
                    TokenManager.Instance.PlayerTokens.Add(this);
                    DestroyImmediate(gameObject.GetComponent<ReptileBrain>());
                }

                // SwitchedSides is raised only for a normal expiry, not when the swap happens
                // during a purge.
                if(!bPurge)
                    TokenManager.Instance.SwitchedSides = true;

                // startOfTurn(true) runs after the side change, so the token starts its turn on
                // the side it now belongs to.
                startOfTurn(true);
                CognitionSwirl.particleSystem.Stop();
                return true;
            }
        }
        else if (abi.nType == (int)Ability.enAbility.KISS) // mistletoe kiss
        {
            // Kiss has no below-zero check. It ends only when nTurns reaches exactly 0 or on
            // purge, and then restores MovesLeft from getMovement(true).
            abi.nTurns--;

            if (abi.nTurns == 0 || bPurge)
            {
                Kissed = false;

                StunHearts.particleSystem.Stop();
                StunHearts.particleSystem.Clear();
                if (bPlayerOwned) { healthBar.PlayerHealthBar(); }
                else { healthBar.EnemyHealthBar(); }

                // The health bar style is reset to match current ownership before movement points
                // are restored.
                MovesLeft = getMovement(true);
                return true;
            }
        }
        else if (abi.nType == (int)Ability.enAbility.LIVEN_UP) // liven up
        {
            abi.nTurns--;
            if (abi.nTurns < 0)
                return true;

            if (abi.nTurns == 0 || bPurge)
            {
                abi.bActivated = false;
                // When Liven Up ends, every token on the caster's side, this one included, has
                // MovesLeft reset to getMovement(true).
                if (bPlayerOwned)
                {
                    foreach (Token t in TokenManager.Instance.PlayerTokens)
                    {
                        t.MovesLeft = t.getMovement(true);
                    }
                }
                else
                {
                    foreach (Token t in TokenManager.Instance.EnemyTokens)
                    {
                        t.MovesLeft = t.getMovement(true);
                    }
                }
                return true;
            }
        }


        // Reached when an entry still has turns left, or when its type has no branch above. The
        // caller keeps the entry.
        return false;
    }

    //it's tempting to believe that you can not accidentally purge it if things are exactly in the order of what gets put into skills when something happens,
    //however that would be unwise, always purge in sequence
    private void purgeSkills(bool bBoth = false)
    {
        // Clears timed abilities and skills. With bBoth false, only Cognition, Kiss and type 11
        // abilities are force-ended, and only negative skills are removed. With bBoth true, every
        // ability is purged and every skill is removed with its stat changes reversed. The
        // unstable-damage countdown is cleared in every case.
        sUnstableDamage = 0; // reset countdown

        // Each of these entries is ended through deactivateAbility with purge set. A Cognition
        // entry therefore returns the token to its other side here.
        if (!bBoth)
        {
            for (int i = 0; i < Abilities.Count; i++)
            {
                Ability abi = (Ability)Abilities[i];
                if (abi.nType == (int)Ability.enAbility.COGNITION || abi.nType == (int)Ability.enAbility.KISS || abi.nType == 11) // turncloak, mistletoe or second wind
                {
                    bool bRemove = deactivateAbility(abi, true);
                    if (bRemove)
                    {
                        // After RemoveAt, i is decremented so the entry that moved into slot i is
                        // not skipped.
                        Abilities.RemoveAt(i);
                        i--;
                    }
                }
            }
        }
        else
        {
            // Every entry is purged, but only those for which deactivateAbility returns true are
            // removed. Types it does not handle stay in the list.
            for (int i = 0; i < Abilities.Count; i++)
            {
                Ability abi = (Ability)Abilities[i];
                bool bRemove = deactivateAbility(abi, true);
                if (bRemove)
                {
                    Abilities.RemoveAt(i);
                    i--;
                }
            }
        }

        // The index is decremented after each removal, just as in the ability loops above.
        for (int i = 0; i < Skills.Count; i++)
        {
            Skill sk = (Skill)Skills[i];
            
            if (!bBoth)
            {
                // Without bBoth only negative skills are undone and removed; positive ones stay.
                if (sk.bNegative)
                {
                    // A movement-down skill of 2 lowers sMovDebuff by 2 and gives 2 moves back.
                    // For example, MovesLeft goes from 1 to 3.
                    if (sk.SkillCard.sMovementDown > 0)
                    {
                        sMovDebuff -= sk.SkillCard.sMovementDown;
                        MovesLeft += sk.SkillCard.sMovementDown;
                    }
                    if (sk.SkillCard.csName.Equals("C-Clamp"))
                    {
                        Clamped = false;
                        IsDefending = false;
                        this.GetComponent<tk2dSprite>().SetSprite(BaseCard.csName);
                    }
                    // The attack and accuracy debuffs are reversed only when the skill lowers
                    // both.
                    if (sk.SkillCard.sReduceAttack > 0 && sk.SkillCard.sReduceAccuracy > 0)
                    {
                        sAttackDebuff -= sk.SkillCard.sReduceAttack;
                        sAccuracyDebuff -= sk.SkillCard.sReduceAccuracy;
                    }
                    // no armor reducing skills
                    Cooking = false;
                    GreaseFlames.particleSystem.Stop();
                    Crushed = false;
                    CrushingGears.particleSystem.Stop();
                    sUnstableDamage = 0;
                    BoilerSteam.particleSystem.Stop();
                    Slicked = false;
                    OilDrops.particleSystem.Stop();

                    // Each negative skill also clears the cooking, crushed, unstable and slicked
                    // states and stops their effects, whether or not it caused them.
                    Skills.RemoveAt(i);
                    i--;
                }
            }
            else
            {
                // movement up here
                if (sk.SkillCard.sMovementUp > 0)
                {
                    // Movement bonuses are taken back from both sMovMod and the moves still
                    // available. MovesLeft can go below zero if fewer moves remain than the bonus.
                    sMovMod -= sk.SkillCard.sMovementUp;
                    MovesLeft -= sk.SkillCard.sMovementUp;
                }
                // Movement debuffs are reversed the same way as in the negative-only path.
                if (sk.SkillCard.sMovementDown > 0)
                {
                    sMovDebuff -= sk.SkillCard.sMovementDown;
                    MovesLeft += sk.SkillCard.sMovementDown;
                }

                // special case here
                if (sk.SkillCard.csName.Equals("C-Clamp"))
                {
                    Clamped = false;
                    IsDefending = false;
                    this.GetComponent<tk2dSprite>().SetSprite(BaseCard.csName);
                }
                if (sk.SkillCard.sReduceAttack > 0 && sk.SkillCard.sReduceAccuracy > 0)
                {
                    sAttackDebuff -= sk.SkillCard.sReduceAttack;
                    sAccuracyDebuff -= sk.SkillCard.sReduceAccuracy;
                }
                if(sk.SkillCard.csName.Equals("Turtle"))
                {
                    TurtleHeal = false;
                }
                // Skill attack and accuracy bonuses are removed from the matching modifiers. Only
                // positive values are subtracted.
                if (sk.SkillCard.sSkillAttackBonus > 0)
                {
                    sAttackMod -= sk.SkillCard.sSkillAttackBonus;
                }
                if (sk.SkillCard.sSkillAccuracyBonus > 0)
                {
                    sAccuracyMod -= sk.SkillCard.sSkillAccuracyBonus;
                }

                // no armor change stuff here

                Scavenged = false;  // does not effect game immediately, only once at start of scavenge
                Scavenger.particleSystem.Stop();
                Cooking = false;
                GreaseFlames.particleSystem.Stop();
                Crushed = false;
                CrushingGears.particleSystem.Stop();
                sUnstableDamage = 0;
                BoilerSteam.particleSystem.Stop();
                Slicked = false;
                OilDrops.particleSystem.Stop();
                ProNegative = false; // does not effect game immediately, only once at start of crazy like a fox
                // Every skill is removed in this path, positive and negative alike.
                Skills.RemoveAt(i);
                i--;
            }
        }

        // The grid is redrawn and abilities are recounted once all entries and skills have been
        // processed.
        GridManager.Instance.refreshSquares();
        countAbilities();
    }
}
