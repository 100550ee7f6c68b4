/*
 * A button whose Type picks its action. Type 0 sends a battle challenge to the friend in
 * InputManager.FriendSlot and reports either success or a server failure in a message box. Type 1
 * opens or resumes the current PvP match, but only when the deck holds exactly 20 cards.
 */
using UnityEngine;
using System;


public class ChallengeFriendBtn : MonoBehaviour 
{
	public int Type;

	void Start () 
	{
	
	}

	void Update () 
	{
	
	}

	void objectSelected()
	{
		audio.volume = PlayerManager.Instance.SFXVolume / 10f;
		audio.Play();

		if(Type == 0)
		{
			if(ClientManager.Instance.SendGameRequest(InputManager.Instance.FriendSlot.Name.text))
			{
				GameObject megBox = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
				// Keeps the prefab's x and y but places the box at z -25.
				megBox.transform.position = new Vector3(megBox.transform.position.x, megBox.transform.position.y, -25f);

				megBox.GetComponent<MessageBox>().SetMessage("Your challenge to battle " + InputManager.Instance.FriendSlot.Name.text + " has been sent.");
			}

			else
			{
				GameObject megBox = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
				megBox.transform.position = new Vector3(megBox.transform.position.x, megBox.transform.position.y, -25f);
				megBox.GetComponent<MessageBox>().SetMessage("The server is unavailable at this time. Please try again later.");
			}
			return;
		}

		else if(Type == 1)
		{
			if(LibraryManager.Instance.CardsInDeck() == 20)
			{
				InputManager.Instance.bPVP = true;
				// Opens commander selection when this player must make the opening move: player
				// one at turn 0 with no messages yet, or player two at turn 1 with the opponent's
				// message waiting and nothing pending locally.
				if((InputManager.Instance.CurrMatch.Turn == 0 && InputManager.Instance.CurrMatch.PlayerOne && ClientManager.Instance.PendingMessage.Equals(string.Empty) && InputManager.Instance.CurrMatch.OppMessage.Equals(string.Empty)) ||
				   (InputManager.Instance.CurrMatch.Turn == 1 && InputManager.Instance.CurrMatch.PlayerOne == false && ClientManager.Instance.PendingMessage.Equals(string.Empty) && InputManager.Instance.CurrMatch.OppMessage.Equals(string.Empty) == false))
				{
					Instantiate(Resources.Load("Prefabs/Comm Select"));
				}
				else if(ClientManager.Instance.PendingMessage.Equals(string.Empty) == false || InputManager.Instance.CurrMatch.MyMessage.Equals(string.Empty) == false)
				{
					Application.LoadLevel("GameGrid");
				}
			}
			else
			{
				GameObject megBoxLvl = (GameObject)Instantiate(Resources.Load("Prefabs/MediumMsgBoxLevel"));
				megBoxLvl.GetComponent<MessageBox>().SetMessage("You cannot start a mission without having 20 cards in your deck. Please go edit your deck.");
			}
		}
	}
}
