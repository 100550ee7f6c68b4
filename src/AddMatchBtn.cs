/*
 * Handles a match entry's button. It either removes the match with this entry's name from the
 * player's list, or accepts it and makes it the player's turn as player one, and then rebuilds the
 * match list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddMatchBtn : MonoBehaviour
{
	public bool bRemove;
	public MatchObject match;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void objectSelected()
	{
		if(bRemove)
		{
			foreach(Match m in PlayerManager.Instance.arMatches)
			{
				if(m.Name.Equals(match.Name.text))
				{
					PlayerManager.Instance.arMatches.Remove(m);
					// Stopping right after Remove keeps the loop from stepping on through a list
					// it has just changed.
					break;
				}
			}
		}
		else
		{
			foreach(Match m in PlayerManager.Instance.arMatches)
			{
				if(m.Name.Equals(match.Name.text))
				{
					m.Accepted = true;
					m.MyTurn = true;
					m.PlayerOne = true;
					break;
				}
			}
		}
		GameObject.Find("ScrollableArea_Library").GetComponent<DeckCommWindow>().populateMatches();
	}
}
