/*
 * One card type in the player's library: a copy of the base Card, the total Copies owned and a
 * counter for each of four decks. GetCopies and SetDCopies choose the counter from
 * PlayerManager.CurrentDeckNum, and AddORRemoveCurrDeck keeps that counter and the current deck
 * list in step. The comparer orders cards by ID, then Mutation.
 */
using UnityEngine;
using System.Collections;

public class LibraryCard : IComparer {
	
	public LibraryCard(){
		BaseCard = new CardCreator.Card();
	}
	
	/// <summary>
	/// A newly built entry is marked New and starts with all four deck counters at zero.
	/// </summary>
	public LibraryCard(CardCreator.Card baseCard, int numCopies){
		BaseCard = new CardCreator.Card(baseCard);
		New = true;
		ID = BaseCard.sCardNumber;
		Mutation = BaseCard.sMutationNumber;
		Copies = numCopies;
		D1Copies = D2Copies = D3Copies = D4Copies = 0;
	}
	
	public LibraryCard(LibraryCard lc){
		BaseCard = new CardCreator.Card(lc.BaseCard);
		New = lc.New;
		ID = lc.ID;
		Mutation = lc.Mutation;
		Copies = lc.Copies;
		D1Copies = lc.D1Copies;
		D2Copies = lc.D2Copies;
		D3Copies = lc.D3Copies;
		D4Copies = lc.D4Copies;
	}
	
	int IComparer.Compare(object x, object y){
		LibraryCard a = (LibraryCard)x;
		LibraryCard b = (LibraryCard)y;
		
		if(a.ID == b.ID && a.Mutation == b.Mutation){
			return 0;
		}else if(a.ID == b.ID && a.Mutation < b.Mutation){
			return -1;
		}else if(a.ID == b.ID && a.Mutation > b.Mutation){
			return 1;
		}else if(a.ID < b.ID){
			return -1;
		}else if(a.ID > b.ID){
			return 1;
		}
		return 0;
	}
	
	public CardCreator.Card BaseCard { get; set; }
	public bool New {get;set;}
	public int ID {get;set;}
	public int Mutation {get;set;}
	public int Copies {get;set;}
	public int D1Copies {get;set;}
	public int D2Copies {get;set;}
	public int D3Copies {get;set;}
	public int D4Copies {get;set;}
	
	/// <summary>
	/// Returns 0 on success, -1 when a limit of 3 is hit, -3 when no spare copy exists, and -2 when
	/// removal fails or the deck is empty.
	/// </summary>
	public int AddORRemoveCurrDeck(bool bAdd){
		bool bAdded=false;
		if(bAdd){
			//check current deck a max of 3 duplicates
			if((GetCopies()+1 <= 3) && ((Copies - (GetCopies()+1)) >= 0)){
				SetDCopies(GetCopies()+1);
				bAdded = true;
			}else if(GetCopies() == 3){
				return -1;
			}
			
			if(bAdded){
				//check total deck for max of 3 duplicates
				int iCount = 0;
				foreach(CardCreator.Card card in PlayerManager.Instance.GetCurrentDeck()){
					if(card.sCardNumber == ID){
						iCount++;
					}
				}
				if(iCount < 3){
					PlayerManager.Instance.GetCurrentDeck().Add(BaseCard);
					return 0;
				}else{
					SetDCopies(GetCopies()-1);
					return -1;
				}
			}else{
				return -3;
			}
		}else{
			if(PlayerManager.Instance.GetCurrentDeck().Count <= 0){
				return -2;
			}
			// Removal needs a counter of at least 1 and takes out the first deck entry matching
			// both ID and Mutation.
			if(((GetCopies()-1) >= 0) && ((Copies - (GetCopies()-1)) >= 0)){
				SetDCopies(GetCopies()-1);
				bAdded = true;
			}
			
			if(bAdded){
				//remove
				bool bFound = false;
				int index = 0;
				foreach(CardCreator.Card card in PlayerManager.Instance.GetCurrentDeck()){
					if(ID == card.sCardNumber && Mutation == card.sMutationNumber){
						index = PlayerManager.Instance.GetCurrentDeck().IndexOf(card);
						bFound = true;
						break;
					}
				}
				if(bFound){
					PlayerManager.Instance.GetCurrentDeck().RemoveAt(index);
					return 0;
				}
			}
			return -2;
		}
		
	}
	
	/// <summary>
	/// A CurrentDeckNum outside 1–4 reads as 0 here, and SetDCopies then changes nothing.
	/// </summary>
	public int GetCopies(){
		if(PlayerManager.Instance.CurrentDeckNum == 1){
			return D1Copies;
		}else if(PlayerManager.Instance.CurrentDeckNum == 2){
			return D2Copies;
		}else if(PlayerManager.Instance.CurrentDeckNum == 3){
			return D3Copies;
		}else if(PlayerManager.Instance.CurrentDeckNum == 4){
			return D4Copies;
		}
		return 0;
	}
	public void SetDCopies(int nCopies){
		if(PlayerManager.Instance.CurrentDeckNum == 1){
			D1Copies = nCopies;
		}else if(PlayerManager.Instance.CurrentDeckNum == 2){
			D2Copies = nCopies;
		}else if(PlayerManager.Instance.CurrentDeckNum == 3){
			D3Copies = nCopies;
		}else if(PlayerManager.Instance.CurrentDeckNum == 4){
			D4Copies = nCopies;
		}
	}
}
