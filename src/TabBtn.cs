using UnityEngine;

/// <summary>
/// Community window tab; Type picks which list DeckCommWindow fills.
/// </summary>
public class TabBtn : MonoBehaviour {

	public DeckCommWindow Window;
	public int Type;		// 0 friends, 1 matches

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void objectSelected()
	{
		// Settings volume is 0 to 10, scaled to Unity's 0 to 1 range.
		audio.volume = PlayerManager.Instance.SFXVolume / 10f;
		audio.Play ();

		if( Type == 0 )		// Friends Tab Clicked
		{
			Window.populateFriends();
		}
		else if ( Type == 1)	// Matches Tab Clicked
		{	
			Window.populateMatches();
		}
	}
}
