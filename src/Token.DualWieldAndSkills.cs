/*
 * Equips a card into one of a token's two weapon slots and applies the selected skill card to this
 * token, with a small heal helper used by skills. DualWieldEquip first strips the slot's old
 * weapon and then adds the new card's range, attack, armor and accuracy modifiers to the token's
 * running totals. It shows the attack gain as floating text and may draw a card for the owner.
 * useSkill reads the card currently selected in the deck manager and runs every effect block whose
 * card field is set, so one card can trigger several effects in one call. Protection flags decide
 * whether an effect applies or a dispel effect plays instead. A skill with a lasting duration is
 * recorded in Skills, and the played card is then sent to discard, removed from hand and queued as
 * a network message.
 */
using UnityEngine;

//Class that acts as an instance of a playing unit on the grid.
//with most of the combat logic and skill implementation in it.
public partial class Token : MonoBehaviour
{
	//Dual wield functionality
	public void DualWieldEquip(int WeaponNum, CardCreator.Card selectedCard)
	{
		// Set by either slot branch and handled once after the branch, so the draw happens in the
		// same place for both slots.
		bool drawCardWhenPlayed = false;
		// Only used for the floating "+N" text; the real stat change goes into sAttackMod. It sums
		// the flat bonus and every class bonus that matched.
		int nAttackBonus = 0;
		//Update special ability counter if desired
		if(selectedCard.bPierce || selectedCard.bPressure || selectedCard.bFrontFlip ||
			selectedCard.bFortify || selectedCard.bSweepAttack){
			// Runs before the weapon is swapped in, whenever the card has any of these five
			// ability flags.
			countAbilities();
		}
		//Since we are dual-wielding. We remove the pre-existing equipped weapon.
		if (WeaponNum == 1) {
			// The old slot-1 weapon is removed first so its bonuses do not stack with the new
			// card's. Any WeaponNum other than 1 goes to slot 2 below.
			removeEquipment(Weapon1, (int)Equipment.equipType.WEAPON1, false);
			Weapon1 = new Equipment ();
			Weapon1.EquippedCard = selectedCard;
			
			//Range modifier part
			if (selectedCard.csWeaponSubType.Equals ("Range") && (this.Bow == true)) {
				// The range bonus applies only when both the card's subtype is "Range" and this
				// token's Bow flag is set. Eagle Eye adds one more square, so a +2 bow on an Eagle
				// Eye unit raises sRangeMod by 3.
				this.sRangeMod += Weapon1.EquippedCard.sRangeBonus;
				if (BaseCard.bEagleEye == true) {
					this.sRangeMod++;
				}
				// The grid highlights depend on sRangeMod, so they are redrawn after range
				// changes.
				GridManager.Instance.refreshSquares ();
			}
			//Check for an explosion token.
			if (selectedCard.csWeaponSubType.Equals ("Explosive")) {
				if (BaseCard.bFlying || BaseCard.bHomunculus || BaseCard.bComani) {
					// Only flying, homunculus or comani units get GB from an explosive weapon; for
					// other units the weapon is still equipped with no GB change.
					this.GB = true;
				}
			}
			//The attack and armor bonuses
			this.sAttackMod += Weapon1.EquippedCard.sAttackBonus;
			this.sArmorMod += Weapon1.EquippedCard.sArmorBonus;
			this.sAccuracyMod += Weapon1.EquippedCard.sAccuracyBonus;
			// The flat attack bonus always counts toward the displayed total, even when no class
			// bonus matches.
			nAttackBonus += Weapon1.EquippedCard.sAttackBonus;
			
			//Class attack modifiers go here.
			if ((Weapon1.EquippedCard.bKnightBonusAttack == true) || (Weapon1.EquippedCard.bRogueBonusAttack == true) || 
				(Weapon1.EquippedCard.bEngineerBonusAttack == true) || (Weapon1.EquippedCard.bCommonerBonusAttack == true) || 
				(Weapon1.EquippedCard.bComaniBonusAttack == true) || (Weapon1.EquippedCard.bLancerBonusAttack == true) ||
				(Weapon1.EquippedCard.bHomunculusBonusAttack == true) || (Weapon1.EquippedCard.bWitchBonusAttack == true)) {
				
				// Each class check is independent, so a base card with more than one matching
				// class flag gets sClassAttackBonus once per match. Example: sAttackBonus 2,
				// sClassAttackBonus 1, knight flag on both card and unit gives nAttackBonus 3.
				if ((Weapon1.EquippedCard.bComaniBonusAttack == true) && (BaseCard.bComani == true)) {
					this.sAttackMod += Weapon1.EquippedCard.sClassAttackBonus;
					nAttackBonus += Weapon1.EquippedCard.sClassAttackBonus;
				}
				if ((Weapon1.EquippedCard.bCommonerBonusAttack == true) && (BaseCard.bCommoner == true)) {
					this.sAttackMod += Weapon1.EquippedCard.sClassAttackBonus;
					nAttackBonus += Weapon1.EquippedCard.sClassAttackBonus;
				}
				if ((Weapon1.EquippedCard.bEngineerBonusAttack == true) && (BaseCard.bEngineer == true)) {
					this.sAttackMod += Weapon1.EquippedCard.sClassAttackBonus;
					nAttackBonus += Weapon1.EquippedCard.sClassAttackBonus;
				}
				if ((Weapon1.EquippedCard.bHomunculusBonusAttack == true) && (BaseCard.bHomunculus == true)) {
					this.sAttackMod += Weapon1.EquippedCard.sClassAttackBonus;
					nAttackBonus += Weapon1.EquippedCard.sClassAttackBonus;
				}
				if ((Weapon1.EquippedCard.bKnightBonusAttack == true) && (BaseCard.bKnight == true)) {
					this.sAttackMod += Weapon1.EquippedCard.sClassAttackBonus;
					nAttackBonus += Weapon1.EquippedCard.sClassAttackBonus;
				}
				if ((Weapon1.EquippedCard.bLancerBonusAttack == true) && (BaseCard.bLancer == true)) {
					this.sAttackMod += Weapon1.EquippedCard.sClassAttackBonus;
					nAttackBonus += Weapon1.EquippedCard.sClassAttackBonus;
				}
				if ((Weapon1.EquippedCard.bRogueBonusAttack == true) && (BaseCard.bRogue == true)) {
					this.sAttackMod += Weapon1.EquippedCard.sClassAttackBonus;
					nAttackBonus += Weapon1.EquippedCard.sClassAttackBonus;
				}
				if ((Weapon1.EquippedCard.bWitchBonusAttack == true) && (BaseCard.bWitch == true)) {
					this.sAttackMod += Weapon1.EquippedCard.sClassAttackBonus;
					nAttackBonus += Weapon1.EquippedCard.sClassAttackBonus;
				}
			}
			// The floating text is spawned at the token's x and y with z -5 so it draws in front
			// of the grid. Slot 1 keeps the prefab's default color.
			GameObject AttackStatUp = (GameObject)Instantiate(Resources.Load("Prefabs/Txt StatUp"));
			AttackStatUp.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -5.0f);
			AttackStatUp.GetComponent<TxtUpdate>().updateText("+"+ nAttackBonus.ToString());

			if(Weapon1.EquippedCard.bDrawCardWhenPlayed == true) {
				drawCardWhenPlayed = true;
			}
		}
		//Equipping the second weapon.
		else {
			
			// Same swap as slot 1: the current slot-2 weapon is removed before the new card is
			// stored.
			removeEquipment(Weapon2, (int)Equipment.equipType.WEAPON2, false);
			Weapon2 = new Equipment ();
			Weapon2.EquippedCard = selectedCard;
			
			//Range modifier parts
			if (selectedCard.csWeaponSubType.Equals ("Range") && (this.Bow == true)) {
				// Same range rule as slot 1: Bow must be set, and Eagle Eye adds 1.
				this.sRangeMod += Weapon2.EquippedCard.sRangeBonus;
				if (BaseCard.bEagleEye == true) {
					this.sRangeMod++;
				}
				GridManager.Instance.refreshSquares ();
			}

			//Check for explosion token
			if (selectedCard.csWeaponSubType.Equals ("Explosive")) {
				// Same explosive check as slot 1.
				if (BaseCard.bFlying || BaseCard.bHomunculus || BaseCard.bComani) {
					this.GB = true;
				}
			}
			//Modifiers on attacks and armor for equipment
			this.sAttackMod += Weapon2.EquippedCard.sAttackBonus;
			this.sArmorMod += Weapon2.EquippedCard.sArmorBonus;
			this.sAccuracyMod += Weapon2.EquippedCard.sAccuracyBonus;
			// Slot 2 also accumulates into nAttackBonus, which starts at 0 on each call, so only
			// this weapon's gain is shown.
			nAttackBonus += Weapon2.EquippedCard.sAttackBonus;
			
			//Class attack modifiers go here.
			if ((Weapon2.EquippedCard.bKnightBonusAttack == true) || (Weapon2.EquippedCard.bRogueBonusAttack == true) ||
				(Weapon2.EquippedCard.bEngineerBonusAttack == true) || (Weapon2.EquippedCard.bCommonerBonusAttack == true) ||
				(Weapon2.EquippedCard.bComaniBonusAttack == true) || (Weapon2.EquippedCard.bLancerBonusAttack == true) ||
				(Weapon2.EquippedCard.bHomunculusBonusAttack == true) || (Weapon2.EquippedCard.bWitchBonusAttack == true)) {
				// Class bonuses stack per matching class, exactly as in the slot-1 branch.
				if ((Weapon2.EquippedCard.bComaniBonusAttack == true) && (BaseCard.bComani == true)) {
					this.sAttackMod += Weapon2.EquippedCard.sClassAttackBonus;
					nAttackBonus += Weapon2.EquippedCard.sClassAttackBonus;
				}
				if ((Weapon2.EquippedCard.bCommonerBonusAttack == true) && (BaseCard.bCommoner == true)) {
					this.sAttackMod += Weapon2.EquippedCard.sClassAttackBonus;
					nAttackBonus += Weapon2.EquippedCard.sClassAttackBonus;
				}
				if ((Weapon2.EquippedCard.bEngineerBonusAttack == true) && (BaseCard.bEngineer == true)) {
					this.sAttackMod += Weapon2.EquippedCard.sClassAttackBonus;
					nAttackBonus += Weapon2.EquippedCard.sClassAttackBonus;
				}
				if ((Weapon2.EquippedCard.bHomunculusBonusAttack == true) && (BaseCard.bHomunculus == true)) {
					this.sAttackMod += Weapon2.EquippedCard.sClassAttackBonus;
					nAttackBonus += Weapon2.EquippedCard.sClassAttackBonus;
				}
				if ((Weapon2.EquippedCard.bKnightBonusAttack == true) && (BaseCard.bKnight == true)) {
					this.sAttackMod += Weapon2.EquippedCard.sClassAttackBonus;
					nAttackBonus += Weapon2.EquippedCard.sClassAttackBonus;
				}
				if ((Weapon2.EquippedCard.bLancerBonusAttack == true) && (BaseCard.bLancer == true)) {
					this.sAttackMod += Weapon2.EquippedCard.sClassAttackBonus;
					nAttackBonus += Weapon2.EquippedCard.sClassAttackBonus;
				}
				if ((Weapon2.EquippedCard.bRogueBonusAttack == true) && (BaseCard.bRogue == true)) {
					this.sAttackMod += Weapon2.EquippedCard.sClassAttackBonus;
					nAttackBonus += Weapon2.EquippedCard.sClassAttackBonus;
				}
				if ((Weapon2.EquippedCard.bWitchBonusAttack == true) && (BaseCard.bWitch == true)) {
					this.sAttackMod += Weapon2.EquippedCard.sClassAttackBonus;
					nAttackBonus += Weapon2.EquippedCard.sClassAttackBonus;
				}
			}
			GameObject AttackStatUp = (GameObject)Instantiate(Resources.Load("Prefabs/Txt StatUp"));
			AttackStatUp.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -5.0f);
			// Unlike slot 1, the slot-2 text is recolored with changeAttackColor before its value
			// is set.
			AttackStatUp.GetComponent<TxtUpdate>().changeAttackColor();
			AttackStatUp.GetComponent<TxtUpdate>().updateText("+" + nAttackBonus.ToString());

