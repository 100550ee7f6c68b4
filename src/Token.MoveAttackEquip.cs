using UnityEngine;
using System;
using System.Collections;

public partial class Token : MonoBehaviour
{
	/// <summary>
	/// Does nothing when the unit is Slicked: it neither moves nor attacks.
	/// </summary>
	private IEnumerator MoveAndAttackTarget(Token currToken, Token currTarget)
	{
		if(currToken.Slicked)
		{
			yield break;
		}

		// All row/column variables use -1 to mean "no square chosen yet", which the check after
		// the search relies on.
		int nRow = -1;
		int nCol = -1;
		int nBestRow = -1;
		int nBestCol = -1;
		int nMovesTaken = -1;
		// The bound is one above the remaining moves so that a square reachable with exactly
		// MovesLeft steps still passes the strict < test. For example, with 3 moves left the bound
		// is 4: a path of 3 is accepted and a path of 4 is rejected. With 0 moves left, only a
		// path count of 0 passes.
		int nBestMoves = currToken.MovesLeft + 1; // So if 0 moves left (-1 + 1), we can attack

		// First check if enemy is not in attack range mode (see Weapon 'Tool')
		// This mode encompasses turret and harbinger for now

		if(!currToken.bAttackAnyDir)
		{
			// else, the enemy can be engaged only on clear adjacent (not diagonal) spaces or and empty space next to another unit with LOS
			if( (currTarget.Row + 1 >= 0 && currTarget.Row + 1 < GridManager.ROWS) && GridManager.Instance.canMove(currTarget.Row + 1, currTarget.Col) && GridManager.Instance.canAttack(currTarget.Row, currTarget.Col, currTarget.Row + 1, currTarget.Col, currToken.sRange, currToken.bAttackAnyDir) )
			{
				// check for free adjacent square
				nRow = currTarget.Row + 1;
				nCol = currTarget.Col;
				// Each candidate must be inside the 7-row by 9-column board, free to move into,
				// and able to attack the target from there. Only then is its path cost compared.
				nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
				// The test is strict, so on a tie the square checked earlier wins. Changing the
				// order of these blocks changes which square is picked.
				if(nMovesTaken < nBestMoves)
				{
					nBestMoves = nMovesTaken;
					nBestRow = nRow;
					nBestCol = nCol;
				}
			}
			if( (currTarget.Row - 1 >= 0 && currTarget.Row - 1 < GridManager.ROWS) && GridManager.Instance.canMove(currTarget.Row - 1, currTarget.Col) && GridManager.Instance.canAttack(currTarget.Row, currTarget.Col, currTarget.Row - 1, currTarget.Col, currToken.sRange, currToken.bAttackAnyDir))
			{
				nRow = currTarget.Row - 1;
				nCol = currTarget.Col;
				nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
				if(nMovesTaken < nBestMoves)
				{
					nBestMoves = nMovesTaken;
					nBestRow = nRow;
					nBestCol = nCol;
				}
			}
			if( (currTarget.Col - 1 >= 0 && currTarget.Col - 1 < GridManager.COLS) && GridManager.Instance.canMove(currTarget.Row, currTarget.Col - 1) && GridManager.Instance.canAttack(currTarget.Row, currTarget.Col, currTarget.Row, currTarget.Col - 1, currToken.sRange, currToken.bAttackAnyDir))
			{
				nRow = currTarget.Row;
				nCol = currTarget.Col - 1;
				nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
				if(nMovesTaken < nBestMoves)
				{
					nBestMoves = nMovesTaken;
					nBestRow = nRow;
					nBestCol = nCol;
				}
			}
			if( (currTarget.Col + 1 >= 0 && currTarget.Col + 1 < GridManager.COLS) && GridManager.Instance.canMove(currTarget.Row, currTarget.Col + 1) && GridManager.Instance.canAttack(currTarget.Row, currTarget.Col, currTarget.Row, currTarget.Col + 1, currToken.sRange, currToken.bAttackAnyDir))
			{
				nRow = currTarget.Row;
				nCol = currTarget.Col + 1;
				nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
				if(nMovesTaken < nBestMoves)
				{
					nBestMoves = nMovesTaken;
					nBestRow = nRow;
					nBestCol = nCol;
				}
			}
		}
		else	// For Tank/Turret, diag attacks allowed with any unobstructed clear space
		{
			// square diag
			if( (currTarget.Row + 1 >= 0 && currTarget.Row + 1 < GridManager.ROWS) && (currTarget.Col + 1 >= 0 && currTarget.Col + 1 < GridManager.COLS) && GridManager.Instance.canMove(currTarget.Row + 1, currTarget.Col + 1) && GridManager.Instance.canAttack(currTarget.Row, currTarget.Col, currTarget.Row + 1, currTarget.Col + 1, currToken.sRange, currToken.bAttackAnyDir) )
			{
				// check for free adjacent square
				nRow = currTarget.Row + 1;
				nCol = currTarget.Col + 1;
				// In this branch the diagonal squares are checked before the orthogonal ones, so a
				// diagonal square wins any tie in path cost.
				nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
				if(nMovesTaken < nBestMoves)
				{
					nBestMoves = nMovesTaken;
					nBestRow = nRow;
					nBestCol = nCol;
				}
			}
			if( (currTarget.Row - 1 >= 0 && currTarget.Row - 1 < GridManager.ROWS) && (currTarget.Col - 1 >= 0 && currTarget.Col - 1 < GridManager.COLS) && GridManager.Instance.canMove(currTarget.Row - 1, currTarget.Col - 1) && GridManager.Instance.canAttack(currTarget.Row, currTarget.Col, currTarget.Row - 1, currTarget.Col - 1, currToken.sRange, currToken.bAttackAnyDir))
			{
				nRow = currTarget.Row - 1;
				nCol = currTarget.Col - 1;
				nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
				if(nMovesTaken < nBestMoves)
				{
					nBestMoves = nMovesTaken;
					nBestRow = nRow;
					nBestCol = nCol;
				}
			}
			if( (currTarget.Row + 1 >= 0 && currTarget.Row + 1 < GridManager.ROWS) && (currTarget.Col - 1 >= 0 && currTarget.Col - 1 < GridManager.COLS) && GridManager.Instance.canMove(currTarget.Row + 1, currTarget.Col - 1) && GridManager.Instance.canAttack(currTarget.Row, currTarget.Col, currTarget.Row + 1, currTarget.Col - 1, currToken.sRange, currToken.bAttackAnyDir))
			{
				nRow = currTarget.Row + 1;
				nCol = currTarget.Col - 1;
				nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
				if(nMovesTaken < nBestMoves)
				{
					nBestMoves = nMovesTaken;
					nBestRow = nRow;
					nBestCol = nCol;
				}
			}
			if( (currTarget.Row - 1 >= 0 && currTarget.Row - 1 < GridManager.ROWS) && (currTarget.Col + 1 >= 0 && currTarget.Col + 1 < GridManager.COLS) && GridManager.Instance.canMove(currTarget.Row - 1, currTarget.Col + 1) && GridManager.Instance.canAttack(currTarget.Row, currTarget.Col, currTarget.Row - 1, currTarget.Col + 1, currToken.sRange, currToken.bAttackAnyDir))
			{
				nRow = currTarget.Row - 1;
				nCol = currTarget.Col + 1;
				nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
				if(nMovesTaken < nBestMoves)
				{
					nBestMoves = nMovesTaken;
					nBestRow = nRow;
					nBestCol = nCol;
				}
			}
			// other 4 adj spaces
			if( (currTarget.Row + 1 >= 0 && currTarget.Row + 1 < GridManager.ROWS) && GridManager.Instance.canMove(currTarget.Row + 1, currTarget.Col) && GridManager.Instance.canAttack(currTarget.Row, currTarget.Col, currTarget.Row + 1, currTarget.Col, currToken.sRange, currToken.bAttackAnyDir) )
			{
				// check for free adjacent square
				nRow = currTarget.Row + 1;
				nCol = currTarget.Col;
				nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
				if(nMovesTaken < nBestMoves)
				{
					nBestMoves = nMovesTaken;
					nBestRow = nRow;
					nBestCol = nCol;
				}
			}
			if( (currTarget.Row - 1 >= 0 && currTarget.Row - 1 < GridManager.ROWS) && GridManager.Instance.canMove(currTarget.Row - 1, currTarget.Col) && GridManager.Instance.canAttack(currTarget.Row, currTarget.Col, currTarget.Row - 1, currTarget.Col, currToken.sRange, currToken.bAttackAnyDir))
			{
				nRow = currTarget.Row - 1;
				nCol = currTarget.Col;
				nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
				if(nMovesTaken < nBestMoves)
				{
					nBestMoves = nMovesTaken;
					nBestRow = nRow;
					nBestCol = nCol;
				}
			}
			if( (currTarget.Col - 1 >= 0 && currTarget.Col - 1 < GridManager.COLS) && GridManager.Instance.canMove(currTarget.Row, currTarget.Col - 1) && GridManager.Instance.canAttack(currTarget.Row, currTarget.Col, currTarget.Row, currTarget.Col - 1, currToken.sRange, currToken.bAttackAnyDir))
			{
				nRow = currTarget.Row;
				nCol = currTarget.Col - 1;
				nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
				if(nMovesTaken < nBestMoves)
				{
					nBestMoves = nMovesTaken;
					nBestRow = nRow;
					nBestCol = nCol;
				}
			}
			if( (currTarget.Col + 1 >= 0 && currTarget.Col + 1 < GridManager.COLS) && GridManager.Instance.canMove(currTarget.Row, currTarget.Col + 1) && GridManager.Instance.canAttack(currTarget.Row, currTarget.Col, currTarget.Row, currTarget.Col + 1, currToken.sRange, currToken.bAttackAnyDir))
			{
				nRow = currTarget.Row;
				nCol = currTarget.Col + 1;
				nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
				if(nMovesTaken < nBestMoves)
				{
					nBestMoves = nMovesTaken;
					nBestRow = nRow;
					nBestCol = nCol;
				}
			}
		}
		
		// Both values stay -1 when no candidate square passed the checks or none was reachable
		// within the moves left. In that case the unit does not move or attack.
		if(nBestRow != -1 && nBestCol != -1) // if a pathway was found (esp. with zero moves activated)
		{
			// The destination is stored on the token before the path is traversed.
			currToken.DestRow = (short)nBestRow;
			currToken.DestCol = (short)nBestCol;
			
			// Yielding on the coroutine makes the attack wait until the movement has finished.
			yield return StartCoroutine(GridManager.Instance.traversePath(nBestRow, nBestCol));

			// Move the selection cursor onto the current token
			GameObject go = GameObject.Find("SelectCursor");
			if(go)
			{
				go.transform.position = TokenManager.Instance.goCurrToken.transform.position;
			}
			
			// Attack routine then
			if(GridManager.Instance.canAttack(currTarget.Row, currTarget.Col))	// can attack from new position
			{	
				AttackMe(currToken);
			}
		}
	}
	
