/*
 * One deck or level definition: a name, grid number, gold and card rewards, a KillCom flag,
 * journal text, and 20 card slots. Each slot is stored as parallel MainIndices and MutIndices
 * entries, with a separate CommMain and CommMut pair. Its comparer ranks LibraryCard objects by
 * mutation tier, highest first.
 */
using UnityEngine;
using System.Collections;

public class LibraryDeck : IComparer {
	
	public LibraryDeck(){
		Name = string.Empty;
		MutIndices = new int[20];
		MainIndices = new int[20];
		CommMain = 0;
		CommMut = 0;
	}
	
	public LibraryDeck(LibraryDeck copy){
		MutIndices = new int[20];
		MainIndices = new int[20];
		Name = copy.Name;
		CommMain = copy.CommMain;
		CommMut = copy.CommMut;
		GridNum = copy.GridNum;
		RewardGold = copy.RewardGold;
		RewardID = copy.RewardID;
		KillCom = copy.KillCom;
		JournalEntry = copy.JournalEntry;
		// The copy gets its own arrays, so its slots change independently. The source arrays must
		// hold at least 20 entries or indexing throws.
		for(int i=0;i<20;i++){
			MainIndices[i] = copy.MainIndices[i];
			MutIndices[i] = copy.MutIndices[i];
		}
	}
	
	/// <summary>
	/// Casts to LibraryCard. Character tiers: mutation 0 is 1, 1–2 is 2, 3–5 is 3 and 6 or more is
	/// 4; other types use Mutation+1, so a Character at mutation 4 ranks before a non-Character at
	/// mutation 1.
	/// </summary>
	int IComparer.Compare(object x, object y){
		LibraryCard a = (LibraryCard)x;
		LibraryCard b = (LibraryCard)y;
		
		int mut1 = 0; int mut2 = 0;
		
		if(a.BaseCard.csType.Equals("Character")){
			if(a.Mutation > 0 && a.Mutation < 3){
				mut1 = 2;
			}else if(a.Mutation > 2 && a.Mutation < 6){
				mut1 = 3;
			}else if(a.Mutation > 5){
				mut1 = 4;
			}else{
				mut1 = 1;
			}
		}else{
			mut1 = a.Mutation+1;
		}
		
		if(b.BaseCard.csType.Equals("Character")){
			if(b.Mutation > 0 && b.Mutation < 3){
				mut2 = 2;
			}else if(b.Mutation > 2 && b.Mutation < 6){
				mut2 = 3;
			}else if(b.Mutation > 5){
				mut2 = 4;
			}else{
				mut2 = 1;
			}
		}else{
			mut2 = b.Mutation+1;
		}
		
		if(mut1 == mut2){
			return 0;
		}else if(mut1 < mut2){
			return 1;
		}else if(mut1 > mut2){
			return -1;
		}
		return 0;
	}
	
	public string Name { get; set; }
	public int GridNum { get; set; }
	public int RewardGold { get; set; }
	public int RewardID { get; set; }
	public bool KillCom {get;set;}
	public string JournalEntry {get;set;}
	public int[] MutIndices {get;set;}
	public int[] MainIndices {get;set;}
	public int CommMain{get;set;}
	public int CommMut{get;set;}
}