			if(Weapon2.EquippedCard.bDrawCardWhenPlayed == true) {
				drawCardWhenPlayed = true;
			}
		}

		// Deck index 1 is the player's side and 2 the opponent's, matching the indices useSkill
		// passes to getSelectedCard.
		if(drawCardWhenPlayed == true) {
			if(bPlayerOwned == true) {
				// Draws for the player when this token is player-owned.
				DeckManager.Instance.drawCard(1);
			}
			else {
				DeckManager.Instance.drawCard(2);
			}
		}
	}
	//The skill card use implementation.
	public bool useSkill(bool bEnemy = false)
	{
		// Becomes the return value. It stays false when no card is selected, the card is not a
		// "Skill", or the guards in every effect block reject it.
		bool activated = false;
		string sNetMsg = string.Empty;
		// The enemy reads deck 2's selection and the player reads deck 1's, so the caller chooses
		// the side through bEnemy.
		CardCreator.Card selectedCard = null;
		if(bEnemy == true) {
			selectedCard = DeckManager.Instance.getSelectedCard(2);
		}
		else {
			selectedCard = DeckManager.Instance.getSelectedCard(1);
		}
		if(selectedCard != null) {
			// Cards of other types fall through untouched and the method returns false without
			// discarding anything.
			if(selectedCard.csType.Equals("Skill") == true) {
				//This is with networking, and whenever we play a card.
				//We will tell the card we played, once it has taken effect.
				if(InputManager.Instance.bPVP == true && GridManager.Instance.bPlayer1IsCurrent == true) {
					if(this.bPlayerOwned == false)
					{
						// The side letter is flipped relative to bPlayerOwned: a non-player token
						// is sent as "P" and a player token as "E". The index is the token's
						// position in its manager list.
						int nIndex = TokenManager.Instance.EnemyTokens.IndexOf(this);
						// Format is "TC;S;side;index;cardNumber;mutationNumber/", and the trailing
						// slash ends the entry inside PendingMessage.
						sNetMsg = "TC;S;P;" + nIndex + ";" + selectedCard.sCardNumber + ";" + selectedCard.sMutationNumber + "/";
					}
					else
					{
						int nIndex = TokenManager.Instance.PlayerTokens.IndexOf(this);
						sNetMsg = "TC;S;E;"+ nIndex + ";" + selectedCard.sCardNumber + ";" + selectedCard.sMutationNumber + "/";
					}
				}
				// Marks the card as a debuff; it changes how the recorded duration is counted at
				// the end.
				bool bNegative = false;
				//Healing self cards
				if (selectedCard.dHealthRecover > 0) {
                    // Beneficial blocks share this guard: a player-side call cannot buff a token
                    // the player does not own.
                    if (bEnemy == false && this.bPlayerOwned == false)
                    {
                        activated = false;
                    } else
                    {
                        AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Glastonberry well") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
					    // dHealthRecover is passed as a fraction of max HP; see healToken.
					    this.healToken(selectedCard.dHealthRecover);
					    activated = true;
                    }
				}
                // Fortify, Fervor and the stat-up blocks are blocked only by ProBoth. When blocked
                // they play the ChopShop dispel effect and leave activated unchanged.
                if (selectedCard.bFortify == true) {
                    if (bEnemy == false && this.bPlayerOwned == false)
                    {
                        activated = false;
                    } else if (ProBoth == false)
                    {
                        this.activateAbility((int)Ability.enAbility.FORTIFY, selectedCard.sDurationOfEffect);
                        FortifyShield.particleSystem.Play();
                        // Fortify also sets TurtleHeal and recounts abilities on top of
                        // registering the FORTIFY ability for the card's duration.
                        this.TurtleHeal = true;
                        this.countAbilities();
                        AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Positive Status01") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                        activated = true;
                    }
                    else
                    {
                        ChopShopDispell.particleSystem.Play();
                    }
				}
				if (selectedCard.bFervor == true) {
                    if (bEnemy == false && this.bPlayerOwned == false)
                    {
                        activated = false;
                    } else if (ProBoth == false)
                    {
                        this.activateAbility((int)Ability.enAbility.FERVOR, selectedCard.sDurationOfEffect);
                        Fervor.particleSystem.Play();
                        AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Positive Status01") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                        activated = true;
                    }
                    else
                    {
                        ChopShopDispell.particleSystem.Play();
                    }
				}
				if (selectedCard.bTranslateSlideUnitOffPlayerPath == true) {
                    // Debuff blocks check protection first. ProNegative plays the Mechanic dispel
                    // and ProBoth the ChopShop one, and neither applies the effect.
                    if (this.ProNegative == false && this.ProBoth == false)
                    {
                        // Debuff blocks share this guard: a player-side call cannot debuff the
                        // token whose turn it is.
                        if (bEnemy == false && TokenManager.Instance.GetCurrToken() == this)
                        {
                            activated = false;
                        } else
                        {
                            this.Slicked = true;
                            OilDrops.particleSystem.Play();
                            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Oil Slick") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                            activated = true;
                            bNegative = true;
                        }
                    }
                    else if (ProNegative == true)
                    {
                        MechanicDispell.particleSystem.Play();
                    }
                    else
                    {
                        ChopShopDispell.particleSystem.Play();
                    }
				}
				// Attack-up here only runs when the card has no health cost; cards that also
				// reduce health grant their attack bonus in the sReduceHealth block instead.
				if (selectedCard.sSkillAttackBonus > 0 && selectedCard.sReduceHealth == 0) {
                    if (bEnemy == false && this.bPlayerOwned == false)
                    {
                        activated = false;
                    } else if (ProBoth == false)
                    {
                        Ups.particleSystem.Play();
                        AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Positive Status01") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                        sAttackMod += selectedCard.sSkillAttackBonus;
                        activated = true;
                    }
                    else
                    {
                        ChopShopDispell.particleSystem.Play();
                    }
				}
				//Same with the accuracy.
				if (selectedCard.sSkillAccuracyBonus > 0) {
                    if (bEnemy == false && this.bPlayerOwned == false)
                    {
                        activated = false;
                    } else if (ProBoth == false)
                    {
                        Ups.particleSystem.Play();
                        AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Positive Status01") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                        sAccuracyMod += selectedCard.sSkillAccuracyBonus;
                        activated = true;
                    }
                    else
                    {
                        ChopShopDispell.particleSystem.Play();
                    }
				}
				//Or any movement boosts.
				if (selectedCard.sMovementUp > 0) {
                    if (bEnemy == false && this.bPlayerOwned == false)
                    {
                        activated = false;
                    } else if (ProBoth == false)
                    {
                        Ups.particleSystem.Play();
                        AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Positive Status01") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                        sMovMod += selectedCard.sMovementUp;
                        // Raising MovesLeft as well as sMovMod lets the bonus be used in the
                        // current turn.
                        MovesLeft += selectedCard.sMovementUp;
                        activated = true;
                    }
                    else
                    {
                        ChopShopDispell.particleSystem.Play();
                    }
				}
				
				//Check for debuffs, so this affects the counter, when it is to damage or healing, these debuffs are not cool
				if (selectedCard.sMovementDown > 0) {
                    if (this.ProNegative == false && this.ProBoth == false)
                    {
                        if (bEnemy == false && TokenManager.Instance.GetCurrToken() == this)
                        {
                            activated = false;
                        } else
                        {
                            // sMovDebuff keeps the total reduction while MovesLeft takes the
                            // immediate hit.
                            sMovDebuff += selectedCard.sMovementDown;
                            MovesLeft -= selectedCard.sMovementDown;
                            // MovesLeft is clamped at zero: with 2 moves left and sMovementDown 3
                            // it would be -1 and becomes 0.
                            if (MovesLeft < 0) {
                                MovesLeft = 0;
                            }
                            activated = true;
                            bNegative = true;
                            NegativeRays.particleSystem.Play();
                            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Negative Status") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                        }
                    }
                    else if (ProNegative == true)
                    {
                        MechanicDispell.particleSystem.Play();
                    }
                    else
                    {
                        ChopShopDispell.particleSystem.Play();
                    }
				}
				if (selectedCard.sArmorDown > 0) {
                    if (this.ProNegative == false && this.ProBoth == false)
                    {
                        if (bEnemy == false && TokenManager.Instance.GetCurrToken() == this)
                        {
                            activated = false;
                        } else
                        {
                            // A positive sArmorMod absorbs the reduction first. A negative
                            // leftover comes off sArmor and the mod is reset to 0.
                            if (sArmorMod > 0) {
                                // Example: sArmorMod 2 and sArmorDown 5 leave the mod at -3, so
                                // sArmor drops by 3 and the mod returns to 0.
                                sArmorMod -= selectedCard.sArmorDown;
                                if (sArmorMod < 0) {
                                    sArmor += sArmorMod;
                                    sArmorMod = 0;
                                }
                            } else {
                                sArmor -= selectedCard.sArmorDown;
                            }
                            // This writes onto the selected card object. A duration of -1 is
                            // nonzero, so a Skill entry is recorded below.
                            selectedCard.sDurationOfEffect = -1;
                            if (getArmor() <= 0) {
                                // When armor reaches zero or below, the duration is set to 0 so no
                                // Skill entry is recorded, and base armor is floored at 0.
                                selectedCard.sDurationOfEffect = 0;
                                sArmor = 0;
                            }
                            bNegative = true;
                            activated = true;
                            Crushed = true;
                            CrushingGears.particleSystem.Play();
                            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Negative Status") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                        }
                    }
                    else if (ProNegative == true)
                    {
                        MechanicDispell.particleSystem.Play();
                    }
                    else
                    {
                        ChopShopDispell.particleSystem.Play();
                    }
				}
				if (selectedCard.sDamageOverTime > 0) {
                    if (this.ProNegative == false && this.ProBoth == false)
                    {
                        if (bEnemy == false && TokenManager.Instance.GetCurrToken() == this)
                        {
                            activated = false;
                        } else
                        {
                            // The first tick of damage lands immediately, and Cooking marks the
                            // token as burning.
                            this.damageHP(selectedCard.sDamageOverTime);
                            bNegative = true;
                            activated = true;
                            Cooking = true;
                            GreaseFlames.particleSystem.Play();
                            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Grease Fire") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                        }
                    }
                    else if (ProNegative == true)
                    {
                        MechanicDispell.particleSystem.Play();
                    }
                    else
                    {
                        ChopShopDispell.particleSystem.Play();
                    }
				}
				// Unlike the other debuffs, this block has no current-token guard, so the health
				// cost applies even to the token whose turn it is.
				if (selectedCard.sReduceHealth > 0) {
                    if (this.ProNegative == false && this.ProBoth == false)
                    {
                        this.damageHP(selectedCard.sReduceHealth);
                        
                        // A reincarnation card stores the damage dealt in sUnstableDamage and
                        // counts as a debuff.
                        if (selectedCard.bReIncardnation) {
                            BoilerSteam.particleSystem.Play();
                            sUnstableDamage = selectedCard.sReduceHealth;
                            bNegative = true;
                            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Negative Status") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                        }
                        else if (selectedCard.sSkillAttackBonus > 0) {
                            sAttackMod += selectedCard.sSkillAttackBonus;
                            // Otherwise the attack bonus is added to this token and the same
                            // amount is passed to FriendFinder with this token's position and
                            // side.
                            TokenManager.Instance.FriendFinder(-1, this.Row, this.Col, this.bPlayerOwned, selectedCard.sSkillAttackBonus);
                            selectedCard.sDurationOfEffect = -1;
                            NegativeRays.particleSystem.Play();
                            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Negative Status") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                        }
                        activated = true;
                    }
                    else if (ProNegative == true)
                    {
                        MechanicDispell.particleSystem.Play();
                    }
                    else
                    {
                        ChopShopDispell.particleSystem.Play();
                    }
				}
				
				// Both a reduce-attack and a reduce-accuracy value must be set; a card with only
				// one of them does nothing here.
				if (selectedCard.sReduceAttack > 0 && selectedCard.sReduceAccuracy > 0) {
                    if (this.ProNegative == false && this.ProBoth == false)
                    {
                        if (bEnemy == false && TokenManager.Instance.GetCurrToken() == this)
                        {
                            activated = false;
                        } else
                        {
                            sAttackDebuff += selectedCard.sReduceAttack;
                            sAccuracyDebuff += selectedCard.sReduceAccuracy;
                            selectedCard.sDurationOfEffect = -1;
                            bNegative = true;
                            NegativeRays.particleSystem.Play();
                            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Negative Status") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                            activated = true;
                        }
                    }
                    else if (ProNegative == true)
                    {
                        MechanicDispell.particleSystem.Play();
                    }
                    else
                    {
                        ChopShopDispell.particleSystem.Play();
                    }
				}

				// The protection flags are part of this condition, so a protected token skips
				// Cognition silently with no dispel effect.
				if (selectedCard.bCognition == true && this.ProNegative == false && this.ProBoth == false) {
                    if (bEnemy == false && TokenManager.Instance.GetCurrToken() == this)
                    {
                        activated = false;
                    } else
                    {
                        // The card's duration is passed to TurnSides.
                        TurnSides(selectedCard.sDurationOfEffect, 0);
                        AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Negative Status") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                        activated = true;
                    }
				}

				// C-Clamp is recognised by its card name rather than by a card field.
				if (selectedCard.csName.Equals("C-Clamp") == true) {
                    if (this.ProNegative == false && this.ProBoth == false)
                    {
                        if (bEnemy == false && TokenManager.Instance.GetCurrToken() == this)
                        {
                            activated = false;
                        } else
                        {
                            this.Clamped = true;
                            activated = true;
                            bNegative = true;
                            NegativeRays.particleSystem.Play();
                            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Negative Status") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                        }
                    }
                    else if (ProNegative == true)
                    {
                        MechanicDispell.particleSystem.Play();
                    }
                    else
                    {
                        ChopShopDispell.particleSystem.Play();
                    }
				}

				if (selectedCard.dChanceToPickUpCards > 0) {
                    if (this.ProBoth == false)
                    {
                        // Random.Range on floats includes both ends, so a chance of 1 always
                        // succeeds and 0.3 succeeds when the roll is 0.3 or lower.
                        float fChance = Random.Range(0.0f, 1.0f);
                        if (fChance <= selectedCard.dChanceToPickUpCards) {
                            Scavenged = true;
                            Scavenger.particleSystem.Play();
                            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Positive Status01") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                        }
                        // The card counts as played even when the roll fails, so it is still
                        // discarded.
                        activated = true;
                    }
                    else
                    {
                        ChopShopDispell.particleSystem.Play();
                    }
				}
				if (selectedCard.bRemoveNegativeStatusEffect == true) {
                    // These cleanse blocks run after every effect block, so the protection they
                    // set does not block effects from the same card. purgeSkills receives false
                    // here and true in the ProBoth block below.
                    ProNegative = true;
                    MechanicDispell.particleSystem.Play();
                    AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Positive Status01") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                    this.purgeSkills(false);
                    activated = true;
				}
				if (selectedCard.bRemoveSkillCardStatusEffect == true) {
                    ProBoth = true;
                    ChopShopDispell.particleSystem.Play();
                    AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Positive Status01") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
                    this.purgeSkills(true);
                    activated = true;
				}

				
				// Only activated cards with a nonzero duration leave a lasting Skill entry.
				if (activated == true && selectedCard.sDurationOfEffect != 0)
				{
					Skill skill = new Skill();
					skill.nDuration = selectedCard.sDurationOfEffect;
					if(bNegative == false) {
						// Beneficial skills store one turn less than their duration and debuffs
						// keep it in full. A buff with duration 3 is stored as 2, and a debuff
						// with 3 stays 3.
						skill.nDuration--;
					}
					skill.SkillCard = selectedCard;
					skill.bNegative = bNegative;
					Skills.Add(skill);
				}
			}
			//Remove the card from the game if we had to activate a skill
			if(activated == true) {
				// The network message goes out only once the card has taken effect, so rejected
				// plays are not sent.
				if(sNetMsg.Length > 0)
					ClientManager.Instance.PendingMessage += sNetMsg;
				GridManager.Instance.FlashAllySquare(0,0, true);
				if(bEnemy == true) {
					// The discard pile receives the library's card looked up by card and mutation
					// number, not the selected card object that may have had its duration
					// rewritten above.
					DeckManager.Instance.AddDiscard(LibraryManager.Instance.RetrieveCard(selectedCard.sCardNumber, selectedCard.sMutationNumber), 2);
					// Removes the card from the same side's hand that the selection was read from.
					DeckManager.Instance.getHand(2).removeCard();
				}
				else {
					DeckManager.Instance.AddDiscard(LibraryManager.Instance.RetrieveCard(selectedCard.sCardNumber, selectedCard.sMutationNumber), 1);
					DeckManager.Instance.getHand(1).removeCard();
				}
			}
		}
		// True tells the caller that the card was consumed.
		return activated;
	}
	//Health recovering functions.
	public void healToken(double fPercent = 0)
	{
		// The amount is fPercent of max HP, truncated to a short. Example: 0.25 of 40 max HP gives
		// 10.
		short nAmount = (short)(fPercent * this.getMaxHP());
		if(nAmount == 0) {
			// A zero result, from the default fPercent or a fraction below one point, falls back
			// to a flat 5 HP.
			nAmount = 5;
		}
		this.sCurrHP += nAmount;
		
		if(this.sCurrHP > this.getMaxHP()) {
			// Current HP is clamped to max HP. The text still shows the requested amount: at 38/40
			// a heal of 10 ends at 40 but displays "+10".
			this.sCurrHP = this.getMaxHP();
		}
		GameObject goHealText = (GameObject)Instantiate(Resources.Load("Prefabs/Txt Heal"));
			goHealText.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -5.0f);
			goHealText.GetComponent<TxtUpdate>().changeHealColor();
			goHealText.GetComponent<TxtUpdate>().updateText("+"+nAmount.ToString());
		PositiveRays.particleSystem.Play();
		// Called after the HP change and effects so listeners read the clamped value.
		this.HealthChanged();
	}
}
