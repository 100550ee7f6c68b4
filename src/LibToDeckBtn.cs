/*
 * Add or remove button for one card (ID, Mut). bDeck is read from the CardSlotButton two parents
 * up, and each click goes to LibraryManager.
 */
using UnityEngine;

public class LibToDeckBtn : MonoBehaviour {

	public bool bAdd;
	public bool bDeck;
	public int ID;
	public int Mut;
	
	void Start () {
		bDeck = transform.parent.transform.parent.GetComponent<CardSlotButton>().bDeck;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void objectSelected(){
		audio.volume = PlayerManager.Instance.SFXVolume/10;
		audio.Play();
		if(bAdd){
			LibraryManager.Instance.AddCard(ID,Mut,bDeck);
		}else{
			LibraryManager.Instance.RemoveCard(ID,Mut,bDeck);
		}
	}
}
