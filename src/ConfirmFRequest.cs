/*
 * Accepts or denies one pending friend request when clicked. It plays its sound, asks
 * ClientManager to confirm or deny by the friend's name, and acts only when that call returns 1.
 * It then removes the name from the pending list and either refreshes the friends window found in
 * Start (deny) or adds a new Friend to PlayerManager's list (accept).
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfirmFRequest : MonoBehaviour {

    public FriendListObject Friend;

    public DeckCommWindow FriendsList;

    public bool bDeny;

	// Use this for initialization
	void Start ()
    {
        FriendsList = GameObject.Find("ScrollableArea_Library").GetComponent<DeckCommWindow>();
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    void objectSelected()
    {
        audio.volume = (float)PlayerManager.Instance.SFXVolume / 10;
        audio.Play();
        if (bDeny == true)
        {
            if (ClientManager.Instance.ConfirmFriendRequest(Friend.Name.text, false) == 1)
            {
                ClientManager.Instance.arPendingFriends.Remove(Friend.Name.text);
                FriendsList.populateFriends();
            }
        }
        else
        {
            if (ClientManager.Instance.ConfirmFriendRequest(Friend.Name.text, true) == 1)
            {    // Add to arFriends                        
                ClientManager.Instance.arPendingFriends.Remove(Friend.Name.text);
                PlayerManager.Instance.arFriends.Add(new Friend(Friend.Name.text, 0, 0, true));
            }            
        }
    }
}
