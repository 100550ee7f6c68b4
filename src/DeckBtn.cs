/*
 * Handles clicks on the deck-builder's buttons, with BtnType choosing the action: switching the
 * current deck slot, opening a view of discarded or graveyard cards, re-sorting the library and
 * all four decks, or toggling which card kinds the library shows. Each action writes shared state
 * on PlayerManager or LibraryManager and then asks LibraryManager to rebuild its display. The
 * Shade objects are switched on and off to mark which deck, sort or filter is active.
 */
using UnityEngine;
using System.Linq;
using System;

public class DeckBtn : MonoBehaviour
{
	//Variables
	public int DeckNum;
	public int BtnType; //0=change deck, 1=discard, 2=graveyard, 3=alpha, 4=number, 5=level, 6=show chars, 7=show equip, 8=show skills, 9=show my deck, 10=display all
	
	/// <summary>
	/// Shade dims this button when its deck or filter is inactive; ShadeLvl, ShadeNum and
	/// ShadeAlpha dim the three sort buttons.
	/// </summary>
	public GameObject Shade;
	public GameObject Lock;
	public GameObject ShadeLvl;
	public GameObject ShadeNum;
	public GameObject ShadeAlpha;

	/// <summary>
	/// Runs the selection path for the slot that is already current, so its name and card count are
	/// refreshed and its Shade is cleared; a purchased slot 3 or 4 also hides its Lock.
	/// </summary>
	private void Start () 
	{
		if(BtnType == 0 && DeckNum == PlayerManager.Instance.CurrentDeckNum)
		{
			objectSelected();
		}
		
		if(DeckNum == 3 && PlayerManager.Instance.Deck3Unlocked)
		{
			Lock.SetActive(false);
		}
		if(DeckNum == 4 && PlayerManager.Instance.Deck4Unlocked)
		{
			Lock.SetActive(false);
		}
	}
	
