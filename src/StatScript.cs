/*
 * Fills a character-sheet panel on a parchment with either a placed token's live stats and status
 * icons, or a card's base stats, item bonuses or skill description, using tk2d text meshes and
 * sprites. Awake caches the text meshes that the two Init coroutines write into. Each Init first
 * opens or swaps the parchment, then sets text and calls Commit. The parchment sprite's name acts
 * as shared state: parchment_1 is the rolled form that triggers an unroll, parchment_5 goes with
 * the stat text and parchment_4 with the item panels, and UnrollParchment rolls back whichever is
 * showing. While an animation plays, TokenManager's PausedAnim is set, and Update clears it once
 * Parchment stops playing.
 */
using System.Collections;
using UnityEngine;

public class StatScript : MonoBehaviour
{
	/// <summary>
	/// Scene objects set in the inspector. The nine stat objects are read once in Awake for their
	/// tk2dTextMesh; the panels and arrow markers are only toggled with SetActive.
	/// </summary>
	public GameObject TTitle;
	public GameObject TAttack;
	public GameObject THP;
	public GameObject TMaxHP;
	public GameObject TMaxMov;
	public GameObject TMov;
	public GameObject TDiagArrows;
	public GameObject TArm;
	public GameObject TAcc;
	public GameObject TRange;
	public GameObject TRangeDiagArrows;
	public GameObject TStatText;
	public GameObject TBasicItem;
	public GameObject TDoubleItem;
	public GameObject TSpringBoot;
	public GameObject TSkill;
	public GameObject TBI_ATK;
	public GameObject TBI_ARM;
	public GameObject TBI_ACC;

	/// <summary>
	/// Cached in Awake so the Init coroutines don't repeat GetComponent. Each source object must
	/// carry a tk2dTextMesh, because the Init paths use these without null checks.
	/// </summary>
	private tk2dTextMesh txtTitle;
    private tk2dTextMesh txtAttk;
    private tk2dTextMesh txtHP;
    private tk2dTextMesh txtMaxHP;
    private tk2dTextMesh txtMaxMov;
    private tk2dTextMesh txtMov;
    private tk2dTextMesh txtArm;
    private tk2dTextMesh txtAcc;
    private tk2dTextMesh txtRange;

    /// <summary>
    /// Holds a card's comma-joined ability list in the character path of Init(CardCreator.Card);
    /// Init(Token) leaves it unchanged.
    /// </summary>
    public tk2dTextMesh txtDefending;

	/// <summary>
	/// Basic-item panel fields. Only one of attack, armor or accuracy holds a value at a time; the
	/// other two are set to empty text.
	/// </summary>
	public tk2dTextMesh BI_Name;
	public tk2dTextMesh BI_Atk;
	public tk2dTextMesh BI_Arm;
	public tk2dTextMesh BI_Acc;
	public tk2dTextMesh BI_Adp;

	/// <summary>
	/// Double-item panel fields, used when a card has both a nonzero armor bonus and a nonzero
	/// attack bonus.
	/// </summary>
	public tk2dTextMesh DI_Name;
	public tk2dTextMesh DI_Atk;
	public tk2dTextMesh DI_Arm;

	/// <summary>
	/// Fields for equipment that is chosen by a positive accuracy debuff on opponents; they show
	/// the movement bonus and that debuff.
	/// </summary>
	public tk2dTextMesh SB_Name;
	public tk2dTextMesh SB_Acc;
	public tk2dTextMesh SB_Mov;

	/// <summary>
	/// Receives the equipment ability list and extra text, whichever item panel is active.
	/// </summary>
	public tk2dTextMesh BI_Abil;

	/// <summary>
	/// Skill panel fields. SK_Abil also holds the fixed text for card number 75.
	/// </summary>
	public tk2dTextMesh SK_Name;
	public tk2dTextMesh SK_Abil;

	/// <summary>
	/// Six status icon slots filled left to right by Init(Token). Each status takes the first
	/// inactive slot from ICN1 to ICN5, or ICN6 when those five are all active.
	/// </summary>
	public tk2dSprite ICN1;
	public tk2dSprite ICN2;
	public tk2dSprite ICN3;
	public tk2dSprite ICN4;
	public tk2dSprite ICN5;
	public tk2dSprite ICN6;

	/// <summary>
	/// Parchment animator. Its sprite's name, read through ParchSprite, tells which layout is
	/// showing. Awake fills ParchSprite only when Parchment is set, but Init, UnrollParchment and
	/// Update use both without a check, so Parchment must be assigned wherever those run.
	/// </summary>
	public tk2dSpriteAnimator Parchment;
	public tk2dSprite ParchSprite;

	/// <summary>
	/// Caches the text mesh components once; both Init coroutines depend on these fields being
	/// filled.
	/// </summary>
	private void Awake(){
		txtTitle = TTitle.GetComponent<tk2dTextMesh>();
		txtAttk = TAttack.GetComponent<tk2dTextMesh>();
		txtHP = THP.GetComponent<tk2dTextMesh>();
		txtMaxHP = TMaxHP.GetComponent<tk2dTextMesh>();
		txtMaxMov = TMaxMov.GetComponent<tk2dTextMesh>();
		txtMov = TMov.GetComponent<tk2dTextMesh>();
		txtArm = TArm.GetComponent<tk2dTextMesh>();
		txtAcc = TAcc.GetComponent<tk2dTextMesh>();
		txtRange = TRange.GetComponent<tk2dTextMesh>();

		if(Parchment != null){
			ParchSprite = Parchment.gameObject.GetComponent<tk2dSprite>();
		}
	}

