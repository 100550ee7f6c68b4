/*
 * Fills one scroll window according to Type: the current deck's card list, the card library, or
 * the friends list, with match rows sharing the same container. Awake registers the window with
 * LibraryManager or starts ClientManager's message polling before the first fill. For the friends
 * window, Update rebuilds the list whenever PlayerManager's friend count changes.
 */
using UnityEngine;

public class DeckCommWindow : MonoBehaviour {

	public int Type; //0=deck comm, 1=library, 2=friends
	public GameObject ScrollWindow;
	public GameObject StatSheet;
	public StatScript stats;

	/// <summary>
	/// Number of arFriends rows last built; Update compares it to the live count, and
	/// pending-request rows are not counted in it.
	/// </summary>
	private int currFriends;
	// Use this for initialization
	private void Awake () 
	{
		if(Type == 0)
		{
			LibraryManager.Instance.ScrollDeckComm = ScrollWindow;
			// The current deck is sorted with the CardCreator.Card comparer before its rows are
			// built.
			PlayerManager.Instance.GetCurrentDeck().Sort(new CardCreator.Card());
			LibraryManager.Instance.PopulateDeckCommScrollArea();
			StatSheet = GameObject.Find("StatPrintout");
			stats = StatSheet.GetComponent<StatScript>();
		}
		else if(Type == 1)
		{
			LibraryManager.Instance.ScrollAreaLibrary = ScrollWindow;
			LibraryManager.Instance.PopulateCardScrollArea(0);
		}
		else if(Type == 2)
		{
			// Sets ClientManager's check interval to 300 and starts fetching messages before the
			// first friend list is drawn.
			ClientManager.Instance.CheckInterval = 300;
			StartCoroutine(ClientManager.Instance.GetMessages(true));
			populateFriends();
		}
	}
	
	// Update is called once per frame
	private void Update () {
		if(Type == 2 && currFriends != PlayerManager.Instance.arFriends.Count)
		{
			populateFriends();
		}
	}

	public void populateFriends()
	{
		tk2dUIScrollableArea scrAreaMenu = ScrollWindow.GetComponent<tk2dUIScrollableArea>();

		// Friend and match rows share contentContainer, so both kinds are destroyed before
		// rebuilding.
		foreach(FriendListObject child in scrAreaMenu.contentContainer.GetComponentsInChildren<FriendListObject>())
		{
			Destroy (child.gameObject);
		}
		foreach(MatchObject child in scrAreaMenu.contentContainer.GetComponentsInChildren<MatchObject>())
		{
			Destroy (child.gameObject);
		}

		int i = 0;
		foreach(Friend f in PlayerManager.Instance.arFriends)
		{
			// ContentLength grows by 2.55 per row from a base of 8.481673; with three friends, the
			// last write is 8.481673 + 2 × 2.55 = 13.581673. With no rows, it is left unchanged.
			scrAreaMenu.ContentLength = 8.481673f + i*2.55f;
			GameObject pfabFriend = (GameObject)Instantiate(Resources.Load("Prefabs/FriendObject"));
			if(f.Accepted)
			{
				// Accepted friends get state 2 and unaccepted ones 0; pending names below get 1
				// with zero wins and losses.
				pfabFriend.GetComponent<FriendListObject>().updateText(f.Name, f.Wins, f.Losses, 2);
			}
			else
			{
				pfabFriend.GetComponent<FriendListObject>().updateText(f.Name, f.Wins, f.Losses, 0);
			}
			pfabFriend.transform.parent = scrAreaMenu.contentContainer.transform;
			// Each row is parented, then moved down 2.55 times its index, at z 0.3.
			pfabFriend.transform.position = new Vector3(pfabFriend.transform.position.x, pfabFriend.transform.position.y-i*2.55f, 0.3f);
			i++;
		}
		currFriends = i;
		foreach(string s in ClientManager.Instance.arPendingFriends)
		{
			scrAreaMenu.ContentLength = 8.481673f + i*2.55f;
			GameObject pfabFriend = (GameObject)Instantiate(Resources.Load("Prefabs/FriendObject"));
			pfabFriend.GetComponent<FriendListObject>().updateText(s, 0, 0, 1);
			pfabFriend.transform.parent = scrAreaMenu.contentContainer.transform;
			pfabFriend.transform.position = new Vector3(pfabFriend.transform.position.x, pfabFriend.transform.position.y-i*2.55f, 0.3f);
			i++;
		}
	}

	/// <summary>
	/// Builds the same layout from arMatches; currFriends is not updated here, so a later change in
	/// the friend count makes Update replace these rows with friends.
	/// </summary>
	public void populateMatches()
	{
		tk2dUIScrollableArea scrAreaMenu = ScrollWindow.GetComponent<tk2dUIScrollableArea>();
		
		foreach(FriendListObject child in scrAreaMenu.contentContainer.GetComponentsInChildren<FriendListObject>())
		{
			Destroy (child.gameObject);
		}
		foreach(MatchObject child in scrAreaMenu.contentContainer.GetComponentsInChildren<MatchObject>())
		{
			Destroy (child.gameObject);
		}
		
		int i = 0;
		foreach(Match m in PlayerManager.Instance.arMatches)
		{
			scrAreaMenu.ContentLength = 8.481673f + i*2.55f;
			GameObject pfabMatch = (GameObject)Instantiate(Resources.Load("Prefabs/MatchObject"));
			pfabMatch.GetComponent<MatchObject>().updateText(m.Name, m.MyTurn, m.Accepted);
			pfabMatch.transform.parent = scrAreaMenu.contentContainer.transform;
			pfabMatch.transform.position = new Vector3(pfabMatch.transform.position.x, pfabMatch.transform.position.y-i*2.55f, 0.3f);
			i++;
		}

	}
}
