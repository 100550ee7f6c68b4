/*
 * Pages between six sets of mission buttons, wrapping from 6 to 1 and from 1 to 6. A Next and a
 * Prev instance share one instantiated button set through CurrBtns. A click destroys the set the
 * clicked button holds, loads the adjacent episode's prefab and stores the new episode in
 * PlayerManager.EpisodeNum. It then hands the new set to the other button, so whichever button is
 * clicked next destroys the right object. On Start, only the Next instance swaps in the set for
 * the saved episode number.
 */
using UnityEngine;

public class EpisodeBtn : MonoBehaviour
{
	public GameObject CurrBtns;

	public GameObject Prev;

	public GameObject Next;

	/// <summary>
	/// True on the forward button; only that instance rebuilds the set in Start, so the rebuild
	/// happens once per screen.
	/// </summary>
	public bool IsNext;

	private void Start()
	{
		if (IsNext)
		{
			// Replaces the set placed in the scene with the one for the saved episode; for
			// example, episode 3 loads MissionButtons3.
			Object.Destroy(CurrBtns);
			int episodeNum = PlayerManager.Instance.EpisodeNum;
			if (episodeNum == 2)
			{
				CurrBtns = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MissionButtons2"));
				Prev.GetComponent<EpisodeBtn>().CurrBtns = CurrBtns;
				episodeNum++;
			}
			else if (episodeNum == 3)
			{
				CurrBtns = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MissionButtons3"));
				Prev.GetComponent<EpisodeBtn>().CurrBtns = CurrBtns;
				episodeNum++;
			}
			else if (episodeNum == 4)
			{
				CurrBtns = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MissionButtons4"));
				Prev.GetComponent<EpisodeBtn>().CurrBtns = CurrBtns;
				episodeNum++;
			}
			else if (episodeNum == 5)
			{
				CurrBtns = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MissionButtons5"));
				Prev.GetComponent<EpisodeBtn>().CurrBtns = CurrBtns;
				episodeNum++;
			}
			else if (episodeNum == 6)
			{
				CurrBtns = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MissionButtons6"));
				Prev.GetComponent<EpisodeBtn>().CurrBtns = CurrBtns;
				episodeNum++;
			}
			else if (episodeNum == 1)
			{
				CurrBtns = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MissionButtons1"));
				Prev.GetComponent<EpisodeBtn>().CurrBtns = CurrBtns;
				episodeNum = 1;
			}
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// Called through SendMessage when Grid's raycast hits this button.
	/// </summary>
	private void objectSelected()
	{
		int episodeNum = PlayerManager.Instance.EpisodeNum;
		// Volume is SFXVolume scaled by a tenth, so a setting of 7 plays at 0.7.
		AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click3") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
		// The old set goes first; the branches below then create its replacement.
		Object.Destroy(CurrBtns);
		if (IsNext)
		{
			if (episodeNum == 1)
			{
				CurrBtns = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MissionButtons2"));
				Prev.GetComponent<EpisodeBtn>().CurrBtns = CurrBtns;
				episodeNum++;
			}
			else if (episodeNum == 2)
			{
				CurrBtns = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MissionButtons3"));
				Prev.GetComponent<EpisodeBtn>().CurrBtns = CurrBtns;
				episodeNum++;
			}
			else if (episodeNum == 3)
			{
				CurrBtns = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MissionButtons4"));
				Prev.GetComponent<EpisodeBtn>().CurrBtns = CurrBtns;
				episodeNum++;
			}
			else if (episodeNum == 4)
			{
				CurrBtns = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MissionButtons5"));
				Prev.GetComponent<EpisodeBtn>().CurrBtns = CurrBtns;
				episodeNum++;
			}
			else if (episodeNum == 5)
			{
				CurrBtns = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MissionButtons6"));
				Prev.GetComponent<EpisodeBtn>().CurrBtns = CurrBtns;
				episodeNum++;
			}
			else if (episodeNum == 6)
			{
				// Forward from the last episode wraps back to the first.
				CurrBtns = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MissionButtons1"));
				Prev.GetComponent<EpisodeBtn>().CurrBtns = CurrBtns;
				episodeNum = 1;
			}
			PlayerManager.Instance.EpisodeNum = episodeNum;
		}
		else
		{
			if (episodeNum == 1)
			{
				// Back from the first episode wraps to the last.
				CurrBtns = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MissionButtons6"));
				// The forward button must get the new set so that its next click destroys it.
				Next.GetComponent<EpisodeBtn>().CurrBtns = CurrBtns;
				episodeNum = 6;
			}
			else if (episodeNum == 2)
			{
				CurrBtns = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MissionButtons1"));
				Next.GetComponent<EpisodeBtn>().CurrBtns = CurrBtns;
				episodeNum--;
			}
			else if (episodeNum == 3)
			{
				CurrBtns = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MissionButtons2"));
				Next.GetComponent<EpisodeBtn>().CurrBtns = CurrBtns;
				episodeNum--;
			}
			else if (episodeNum == 4)
			{
				CurrBtns = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MissionButtons3"));
				Next.GetComponent<EpisodeBtn>().CurrBtns = CurrBtns;
				episodeNum--;
			}
			else if (episodeNum == 5)
			{
				CurrBtns = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MissionButtons4"));
				Next.GetComponent<EpisodeBtn>().CurrBtns = CurrBtns;
				episodeNum--;
			}
			else if (episodeNum == 6)
			{
				CurrBtns = (GameObject)Object.Instantiate(Resources.Load("Prefabs/MissionButtons5"));
				Next.GetComponent<EpisodeBtn>().CurrBtns = CurrBtns;
				episodeNum--;
			}
			PlayerManager.Instance.EpisodeNum = episodeNum;
		}
	}
}
