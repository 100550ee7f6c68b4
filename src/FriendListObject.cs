/*
 * A friend-list row that shows a name and a wins|losses record such as 3|1. Clicking the row makes
 * it the single highlighted selection in InputManager.FriendSlot.
 */
using UnityEngine;

public class FriendListObject : MonoBehaviour
{
	public GameObject Add;

	public GameObject Subtract;

	public GameObject AddMsg;

	public tk2dTextMesh Name;

	public tk2dTextMesh Ratio;

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// nType 0 shows a plain row with the add, remove and message objects hidden; 1 blanks the
	/// record; 2 hides those objects but keeps the record.
	/// </summary>
	public void updateText(string szName, int wins = 0, int losses = 0, int nType = 0)
	{
		Name.text = szName;
		if (nType == 0)
		{
			Name.color = Color.white;
		}
		Name.Commit();
		Ratio.text = wins + "|" + losses;
		if (nType == 0)
		{
			Ratio.color = Color.white;
			Add.SetActive(false);
			Subtract.SetActive(false);
			AddMsg.SetActive(false);
		}
		else if (nType == 1)
		{
			Ratio.text = string.Empty;
		}
		else if (nType == 2)
		{
			Add.SetActive(false);
			Subtract.SetActive(false);
			AddMsg.SetActive(false);
		}
		Ratio.Commit();
	}

	private void objectSelected()
	{
		AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click3") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
		if (InputManager.Instance.FriendSlot == null)
		{
			InputManager.Instance.FriendSlot = this;
			Name.color = new Color(0.9f, 0.8f, 0.2f);
		}
		else
		{
			// The previously selected row loses its highlight before this one takes it.
			InputManager.Instance.FriendSlot.Name.color = new Color(0.8f, 0.6f, 0.2f);
			InputManager.Instance.FriendSlot = this;
			Name.color = new Color(0.9f, 0.8f, 0.2f);
		}
	}
}
