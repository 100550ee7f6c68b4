/*
 * A scene-persistent singleton that wraps ClientToServer. Awake builds the connection and the
 * client record, and LoginClient fills that record from the player profile and logs in.
 * GetMessages polls for messages, and the remaining methods forward friend and game requests to
 * ClientComm and return its result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClientManager : MonoBehaviour 
{
	static private bool LogToggle = true;
	
	public  bool			 Login;
	public  ClientToServer   ClientComm;
	public  ClientToServer.tClient Client;
	public	ArrayList		 arPendingFriends;
	public  string			 PendingMessage;
	public	int				 LastMessage;
	public	float			 CheckInterval;
	
	bool Registered;
	
	private static ClientManager instance;
	/// <summary>
	/// Returns null until Awake has run on a ClientManager in the scene.
	/// </summary>
	static public ClientManager Instance
	{
		get
		{
			if(instance == null)
			{
			}
			return instance;
		}
	}
	
	void Awake()
	{
		instance = this;
		
		DontDestroyOnLoad(gameObject);
	
		arPendingFriends = new ArrayList();
		ClientComm = new ClientToServer();
		ClientComm.Init ();
		// Reads PlayerManager.Instance, so the player profile must already exist when this Awake
		// runs.
		ClientComm.bRegister = !PlayerManager.Instance.Registered;
		Client = new ClientToServer.tClient();

		Login = true;
		LastMessage = -1;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void LoginClient()
	{
		// Refreshed here so the register flag matches the profile at login time, not its state at
		// Awake.
		ClientComm.bRegister = !PlayerManager.Instance.Registered;
		Client.sUser = PlayerManager.Instance.Username;
		Client.SPass = PlayerManager.Instance.Password;
		Client.sEmail = PlayerManager.Instance.Email;
		Client.sPIN = PlayerManager.Instance.PIN;
		ClientComm.Login();
	}
	
	/// <summary>
	/// A CheckInterval of 0 skips the loop entirely; setting it to 0 later ends polling once the
	/// current wait and fetch finish.
	/// </summary>
	public IEnumerator GetMessages(bool bFirst = true)
	{
		// Polls until CheckInterval is set to 0; with bFirst the first fetch runs at once and shows
		// the connecting screen, otherwise it waits one interval first.
		while(CheckInterval != 0)
		{
			if(bFirst)
			{
				LastMessage = -1;
				Instantiate(Resources.Load("Prefabs/ConnectingScreenGet"));
				StartCoroutine(ClientComm.GetAllMessages());
				bFirst = false;
			}
			else
			{
				yield return new WaitForSeconds(CheckInterval);
				LastMessage = -1;
				StartCoroutine(ClientComm.GetAllMessages());
			}
		}
	}

	public bool SendFriendRequest(string szFriend)
	{
		return ClientComm.SendMessageD(szFriend);
	}
	public int ConfirmFriendRequest(string szFriend, bool bYes)
	{
		return ClientComm.SendMessageG(szFriend, bYes);
	}

	public bool SendGameRequest(string szFriend)
	{
		return ClientComm.SendMessage4(szFriend);
	}

	/// <summary>
	/// StartGame and SendGameUpdate make the same call and differ only in the flag they pass.
	/// </summary>
	public bool StartGame()
	{
		return ClientComm.SendMessage3or5(false);
	}
	
	public bool SendGameUpdate()
	{
		return ClientComm.SendMessage3or5(true);
	}
}