    /// <summary>
    /// Shows a placed token's live stats against its base card and lists its active statuses as
    /// icons. It runs as a coroutine: when the parchment is rolled, it yields 0.5 s for the unroll
    /// before writing any text.
    /// </summary>
    public IEnumerator Init(Token token)
    {
		// Rolled parchment: play the unroll and the sound, then pause token animations until
		// Update sees the parchment stop. The volume is SFXVolume/10/2, so SFXVolume 8 gives 0.4.
		if(ParchSprite.CurrentSprite.name.Equals("parchment_1")){
			Parchment.Play("Unroll");

			AudioSource.PlayClipAtPoint((AudioClip)Resources.Load("Audio/Sound Effects/Character Sheet Extend"), Vector3.one, PlayerManager.Instance.SFXVolume/10.0f/2.0f);

			TokenManager.Instance.PausedAnim = true;
			yield return new WaitForSeconds(.5f);
		}else if(ParchSprite.CurrentSprite.name.Equals("parchment_4")){
			ParchSprite.SetSprite("parchment_5");
		}

		// Reset the panels so only the stat text shows, whatever an earlier call left active.
		TStatText.SetActive(true);
		TSkill.SetActive(false);
		TDoubleItem.SetActive(false);
		TBasicItem.SetActive(false);
		TSpringBoot.SetActive(false);

		CardCreator.Card card = token.BaseCard;		

        txtTitle.text = card.csName;
		// Clear all icon slots first. The status checks below use activeSelf to find the next free
		// slot, so slots left on from an earlier token would shift the new icons.
		ICN1.gameObject.SetActive(false);
		ICN2.gameObject.SetActive(false);
		ICN3.gameObject.SetActive(false);
		ICN4.gameObject.SetActive(false);
		ICN5.gameObject.SetActive(false);
		ICN6.gameObject.SetActive(false);

		// The whole stat and icon block depends on TAttack existing; Unity's bool conversion is
		// false when it is null or destroyed.
		if(TAttack){
	        txtAttk.text = token.getAttack().ToString();
			// Colour rule for attack, movement, armor and accuracy: cyan-to-blue when the current
			// value exceeds the card's base, red when it is below, gold when equal. For example,
			// base attack 5 with getAttack 7 shows 7 in cyan.
			if (card.sAttackForce < token.getAttack()) {
				txtAttk.color = Color.cyan;
				txtAttk.color2 = new Color(0, .5f, 1);
			} else if (card.sAttackForce > token.getAttack()) {
				txtAttk.color = Color.red;
				txtAttk.color2 = Color.red;
			} else {
				txtAttk.color = new Color(.8f, .6f, .3f);
				txtAttk.color2 = new Color(.8f, .7f, .3f);
			}

	        txtHP.text = token.sCurrHP.ToString();

	        txtMaxHP.text = token.getMaxHP().ToString();
			// Max HP uses only two colours: any difference from the card's health, up or down,
			// shows cyan.
			if (card.sHealth != token.getMaxHP()) {
				txtMaxHP.color = Color.cyan;
				txtMaxHP.color2 = new Color(0, .5f, 1);
			} else {
				txtMaxHP.color = new Color(.8f, .6f, .3f);
				txtMaxHP.color2 = new Color(.8f, .7f, .3f);
			}
			if (token.bMovAnyDir) {
				TDiagArrows.SetActive(true);
			} else {
				TDiagArrows.SetActive(false);
			}
	
	        // The (true) form of getMovement is compared with the card's movement range. The
	        // (false) form below fills the moves-left count.
	        txtMaxMov.text = token.getMovement(true).ToString();
			if (card.sMovementRange < token.getMovement(true)) {
				txtMaxMov.color = Color.cyan;
				txtMaxMov.color2 = new Color(0, .5f, 1);
			} else if (card.sMovementRange > token.getMovement(true)) {
				txtMaxMov.color = Color.red;
				txtMaxMov.color2 = Color.red;
			} else {
				txtMaxMov.color = new Color(.8f, .6f, .3f);
				txtMaxMov.color2 = new Color(.8f, .7f, .3f);
			}

			// Writes MovesLeft back on the token, so showing the sheet also sets the token's
			// remaining moves to getMovement(false).
			token.MovesLeft = token.getMovement(false);
	        txtMov.text = token.MovesLeft.ToString();

	        txtArm.text = token.getArmor().ToString();
			if (card.sArmor < token.getArmor()) {
				txtArm.color = Color.cyan;
				txtArm.color2 = new Color(0, .5f, 1);
			} else if (card.sArmor > token.getArmor()) {
				txtArm.color = Color.red;
				txtArm.color2 = Color.red;
			} else {
				txtArm.color = new Color(.8f, .6f, .3f);
				txtArm.color2 = new Color(.8f, .7f, .3f);
			}

	        // Shown as a percentage, so accuracy 75 becomes "75%".
	        txtAcc.text = token.getAccuracy().ToString() + "%";
			if (card.sAccuracy < token.getAccuracy()) {
				txtAcc.color = Color.cyan;
				txtAcc.color2 = new Color(0, .5f, 1);
			} else if (card.sAccuracy > token.getAccuracy()) {
				txtAcc.color = Color.red;
				txtAcc.color2 = Color.red;
			} else {
				txtAcc.color = new Color(.8f, .6f, .3f);
				txtAcc.color2 = new Color(.8f, .7f, .3f);
			}

	        txtRange.text = token.getRange().ToString();
			// Range follows the same two-colour rule as max HP: any difference from the base shows
			// cyan.
			if (card.sAttackRange != token.getRange()) {
				txtRange.color = Color.cyan;
				txtRange.color2 = new Color(0, .5f, 1);
			} else {
				txtRange.color = new Color(.8f, .6f, .3f);
				txtRange.color2 = new Color(.8f, .7f, .3f);
			}
			// Diagonal range arrows follow the base card rather than the token, unlike the
			// movement arrows, which follow bMovAnyDir.
			if (card.bAttackAnyDirection) {
				TRangeDiagArrows.SetActive(true);
			} else {
				TRangeDiagArrows.SetActive(false);
			}
			
			// Because every slot was cleared above, Defend always takes ICN1 and becomes the first
			// icon.
			if(token.IsDefending){
				if(ICN1.gameObject.activeSelf){
					ICN2.gameObject.SetActive(true);
					ICN2.SetSprite("Defend");
				}else{
					ICN1.gameObject.SetActive(true);
					ICN1.SetSprite("Defend");
				}
			}

			// Each status block from here on finds the first inactive slot from ICN1 to ICN5 and
			// fills it. Once all five are active, it writes to ICN6 even if ICN6 already shows an
			// icon, so with seven or more statuses the last one checked takes the sixth slot. The
			// order of these blocks sets the icon order.
			if(token.ProNegative){
				if(ICN1.gameObject.activeSelf){
					if(ICN2.gameObject.activeSelf){
						if(ICN3.gameObject.activeSelf){
							if(ICN4.gameObject.activeSelf){
								if(ICN5.gameObject.activeSelf){
									ICN6.gameObject.SetActive(true);
									ICN6.SetSprite("mechanicicon");
								}else{
									ICN5.gameObject.SetActive(true);
									ICN5.SetSprite("mechanicicon");
								}
							}else{
								ICN4.gameObject.SetActive(true);
								ICN4.SetSprite("mechanicicon");
							}
						}else{
							ICN3.gameObject.SetActive(true);
							ICN3.SetSprite("mechanicicon");
						}
					}else{
						ICN2.gameObject.SetActive(true);
						ICN2.SetSprite("mechanicicon");
					}
				}else{
					ICN1.gameObject.SetActive(true);
					ICN1.SetSprite("mechanicicon");
				}
			}
			
			if(token.ProBoth){
				if(ICN1.gameObject.activeSelf){
					if(ICN2.gameObject.activeSelf){
						if(ICN3.gameObject.activeSelf){
							if(ICN4.gameObject.activeSelf){
								if(ICN5.gameObject.activeSelf){
									ICN6.gameObject.SetActive(true);
									ICN6.SetSprite("Chopshop");
								}else{
									ICN5.gameObject.SetActive(true);
									ICN5.SetSprite("Chopshop");
								}
							}else{
								ICN4.gameObject.SetActive(true);
								ICN4.SetSprite("Chopshop");
							}
						}else{
							ICN3.gameObject.SetActive(true);
							ICN3.SetSprite("Chopshop");
						}
					}else{
						ICN2.gameObject.SetActive(true);
						ICN2.SetSprite("Chopshop");
					}
				}else{
					ICN1.gameObject.SetActive(true);
					ICN1.SetSprite("Chopshop");
				}
			}
			
			if(token.Loaded){
				if(ICN1.gameObject.activeSelf){
					if(ICN2.gameObject.activeSelf){
						if(ICN3.gameObject.activeSelf){
							if(ICN4.gameObject.activeSelf){
								if(ICN5.gameObject.activeSelf){
									ICN6.gameObject.SetActive(true);
									ICN6.SetSprite("Spring_Load");
								}else{
									ICN5.gameObject.SetActive(true);
									ICN5.SetSprite("Spring_Load");
								}
							}else{
								ICN4.gameObject.SetActive(true);
								ICN4.SetSprite("Spring_Load");
							}
						}else{
							ICN3.gameObject.SetActive(true);
							ICN3.SetSprite("Spring_Load");
						}
					}else{
						ICN2.gameObject.SetActive(true);
						ICN2.SetSprite("Spring_Load");
					}
				}else{
					ICN1.gameObject.SetActive(true);
					ICN1.SetSprite("Spring_Load");
				}
			}
			
			if(token.Livened){
				if(ICN1.gameObject.activeSelf){
					if(ICN2.gameObject.activeSelf){
						if(ICN3.gameObject.activeSelf){
							if(ICN4.gameObject.activeSelf){
								if(ICN5.gameObject.activeSelf){
									ICN6.gameObject.SetActive(true);
									ICN6.SetSprite("Liven_up");
								}else{
									ICN5.gameObject.SetActive(true);
									ICN5.SetSprite("Liven_up");
								}
							}else{
								ICN4.gameObject.SetActive(true);
								ICN4.SetSprite("Liven_up");
							}
						}else{
							ICN3.gameObject.SetActive(true);
							ICN3.SetSprite("Liven_up");
						}
					}else{
						ICN2.gameObject.SetActive(true);
						ICN2.SetSprite("Liven_up");
					}
				}else{
					ICN1.gameObject.SetActive(true);
					ICN1.SetSprite("Liven_up");
				}
			}
			
			if(token.Precise){
				if(ICN1.gameObject.activeSelf){
					if(ICN2.gameObject.activeSelf){
						if(ICN3.gameObject.activeSelf){
							if(ICN4.gameObject.activeSelf){
								if(ICN5.gameObject.activeSelf){
									ICN6.gameObject.SetActive(true);
									ICN6.SetSprite("Precision");
								}else{
									ICN5.gameObject.SetActive(true);
									ICN5.SetSprite("Precision");
								}
							}else{
								ICN4.gameObject.SetActive(true);
								ICN4.SetSprite("Precision");
							}
						}else{
							ICN3.gameObject.SetActive(true);
							ICN3.SetSprite("Precision");
						}
					}else{
						ICN2.gameObject.SetActive(true);
						ICN2.SetSprite("Precision");
					}
				}else{
					ICN1.gameObject.SetActive(true);
					ICN1.SetSprite("Precision");
				}
			}
			
			if(token.Clamped){
				if(ICN1.gameObject.activeSelf){
					if(ICN2.gameObject.activeSelf){
						if(ICN3.gameObject.activeSelf){
							if(ICN4.gameObject.activeSelf){
								if(ICN5.gameObject.activeSelf){
									ICN6.gameObject.SetActive(true);
									ICN6.SetSprite("clamped");
								}else{
									ICN5.gameObject.SetActive(true);
									ICN5.SetSprite("clamped");
								}
							}else{
								ICN4.gameObject.SetActive(true);
								ICN4.SetSprite("clamped");
							}
						}else{
							ICN3.gameObject.SetActive(true);
							ICN3.SetSprite("clamped");
						}
					}else{
						ICN2.gameObject.SetActive(true);
						ICN2.SetSprite("clamped");
					}
				}else{
					ICN1.gameObject.SetActive(true);
					ICN1.SetSprite("clamped");
				}
			}

			if(token.Pressurized){
				if(ICN1.gameObject.activeSelf){
					if(ICN2.gameObject.activeSelf){
						if(ICN3.gameObject.activeSelf){
							if(ICN4.gameObject.activeSelf){
								if(ICN5.gameObject.activeSelf){
									ICN6.gameObject.SetActive(true);
									ICN6.SetSprite("Pressure_Puffs");
								}else{
									ICN5.gameObject.SetActive(true);
									ICN5.SetSprite("Pressure_Puffs");
								}
							}else{
								ICN4.gameObject.SetActive(true);
								ICN4.SetSprite("Pressure_Puffs");
							}
						}else{
							ICN3.gameObject.SetActive(true);
							ICN3.SetSprite("Pressure_Puffs");
						}
					}else{
						ICN2.gameObject.SetActive(true);
						ICN2.SetSprite("Pressure_Puffs");
					}
				}else{
					ICN1.gameObject.SetActive(true);
					ICN1.SetSprite("Pressure_Puffs");
				}
			}
			
			if(token.Kissed){
				if(ICN1.gameObject.activeSelf){
					if(ICN2.gameObject.activeSelf){
						if(ICN3.gameObject.activeSelf){
							if(ICN4.gameObject.activeSelf){
								if(ICN5.gameObject.activeSelf){
									ICN6.gameObject.SetActive(true);
									ICN6.SetSprite("Seduce");
								}else{
									ICN5.gameObject.SetActive(true);
									ICN5.SetSprite("Seduce");
								}
							}else{
								ICN4.gameObject.SetActive(true);
								ICN4.SetSprite("Seduce");
							}
						}else{
							ICN3.gameObject.SetActive(true);
							ICN3.SetSprite("Seduce");
						}
					}else{
						ICN2.gameObject.SetActive(true);
						ICN2.SetSprite("Seduce");
					}
				}else{
					ICN1.gameObject.SetActive(true);
					ICN1.SetSprite("Seduce");
				}
			}
			
			if(token.Scavenged){
				if(ICN1.gameObject.activeSelf){
					if(ICN2.gameObject.activeSelf){
						if(ICN3.gameObject.activeSelf){
							if(ICN4.gameObject.activeSelf){
								if(ICN5.gameObject.activeSelf){
									ICN6.gameObject.SetActive(true);
									ICN6.SetSprite("Scavenger");
								}else{
									ICN5.gameObject.SetActive(true);
									ICN5.SetSprite("Scavenger");
								}
							}else{
								ICN4.gameObject.SetActive(true);
								ICN4.SetSprite("Scavenger");
							}
						}else{
							ICN3.gameObject.SetActive(true);
							ICN3.SetSprite("Scavenger");
						}
					}else{
						ICN2.gameObject.SetActive(true);
						ICN2.SetSprite("Scavenger");
					}
				}else{
					ICN1.gameObject.SetActive(true);
					ICN1.SetSprite("Scavenger");
				}
			}
			
			// Unstable damage counts as a status whenever it is positive; zero or negative shows
			// no icon.
			if(token.sUnstableDamage > 0){
				if(ICN1.gameObject.activeSelf){
					if(ICN2.gameObject.activeSelf){
						if(ICN3.gameObject.activeSelf){
							if(ICN4.gameObject.activeSelf){
								if(ICN5.gameObject.activeSelf){
									ICN6.gameObject.SetActive(true);
									ICN6.SetSprite("Boiler_Maker");
								}else{
									ICN5.gameObject.SetActive(true);
									ICN5.SetSprite("Boiler_Maker");
								}
							}else{
								ICN4.gameObject.SetActive(true);
								ICN4.SetSprite("Boiler_Maker");
							}
						}else{
							ICN3.gameObject.SetActive(true);
							ICN3.SetSprite("Boiler_Maker");
						}
					}else{
						ICN2.gameObject.SetActive(true);
						ICN2.SetSprite("Boiler_Maker");
					}
				}else{
					ICN1.gameObject.SetActive(true);
					ICN1.SetSprite("Boiler_Maker");
				}
			}
			
			if(token.Turncloak){
				if(ICN1.gameObject.activeSelf){
					if(ICN2.gameObject.activeSelf){
						if(ICN3.gameObject.activeSelf){
							if(ICN4.gameObject.activeSelf){
								if(ICN5.gameObject.activeSelf){
									ICN6.gameObject.SetActive(true);
									ICN6.SetSprite("Cognition");
								}else{
									ICN5.gameObject.SetActive(true);
									ICN5.SetSprite("Cognition");
								}
							}else{
								ICN4.gameObject.SetActive(true);
								ICN4.SetSprite("Cognition");
							}
						}else{
							ICN3.gameObject.SetActive(true);
							ICN3.SetSprite("Cognition");
						}
					}else{
						ICN2.gameObject.SetActive(true);
						ICN2.SetSprite("Cognition");
					}
				}else{
					ICN1.gameObject.SetActive(true);
					ICN1.SetSprite("Cognition");
				}
			}
			
			if(token.Cooking){
				if(ICN1.gameObject.activeSelf){
					if(ICN2.gameObject.activeSelf){
						if(ICN3.gameObject.activeSelf){
							if(ICN4.gameObject.activeSelf){
								if(ICN5.gameObject.activeSelf){
									ICN6.gameObject.SetActive(true);
									ICN6.SetSprite("Grease_Fire");
								}else{
									ICN5.gameObject.SetActive(true);
									ICN5.SetSprite("Grease_Fire");
								}
							}else{
								ICN4.gameObject.SetActive(true);
								ICN4.SetSprite("Grease_Fire");
							}
						}else{
							ICN3.gameObject.SetActive(true);
							ICN3.SetSprite("Grease_Fire");
						}
					}else{
						ICN2.gameObject.SetActive(true);
						ICN2.SetSprite("Grease_Fire");
					}
				}else{
					ICN1.gameObject.SetActive(true);
					ICN1.SetSprite("Grease_Fire");
				}
			}
			
			if(token.Slicked){
				if(ICN1.gameObject.activeSelf){
					if(ICN2.gameObject.activeSelf){
						if(ICN3.gameObject.activeSelf){
							if(ICN4.gameObject.activeSelf){
								if(ICN5.gameObject.activeSelf){
									ICN6.gameObject.SetActive(true);
									ICN6.SetSprite("Oil_Slick");
								}else{
									ICN5.gameObject.SetActive(true);
									ICN5.SetSprite("Oil_Slick");
								}
							}else{
								ICN4.gameObject.SetActive(true);
								ICN4.SetSprite("Oil_Slick");
							}
						}else{
							ICN3.gameObject.SetActive(true);
							ICN3.SetSprite("Oil_Slick");
						}
					}else{
						ICN2.gameObject.SetActive(true);
						ICN2.SetSprite("Oil_Slick");
					}
				}else{
					ICN1.gameObject.SetActive(true);
					ICN1.SetSprite("Oil_Slick");
				}
			}

			// Active Fervor and Fortify abilities each show their icon. The order here puts
			// Fervor before Fortify.
			if (token.IsAbilityActive((int)Ability.enAbility.FERVOR)) {
				if(ICN1.gameObject.activeSelf){
					if(ICN2.gameObject.activeSelf){
						if(ICN3.gameObject.activeSelf){
							if(ICN4.gameObject.activeSelf){
								if(ICN5.gameObject.activeSelf){
									ICN6.gameObject.SetActive(true);
									ICN6.SetSprite("Fervor");
								}else{
									ICN5.gameObject.SetActive(true);
									ICN5.SetSprite("Fervor");
								}
							}else{
								ICN4.gameObject.SetActive(true);
								ICN4.SetSprite("Fervor");
							}
						}else{
							ICN3.gameObject.SetActive(true);
							ICN3.SetSprite("Fervor");
						}
					}else{
						ICN2.gameObject.SetActive(true);
						ICN2.SetSprite("Fervor");
					}
				}else{
					ICN1.gameObject.SetActive(true);
					ICN1.SetSprite("Fervor");
				}
			}

			if (token.IsAbilityActive((int)Ability.enAbility.FORTIFY)) {
				if(ICN1.gameObject.activeSelf){
					if(ICN2.gameObject.activeSelf){
						if(ICN3.gameObject.activeSelf){
							if(ICN4.gameObject.activeSelf){
								if(ICN5.gameObject.activeSelf){
									ICN6.gameObject.SetActive(true);
									ICN6.SetSprite("Fortify");
								}else{
									ICN5.gameObject.SetActive(true);
									ICN5.SetSprite("Fortify");
								}
							}else{
								ICN4.gameObject.SetActive(true);
								ICN4.SetSprite("Fortify");
							}
						}else{
							ICN3.gameObject.SetActive(true);
							ICN3.SetSprite("Fortify");
						}
					}else{
						ICN2.gameObject.SetActive(true);
						ICN2.SetSprite("Fortify");
					}
				}else{
					ICN1.gameObject.SetActive(true);
					ICN1.SetSprite("Fortify");
				}
			}

			// Crushed is checked last, so it is the status that lands in ICN6 when the other slots
			// are full.
			if (token.Crushed) {
				if(ICN1.gameObject.activeSelf){
					if(ICN2.gameObject.activeSelf){
						if(ICN3.gameObject.activeSelf){
							if(ICN4.gameObject.activeSelf){
								if(ICN5.gameObject.activeSelf){
									ICN6.gameObject.SetActive(true);
									ICN6.SetSprite("Crushing_Gears");
								}else{
									ICN5.gameObject.SetActive(true);
									ICN5.SetSprite("Crushing_Gears");
								}
							}else{
								ICN4.gameObject.SetActive(true);
								ICN4.SetSprite("Crushing_Gears");
							}
						}else{
							ICN3.gameObject.SetActive(true);
							ICN3.SetSprite("Crushing_Gears");
						}
					}else{
						ICN2.gameObject.SetActive(true);
						ICN2.SetSprite("Crushing_Gears");
					}
				}else{
					ICN1.gameObject.SetActive(true);
					ICN1.SetSprite("Crushing_Gears");
				}
			}
		}
                
        // tk2d text meshes only rebuild on Commit, so the text and colours set above do not appear
        // until these calls. txtDefending is not committed here because this path does not change
        // it.
        txtAttk.Commit();
        txtHP.Commit();
        txtMaxHP.Commit();
        txtMaxMov.Commit();
        txtMov.Commit();
        txtArm.Commit();
        txtAcc.Commit();
        txtRange.Commit();
        txtTitle.Commit();

		// Ends the coroutine once everything is committed.
		yield break;
    }

