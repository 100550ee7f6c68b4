/*
 * Turns the game's online actions into server requests and applies the replies to the friend and
 * match lists. Init must run first, because it sets the address and the record of applied message
 * ids. Every request except Login carries the player's username and password from PlayerManager.
 * All calls except GetAllMessages block the caller for up to the connect and read timeouts.
 * GetAllMessages instead sends on a worker task and yields each frame until the task finishes.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

/// <summary>
/// Client side of online play: one tab-separated request line per connection to the game server at
/// GAME_SERVER_HOST:GAME_SERVER_PORT (default 127.0.0.1:7530), one reply line; stubs/GameServer lists the requests.
/// </summary>
public class ClientToServer
{
	public class tClient
	{
		public string sUser, SPass, sEmail, sPIN;
	}

	public bool bRegister;
	public int nResult;

	private string szHost;
	private int nPort;
	/// <summary>
	/// Holds the ids of messages already applied, so a message returned again by a later poll is
	/// skipped; the list only grows.
	/// </summary>
	private ArrayList arApplied;

	public void Init()
	{
		szHost = Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "127.0.0.1";
		// A non-numeric GAME_SERVER_PORT throws here.
		nPort = Convert.ToInt32(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "7530");
		arApplied = new ArrayList();
		nResult = -1;
	}

	// Registers when bRegister, else logs in: 2 registered, 1 logged in, 0 refused, -5 server unavailable.
	public void Login()
	{
		tClient c = ClientManager.Instance.Client;
		// The kind letter is followed by user, password, email and PIN, in that order.
		nResult = Ask((bRegister ? "R\t" : "L\t") + c.sUser + "\t" + c.SPass + "\t" + c.sEmail + "\t" + c.sPIN);
	}

	public IEnumerator GetAllMessages()
	{
		string szRequest = "M\t" + Me();
		Task<string> task = Task.Run(() => Send(szRequest));
		while(!task.IsCompleted)
			yield return null;
		// An unreachable server is read as status 0, so it takes the same path as a refusal and
		// sets LastMessage to -5.
		string[] ar = (task.Result ?? "0").Split('\t');
		if(ar[0] != "1")
		{
			ClientManager.Instance.LastMessage = -5;
			yield break;
		}
		int nId = 0;
		// Records of four fields follow the status: id, sender, kind and payload. An incomplete
		// last record is ignored. Example: "1 7 ann D x 9 bob 3 abc" adds ann as a pending friend
		// and gives bob's match the turn.
		for(int i = 1; i + 3 < ar.Length; i += 4)
		{
			nId = Convert.ToInt32(ar[i]);
			if(arApplied.Contains(nId))
				continue;
			arApplied.Add(nId);
			string szFrom = ar[i + 1], szKind = ar[i + 2];
			if(szKind == "D")
				ClientManager.Instance.arPendingFriends.Add(szFrom);
			else if(szKind == "G")
			{
				Friend friend = null;
				foreach(Friend f in PlayerManager.Instance.arFriends)
					if(f.Name.Equals(szFrom))
						friend = f;
				// Drops the last friend with that name, if there is one, and re-adds the sender
				// only when the payload is 1.
				PlayerManager.Instance.arFriends.Remove(friend);
				if(ar[i + 3] == "1")
					PlayerManager.Instance.arFriends.Add(new Friend(szFrom, 0, 0, true));
			}
			else
			{
				Match match = null;
				foreach(Match m in PlayerManager.Instance.arMatches)
					if(m.Name.Equals(szFrom))
						match = m;
				if(match == null)
					PlayerManager.Instance.arMatches.Add(match = new Match(szFrom));
				// Every kind but 4 hands the turn to this player and appends the payload to the
				// opponent's moves. Kind 3 also makes this player the second player on turn 1.
				if(szKind != "4")
				{
					match.Accepted = match.MyTurn = true;
					match.OppMessage += ar[i + 3];
				}
				if(szKind == "3")
				{
					match.Turn = 1;
					match.PlayerOne = false;
				}
			}
		}
		// LastMessage becomes the id of the last record read, skipped ones included, or 0 when the
		// reply had no records.
		ClientManager.Instance.LastMessage = nId;
	}

	public bool SendMessageD(string szFriend)
	{
		return Ask("D\t" + Me() + "\t" + szFriend) == 1;
	}

	public int SendMessageG(string szFriend, bool bYes)
	{
		// Returns the server's code, or -5 when the server cannot be reached.
		return Ask("G\t" + Me() + "\t" + szFriend + "\t" + (bYes ? "1" : "0"));
	}

	public bool SendMessage4(string szFriend)
	{
		return Ask("4\t" + Me() + "\t" + szFriend) == 1;
	}

	public bool SendMessage3or5(bool bUpdate)
	{
		Match match = InputManager.Instance.CurrMatch;
		// A turn with no action is still sent as one empty record, so the other side replays it and takes its turn.
		string szTurn = ClientManager.Instance.PendingMessage.Length > 0 ? ClientManager.Instance.PendingMessage : "/";
		// The match changes only after a reply of 1, so a failed send leaves the turn and the
		// pending moves to be sent again.
		if(Ask((bUpdate ? "5\t" : "3\t") + Me() + "\t" + match.Name + "\t" + szTurn) != 1)
			return false;
		match.MyMessage = szTurn;
		match.MyTurn = false;
		ClientManager.Instance.PendingMessage = string.Empty;
		return true;
	}

	private string Me()
	{
		return PlayerManager.Instance.Username + "\t" + PlayerManager.Instance.Password;
	}

	private int Ask(string szRequest)
	{
		string szReply = Send(szRequest);
		// Any reply other than an integer makes Convert throw.
		return szReply == null ? -5 : Convert.ToInt32(szReply);
	}

	// Returns the reply line, or null when the server cannot be reached.
	private string Send(string szRequest)
	{
		try
		{
			using(TcpClient client = new TcpClient())
			{
				// Connecting waits at most two seconds, and the send and read below then wait at
				// most five seconds each.
				if(!client.ConnectAsync(szHost, nPort).Wait(2000))
					return null;
				client.ReceiveTimeout = client.SendTimeout = 5000;
				StreamWriter sw = new StreamWriter(client.GetStream());
				sw.WriteLine(szRequest);
				sw.Flush();
				// A server that closes without sending a line also gives null, which Ask reports
				// as -5.
				return new StreamReader(client.GetStream()).ReadLine();
			}
		}
		catch(Exception)
		{
			return null;
		}
	}
}