	/// <summary>
	/// Called on the defending token, with the attacker passed in. The steps run in this order:
	/// attack, mark as attacked, clear origins, adjust movement, deselect, then check for a winner.
	/// </summary>
	public void AttackMe(Token currToken)
	{
		// Attack from either current space (to avoid attack debuffs), or just temporarily move into attack position
		currToken.attackToken(this, false, false);
		// Player unit has used its attack
		currToken.AttackedOrDefended(true);
		
		// Player has finished the attack routine for the token so clear all origins
		TokenManager.Instance.ResetOrigins(false);
		
		// Player unit has expended rest of movement
		// Unless the Token has extra attack ability (testing)
		if(currToken.BaseCard.bVigilance || (currToken.Weapon1 != null && currToken.Weapon1.EquippedCard.bVigilance) || (currToken.Weapon2 != null && currToken.Weapon2.EquippedCard.bVigilance) )
		{
			// A Vigilance unit, whether from its base card or from either weapon, keeps its
			// MovesLeft and only has MovesMade reset. Every other unit loses all remaining
			// movement.
			currToken.MovesMade = 0; // Vigilence token will still be able to move freely after attacking
		}
		else
		{
			currToken.MovesLeft = 0;
		}
		
		// Player's unit has done it's attack routine, so let's clear up any selections
		// and erase any possibility of the Attack/Move routine previously lit up from repeating itself.
		// Also checks to see if action allows the player to win
		TokenManager.Instance.deselectToken(true);
		// The winner check runs last, after all state changes from the attack have been applied.
		GridManager.Instance.checkForWinner();
	}
	
