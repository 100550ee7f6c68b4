/*
 * A check box for hard difficulty: Start mirrors PlayerManager.HardDifficulty in CheckMark, and
 * selecting the box toggles the setting and saves the profile.
 */
using UnityEngine;

public class CheckBox : MonoBehaviour 
{
	public GameObject CheckMark;

	// Use this for initialization
	void Start () 
	{
		if(PlayerManager.Instance.HardDifficulty)
		{
			CheckMark.SetActive(true);
		}
		else
		{
			CheckMark.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void objectSelected()
	{
		AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click3") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);

		// Turning hard mode off is always allowed.
		if(PlayerManager.Instance.HardDifficulty)
		{
			PlayerManager.Instance.HardDifficulty = false;
			CheckMark.SetActive(false);
			PlayerManager.Instance.SaveProfile();
		}
		else
		{
			// Turning hard mode on requires a finished tutorial. When it is refused, nothing is
			// changed or saved, and a message box is shown, shifted 2 units along -z.
			if(PlayerManager.Instance.TutorialComplete)
			{
				PlayerManager.Instance.HardDifficulty = true;
				CheckMark.SetActive(true);
				GameObject megbox = (GameObject)Instantiate(Resources.Load("Prefabs/LongMsgBox"));
				megbox.GetComponent<MessageBox>().SetMessage("Hard mode is now activated. The enemy will be using more powerful cards against you. If you can beat them, you will earn more gold and more cards. Good Luck.");
				PlayerManager.Instance.SaveProfile();
			}
			else
			{
				GameObject megbox = (GameObject)Instantiate(Resources.Load("Prefabs/3MsgBox"));
				megbox.GetComponent<MessageBox>().SetMessage("You must complete the tutorial before activating hard mode.");
				megbox.transform.Translate(0, 0, -2);
			}
		}
	}
}