	/// <summary>
	/// Only ever turns Shade on: once another slot becomes current, this button dims on the next
	/// frame, and in this class only objectSelected clears it again.
	/// </summary>
	private void Update () 
	{
		if(BtnType == 0 && DeckNum != PlayerManager.Instance.CurrentDeckNum)
		{
			Shade.SetActive(true);
		}
	}

	
	private void objectSelected()
	{
		if(BtnType == 0)
		{
			// Slots 3 and 4 must be bought first; while locked, a sound and a message box are
			// shown and CurrentDeckNum stays unchanged.
			if((DeckNum==3 && !PlayerManager.Instance.Deck3Unlocked) ||
			   (DeckNum==4 && !PlayerManager.Instance.Deck4Unlocked))
			{
				AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, 
				                            Vector3.one, (PlayerManager.Instance.SFXVolume)/10);
				GameObject pfabMessageBox = (GameObject)Instantiate(Resources.Load("Prefabs/3MsgBox"));
				pfabMessageBox.GetComponent<MessageBox>().SetMessage("You need to purchase this deck slot from the store.");
			} 
			else
			{
				// CurrentDeckNum is set before the refresh calls below, so they run after the new
				// slot is selected.
				PlayerManager.Instance.CurrentDeckNum = DeckNum; //don't need to update for library
				AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click3") as AudioClip, 
				                            Vector3.one, (PlayerManager.Instance.SFXVolume)/10);
				LibraryManager.Instance.Deck.UpdateDeckName();
				LibraryManager.Instance.Deck.UpdateNumCards();
				Shade.SetActive(false);
			}
		}
		else if(BtnType == 1 && DeckManager.Instance.DiscardCount(1)>0)
		{
			// Reached only when DiscardCount(1) is above zero, so an empty discard pile opens
			// nothing.
			GameObject pfabScrollView = (GameObject)Instantiate(Resources.Load("Prefabs/WoodBGFake"));
			pfabScrollView.name = "WoodBGFake";
			// Keeps the background's x and y but fixes its depth at z = -9.5.
			pfabScrollView.transform.position = new Vector3(pfabScrollView.transform.position.x, pfabScrollView.transform.position.y, -9.5f);
			GameObject pfabScrollArea = (GameObject)Instantiate(Resources.Load("Prefabs/ScrollableArea_CardImages"));
			// -3 is passed for the discard view, while the graveyard branch passes -2 and the
			// library refreshes pass 0.
			LibraryManager.Instance.PopulateCardScrollArea(pfabScrollArea, -3);
			
		}
		else if(BtnType == 2 && DeckManager.Instance.DiscardCount(2)>0)
		{
			GameObject pfabScrollView = (GameObject)Instantiate(Resources.Load("Prefabs/WoodBGFake"));
			pfabScrollView.name = "WoodBGFake";
			pfabScrollView.transform.position = new Vector3(pfabScrollView.transform.position.x, pfabScrollView.transform.position.y, -9.5f);
			GameObject pfabScrollArea = (GameObject)Instantiate(Resources.Load("Prefabs/ScrollableArea_CardImages"));
			LibraryManager.Instance.PopulateCardScrollArea(pfabScrollArea, -2);
		}
		else if(BtnType == 3)
		{
			// Exactly one sort button is left unshaded: alphabetical here, and number and level in
			// the next two branches.
			ShadeLvl.SetActive(true);
			ShadeNum.SetActive(true);
			ShadeAlpha.SetActive(false);
			
			AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click3") as AudioClip, 
			                            Vector3.one, (PlayerManager.Instance.SFXVolume)/10);
			//make sure incoming cards will be correct
			PlayerManager.Instance.arLib = 
				PlayerManager.Instance.SortOnName(PlayerManager.Instance.arLib);
			// All four decks are re-sorted, not just the current one, so switching slots later
			// shows the same order.
			PlayerManager.Instance.arPlayerDeck1.Sort(new CardNameComp());
			PlayerManager.Instance.arPlayerDeck2.Sort(new CardNameComp());
			PlayerManager.Instance.arPlayerDeck3.Sort(new CardNameComp());
			PlayerManager.Instance.arPlayerDeck4.Sort(new CardNameComp());
			
			//populate library with sorted cards
			LibraryManager.Instance.PopulateCardScrollArea(0);
		}
		else if(BtnType == 4)
		{			
			ShadeLvl.SetActive(true);
			ShadeAlpha.SetActive(true);
			ShadeNum.SetActive(false);
			
			AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click3") as AudioClip, 
			                            Vector3.one, (PlayerManager.Instance.SFXVolume)/10);
			//make sure incoming cards will be correct
			PlayerManager.Instance.arLib.Sort(new LibraryCard());
			// Number sort uses LibraryCard as the library's comparer and CardNumComp for the
			// decks.
			PlayerManager.Instance.arPlayerDeck1.Sort(new CardNumComp());
			PlayerManager.Instance.arPlayerDeck2.Sort(new CardNumComp());
			PlayerManager.Instance.arPlayerDeck3.Sort(new CardNumComp());
			PlayerManager.Instance.arPlayerDeck4.Sort(new CardNumComp());
			
			//populate library with sorted cards
			LibraryManager.Instance.PopulateCardScrollArea(0);
		}
		else if(BtnType == 5)
		{
			ShadeAlpha.SetActive(true);
			ShadeNum.SetActive(true);
			ShadeLvl.SetActive(false);

			AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click3") as AudioClip, 
			                            Vector3.one, (PlayerManager.Instance.SFXVolume)/10);
			//make sure incoming cards will be correct
			PlayerManager.Instance.arLib.Sort(new LibraryDeck());
			// Level sort uses LibraryDeck as the library's comparer and CardLevelComp for the
			// decks.
			PlayerManager.Instance.arPlayerDeck1.Sort(new CardLevelComp());
			PlayerManager.Instance.arPlayerDeck2.Sort(new CardLevelComp());
			PlayerManager.Instance.arPlayerDeck3.Sort(new CardLevelComp());
			PlayerManager.Instance.arPlayerDeck4.Sort(new CardLevelComp());
			
			//populate library with sorted cards
			LibraryManager.Instance.PopulateCardScrollArea(0);
		}
		else if(BtnType == 6)
		{
			AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click3") as AudioClip, 
			                            Vector3.one, (PlayerManager.Instance.SFXVolume)/10);
			// Types 6 to 9 each flip one filter flag, show Shade when the flag ends up off, then
			// rebuild the library with it.
			LibraryManager.Instance.ShowChars = 
				!LibraryManager.Instance.ShowChars;
			if(LibraryManager.Instance.ShowChars)
			{
				Shade.SetActive(false);
			}
			else
			{
				Shade.SetActive(true);
			}
			LibraryManager.Instance.PopulateCardScrollArea(0);
		}
		else if(BtnType == 7)
		{
			AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click3") as AudioClip, 
			                            Vector3.one, (PlayerManager.Instance.SFXVolume)/10);
			LibraryManager.Instance.ShowEquip = 
				!LibraryManager.Instance.ShowEquip;
			if(LibraryManager.Instance.ShowEquip)
			{
				Shade.SetActive(false);
			}
			else
			{
				Shade.SetActive(true);
			}
			LibraryManager.Instance.PopulateCardScrollArea(0);
		}
		else if(BtnType == 8)
		{
			AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click3") as AudioClip, 
			                            Vector3.one, (PlayerManager.Instance.SFXVolume)/10);
			LibraryManager.Instance.ShowSkill = 
				!LibraryManager.Instance.ShowSkill;
			if(LibraryManager.Instance.ShowSkill)
			{
				Shade.SetActive(false);
			}
			else
			{
				Shade.SetActive(true);
			}
			LibraryManager.Instance.PopulateCardScrollArea(0);
		}
		else if(BtnType == 9)
		{
			AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click3") as AudioClip, 
			                            Vector3.one, (PlayerManager.Instance.SFXVolume)/10);
			LibraryManager.Instance.ShowDeck = 
				!LibraryManager.Instance.ShowDeck;
			if(LibraryManager.Instance.ShowDeck)
			{
				Shade.SetActive(false);
			}
			else
			{
				Shade.SetActive(true);
			}
			LibraryManager.Instance.PopulateCardScrollArea(0);
		}
		else if(BtnType == 10)
		{
			AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click3") as AudioClip, 
			                            Vector3.one, (PlayerManager.Instance.SFXVolume)/10);
			// Display all turns the three kind filters on and the my-deck filter off, then shades
			// this button and clears all three sort shades.
			LibraryManager.Instance.ShowChars =
				LibraryManager.Instance.ShowEquip =
					LibraryManager.Instance.ShowSkill = true;
			LibraryManager.Instance.ShowDeck = false;

			Shade.SetActive(true);
			ShadeAlpha.SetActive(false);
			ShadeLvl.SetActive(false);
			ShadeNum.SetActive(false);
			LibraryManager.Instance.PopulateCardScrollArea(0);
		}
	}
}
