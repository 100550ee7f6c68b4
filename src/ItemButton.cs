/*
 * Handles a click on an equipment icon whose Type names a slot. In the tutorial it acts only on
 * steps 14, 18 and 34, where it advances the script or moves the guide arrow. When a token is
 * current and this icon's animation is playing, it applies that token's hack or pass ability to
 * the matching slot. Passing takes two selections: the sending step records the slot and flashes
 * eligible allies, and the receiving step moves the item from goAbilityToken onto the current
 * token. In PVP on player 1's turn, each hack or pass is appended to ClientManager.PendingMessage
 * as a slash-terminated record.
 */
using UnityEngine;

public class ItemButton : MonoBehaviour {

	/// <summary>
	/// Holds an Equipment.equipType value cast to int. It also serves as the slot code handed to
	/// passEquipment and removeEquipment.
	/// </summary>
	public int Type;
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void objectSelected(){
		// During the tutorial, any step other than 14, 18 or 34 returns here, which also skips all
		// the ability handling below.
		if(InputManager.Instance.LevelName.Equals("Tutorial")){
			int nTutorialNum = InputManager.Instance.TutorialNum;
			if(nTutorialNum != 14 &&
			   nTutorialNum != 18 && 
			   nTutorialNum != 34){
				return;
			}
			
			// && binds tighter than ||, so this reads as (step 14 and WEAPON1) or (step 18 and
			// WEAPON1).
			if(nTutorialNum == 14 && Type == (int)Equipment.equipType.WEAPON1 ||
			   nTutorialNum == 18 && Type == (int)Equipment.equipType.WEAPON1){
				InputManager.Instance.NextLine();
			}
			
			// This reads TutorialNum again, not the copy above, because NextLine may have changed it.
			if(InputManager.Instance.TutorialNum == 34){
				if(Type == (int)Equipment.equipType.WEAPON1){
					InputManager.Instance.TutArrow.transform.position = new Vector3(28.7F,16.9F,-20.1F);
					InputManager.Instance.TutArrow.transform.rotation = Quaternion.identity;
					// The rotation is reset to identity first, so the arrow ends at an absolute
					// 270 degrees and not 270 degrees more than before.
					InputManager.Instance.TutArrow.transform.Rotate (0,0,270);
				}
			}
		}
		AudioClip clip;
		// The ability only applies when a token is current and this icon's own animation is
		// playing.
		if(TokenManager.Instance.goCurrToken != null && animation.isPlaying){
			Token currTok = TokenManager.Instance.GetCurrToken();
			
			// bCurrPlayer1 stays false outside PVP, so network messages are queued only in PVP
			// while player 1 is current.
			bool bCurrPlayer1 = false;
			if(InputManager.Instance.bPVP){
				if(GridManager.Instance.bPlayer1IsCurrent){
					bCurrPlayer1 = true;
				}
			}
				
			// Hack branch: the chosen slot's HackItem(-1) result decides whether the icon's
			// particle effect plays.
			if(currTok.Hacked){
				bool bDisplay = false;
				if(Type == (int)Equipment.equipType.HELMET){
					bDisplay = currTok.Headpiece.HackItem(-1);
					if(bCurrPlayer1){
						int iCharIndex = TokenManager.Instance.PlayerTokens.IndexOf(currTok);
						
						// Record format is "HK;charIndex;slot;value/", where value is
						// checkHack()-1 read after the hack. For example, index 2 with checkHack
						// returning 3 gives "HK;2;Helm;2/".
						ClientManager.Instance.PendingMessage += "HK;" + iCharIndex + ";" + "Helm" + ";" + 
							(currTok.Headpiece.checkHack() - 1) + "/";
					}
				}else if(Type == (int)Equipment.equipType.CHEST){
					bDisplay = currTok.Chestpiece.HackItem(-1);
					if(bCurrPlayer1){
						int iCharIndex = TokenManager.Instance.PlayerTokens.IndexOf(currTok);
						
						ClientManager.Instance.PendingMessage += "HK;" + iCharIndex + ";" + "Chest" + ";" + 
							(currTok.Chestpiece.checkHack() - 1) + "/";
					}
				}else if(Type == (int)Equipment.equipType.FEET){
					bDisplay = currTok.Boots.HackItem(-1);
					if(bCurrPlayer1){
						int iCharIndex = TokenManager.Instance.PlayerTokens.IndexOf(currTok);
						
						ClientManager.Instance.PendingMessage += "HK;" + iCharIndex + ";" + "Feet" + ";" + 
							(currTok.Boots.checkHack() - 1) + "/";
					}
				}else if(Type == (int)Equipment.equipType.SHIELD){
					bDisplay = currTok.Shield.HackItem(-1);
					if(bCurrPlayer1){
						int iCharIndex = TokenManager.Instance.PlayerTokens.IndexOf(currTok);
						
						ClientManager.Instance.PendingMessage += "HK;" + iCharIndex + ";" + "Shield" + ";" + 
							(currTok.Shield.checkHack() - 1) + "/";
					}
				}else if(Type == (int)Equipment.equipType.WEAPON1){
					bDisplay = currTok.Weapon1.HackItem(-1);
					if(bCurrPlayer1){
						int iCharIndex = TokenManager.Instance.PlayerTokens.IndexOf(currTok);
						
						ClientManager.Instance.PendingMessage += "HK;" + iCharIndex + ";" + "Weapon1" + ";" + 
							(currTok.Weapon1.checkHack() - 1) + "/";
					}
				}else if(Type == (int)Equipment.equipType.WEAPON2){
					bDisplay = currTok.Weapon2.HackItem(-1);
					if(bCurrPlayer1){
						int iCharIndex = TokenManager.Instance.PlayerTokens.IndexOf(currTok);
						
						ClientManager.Instance.PendingMessage += "HK;" + iCharIndex + ";" + "Weapon2" + ";" + 
							(currTok.Weapon2.checkHack() - 1) + "/";
					}
				}
				if(bDisplay){
					((EquipIcon)gameObject.GetComponent(typeof(EquipIcon))).PFX.particleSystem.Play();
				}
				// Ends the hack: the guide plate slides out, the ability is closed and the hack
				// sound plays at SFXVolume/10. ItemsEquipped then refreshes the token's equipment
				// state.
				GridManager.Instance.goGuidePlate.animation.Play("GuidePlateOut");
				TokenManager.Instance.AbilityStarted(false,false);
				clip = Resources.Load("Audio/Sound Effects/Skill_Hack") as AudioClip;
				AudioSource.PlayClipAtPoint(clip,new Vector3(1,1,1),PlayerManager.Instance.SFXVolume/10);
				
				currTok.ItemsEquipped(false,false,0);			
			}//done w/ for all hacked items
			
			//beginning of passing section
			if(currTok.BaseCard.bPass && currTok.Receiving && TokenManager.Instance.goAbilityToken != null){
			   	// Receiving step: goAbilityToken is the ally the item comes from. Each message is
			   	// "PS;receiverIndex;senderIndex;slotName/".
			   	Token tokPasser = TokenManager.Instance.goAbilityToken.GetComponent<Token>();
				
				if(Type == (int)Equipment.equipType.HELMET){
					if(bCurrPlayer1){
						int iReceiverIndex = TokenManager.Instance.PlayerTokens.IndexOf(currTok);
						int iSenderIndex = TokenManager.Instance.PlayerTokens.IndexOf(tokPasser);
						
						ClientManager.Instance.PendingMessage += "PS;" + iReceiverIndex + ";" + iSenderIndex +
							";" + "Helm" + "/";
					}
					// Any item already in the receiver's slot is removed with false as the last
					// argument. The passer's removal below passes true.
					if(currTok.Headpiece != null){
						currTok.removeEquipment(currTok.Headpiece,(int)Equipment.equipType.HELMET,false);
					}
					// Order matters here. The item is copied onto this unit before the passer
					// drops it, while tokPasser still holds it.
					currTok.passEquipment(tokPasser.Headpiece,Type);
					tokPasser.removeEquipment(tokPasser.Headpiece,Type,true);
				}else if(Type == (int)Equipment.equipType.CHEST){
					if(bCurrPlayer1){
						int iReceiverIndex = TokenManager.Instance.PlayerTokens.IndexOf(currTok);
						int iSenderIndex = TokenManager.Instance.PlayerTokens.IndexOf(tokPasser);
						
						ClientManager.Instance.PendingMessage += "PS;" + iReceiverIndex + ";" + iSenderIndex +
							";" + "Chest" + "/";
					}
					if(currTok.Chestpiece != null){
						currTok.removeEquipment(currTok.Chestpiece,(int)Equipment.equipType.CHEST,false);
					}
					currTok.passEquipment(tokPasser.Chestpiece,Type);
					tokPasser.removeEquipment(tokPasser.Chestpiece,Type,true);
				}else if(Type == (int)Equipment.equipType.FEET){
					if(bCurrPlayer1){
						int iReceiverIndex = TokenManager.Instance.PlayerTokens.IndexOf(currTok);
						int iSenderIndex = TokenManager.Instance.PlayerTokens.IndexOf(tokPasser);
						
						ClientManager.Instance.PendingMessage += "PS;" + iReceiverIndex + ";" + iSenderIndex +
							";" + "Feet" + "/";
					}
					if(currTok.Boots != null){
						currTok.removeEquipment(currTok.Boots,(int)Equipment.equipType.FEET,false);
					}
					currTok.passEquipment(tokPasser.Boots,Type);
					tokPasser.removeEquipment(tokPasser.Boots,Type,true);
				}else if(Type == (int)Equipment.equipType.SHIELD){
					if(bCurrPlayer1){
						int iReceiverIndex = TokenManager.Instance.PlayerTokens.IndexOf(currTok);
						int iSenderIndex = TokenManager.Instance.PlayerTokens.IndexOf(tokPasser);
						
						ClientManager.Instance.PendingMessage += "PS;" + iReceiverIndex + ";" + iSenderIndex +
							";" + "Shield" + "/";
					}
					if(currTok.Shield != null){
						currTok.removeEquipment(currTok.Shield,(int)Equipment.equipType.SHIELD,false);
					}
					currTok.passEquipment(tokPasser.Shield,Type);
					tokPasser.removeEquipment(tokPasser.Shield,Type,true);
				}else if(Type == (int)Equipment.equipType.WEAPON1){
					if(bCurrPlayer1){
						int iReceiverIndex = TokenManager.Instance.PlayerTokens.IndexOf(currTok);
						int iSenderIndex = TokenManager.Instance.PlayerTokens.IndexOf(tokPasser);
						
						ClientManager.Instance.PendingMessage += "PS;" + iReceiverIndex + ";" + iSenderIndex +
							";" + "Weapon1" + "/";
					}
					if(currTok.Weapon1 != null){
						currTok.removeEquipment(currTok.Weapon1,(int)Equipment.equipType.WEAPON1,false);
					}
					currTok.passEquipment(tokPasser.Weapon1,Type);
					tokPasser.removeEquipment(tokPasser.Weapon1,Type,true);
				}else if(Type == (int)Equipment.equipType.WEAPON2){
					if(bCurrPlayer1){
						int iReceiverIndex = TokenManager.Instance.PlayerTokens.IndexOf(currTok);
						int iSenderIndex = TokenManager.Instance.PlayerTokens.IndexOf(tokPasser);
						
						ClientManager.Instance.PendingMessage += "PS;" + iReceiverIndex + ";" + iSenderIndex + 
							";" + "Weapon2" + "/";
					}
					// For an off-hand weapon, a dual-wielder frees Weapon2 or else Shield. Any
					// other receiver frees Weapon1.
					if(currTok.Weapon2 != null || currTok.Shield != null || currTok.Weapon1 != null){
						if(currTok.DualWield){
							if(currTok.Weapon2 != null){
								currTok.removeEquipment(currTok.Weapon2,(int)Equipment.equipType.WEAPON2,false);
							}else if(currTok.Shield != null){
								currTok.removeEquipment(currTok.Shield,(int)Equipment.equipType.SHIELD,false);
							}
						}else{
							currTok.removeEquipment(currTok.Weapon1,(int)Equipment.equipType.WEAPON1,false);
						}
					}
					if(currTok.DualWield){
						currTok.passEquipment(tokPasser.Weapon2,Type);
					}else{
						// A receiver that does not dual-wield gets the passed Weapon2 in its
						// WEAPON1 slot, while the passer still drops it from the slot named by
						// Type.
						currTok.passEquipment(tokPasser.Weapon2,(int)Equipment.equipType.WEAPON1);
					}
					tokPasser.removeEquipment(tokPasser.Weapon2,Type,true);
				}
				TokenManager.Instance.AbilityStarted(false,false);
				GridManager.Instance.goGuidePlate.animation.Play("GuidePlateOut");
				clip = Resources.Load("Audio/Sound Effects/Spring Tick") as AudioClip;
				AudioSource.PlayClipAtPoint(clip,new Vector3(1,1,1), PlayerManager.Instance.SFXVolume/10);

				// Clears all pass state so the next selection starts a fresh pass. SendingType -1
				// means no slot is chosen.
				currTok.ItemsEquipped(false,false,0);
				currTok.Sending = false;
				currTok.SendingType = -1;
				currTok.Receiving = false;
			}
			
			// Sending step: no receiver has been picked yet. SendingType stores the slot so the
			// receiving step can act on it.
			if(currTok.BaseCard.bPass && currTok.Sending && TokenManager.Instance.goAbilityToken == null){
				currTok.Receiving = false;
				
				currTok.SendingType = Type;
				
				//displays the unit to pass the item into
				for(int k=0; k<TokenManager.Instance.PlayerTokens.Count; k++){
					Token tokAlly = (Token)TokenManager.Instance.PlayerTokens[k];
					// Beasts and units on their first turn are never offered as receivers.
					if(tokAlly.BaseCard.bBeast || tokAlly.bFirstTurn){
						continue;
					}
					if(TokenManager.Instance.AdjacentCheck(currTok.Row,currTok.Col,currTok.bAttackAnyDir,
						tokAlly.Row,tokAlly.Col,-1)){
						bool bEquip = false;
						
						// Eligibility: advanced armor goes only to a bAdvanced ally, and an adept
						// weapon only to a bAdept ally. WEAPON1 also accepts a flying weapon for
						// an ally that can fly, so an adept flying weapon can go to a non-adept
						// flyer.
						if(Type == (int)Equipment.equipType.HELMET){
							if(!currTok.Headpiece.EquippedCard.bAdvancedArmor ||
								(currTok.Headpiece.EquippedCard.bAdvancedArmor && tokAlly.BaseCard.bAdvanced)){
								bEquip = true;
							}
						}else if(Type == (int)Equipment.equipType.CHEST){
							if(!currTok.Chestpiece.EquippedCard.bAdvancedArmor ||
								(currTok.Chestpiece.EquippedCard.bAdvancedArmor && tokAlly.BaseCard.bAdvanced)){
								bEquip = true;
							}
						}else if(Type == (int)Equipment.equipType.FEET){
							if(!currTok.Boots.EquippedCard.bAdvancedArmor ||
								(currTok.Boots.EquippedCard.bAdvancedArmor && tokAlly.BaseCard.bAdvanced)){
								bEquip = true;
							}
						}else if(Type == (int)Equipment.equipType.SHIELD){
							if(!currTok.Shield.EquippedCard.bAdvancedArmor ||
								(currTok.Shield.EquippedCard.bAdvancedArmor && tokAlly.BaseCard.bAdvanced)){
								bEquip = true;
							}
						}else if(Type == (int)Equipment.equipType.WEAPON1){
							if(!currTok.Weapon1.EquippedCard.bAdeptWeapon ||
								(currTok.Weapon1.EquippedCard.bAdeptWeapon && tokAlly.BaseCard.bAdept) ||
								(currTok.Weapon1.EquippedCard.bFlyingWeapon && tokAlly.bCanFly)){
								bEquip = true;
							}
						}else if(Type == (int)Equipment.equipType.WEAPON2){
							if(!currTok.Weapon2.EquippedCard.bAdeptWeapon ||
								(currTok.Weapon2.EquippedCard.bAdeptWeapon && tokAlly.BaseCard.bAdept)){
								bEquip = true;
							}
						}
						
						if(bEquip){
							GridManager.Instance.FlashAllySquare(tokAlly.Row,tokAlly.Col,false);
						}
					}
				}
				
				// Other icon animations stop, then the chosen icon is tinted cyan. SHIELD shares
				// the Weapon2 icon.
				TokenManager.Instance.StopIconAnimations();
				
				//make sure icon is highlighted
				if(Type == (int)Equipment.equipType.HELMET){
					TokenManager.Instance.Head.GetComponent<tk2dAnimationAdapter>().color = Color.cyan;
				}else if(Type == (int)Equipment.equipType.CHEST){
					TokenManager.Instance.Chest.GetComponent<tk2dAnimationAdapter>().color = Color.cyan;
				}else if(Type == (int)Equipment.equipType.FEET){
					TokenManager.Instance.Feet.GetComponent<tk2dAnimationAdapter>().color = Color.cyan;
				}else if(Type == (int)Equipment.equipType.WEAPON1){
					TokenManager.Instance.Weapon1.GetComponent<tk2dAnimationAdapter>().color = Color.cyan;
				}else if(Type == (int)Equipment.equipType.WEAPON2 || Type == (int)Equipment.equipType.SHIELD){
					TokenManager.Instance.Weapon2.GetComponent<tk2dAnimationAdapter>().color = Color.cyan;
				}
				GridManager.Instance.goGuidePlate.GetComponent<TxtUpdate>().updateText("Select a unit to pass the selected item.");
				clip = Resources.Load("Audio/Sound Effects/Spring Tick") as AudioClip;
				AudioSource.PlayClipAtPoint(clip,new Vector3(1,1,1), PlayerManager.Instance.SFXVolume/10);
			}
		}
	}
}