    /// <summary>
    /// Shows a card's base data: character stats and abilities, an equipment bonus panel, or a
    /// generated skill description, chosen by csType. Any csType other than Character or Equipment
    /// is treated as a skill.
    /// </summary>
    public IEnumerator Init(CardCreator.Card card)
    {
		// On the level-select screen, the sheet slides in through the parent's legacy Animation
		// instead of unrolling the parchment, and there is no wait. The parent must therefore have
		// an Animation with a StatSlideIn clip.
		if(Application.loadedLevelName.Equals("LevelSelect")){
			transform.parent.animation.Play("StatSlideIn");
		}else if(ParchSprite.CurrentSprite.name.Equals("parchment_1")){
			Parchment.Play("Unroll");

			AudioSource.PlayClipAtPoint((AudioClip)Resources.Load("Audio/Sound Effects/Character Sheet Extend"), Vector3.one, PlayerManager.Instance.SFXVolume/10.0f/2.0f);

			TokenManager.Instance.PausedAnim = true;
			yield return new WaitForSeconds(.5f);
		}else if(ParchSprite.CurrentSprite.name.Equals("parchment_4")){
			ParchSprite.SetSprite("parchment_5");
		}

		// Character cards show base values straight from the card, with no comparison colouring.
		// The max HP and max movement texts are not written on this path.
		if (card.csType.Equals("Character")) {
			TStatText.SetActive(true);
			txtTitle.text = card.csName;
			if(TAttack){
				txtAttk.text = card.sAttackForce.ToString();
				txtHP.text = card.sHealth.ToString();
				// Here diagonal movement comes from the card's movement-type string, where the
				// token path uses bMovAnyDir.
				if (card.csMovementType.Equals("Diagonal")) {
					TDiagArrows.SetActive(true);
				} else {
					TDiagArrows.SetActive(false);
				}
				txtMov.text = card.sMovementRange.ToString();
				txtArm.text = card.sArmor.ToString();
				txtAcc.text = card.sAccuracy.ToString() + "%";
				txtRange.text = card.sAttackRange.ToString();
				if (card.bAttackAnyDirection) {
					TRangeDiagArrows.SetActive(true);
				} else {
					TRangeDiagArrows.SetActive(false);
				}

				// Abilities are collected as '~'-terminated names and joined afterwards; the order
				// of these checks is the order shown.
				string szAbilities = string.Empty;
				if(card.bPierce){
					szAbilities += "Pierce~";
				}
				if(card.bPressure){
					szAbilities += "Pressure~";
				}
				if(card.bFrontFlip){
					szAbilities += "Front Flip~";
				}
				if(card.bVigilance){
					szAbilities += "Vigilance~";
				}
				if(card.bFortify){
					szAbilities += "Fortify~";
				}
				if(card.bHack){
					szAbilities += "Hack~";
				}
				if(card.bPass){
					szAbilities += "Pass~";
				}
				if(card.bFervor){
					szAbilities += "Fervor~";
				}
				if(card.bEagleEye){
					szAbilities += "Eagle Eye~";
				}
				if(card.bLivenUp){
					szAbilities += "Liven Up~";
				}
				if(card.bPrecision){
					szAbilities += "Precision~";
				}
				if(card.bSweepAttack){
					szAbilities += "Sweep Attack~";
				}
				if(card.bThrow){
					szAbilities += "Throw~";
				}
				if(card.bHeal){
					szAbilities += "Heal~";
				}
				if(card.bCognition){
					szAbilities += "Cog-nition~";
				}
				if(card.bKiss){
					szAbilities += "Kiss~";
				}
				if(card.bMarionette){
					szAbilities += "Marionette~";
				}
				if(card.bSpringLoad){
					szAbilities += "Spring Load~";
				}
				if(card.bReinforce){
					szAbilities += "Reinforce~";
				}
				if(card.bReIncardnation){
					szAbilities += "Re-incardnation~";
				}
				if(card.bAttackAnyDirection){
					szAbilities += "Diagonal Attack~";
				}
				// A Beast in either subtype adds the Collars Only note to the same list.
				if(card.csCharSubType1.Equals("Beast") || card.csCharSubType2.Equals("Beast")){
					szAbilities += "Collars Only~";
				}

				// Join step: splitting "Pierce~Hack~" gives ["Pierce", "Hack", ""]. The loop stops
				// before the trailing empty entry and adds ", " after every entry but the last,
				// giving "Pierce, Hack". An empty list stays the empty string.
				if(!szAbilities.Equals(string.Empty)){
					string[] split = szAbilities.Split('~');
					szAbilities = string.Empty;
					int nSplit = 0;
					while(nSplit < split.Length-1){
						if(nSplit != split.Length-2){
							szAbilities = szAbilities + split[nSplit] + ", ";
						}else{
							szAbilities = szAbilities + split[nSplit];
						}
						++nSplit;
					}
				}
	
				// Set even when empty, which clears the list left by a previous card.
				txtDefending.text = szAbilities;			
				
				txtDefending.Commit();

				txtAttk.Commit();
				txtHP.Commit();
				txtMov.Commit();
				txtArm.Commit();
				txtAcc.Commit();
				txtRange.Commit();
				txtTitle.Commit();
			}
		} else if (card.csType.Equals("Equipment")) {
			TStatText.SetActive(false);
			TSkill.SetActive(false);
			TokenManager.Instance.TurnOffItemIcons();

			// Unrolls with the item animation when rolled, or swaps the stats frame for the item
			// frame without animating.
			if(ParchSprite.CurrentSprite.name.Equals("parchment_1")){
				Parchment.Play("Unroll_Item");

				AudioSource.PlayClipAtPoint((AudioClip)Resources.Load("Audio/Sound Effects/Character Sheet Extend"), Vector3.one, PlayerManager.Instance.SFXVolume/10.0f/2.0f);

				TokenManager.Instance.PausedAnim = true;
				yield return new WaitForSeconds(.5f);
			}else if(ParchSprite.CurrentSprite.name.Equals("parchment_5")){
				ParchSprite.SetSprite("parchment_4");
			}

			// Panel choice, where the first match wins. Nonzero armor and attack (e.g. 2 and 3)
			// gives the double panel. Any single nonzero bonus (e.g. armor 2, attack 0) gives the
			// basic panel. A positive accuracy debuff gives the spring-boot panel, and anything
			// else uses the skill panel.
			if (card.sArmorBonus != 0 && card.sAttackBonus != 0) {
				TDoubleItem.SetActive(true);
				TBasicItem.SetActive(false);
				TSpringBoot.SetActive(false);
				DI_Name.text = card.csName;
				DI_Name.Commit();
			} else if (card.sArmorBonus != 0 || card.sAttackBonus != 0 || card.sAccuracyBonus != 0) {
				TBasicItem.SetActive(true);
				TDoubleItem.SetActive(false);
				TSpringBoot.SetActive(false);
				BI_Name.text = card.csName;
				BI_Name.Commit();
			} else if (card.sAccuracyDeBuffOnOpponents > 0) {
				TDoubleItem.SetActive(false);
				TBasicItem.SetActive(false);
				TSpringBoot.SetActive(true);
				SB_Name.text = card.csName;
				SB_Name.Commit();
			} else{ //SKILL
				TSkill.SetActive(true);
				TDoubleItem.SetActive(false);
				TBasicItem.SetActive(false);
				TSpringBoot.SetActive(false);
				SK_Name.text = card.csName;
				SK_Name.Commit();
			}

			// Card number 75 gets a fixed description in SK_Abil and skips the bonus fields and
			// the ability list entirely.
			if (card.sCardNumber == 75) {
				SK_Abil.text = "Increase all friendly units attack by 4, movement by 1, accuracy by 10%, health by 15 and heals everyone fully.";
				SK_Abil.Commit();
			} else {
				// Repeats the panel conditions above, so the values go into the same panel that
				// was just activated.
				if (card.sArmorBonus != 0 && card.sAttackBonus != 0) {
					DI_Arm.text = card.sArmorBonus.ToString();
					DI_Atk.text = card.sAttackBonus.ToString();
					TBI_ATK.SetActive(true);
					TBI_ARM.SetActive(true);
					DI_Arm.Commit();
					DI_Atk.Commit();
				} else if (card.sArmorBonus != 0 || card.sAttackBonus != 0 || card.sAccuracyBonus != 0) {
					// Shows "Adp" for an adept weapon or "Adv" for advanced armor. When both flags
					// are set, "Adv" wins because it is assigned last; with neither, the field is
					// empty.
					string AdpAdv = string.Empty;
					if (card.bAdeptWeapon) {
						AdpAdv = "Adp";
					}
					if (card.bAdvancedArmor) {
						AdpAdv = "Adv";
					}
					BI_Adp.text = AdpAdv;
					BI_Adp.Commit();
					// Only one bonus is shown, in the priority attack, armor, accuracy. The other
					// two fields are emptied and their icons hidden, so a previous item's values
					// do not linger.
					if (card.sAttackBonus != 0) {
						BI_Atk.text = card.sAttackBonus.ToString();
						BI_Atk.Commit();
						TBI_ATK.SetActive(true);
						TBI_ARM.SetActive(false);
						BI_Arm.text = string.Empty;
						BI_Arm.Commit();
						BI_Acc.text = string.Empty;
						BI_Acc.Commit();
						TBI_ACC.SetActive(false);
					} else if (card.sArmorBonus != 0) {
						BI_Arm.text = card.sArmorBonus.ToString();
						BI_Arm.Commit();
						TBI_ARM.SetActive(true);
						TBI_ATK.SetActive(false);
						BI_Atk.text = string.Empty;
						BI_Atk.Commit();
						BI_Acc.text = string.Empty;
						BI_Acc.Commit();
						TBI_ACC.SetActive(false);
					} else if (card.sAccuracyBonus != 0) {
						// The accuracy bonus gets a percent sign, so 10 becomes "10%".
						BI_Acc.text = card.sAccuracyBonus + "%";
						BI_Acc.Commit();
						TBI_ACC.SetActive(true);
						BI_Arm.text = string.Empty;
						BI_Arm.Commit();
						TBI_ARM.SetActive(false);
						TBI_ATK.SetActive(false);
						BI_Atk.text = string.Empty;
						BI_Atk.Commit();
					}
				} else if (card.sAccuracyDeBuffOnOpponents > 0) {
					SB_Mov.text = card.sMovementBonus.ToString();
					// The debuff is shown negated, so 15 becomes "-15%".
					SB_Acc.text = "-" + card.sAccuracyDeBuffOnOpponents + "%";
					SB_Mov.Commit();
					SB_Acc.Commit();
				} else if (card.sRandomAttackDefenseBonus > 0) {//SKILL
					SK_Abil.text = "+" + card.sRandomAttackDefenseBonus + " randomly to Attack or Armor. ";
					SK_Abil.Commit();
				}
						
				// Equipment abilities use a shorter set of flags than characters, plus Card Draw,
				// and are joined the same way.
				string szAbilities = string.Empty;
				if(card.bPierce){
					szAbilities = szAbilities + "Pierce~";
				}
				if(card.bPressure){
					szAbilities = szAbilities + "Pressure~";
				}
				if(card.bFrontFlip){
					szAbilities = szAbilities + "Front Flip~";
				}
				if(card.bFortify){
					szAbilities = szAbilities + "Fortify~";
				}
				if(card.bFervor){
					szAbilities = szAbilities + "Fervor~";
				}
				if(card.bVigilance){
					szAbilities = szAbilities + "Vigilance~";
				}
				if(card.bDrawCardWhenPlayed){
					szAbilities = szAbilities + "Card Draw~";
				}
				if(!szAbilities.Equals(string.Empty)){
					string[] split = szAbilities.Split('~');
					szAbilities = string.Empty;
					int nSplit = 0;
					while(nSplit < split.Length-1){
						if(nSplit != split.Length-2){
							szAbilities = szAbilities + split[nSplit] + ", ";
						}else{
							szAbilities = szAbilities + split[nSplit];
						}
						++nSplit;
					}
				}
				// Extra card text goes on its own line after the list, or stands alone when the
				// list is empty.
				if(!card.csAdditionalText.Equals(string.Empty)){
					if(szAbilities.Equals(string.Empty)){
						szAbilities = szAbilities + card.csAdditionalText;
					}else{
						szAbilities = szAbilities + "\n" + card.csAdditionalText;
					}
				}
				// BI_Abil is written for every equipment panel, not only the basic one.
				BI_Abil.text = szAbilities;
				BI_Abil.Commit();
			}
		} else {
			TStatText.SetActive(false);
			TSkill.SetActive(true);
			TDoubleItem.SetActive(false);
			TBasicItem.SetActive(false);
			TSpringBoot.SetActive(false);
			TokenManager.Instance.TurnOffItemIcons();

			// Uses the item parchment animation and frame, the same as the equipment branch.
			if(ParchSprite.CurrentSprite.name.Equals("parchment_1")){
				Parchment.Play("Unroll_Item");

				AudioSource.PlayClipAtPoint((AudioClip)Resources.Load("Audio/Sound Effects/Character Sheet Extend"), Vector3.one, PlayerManager.Instance.SFXVolume/10.0f/2.0f);

				TokenManager.Instance.PausedAnim = true;
				yield return new WaitForSeconds(.5f);
			}else if(ParchSprite.CurrentSprite.name.Equals("parchment_5")){
				ParchSprite.SetSprite("parchment_4");
			}

			SK_Name.text = card.csName;
			SK_Name.Commit();

			// Builds the skill description by appending one sentence per nonzero effect, in a
			// fixed order.
			string szAbilities = string.Empty;
			// The single-effect lines are gated by other bonuses so they don't repeat the combined
			// line. With attack 3, accuracy 10 and movement 1, the first three checks all fail and
			// only the combined sentence is added.
			if (card.sMovementUp != 0 && card.sSkillAttackBonus == 0) {
				szAbilities += "Increases target unit`s movement by " + card.sMovementUp + ". ";
			}
			if (card.sSkillAttackBonus != 0 && card.sSkillAccuracyBonus == 0) {
				szAbilities += "Increases target unit`s attack by " + card.sSkillAttackBonus + ". ";
			}
			if (card.sSkillAccuracyBonus != 0 && card.sSkillAttackBonus == 0) {
				szAbilities += "Increases target unit`s accuracy by " + card.sSkillAccuracyBonus + ". ";
			}
			if (card.sSkillAttackBonus != 0 && card.sMovementUp != 0 && card.sSkillAccuracyBonus != 0) {
				szAbilities += "Increases target unit's attack by " + card.sSkillAttackBonus +", accuracy by " + card.sSkillAccuracyBonus +", and movement by " + card.sMovementUp + ". ";
			}
			if (card.sMovementDown != 0) {
				szAbilities += "Decreases target unit`s movement by " + card.sMovementDown + ". ";
			}
			if (card.sReduceAttack != 0) {
				szAbilities += "Decreases target unit`s attack by " + card.sReduceAttack + ". ";
			}
			if (card.sReduceAccuracy != 0) {
				szAbilities += "Decreases target unit`s accuracy by " + card.sReduceAccuracy + ". ";
			}
			if (card.sArmorDown > 0) {
				// The armor-down text ends with two line breaks, which pushes any following text
				// down.
				szAbilities += "Decreases target unit`s armor by " + card.sArmorDown + " every turn until it reaches 0.\n\n";
			}
			// With bReIncardnation set, the damage text also describes damage to adjacent units on
			// death; otherwise a plain damage line is used.
			if (card.sReduceHealth > 0 && card.bReIncardnation) {
				szAbilities += "Deals initial damage of " + card.sReduceHealth + " and upon target unit`s death\nall adjacent units are dealt " + card.sReduceHealth + " more damage.";
			} else if (card.sReduceHealth > 0) {
				szAbilities += "Deals " + card.sReduceHealth + " damage to target unit. ";
			}
			// Healing fractions map to fixed labels: exactly 0.5, 0.75 or 0.8, or anything
			// strictly between 0.5 and 0.67 (such as 0.666…) for 67%. Any other nonzero value adds
			// no text.
			if (card.dHealthRecover != 0) {
				if (card.dHealthRecover == 0.5) {
					szAbilities += "Heals target unit for 50% of its maximum health. ";
				} else if (card.dHealthRecover > 0.5 && card.dHealthRecover < 0.67) {
					szAbilities += "Heals target unit for 67% of its maximum health. ";
				} else if (card.dHealthRecover == 0.75) { 
					szAbilities += "Heals target unit for 75% of its maximum health. ";
				} else if (card.dHealthRecover == 0.8) {
					szAbilities += "Heals target unit for 80% of its maximum health. ";
				}	
			}
			// Pickup chance compares the exact double values 0.25, 0.42, 0.59 and 0.75; any other
			// value adds nothing.
			if (card.dChanceToPickUpCards != 0) {
				if (card.dChanceToPickUpCards == 0.25) {
					szAbilities += "25% chance to apply Scavenged status effect to target unit. Affected unit will drop a card upon death.";
				} else if (card.dChanceToPickUpCards == 0.42) {
					szAbilities += "42% chance to apply Scavenged status effect to target unit. Affected unit will drop a card upon death.";
				} else if (card.dChanceToPickUpCards == 0.59) {
					szAbilities += "59% chance to apply Scavenged status effect to target unit. Affected unit will drop a card upon death.";
				} else if (card.dChanceToPickUpCards == 0.75) {
					szAbilities += "75% chance to apply Scavenged status effect to target unit. Affected unit will drop a card upon death.";
				}
			}
			// A duration of 1 uses the singular, above 1 uses the count with "turns", and 0 or
			// below adds nothing.
			if (card.sDurationOfEffect == 1) {
				szAbilities += " Lasts 1 turn. ";
			} else if (card.sDurationOfEffect > 1) {
				szAbilities += " Lasts " + card.sDurationOfEffect + " turns. ";
			}
			// Extra card text is appended after a single space.
			if (!card.csAdditionalText.Equals(string.Empty)) {
				szAbilities = szAbilities + " " +card.csAdditionalText;
			}

			SK_Abil.text = szAbilities;
			SK_Abil.Commit();
		}

		yield break;
    }

