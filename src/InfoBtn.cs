/*
 * Shows an info button and builds enlarged card views for the selected card. In the GameGrid
 * scene, Update restores the button's pressed look 0.2 s after a press, and slides the button in
 * or out as the selection and turn change. When the button is selected, objectSelected sends the
 * call to DeckEditorCard in the deck editor and card-leveling scenes, and to CreateInfoCard in the
 * others. Calling either builder while a view is open closes that view. For a token with
 * equipment, CreateInfoCard moves the base card aside and stacks item cards through
 * createItemCard, in an order chosen by InputManager.ItemCardType.
 */
using UnityEngine;

public class InfoBtn : MonoBehaviour {

    /// <summary>
    /// Sprite swapped between the pressed and unpressed button images.
    /// </summary>
    public tk2dSprite BtnBG;
    /// <summary>
    /// Set by objectSelected on a press and cleared by Update once 0.2 s have passed.
    /// </summary>
    private bool bDepressed;
    /// <summary>
    /// Records which slide animation played last, so each animation starts once per change instead
    /// of every frame.
    /// </summary>
    private bool bSlidOut;
    /// <summary>
    /// Time.time of the last press, used by Update to time the release.
    /// </summary>
    private float fTimer;
	// Use this for initialization
	void Start () {
        bDepressed = false;
        fTimer = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// Update does nothing outside the GameGrid scene, so the slide and release logic never
		// runs in other scenes.
		if(Application.loadedLevelName.Equals("GameGrid"))
		{
            // Example: a press at Time.time 3.0 is released on the first frame at or after 3.2.
            // The scale is set back to exactly 1, undoing the 0.05 shrink from objectSelected.
            if (bDepressed && Time.time - fTimer >= 0.2f)
            {
                BtnBG.SetSprite("Button_NotDepress");
                transform.localScale = new Vector3(1, 1, 1);
                bDepressed = false;

            }
            // The button is shown only on player 1's turn and only outside PVP.
            if (GridManager.Instance.bPlayer1IsCurrent && !InputManager.Instance.bPVP)
            {
                // Any one of the current token, the target token or hand card 1 being set is
                // enough to slide the button in.
                if (TokenManager.Instance.goCurrToken || TokenManager.Instance.goTargetToken || DeckManager.Instance.SelectedHandCard1 != null)
                {
                    if (!bSlidOut)
                    {
                        animation.Play("InfoSlideIn");
                        // The slide sound plays at half the effect volume, e.g. SFXVolume 8 gives
                        // 8 / 10 / 2 = 0.4. No sound plays on slide-out.
                        AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Button Slide") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10.0f / 2.0f);
                        bSlidOut = true;
                    }
                }
                else
                {
                    if (bSlidOut)
                    {
                        animation.Play("InfoSlideOut");
                        bSlidOut = false;
                    }
                }
            }
            else
            {
                // On the other player's turn, or in PVP, the button is hidden even if something is
                // selected.
                if (bSlidOut)
                {
                    animation.Play("InfoSlideOut");
                    bSlidOut = false;
                }
            }

        }
	}

    /// <summary>
    /// The clang plays before the toggle check below, so it sounds both when the card opens and
    /// when it closes.
    /// </summary>
    public static void DeckEditorCard()
    {
        AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Pulley Clang") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10.0f);

        // Matches the name given at the end of this method, so a second call removes the open card
        // at once and returns instead of building another.
        GameObject baseCard = GameObject.Find("InfoCard Base");
		if(baseCard)
		{
			DestroyImmediate(baseCard);
			return;
		}

        GameObject go = null;
        CardCreator.Card card = null;

        // The card source depends on the scene: the current card in Card Leveling, otherwise the
        // selected library slot.
        if (Application.loadedLevelName.Equals("Card Leveling"))
        {
            if (InputManager.Instance.CurrCard != null)
                card = InputManager.Instance.CurrCard.card;
        }
        else
        {
            if (LibraryManager.Instance.SelectedSlot != null)
                card = LibraryManager.Instance.SelectedSlot.libCard.BaseCard;
        }
        if (card != null)
        {

            // The prefab is chosen by card type. The Equipment prefab loses its InfoCard component
            // here.
            if (card.csType.Equals("Character"))
            {
                go = Instantiate(Resources.Load("Prefabs/DE_CardC")) as GameObject;
            }
            else if (card.csType.Equals("Equipment"))
            {
                go = Instantiate(Resources.Load("Prefabs/DE_CardE")) as GameObject;
                Destroy(go.GetComponent<InfoCard>());
            }
            else if (card.csType.Equals("Skill"))
            {
                go = Instantiate(Resources.Load("Prefabs/DE_CardS")) as GameObject;
            }
            // The card gets an enabled collider and is put on layer 8.
            go.collider.enabled = true;
            go.layer = 8;
            go.GetComponent<HandCard>().Init(card, false);
            go.name = "InfoCard Base";

            // The fade overlay becomes a child of the card with CardType -1. When its DestroyCard
            // is set, clicking it makes InfoCard destroy this parent card along with the overlay.
            GameObject goFade = Instantiate(Resources.Load("Prefabs/Card Info Fade")) as GameObject;
            goFade.layer = 8;
            goFade.GetComponent<InfoCard>().CardType = -1;
            goFade.transform.parent = go.transform;
        }
    }