	/// <summary>
	/// Applies the item card currently selected by this token's owner. Returns true when the card
	/// was applied, or when the dual-wield choice window was opened. It also handles the opponent
	/// notification, removing the card from the hand, and the optional card draw.
	/// </summary>
	public bool equipItem()
	{
		bool bDrawCard = false;
		bool bEquipSuccessful = false;
		
		// We're here because we tried to apply an equipment token to a unit, and we
		// have to validate first if we can apply it. The token note must still know if it is
		// a player or enemy token - it is not possible to play enemy tokens on player
		// units, or player tokens on enemy controlled units.
		CardCreator.Card itemCard = null;
		// Selection slot 1 belongs to the player and slot 2 to the enemy. The card always comes
		// from the same side as this token.
		if(bPlayerOwned)
		{
			itemCard = DeckManager.Instance.getSelectedCard(1);
		}
		else
		{
			itemCard = DeckManager.Instance.getSelectedCard(2);
		}
		
		// First is our token itself an equipment?
		if(itemCard != null && itemCard.csType.Equals("Equipment"))
		{
			// Equipping check #1:
			// We can't use the equipment until the token is out for at least one turn ever
			if(bFirstTurn)
			{
				// Only the player sees the error box and hears the sound. The selection is cleared
				// for both sides.
				if (bPlayerOwned)
				{
					GameObject goError = (GameObject)Instantiate(Resources.Load("Prefabs/3MsgBox"));
					goError.transform.position = new Vector3(goError.transform.position.x, goError.transform.position.y, -22);
					goError.GetComponent<MessageBox>().SetMessage("You cannot equip a unit on the first turn it is played.");
					AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, (PlayerManager.Instance.SFXVolume/10));
				}

				// The selection is cleared on failure so the same card is not applied again on the
				// next attempt.
				if(bPlayerOwned)
				{
					DeckManager.Instance.setSelectedCard(1, null);
				}
				else
				{
					DeckManager.Instance.setSelectedCard(2, null);
				}

				return 	bEquipSuccessful;
			}
			
			// Equipping check #2:
			// Is the equiped token allowed and equippablke to the unit?
			if(itemCard.canEquip(this) == false)
			{
				// Equipping is cancelled
				if (bPlayerOwned)
				{
					AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, (PlayerManager.Instance.SFXVolume/10));
				}
				
				if(bPlayerOwned)
				{
					DeckManager.Instance.setSelectedCard(1, null);
				}
				else
				{
					DeckManager.Instance.setSelectedCard(2, null);
				}

				return 	bEquipSuccessful;
			}
			