	/// <summary>
	/// Rolls the parchment closed on player 1's turn only and hides the stat text. With bItem, it
	/// rolls only from the item frame (parchment_4); without it, only from the stats frame
	/// (parchment_5). Any other frame is left alone.
	/// </summary>
	public void UnrollParchment(bool bItem = false){
		if(GridManager.Instance.bPlayer1IsCurrent){
			TStatText.SetActive(false);
			if(bItem){
				if(ParchSprite.CurrentSprite.name.Equals("parchment_4")){
					TokenManager.Instance.TurnOffItemIcons();
					// PausedAnim stays true until Update sees the roll animation finish.
					Parchment.Play("Roll_Item");
					TokenManager.Instance.PausedAnim = true;
				}
			}else if(ParchSprite.CurrentSprite.name.Equals("parchment_5")){
				TokenManager.Instance.TurnOffItemIcons();
				Parchment.Play("Roll");
				TokenManager.Instance.PausedAnim = true;
			}
		}
	}

	/// <summary>
	/// Acts only in the GameGrid scene. PausedAnim is cleared on any frame when the parchment is
	/// not animating, which is how the pauses set by Init and UnrollParchment end.
	/// </summary>
	private void Update(){
		if(Application.loadedLevelName.Equals("GameGrid")){
			if(!Parchment.Playing){
				TokenManager.Instance.PausedAnim = false;
			}

			// With no current, target or placeable token, the item icons are cleared every frame.
			if(TokenManager.Instance.goCurrToken == null && TokenManager.Instance.goTargetToken == null && TokenManager.Instance.pPlaceableToken == null){
				TokenManager.Instance.TurnOffItemIcons();
			}
		}
	}
}
