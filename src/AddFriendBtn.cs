/*
 * Plays a click and sends a friend request for the typed username when pressed. A name of 6 to 20
 * characters is sent to the server; on success it is added to the local friend list and the add
 * window is destroyed. A name that is too short or too long, or a request the server refuses,
 * opens a message box instead.
 */
using UnityEngine;

public class AddFriendBtn : MonoBehaviour {
	public bool bRemove;
	public tk2dTextMesh Name;
	public GameObject Window;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void objectSelected()
	{
		this.audio.volume = PlayerManager.Instance.SFXVolume / 10;
		this.audio.Play();

		if(Name.text.Length < 6 || Name.text.Length > 20)
		{
			GameObject msgBox = (GameObject) Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
			msgBox.transform.position = new Vector3(msgBox.transform.position.x, msgBox.transform.position.y, -25.0f);
			msgBox.GetComponent<MessageBox>().SetMessage("A username needs to be greater than five characters and less than twenty.");
		}
		else
		{
			if(ClientManager.Instance.SendFriendRequest(Name.text))
			{
				PlayerManager.Instance.arFriends.Add(new Friend(Name.text, 0, 0, false));
				Destroy(Window);
			}
			else
			{
				GameObject msgBox = (GameObject) Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
				msgBox.transform.position = new Vector3(msgBox.transform.position.x, msgBox.transform.position.y, -25.0f);
				msgBox.GetComponent<MessageBox>().SetMessage("That username does not exist on the server. Please try again.");
			}
		}
	}
}