			#region  ARMOR
			if(itemCard.csEquipmentSubType.Equals("Armor"))
			{
				// nTotalBonus counts only the card's own armour bonus. The +2 set bonuses below
				// are applied but not shown in the stat-up text.
				int nTotalBonus = 0;

				#region HEADPIECE
				if (itemCard.csWeaponSubType.Equals("Head Piece") == true)
				{
					// Remove PREVIOUSLY EQUIPPED HeadPiece!
					if(Headpiece != null)
					{
						removeEquipment(Headpiece, (int)Equipment.equipType.HELMET, false);
					}
					
					// Set bonus: +2 armour if one other armour piece is worn, and an extra +2
					// attack if both are worn. For example, with a chest piece and boots already
					// on, equipping a head piece adds +2 armour, +2 attack, and the card's own
					// armour bonus.
					if(Chestpiece != null && Boots != null)
					{
						sAttackMod += 2;
					}
					
					if(Chestpiece != null || Boots != null)
					{
						sArmorMod += 2;
					}

					Headpiece = new Equipment();
					Headpiece.EquippedCard = itemCard;
					
					sArmorMod += Headpiece.EquippedCard.sArmorBonus;
					nTotalBonus += Headpiece.EquippedCard.sArmorBonus;
					
					// Accuracy from a head piece is added only when the bonus is positive.
					if(Headpiece.EquippedCard.sAccuracyBonus > 0)
					{
						sAccuracyMod += Headpiece.EquippedCard.sAccuracyBonus;
					}
					
					bEquipSuccessful = true;
				}
				#endregion
				#region CHESTPIECE
				if (itemCard.csWeaponSubType.Equals("Chest Piece") == true)
				{
					// Remove PREVIOUSLY EQUIPPED Chestpiece!
					if(Chestpiece != null)
					{
						removeEquipment(Chestpiece, (int)Equipment.equipType.CHEST, false);
					}
					
					if(Headpiece != null && Boots != null)
					{
						sAttackMod += 2;
					}
					
					if(Headpiece != null || Boots != null)
					{
						sArmorMod += 2;
					}
					
					Chestpiece = new Equipment();
					Chestpiece.EquippedCard = itemCard;
					
					sArmorMod += Chestpiece.EquippedCard.sArmorBonus;
					nTotalBonus += Chestpiece.EquippedCard.sArmorBonus;
					
					bEquipSuccessful = true;
				}
				#endregion
				#region BOOTS
				if (itemCard.csWeaponSubType.Equals("Boots") == true)
				{
					// Remove PREVIOUSLY EQUIPPED Boots!
					if(Boots != null)
					{
						removeEquipment(Boots, (int)Equipment.equipType.FEET, false);
					}
					
					if(Chestpiece != null && Headpiece != null)
					{
						sAttackMod += 2;
					}
					
					if(Chestpiece != null || Headpiece != null)
					{
						sArmorMod += 2;
					}
					
					Boots = new Equipment();
					Boots.EquippedCard = itemCard;
					
					sArmorMod += Boots.EquippedCard.sArmorBonus;
					nTotalBonus += Boots.EquippedCard.sArmorBonus;

					// Jaeger Bonus AND it no longer givs +2 white atk to all turret units in play
					// by its presence on a unit. now just applies on the +2 accuracy only
					if(Boots.EquippedCard.sAccuracyDeBuffOnOpponents > 0)
					{
						// +2 debuff in place for range weapon
						sAccuracyDebuff += Boots.EquippedCard.sAccuracyDeBuffOnOpponents;

						// Add the movement bonus
						sMovMod += Boots.EquippedCard.sMovementBonus;
					}
					
					bEquipSuccessful = true;
				}
				#endregion

				#region SHIELD
				if (itemCard.csWeaponSubType.Equals("Shield") == true)
				{
					// Remove PREVIOUSLY EQUIPPED Shield!
					if(Shield != null || (DualWield == true && Weapon2 != null) )
					{
						if(Shield != null)
						{
							removeEquipment(Shield, (int)Equipment.equipType.SHIELD, false);
						}
						else
						{
							// Remove Weapon in DW slot
							removeEquipment(Weapon2, (int)Equipment.equipType.WEAPON2, false);
						}
					}
					
					Shield = new Equipment();
					Shield.EquippedCard = itemCard;
					
					sArmorMod += Shield.EquippedCard.sArmorBonus;
					nTotalBonus += Shield.EquippedCard.sArmorBonus;
					
					// Arcbrand card gives its Atk/Acc/Mov/HP bonuses to all allied units (hallowed)
					if(Shield.EquippedCard.sCardNumber == 75)
					{
						if(bPlayerOwned)
						{
							foreach(Token t in TokenManager.Instance.PlayerTokens)
							{
								t.sAttackMod += Shield.EquippedCard.sAttackBonus;
								t.sAccuracyMod += Shield.EquippedCard.sAccuracyBonus;
								t.sMovMod += Shield.EquippedCard.sMovementBonus;
								t.MovesLeft += Shield.EquippedCard.sMovementBonus;
								t.sMaxHP += Shield.EquippedCard.sHealthPoints;
								t.sCurrHP = t.sMaxHP;
								t.HealthChanged();
								
								t.Ups.particleSystem.Play();

								// set hallowed, just in case well, you know...
								t.Hallowed = true;
							}
						}
						else
						{
							foreach(Token t in TokenManager.Instance.EnemyTokens)
							{
								t.sAttackMod += Shield.EquippedCard.sAttackBonus;
								t.sAccuracyMod += Shield.EquippedCard.sAccuracyBonus;
								t.sMovMod += Shield.EquippedCard.sMovementBonus;
								t.MovesLeft += Shield.EquippedCard.sMovementBonus;
								t.sMaxHP += Shield.EquippedCard.sHealthPoints;
								t.sCurrHP = t.sMaxHP;
								t.HealthChanged();
								
								t.Ups.particleSystem.Play();

								// set hallowed, just in case well, you know...
								t.Hallowed = true;
							}
						}
						// Squares are refreshed because the movement and attack changes can alter
						// which squares are lit up.
						GridManager.Instance.refreshSquares(); // just in case our arcbrand unit has a turtle, kinetic strikers can move and then fire, etc.
					}
					
					// The shield unlocks Weapon1's sword-and-shield attack bonus. This bonus is
					// not added to the displayed total.
					if(Weapon1 != null && Weapon1.EquippedCard.sSnSATKBonus > 0)
					{
						sAttackMod += Weapon1.EquippedCard.sSnSATKBonus;
					}

					bEquipSuccessful = true;
				}
				#endregion

				if(bEquipSuccessful)
				{
					GameObject goTxt = (GameObject)Instantiate(Resources.Load("Prefabs/Txt StatUp"));
					goTxt.transform.position = new Vector3(transform.position.x, transform.position.y, -5);
					goTxt.GetComponent<TxtUpdate>().updateText("+"+ nTotalBonus.ToString());
					
					// The draw itself happens later, after the card has been removed from the
					// hand.
					if(itemCard.bDrawCardWhenPlayed == true)	// Earl Grey, Hot Cake
					{
						bDrawCard = true;
					}
				}
			}
			#endregion
			