    /// <summary>
    /// bItemsOnly is true when an item card asks for the view to be rebuilt. It picks the softer
    /// lift sound and stops the early return below.
    /// </summary>
    public static void CreateInfoCard(bool bItemsOnly = false)
    {
        if (!bItemsOnly)
        {
            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Pulley Clang") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10.0f);
        }
        else
        {
            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Deck Card Lift3") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10.0f);
        }

        // On a normal call, a true result from DestroyInfoCards ends the call and leaves the view
        // closed. With bItemsOnly the cards are still cleared, then rebuilt.
        if (DeckManager.Instance.DestroyInfoCards() && !bItemsOnly)
            return;

        GameObject go = null;
        // A selected hand card comes before any token.
        CardCreator.Card card = DeckManager.Instance.getSelectedCard(1);
        
        if(card != null)
        {
            // Unlike in DeckEditorCard, this fade is not made a child of the card.
            Instantiate(Resources.Load("Prefabs/Card Info Fade"));


           
                if (card.csType.Equals("Character"))
                {
                    go = Instantiate(Resources.Load("Prefabs/DE_CardC")) as GameObject;
                }
                else if (card.csType.Equals("Equipment"))
                {
                    go = Instantiate(Resources.Load("Prefabs/DE_CardE")) as GameObject;
                }
                else if (card.csType.Equals("Skill"))
                {
                    go = Instantiate(Resources.Load("Prefabs/DE_CardS")) as GameObject;
                }
                go.GetComponent<HandCard>().Init(card, false);
                go.name = "InfoCard Base";
           
            

        }
        else if (TokenManager.Instance.goCurrToken || TokenManager.Instance.goTargetToken)
        {
            Instantiate(Resources.Load("Prefabs/Card Info Fade"));
            Token token = null;
            // The target token comes before the current token.
            if (TokenManager.Instance.goTargetToken)
            {
                token = TokenManager.Instance.goTargetToken.GetComponent<Token>();
            }
            else
            {
                token = TokenManager.Instance.GetCurrToken();
				
			
            }
            GameObject templatecard;
            card = token.BaseCard;
            if (card.csType.Equals("Character"))
            {
                templatecard = Instantiate(Resources.Load("Prefabs/DE_CardC")) as GameObject;
            }
            else if (card.csType.Equals("Equipment"))
            {
                templatecard = Instantiate(Resources.Load("Prefabs/DE_CardE")) as GameObject;
            }
            else if (card.csType.Equals("Skill"))
            {
                templatecard = Instantiate(Resources.Load("Prefabs/DE_CardS")) as GameObject;
            }
            else
                templatecard = null;


            templatecard.GetComponent<HandCard>().Init(card, false);
            templatecard.name = "InfoCard Base";
			
			// Only a token for which ItemsEquipped(true, false, 0) is true gets item cards. Its
			// base card moves to x = 20, and the item cards stack at x = 40.
			if(token.ItemsEquipped(true,false,0))
			{
				// Counts the item cards placed so far, and gives each new card its place in the
				// stack.
				int nCntr =0;
				
				templatecard.transform.position = new Vector3(20f,templatecard.transform.position.y,templatecard.transform.position.z);
				
				// Slot codes: 0 Weapon1, 1 Weapon2, 2 Shield, 3 Headpiece, 4 Chestpiece, 5 Boots.
				// Each branch puts the slot matching ItemCardType first, at nCntr 0. The order of
				// the other slots differs between branches. A value outside 0–5 moves the base
				// card but places no item cards.
				if(InputManager.Instance.ItemCardType==0)
				{
					if(token.Weapon1 != null)
					{
						createItemCard(templatecard,token.Weapon1.EquippedCard,nCntr,0);
						nCntr++;
					}
					if(token.Weapon2 != null)
					{
						createItemCard(templatecard,token.Weapon2.EquippedCard,nCntr,1);
						nCntr++;
					}
					if(token.Shield != null)
					{
						createItemCard(templatecard,token.Shield.EquippedCard,nCntr,2);
						nCntr++;
					}
					if(token.Headpiece != null)
					{
						createItemCard(templatecard,token.Headpiece.EquippedCard,nCntr,3);
						nCntr++;	
					}
					if(token.Chestpiece != null)
					{
						createItemCard(templatecard,token.Chestpiece.EquippedCard,nCntr,4);
						nCntr++;	
					}
					if(token.Boots != null)
					{
						createItemCard(templatecard,token.Boots.EquippedCard,nCntr,5);
						nCntr++;
					}	
				}
				else if(InputManager.Instance.ItemCardType==1)
				{
					if(token.Weapon2 != null)
					{
						createItemCard(templatecard,token.Weapon2.EquippedCard,nCntr,1);
						nCntr++;
					}
					if(token.Weapon1 != null)
					{
						createItemCard(templatecard,token.Weapon1.EquippedCard,nCntr,0);
						nCntr++;
					}
					if(token.Shield != null)
					{
						createItemCard(templatecard,token.Shield.EquippedCard,nCntr,2);
						nCntr++;
					}
					if(token.Headpiece != null)
					{
						createItemCard(templatecard,token.Headpiece.EquippedCard,nCntr,3);
						nCntr++;	
					}
					if(token.Chestpiece != null)
					{
						createItemCard(templatecard,token.Chestpiece.EquippedCard,nCntr,4);
						nCntr++;	
					}
					if(token.Boots != null)
					{
						createItemCard(templatecard,token.Boots.EquippedCard,nCntr,5);
						nCntr++;
					}
				}
				else if(InputManager.Instance.ItemCardType==2)
				{
					if(token.Shield != null)
					{
						createItemCard(templatecard,token.Shield.EquippedCard,nCntr,2);
						nCntr++;
					}
					if(token.Weapon1 != null)
					{
						createItemCard(templatecard,token.Weapon1.EquippedCard,nCntr,0);
						nCntr++;
					}
					if(token.Weapon2 != null)
					{
						createItemCard(templatecard,token.Weapon2.EquippedCard,nCntr,1);
						nCntr++;
					}
					if(token.Headpiece != null)
					{
						createItemCard(templatecard,token.Headpiece.EquippedCard,nCntr,3);
						nCntr++;	
					}
					if(token.Chestpiece != null)
					{
						createItemCard(templatecard,token.Chestpiece.EquippedCard,nCntr,4);
						nCntr++;	
					}
					if(token.Boots != null)
					{
						createItemCard(templatecard,token.Boots.EquippedCard,nCntr,5);
						nCntr++;
					}	
				}
				else if(InputManager.Instance.ItemCardType==3)
				{
					if(token.Headpiece != null)
					{
						createItemCard(templatecard,token.Headpiece.EquippedCard,nCntr,3);
						nCntr++;
					}
					if(token.Weapon1 != null)
					{
						createItemCard(templatecard,token.Weapon1.EquippedCard,nCntr,0);
						nCntr++;
					}
					if(token.Weapon2 != null)
					{
						createItemCard(templatecard,token.Weapon2.EquippedCard,nCntr,1);
						nCntr++;
					}
					if(token.Shield != null)
					{
						createItemCard(templatecard,token.Shield.EquippedCard,nCntr,2);
						nCntr++;
					}
					if(token.Chestpiece != null)
					{
						createItemCard(templatecard,token.Chestpiece.EquippedCard,nCntr,4);
						nCntr++;	
					}
					if(token.Boots != null)
					{
						createItemCard(templatecard,token.Boots.EquippedCard,nCntr,5);
						nCntr++;
					}
				
				}
				else if(InputManager.Instance.ItemCardType==4)
				{
					// Example: with only a shield and a chestpiece, the chestpiece gets nCntr 0
					// and the shield gets nCntr 1.
					if(token.Chestpiece != null)
					{
						createItemCard(templatecard,token.Chestpiece.EquippedCard,nCntr,4);
						nCntr++;
					}
					if(token.Weapon1 != null)
					{
						createItemCard(templatecard,token.Weapon1.EquippedCard,nCntr,0);
						nCntr++;
					}
					if(token.Weapon2 != null)
					{
						createItemCard(templatecard,token.Weapon2.EquippedCard,nCntr,1);
						nCntr++;
					}
					if(token.Headpiece != null)
					{
						createItemCard(templatecard,token.Headpiece.EquippedCard,nCntr,3);
						nCntr++;	
					}
					if(token.Shield != null)
					{
						createItemCard(templatecard,token.Shield.EquippedCard,nCntr,2);
						nCntr++;
					}
					if(token.Boots != null)
					{
						createItemCard(templatecard,token.Boots.EquippedCard,nCntr,5);
						nCntr++;
					}
				}
				else if(InputManager.Instance.ItemCardType==5)
				{
					if(token.Boots != null)
					{
						createItemCard(templatecard,token.Boots.EquippedCard,nCntr,5);
						nCntr++;
					}
					if(token.Weapon1 != null)
					{
						createItemCard(templatecard,token.Weapon1.EquippedCard,nCntr,0);
						nCntr++;
					}
					if(token.Weapon2 != null)
					{
						createItemCard(templatecard,token.Weapon2.EquippedCard,nCntr,1);
						nCntr++;
					}
					if(token.Headpiece != null)
					{
						createItemCard(templatecard,token.Headpiece.EquippedCard,nCntr,3);
						nCntr++;	
					}
					if(token.Chestpiece != null)
					{
						createItemCard(templatecard,token.Chestpiece.EquippedCard,nCntr,4);
						nCntr++;	
					}
					if(token.Shield != null)
					{
						createItemCard(templatecard,token.Shield.EquippedCard,nCntr,2);
						nCntr++;
					}
				}
				
			}
			
			
        }
    }
	
