/*
 * Three IComparer classes order CardCreator.Card objects for non-generic sorts such as
 * ArrayList.Sort. CardNameComp sorts by name then mutation, CardNumComp by card number then
 * mutation, and CardLevelComp by a tier derived from the mutation number, highest tier first. Each
 * casts both arguments to CardCreator.Card, so any other object type throws InvalidCastException.
 */
using System;
using System.Collections;
using UnityEngine;

public class CardNameComp: IComparer {
	
	int IComparer.Compare(System.Object x, System.Object y) {
        
			
		CardCreator.Card a = (CardCreator.Card)x;        
		CardCreator.Card b = (CardCreator.Card)y;
			
		// string.CompareTo uses the current culture's rules and only its sign is kept. Equal names
		// fall through to the mutation number, in ascending order.
		int comp = a.csName.CompareTo(b.csName);
			
		if(comp < 0){
			return -1;
		}else if(comp > 0){
			return 1;
		}else if(comp == 0){
			if(a.sMutationNumber < b.sMutationNumber){
				return -1;
			}else if(a.sMutationNumber > b.sMutationNumber){
				return 1;
			}
			return 0;
		}
		return 0;
	}
	
}

public class CardNumComp: IComparer{
	int IComparer.Compare(System.Object x, System.Object y) {
		CardCreator.Card a = (CardCreator.Card)x;        
		CardCreator.Card b = (CardCreator.Card)y;
		
		// Card number decides first and mutation breaks ties: (5,1) against (5,3) gives -1, and
		// (4,9) against (5,0) gives -1.
		if(a.sCardNumber == b.sCardNumber && a.sMutationNumber == b.sMutationNumber){
			return 0;
		}else if(a.sCardNumber == b.sCardNumber && a.sMutationNumber < b.sMutationNumber){
			return -1;
		}else if(a.sCardNumber == b.sCardNumber && a.sMutationNumber > b.sMutationNumber){
			return 1;
		}else if(a.sCardNumber < b.sCardNumber){
			return -1;
		}else if(a.sCardNumber > b.sCardNumber){
			return 1;
		}
		
		return 0;
	}
}

public class CardLevelComp: IComparer{
	int IComparer.Compare(System.Object x, System.Object y){
		CardCreator.Card a = (CardCreator.Card)x;        
		CardCreator.Card b = (CardCreator.Card)y;
		
		int mut1 = 0; int mut2 = 0;
		
		if(a.csType.Equals("Character")){
			if(a.sMutationNumber > 0 && a.sMutationNumber < 3){
				mut1 = 2;
			}else if(a.sMutationNumber > 2 && a.sMutationNumber < 6){
				mut1 = 3;
			}else if(a.sMutationNumber > 5){
				mut1 = 4;
			}else{
				mut1 = 1;
			}
		}else{
			mut1 = a.sMutationNumber+1;
		}
		
		if(b.csType.Equals("Character")){
			if(b.sMutationNumber > 0 && b.sMutationNumber < 3){
				mut2 = 2;
			}else if(b.sMutationNumber > 2 && b.sMutationNumber < 6){
				mut2 = 3;
			}else if(b.sMutationNumber > 5){
				mut2 = 4;
			}else{
				mut2 = 1;
			}
		}else{
			mut2 = b.sMutationNumber+1;
		}
		
		// Tiers: a Character with mutation 0 is 1, 1–2 is 2, 3–5 is 3 and 6 or more is 4; other
		// types use mutation+1. A higher tier returns -1, so it sorts first.
		if(mut1 == mut2){
			return 0;
		}else if(mut1 < mut2){
			return 1;
		}else if(mut1 > mut2){
			return -1;
		}
		return 0;
	}
}
