/*
 * Shows a titled preview of one to four cards, where Type picks how many HandCard slots are
 * filled: 0 fills one slot and 3 fills all four, while any other Type fills none.
 */
using UnityEngine;

public class PreviewScreen : MonoBehaviour {

	public int Type;
	public tk2dTextMesh Title;
	public HandCard Card1,
					Card2,
					Card3,
					Card4;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ChangeText( string text )
	{
		Title.text = text;
		// Commit rebuilds the text mesh so the new text appears.
		Title.Commit();
	}

	/// <summary>
	/// Cards beyond the count chosen by Type are ignored, so the unused parameters can stay null.
	/// Each filled slot is initialised with false and renamed InfoCard Base.
	/// </summary>
	public void SetCards( CardCreator.Card card1, CardCreator.Card card2 = null, CardCreator.Card card3 = null, CardCreator.Card card4 = null )
	{
		if ( Type == 0 )
		{
			Card1.Init( card1, false );
			Card1.name = "InfoCard Base";
		}
		else if ( Type == 1 )
		{
			Card1.Init( card1, false );
			Card1.name = "InfoCard Base";
			Card2.Init( card2, false );
			Card2.name = "InfoCard Base";
		}
		else if ( Type == 2 )
		{
			Card1.Init( card1, false );
			Card1.name = "InfoCard Base";
			Card2.Init( card2, false );
			Card2.name = "InfoCard Base";
			Card3.Init( card3, false );
			Card3.name = "InfoCard Base";
		}
		else if ( Type == 3 )
		{
			Card1.Init( card1, false );
			Card1.name = "InfoCard Base";
			Card2.Init( card2, false );
			Card2.name = "InfoCard Base";
			Card3.Init( card3, false );
			Card3.name = "InfoCard Base";
			Card4.Init( card4, false );
			Card4.name = "InfoCard Base";
		}
	}
}