			if(itemCard.csEquipmentSubType.Equals("Collar") == true)
			{
				#region AMULET
				int nAmuletBonus = 0;
				if(Headpiece != null)
				{
					// first restore original attacks due to bomb effect
					// if headpiece is equipped, and is a collar (or collarless armor, but that isnt allowed off a collar token)
					sArmorMod -= (short)(Headpiece.EquippedCard.sArmorBonus - Headpiece.ArmorBonus);
					sAttackMod -= (short)(Headpiece.EquippedCard.sAttackBonus - Headpiece.AttackBonus);
				}

				Headpiece = new Equipment();
				Headpiece.EquippedCard = itemCard;
				
				// add the random bonus to either attack or armor
				nAmuletBonus = Headpiece.EquippedCard.sRandomAttackDefenseBonus;
				int nPos = -1;
				
				if(bPlayerOwned)
				{
					// Next(0, 2) returns 0 or 1. Each side draws from its own generator.
					nPos = TokenManager.Instance.PlayerRNG.Next(0, 2);
				}
				else
				{
					nPos = TokenManager.Instance.EnemyRNG.Next(0, 2);
				}
				
				if(nPos == 0)
				{
					// The chosen bonus is written into the card's own field so that removal can
					// subtract the same amount. Only the field for the chosen stat is written.
					Headpiece.EquippedCard.sAttackBonus = (short)nAmuletBonus;	// record this, so when collar removed, we can take it off the token atk total
					sAttackMod += (short)nAmuletBonus;
				}
				else if(nPos == 1)
				{
					Headpiece.EquippedCard.sArmorBonus = (short)nAmuletBonus;
					sArmorMod += (short)nAmuletBonus;
				}

				bEquipSuccessful = true;
				
				if(bEquipSuccessful)
				{
					GameObject goTxt = (GameObject)Instantiate(Resources.Load("Prefabs/Txt StatUp"));
					goTxt.transform.position = new Vector3(transform.position.x, transform.position.y, -5);
					goTxt.GetComponent<TxtUpdate>().updateText("+"+ nAmuletBonus.ToString());
				}
				#endregion
			}
			
