/*
 * Polls the client manager once a second until a reply code replaces -1, then shows a matching
 * message; for Type 0, reply 2 also adds 150 gold and marks the player registered.
 */
using UnityEngine;
using System.Collections;

public class ConnectingScreen : MonoBehaviour {

	public MessageBox message;
	public int Type;
	// Use this for initialization
	void Start () {
	StartCoroutine("checkForResponse");
	}
	// Update is called once per frame
	void Update () {
		
	}
	IEnumerator checkForResponse() {
		if(Type==0) {
			while(true) {
				yield return new WaitForSeconds(1f);
				// There is no timeout, so the loop keeps polling until a code arrives.
				if(ClientManager.Instance.ClientComm.nResult!=-1) break;
			}
		
			if(ClientManager.Instance.ClientComm.nResult == 2) {
				message.SetMessage("You have successfully registered to the server. Please enjoy 150 coins as a thank you.");
				PlayerManager.Instance.TotalGold=PlayerManager.Instance.TotalGold+150;
				PlayerManager.Instance.Registered = true;
			} else if(ClientManager.Instance.ClientComm.nResult == -5) {
				message.SetMessage("The server is not available. Please try again later.");
			}
		} else if(Type==1){
			while(true){
				
				yield return new WaitForSeconds(1f);
				if(ClientManager.Instance.LastMessage!=-1) break;

			}
			
			if(ClientManager.Instance.LastMessage == -5) {
				message.SetMessage("The server is not available. Please try again later.");
			} else {
				message.SetMessage("\nConnected.");  
			}
		}
	}
}