	/// <summary>
	/// Type is the slot code. It is stored in the card's InfoCard so that a click can make this
	/// slot the first in the stack.
	/// </summary>
	static void createItemCard(GameObject baseCard, CardCreator.Card EquippedCard, int nCntr, int Type)
	{
		 
		 GameObject goEquipCard= Instantiate(Resources.Load("Prefabs/DE_CardE")) as GameObject;
									// Each step up the stack adds 2 to y and 1 to z. Example:
									// nCntr 2 gives y = 15.7 + 4 = 19.7 and z = base z + 2.
									goEquipCard.transform.position = new Vector3(40f,15.7f+(2.0f*nCntr),baseCard.transform.position.z + (1.0f*nCntr));
									goEquipCard.transform.localScale = new Vector3(1.05f,1.05f,1.0f);	
									goEquipCard.GetComponent<HandCard>().Init(EquippedCard, false);
									goEquipCard.name = "InfoCard";
									// DestroyCard false makes a click on this card rebuild the
									// stack instead of closing the view.
									goEquipCard.GetComponent<InfoCard>().DestroyCard = false;
									goEquipCard.GetComponent<InfoCard>().CardType = Type;
									// After Init has filled in the card, the first HandCard found
									// on the object or its children is removed.
									Destroy(goEquipCard.GetComponentInChildren<HandCard>());
		
	}
	