			if(itemCard.csEquipmentSubType.Equals("Weapon") == true)
			{
				int nTotalBonus = 0;

				#region WEAPON1
				// Three cases are handled here. A single-slot unit replaces Weapon1. A dual-wield
				// unit with a free second slot fills Weapon2. A dual-wield unit with both slots
				// full is asked which weapon to drop.
				if(Weapon1 != null && DualWield == false)
				{
					// Remove PREVIOUSLY EQUIPPED Weapon!
					removeEquipment(Weapon1, (int)Equipment.equipType.WEAPON1, false);
				}
				else if(Weapon1 != null && DualWield == true && Weapon2 == null)	// add to slot 3
				{
					// Remove shield
					if(Shield != null)
					{
						removeEquipment(Shield, (int)Equipment.equipType.SHIELD, false);
					}
					
			// Weapon2 slot is empty, and unit has multiple weapon slots. We use all the same calcs.
			// as before but applyingthem to Weapon2 rather than Weapon1.
			
					Weapon2 = new Equipment();
					Weapon2.EquippedCard = itemCard;
					
					// A range bonus applies only to a Range weapon on a unit that has Bow. Eagle
					// Eye adds a further +1. For example, a +1 range card on an Eagle Eye unit
					// gives +2.
					if(itemCard.csWeaponSubType.Equals("Range") && Bow)	// ie bow
					{
						sRangeMod += Weapon2.EquippedCard.sRangeBonus;
						if(BaseCard.bEagleEye)
						{
							sRangeMod += 1;
						}
						// Squares are refreshed so the changed range is shown at once.
						GridManager.Instance.refreshSquares();
					}
					if(itemCard.csWeaponSubType.Equals("Explosive"))
					{
						// Gambit! ability for flyers, homunculi and comani with explosives
						if(BaseCard.bFlying || BaseCard.bHomunculus || BaseCard.bComani)
						{
							// GB is set only for Explosive weapons on Flying, Homunculus or Comani
							// units.
							GB = true;
						}
					}
					
					// Armour from the weapon card is applied but not counted in the displayed
					// total, which reflects attack only.
					sAttackMod += Weapon2.EquippedCard.sAttackBonus;
					sArmorMod += Weapon2.EquippedCard.sArmorBonus;
					sAccuracyMod += Weapon2.EquippedCard.sAccuracyBonus;
					nTotalBonus += Weapon2.EquippedCard.sAttackBonus;
					
					// Class based atk bonuses
					if(Weapon2.EquippedCard.bKnightBonusAttack == true
					   || Weapon2.EquippedCard.bRogueBonusAttack == true
					   || Weapon2.EquippedCard.bEngineerBonusAttack == true
					   || Weapon2.EquippedCard.bCommonerBonusAttack == true
					   || Weapon2.EquippedCard.bComaniBonusAttack == true
					   || Weapon2.EquippedCard.bLancerBonusAttack == true
					   || Weapon2.EquippedCard.bHomunculusBonusAttack == true
					   || Weapon2.EquippedCard.bWitchBonusAttack == true)
					{
						
						// Single class bonus
						if(Weapon2.EquippedCard.bComaniBonusAttack == true && BaseCard.bComani == true)
						{
							sAttackMod += Weapon2.EquippedCard.sClassAttackBonus;
							nTotalBonus += Weapon2.EquippedCard.sClassAttackBonus;
						}
						if(Weapon2.EquippedCard.bCommonerBonusAttack == true && BaseCard.bCommoner == true)
						{
							sAttackMod += Weapon2.EquippedCard.sClassAttackBonus;
							nTotalBonus += Weapon2.EquippedCard.sClassAttackBonus;
						}
						if(Weapon2.EquippedCard.bEngineerBonusAttack == true && BaseCard.bEngineer == true)
						{
							sAttackMod += Weapon2.EquippedCard.sClassAttackBonus;
							nTotalBonus += Weapon2.EquippedCard.sClassAttackBonus;
						}
						if(Weapon2.EquippedCard.bHomunculusBonusAttack == true && BaseCard.bHomunculus == true)
						{
							sAttackMod += Weapon2.EquippedCard.sClassAttackBonus;
							nTotalBonus += Weapon2.EquippedCard.sClassAttackBonus;
						}
						if(Weapon2.EquippedCard.bKnightBonusAttack == true && BaseCard.bKnight == true)
						{
							sAttackMod += Weapon2.EquippedCard.sClassAttackBonus;
							nTotalBonus += Weapon2.EquippedCard.sClassAttackBonus;
						}
						if(Weapon2.EquippedCard.bLancerBonusAttack == true && BaseCard.bLancer == true)
						{
							sAttackMod += Weapon2.EquippedCard.sClassAttackBonus;
							nTotalBonus += Weapon2.EquippedCard.sClassAttackBonus;
						}
						if(Weapon2.EquippedCard.bRogueBonusAttack == true && BaseCard.bRogue == true)
						{
							sAttackMod += Weapon2.EquippedCard.sClassAttackBonus;
							nTotalBonus += Weapon2.EquippedCard.sClassAttackBonus;
						}
						if(Weapon2.EquippedCard.bWitchBonusAttack == true && BaseCard.bWitch == true)
						{
							sAttackMod += Weapon2.EquippedCard.sClassAttackBonus;
							nTotalBonus += Weapon2.EquippedCard.sClassAttackBonus;
						}
					}
					
					GameObject goTxt = (GameObject)Instantiate(Resources.Load("Prefabs/Txt StatUp"));
					goTxt.transform.position = new Vector3(transform.position.x, transform.position.y, -5);
					goTxt.GetComponent<TxtUpdate>().updateText("+"+ nTotalBonus.ToString());
					
					if(Weapon2.EquippedCard.bDrawCardWhenPlayed == true)
					{
						bDrawCard = true;
					}

					bEquipSuccessful = true;
				}
				else if(Weapon1 != null && DualWield == true && Weapon2 != null)	// Bring up DW window to decide which weapon to remove
				{
					GameObject goDWWindow = (GameObject)Instantiate(Resources.Load("Prefabs/DualWieldWindow"));
					goDWWindow.name = "DualWieldWindow";
					
					// The equip counts as successful as soon as the window opens. The card leaves
					// the hand, and the PvP message is sent before the player has chosen which
					// weapon to drop.
					bEquipSuccessful = true;
					
					goDWWindow.GetComponent<DW_Screen>().Weapon1.Init(Weapon1.EquippedCard, true);
					goDWWindow.GetComponent<DW_Screen>().Weapon2.Init(Weapon2.EquippedCard, true);
					
					// Save the new weapon to InputManager
					InputManager.Instance.DWWeapon = itemCard;
				}
				#endregion

				// This block runs whenever Weapon1 is null at this point, which includes a
				// single-slot unit once its old weapon has been cleared above.
				if(Weapon1 == null)
				{
					// Weapon1 slot is empty, or unit has only one weapon slot (DW is false, so only 1 weapon slot, weapon 1)

					Weapon1 = new Equipment();
					Weapon1.EquippedCard = itemCard;
					
					if(itemCard.csWeaponSubType.Equals("Range") && Bow)	// ie bow
					{
						sRangeMod += Weapon1.EquippedCard.sRangeBonus;
						if(BaseCard.bEagleEye)
						{
							sRangeMod += 1;
						}
						GridManager.Instance.refreshSquares();
					}
					if(itemCard.csWeaponSubType.Equals("Explosive"))
					{
						// Gambit! ability for flyers, homunculi and comani with explosives
						if(BaseCard.bFlying || BaseCard.bHomunculus || BaseCard.bComani)
						{
							GB = true;
						}
					}
					
					// add the weapon atk as is
					sAttackMod += Weapon1.EquippedCard.sAttackBonus;
					sArmorMod += Weapon1.EquippedCard.sArmorBonus;
					sAccuracyMod += Weapon1.EquippedCard.sAccuracyBonus;
					nTotalBonus += Weapon1.EquippedCard.sAttackBonus;

					// Class-based attack bonuses (munitions)
					// Atk + 2 on raven pick, necro scalpel...
					if(Weapon1.EquippedCard.bKnightBonusAttack == true
					   || Weapon1.EquippedCard.bRogueBonusAttack == true
					   || Weapon1.EquippedCard.bEngineerBonusAttack == true
					   || Weapon1.EquippedCard.bCommonerBonusAttack == true
					   || Weapon1.EquippedCard.bComaniBonusAttack == true
					   || Weapon1.EquippedCard.bLancerBonusAttack == true
					   || Weapon1.EquippedCard.bHomunculusBonusAttack == true
					   || Weapon1.EquippedCard.bWitchBonusAttack == true
					   || Weapon1.EquippedCard.bTankWeapon == true)
					{
						
						// Single class bonus
						if(Weapon1.EquippedCard.bComaniBonusAttack == true && BaseCard.bComani == true)
						{
							sAttackMod += Weapon1.EquippedCard.sClassAttackBonus;
							nTotalBonus += Weapon1.EquippedCard.sClassAttackBonus;
						}
						if(Weapon1.EquippedCard.bCommonerBonusAttack == true && BaseCard.bCommoner == true)
						{
							sAttackMod += Weapon1.EquippedCard.sClassAttackBonus;
							nTotalBonus += Weapon1.EquippedCard.sClassAttackBonus;
						}
						if(Weapon1.EquippedCard.bEngineerBonusAttack == true && BaseCard.bEngineer == true)
						{
							sAttackMod += Weapon1.EquippedCard.sClassAttackBonus;
							nTotalBonus += Weapon1.EquippedCard.sClassAttackBonus;
						}
						if(Weapon1.EquippedCard.bHomunculusBonusAttack == true && BaseCard.bHomunculus == true)
						{
							sAttackMod += Weapon1.EquippedCard.sClassAttackBonus;
							nTotalBonus += Weapon1.EquippedCard.sClassAttackBonus;
						}
						if(Weapon1.EquippedCard.bKnightBonusAttack == true && BaseCard.bKnight == true)
						{
							sAttackMod += Weapon1.EquippedCard.sClassAttackBonus;
							nTotalBonus += Weapon1.EquippedCard.sClassAttackBonus;
						}
						if(Weapon1.EquippedCard.bLancerBonusAttack == true && BaseCard.bLancer == true)
						{
							sAttackMod += Weapon1.EquippedCard.sClassAttackBonus;
							nTotalBonus += Weapon1.EquippedCard.sClassAttackBonus;
						}
						if(Weapon1.EquippedCard.bRogueBonusAttack == true && BaseCard.bRogue == true)
						{
							sAttackMod += Weapon1.EquippedCard.sClassAttackBonus;
							nTotalBonus += Weapon1.EquippedCard.sClassAttackBonus;
						}
						if(Weapon1.EquippedCard.bTankWeapon == true && BaseCard.bTank == true)
						{
							sAttackMod += Weapon1.EquippedCard.sClassAttackBonus;
							nTotalBonus += Weapon1.EquippedCard.sClassAttackBonus;
						}
						if(Weapon1.EquippedCard.bWitchBonusAttack == true && BaseCard.bWitch == true)
						{
							sAttackMod += Weapon1.EquippedCard.sClassAttackBonus;
							nTotalBonus += Weapon1.EquippedCard.sClassAttackBonus;
						}
					}

					// The sword-and-shield bonus applies only while a shield is worn, and here it
					// is included in the displayed total.
					if(Shield != null && Weapon1.EquippedCard.sSnSATKBonus > 0) // Kamikaze Explosion, atk card effect with shield equipped
					{
						sAttackMod += Weapon1.EquippedCard.sSnSATKBonus;
						nTotalBonus += Weapon1.EquippedCard.sSnSATKBonus;
					}
					
					GameObject goTxt = (GameObject)Instantiate(Resources.Load("Prefabs/Txt StatUp"));
					goTxt.transform.position = new Vector3(transform.position.x, transform.position.y, -5);
					goTxt.GetComponent<TxtUpdate>().updateText("+"+ nTotalBonus.ToString());

					if(itemCard.bDrawCardWhenPlayed == true)
					{
						bDrawCard = true;
					}
					
					bEquipSuccessful = true;
				}
			}
			
