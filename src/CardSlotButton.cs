/*
 * Drives one card row in the library or deck list. updateText fills the labels and mutation rivets
 * from a LibraryCard and counts that card's copies in the current deck; updateSlot then passes the
 * card's ID and mutation to the Add and Sub buttons. In deck mode the row loses its counters and
 * buttons and stays only a selectable name. Selecting a row makes it LibraryManager's
 * SelectedSlot, restores the previous row's colour and clears the card's new flag.
 */
using UnityEngine;
using System;


public class CardSlotButton : MonoBehaviour 
{
	public GameObject Add;
	public GameObject Sub;
	public GameObject NewLbl;
	public GameObject Slash;
	public tk2dTextMesh txtOutput;
	public tk2dTextMesh NumInDeck;
	public tk2dTextMesh NumInLib;
	public tk2dSprite Lvl2;
	public tk2dSprite Lvl3;
	public tk2dSprite Lvl4;
	public bool bDeckComOpt;
	public bool bDeck = false;
	public LibraryCard libCard;

	public int Slot{get; set;}
	public int	Copies{get; set;}
	public int CopiesInDeck{get; set;}
	
	/// <summary>
	/// Cached by updateText for updateSlot, so updateText must run before updateSlot.
	/// </summary>
	int ID;
	int Mut;
	
	void Start()
	{
		// In the tutorial, the first slot to start while nothing is selected selects itself.
		if((InputManager.Instance.LevelName.Equals("Tutorial")) && (LibraryManager.Instance.SelectedSlot == null))
			objectSelected();
	}
	
	public void updateText(LibraryCard lc, bool bIsDeck = false)
	{
		libCard = lc;
		ID = lc.ID;
		Mut = lc.Mutation;
		
		// Rivets mark mutation tiers. Characters use ranges: 1–2 sets Lvl2, 3–5 adds Lvl3, and 6
		// and up adds Lvl4. Other cards use the exact values 1, 2 or 3. A value of 0 leaves all
		// three sprites unchanged.
		if(lc.BaseCard.csType.Equals("Character"))
		{
			if(lc.BaseCard.sMutationNumber > 0 && lc.BaseCard.sMutationNumber < 3)
			{
				Lvl2.SetSprite("brass rivet");
			}
			else if(lc.BaseCard.sMutationNumber > 2 && lc.BaseCard.sMutationNumber < 6)
			{
				Lvl2.SetSprite("brass rivet");
				Lvl3.SetSprite("brass rivet");
			}
			else if(lc.BaseCard.sMutationNumber > 5)
			{
				Lvl2.SetSprite("brass rivet");
				Lvl3.SetSprite("brass rivet");
				Lvl4.SetSprite("brass rivet");
			}
		}
		else
		{
			if(lc.BaseCard.sMutationNumber == 1)
			{
				Lvl2.SetSprite("brass rivet");
			}
			else if(lc.BaseCard.sMutationNumber == 2)
			{
				Lvl2.SetSprite("brass rivet");
				Lvl3.SetSprite("brass rivet");
			}
			else if(lc.BaseCard.sMutationNumber == 3)
			{
				Lvl2.SetSprite("brass rivet");
				Lvl3.SetSprite("brass rivet");
				Lvl4.SetSprite("brass rivet");
			}
		}

		txtOutput.text = libCard.BaseCard.csName + " " + libCard.ID + "-" + libCard.Mutation;
		int count = 0;
		// Counts deck entries equal to this base card, so a deck holding it three times gives
		// CopiesInDeck 3.
		foreach(CardCreator.Card c in PlayerManager.Instance.GetCurrentDeck())
		{
			if(c.Equals(lc.BaseCard))
				count++;
		}
		CopiesInDeck = count;
		if(!bIsDeck)
		{
			NumInLib.text = lc.Copies.ToString();
			Copies = lc.GetCopies();
			NumInDeck.text = CopiesInDeck.ToString();

			NumInDeck.Commit();
			NumInLib.Commit();
			
			if(lc.New)
				NewLbl.SetActive(true);
		}
		else if(bIsDeck)
		{
			// Marks the row as a deck option, which also stops Update from polling copy counts.
			bDeckComOpt = true;
			txtOutput.text = libCard.BaseCard.csName;
			this.collider.enabled = true;
			Destroy(Add);
			Destroy(Sub);
			NewLbl.SetActive(false);
			NumInDeck.gameObject.SetActive(false);
			NumInLib.gameObject.SetActive(false);
			Slash.SetActive(false);
						
		}
		txtOutput.Commit();
		NumInLib.Commit();
	}
	
	public void updateSlot(int nSlot)
	{
		Slot = nSlot;
		
		Add.GetComponent<LibToDeckBtn>().ID = Sub.GetComponent<LibToDeckBtn>().ID = ID;
		Add.GetComponent<LibToDeckBtn>().Mut = Sub.GetComponent<LibToDeckBtn>().Mut = Mut;
	}
	
	void Update()
	{
		// Each frame, rewrites NumInDeck only when the library copy count has changed since the
		// last check.
		if(!bDeckComOpt)
		{
			if(Copies != libCard.GetCopies())
			{
				Copies = libCard.GetCopies();
				NumInDeck.text = Copies.ToString();
				NumInDeck.Commit();
			}
		}
	}
	
	void objectSelected()
	{
		// In the tutorial, once a slot has been chosen, later selections are ignored.
		if((InputManager.Instance.LevelName.Equals("Tutorial")) && (LibraryManager.Instance.SelectedSlot != null))
			return;

		AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click3") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);

		GameObject commObj = GameObject.Find("Comm Select(Clone)");

		if(commObj)
		{
			txtOutput.text = "* " + libCard.BaseCard.csName + " *";

			StartCoroutine(commObj.GetComponent<DeckCommWindow>().stats.Init(libCard.BaseCard));
		}

		if(LibraryManager.Instance.SelectedSlot == null)
		{
			LibraryManager.Instance.SelectedSlot = this;
			txtOutput.color = Color.white;
		}
		else
		{
			// Restores the previous slot's unselected colour; in LevelSelect its text also drops
			// the asterisk markers added on selection.
			LibraryManager.Instance.SelectedSlot.txtOutput.color = new Color(.8f, .6f, .2f);
			if(Application.loadedLevelName.Equals("LevelSelect"))
				LibraryManager.Instance.SelectedSlot.txtOutput.text = LibraryManager.Instance.SelectedSlot.libCard.BaseCard.csName;
			LibraryManager.Instance.SelectedSlot = this;
			txtOutput.color = Color.white;
		}
		libCard.New = false;
		NewLbl.SetActive(false);
		return;
	}
}