    private void objectSelected()
    {
        // At tutorial step 19, pressing the button moves goTutorial to y = 2 and advances the
        // tutorial text.
        if (InputManager.Instance.LevelName.Equals("Tutorial") && InputManager.Instance.TutorialNum == 19)
        {
            GridManager.Instance.goTutorial.transform.position = new Vector3(GridManager.Instance.goTutorial.transform.position.x, 2f, GridManager.Instance.goTutorial.transform.position.z);
            InputManager.Instance.NextLine();
        }

        if (!bDepressed && Application.loadedLevelName.Equals("GameGrid"))
        {
            BtnBG.SetSprite("Button_Depress");
            // The button shrinks by 0.05 on x and y, e.g. 1 to 0.95, and Update restores it to 1
            // after 0.2 s. The bDepressed check stops repeated presses from shrinking it further.
            transform.localScale = new Vector3(transform.localScale.x - 0.05f, transform.localScale.y - 0.05f, transform.localScale.z);
            fTimer = Time.time;
            bDepressed = true;
        }

        // Scene routing: DeckEditor and Card Leveling use the library or leveling card, and every
        // other scene uses the hand or token selection.
        if (Application.loadedLevelName.Equals("DeckEditor") || Application.loadedLevelName.Equals("Card Leveling"))
        {
            DeckEditorCard();
        }
        else
        {
            CreateInfoCard();
        }
    }
}