			// At this point wer're definitely equipped successfully, or we returned.
			if(bEquipSuccessful)
			{
				// The opponent is notified only in PvP and only while player 1 is the current
				// player. Messages are appended to PendingMessage with "/" ending each one.
				if(InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent)
				{
					// The token is identified by its index in PlayerTokens, so both clients must
					// keep that list in the same order. IndexOf returns -1 if the token is not in
					// the list.
					int nTokenIndex = TokenManager.Instance.PlayerTokens.IndexOf(this);
					string szSend = "TC;E;E;" + nTokenIndex + ";" + itemCard.sCardNumber + ";" + itemCard.sMutationNumber + "/";
					ClientManager.Instance.PendingMessage += szSend;
				}
				
				Ups.particleSystem.Play();
				// SFXVolume is divided by 10 to give the clip volume.
				AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Equip") as AudioClip, Vector3.one, (PlayerManager.Instance.SFXVolume/10));

				// Abilities are recounted after the stats change and before ItemsEquipped runs.
				countAbilities();
				ItemsEquipped(false, false, 0);
				
				if(bPlayerOwned)
				{
					DeckManager.Instance.getHand(1).removeCard();
				}
				else
				{
					DeckManager.Instance.getHand(2).removeCard();
				}
			}
			
			if(bDrawCard)
			{
				if(bPlayerOwned)
				{
					DeckManager.Instance.drawCard(1);
				}
				else
				{
					// In PvP the enemy side does not draw its card here.
					if(!InputManager.Instance.bPVP)
					{
						DeckManager.Instance.drawCard(2);
					}
				}
			}
		}
		
		return bEquipSuccessful;
	}
}
