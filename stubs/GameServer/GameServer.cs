// Stand-in for the game server: keeps users, friend requests, challenges and turn messages in memory.
// Listens on 127.0.0.1, port from the first argument, else GAME_SERVER_PORT, else 7530.
// One request line per connection, fields separated by tabs, one reply line:
//   R user pass email pin       -> 2 registered, 0 name taken
//   L user pass                 -> 1 logged in
//   D user pass friend          -> 1 friend request stored
//   G user pass friend 1|0      -> 1 answer stored and the friend's request to user dropped, 0 no such request
//   4 user pass friend          -> 1 challenge stored
//   3|5 user pass opponent turn -> 1 first / later turn stored
//   M user pass                 -> 1, then id, from, kind, text of every message to user, oldest first
//                                  (each is sent once, but a friend request until it is answered)
// Any request but R answers 0 for a wrong user or password, and D, G, 4, 3, 5 answer 0 for an unknown addressee.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

class GameServer
{
	static Dictionary<string, string> dUsers = new Dictionary<string, string>();
	static List<string[]> arMessages = new List<string[]>(); // id, to, from, kind, text
	static int nNextId = 1;

	static void Main(string[] args)
	{
		int nPort = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "7530");
		TcpListener listener = new TcpListener(IPAddress.Loopback, nPort);
		listener.Start();
		Console.WriteLine("Game server stand-in listening on 127.0.0.1:" + nPort);
		while(true)
		{
			TcpClient client = listener.AcceptTcpClient();
			Task.Run(() => Serve(client));
		}
	}

	static void Serve(TcpClient client)
	{
		using(client)
		{
			try
			{
				client.ReceiveTimeout = client.SendTimeout = 5000;
				StreamReader sr = new StreamReader(client.GetStream());
				StreamWriter sw = new StreamWriter(client.GetStream());
				string[] ar = sr.ReadLine().Split('\t');
				lock(dUsers)
					sw.WriteLine(Answer(ar));
				sw.Flush();
			}
			catch(Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}
	}

	static string Answer(string[] ar)
	{
		string szPass;
		if(ar[0] == "R")
		{
			if(dUsers.ContainsKey(ar[1]))
				return "0";
			dUsers[ar[1]] = ar[2];
			return "2";
		}
		if(!dUsers.TryGetValue(ar[1], out szPass) || szPass != ar[2])
			return "0";
		if(ar[0] == "L")
			return "1";
		if(ar[0] == "M")
		{
			string s = "1";
			foreach(string[] m in arMessages)
				if(m[1] == ar[1])
					s += "\t" + m[0] + "\t" + m[2] + "\t" + m[3] + "\t" + m[4];
			arMessages.RemoveAll(m => m[1] == ar[1] && m[3] != "D");
			return s;
		}
		if(!dUsers.ContainsKey(ar[3]))
			return "0";
		if(ar[0] == "G" && arMessages.RemoveAll(m => m[3] == "D" && m[2] == ar[3] && m[1] == ar[1]) == 0)
			return "0";
		arMessages.Add(new string[] { (nNextId++).ToString(), ar[3], ar[1], ar[0], ar.Length > 4 ? ar[4] : "" });
		return "1";
	}
}
