/*
 * Builds the end-of-level results screen. Start reads the run time, kills, losses and surviving
 * tokens from the shared managers, settles the gold reward and first-win unlocks, then starts
 * updateNumbers. That coroutine counts every displayed figure up from zero, one unit per step.
 * Only on its final step does it write the new gold total to PlayerManager, clear the recent kill
 * and loss counts and save the profile. The private fields hold the targets that Start computes
 * for the coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

public class EndTurnScreen : MonoBehaviour
{
	public tk2dTextMesh Title;

	public tk2dTextMesh Survivors;

	public tk2dTextMesh Kills;

	public tk2dTextMesh Dead;

	public tk2dTextMesh Gold;

	public tk2dTextMesh CurrGold;

	public tk2dTextMesh CompletionTime;

	/// <summary>
	/// Taken from the TimeSpan's Hours, Minutes and Seconds components, not total values, so a
	/// 1:05:30 run gives 1, 5 and 30.
	/// </summary>
	private double Hours;

	private double Minutes;

	private double Seconds;

	private int TotalSurvs;

	private int TotalKills;

	private int TotalDead;

	/// <summary>
	/// Gold earned this level; it stays 0 on a defeat or in the tutorial, so the gold counter has
	/// nothing to animate.
	/// </summary>
	private int TotalGold;

	/// <summary>
	/// Gold total shown once counting ends; it equals the current total unless a non-tutorial
	/// victory adds TotalGold.
	/// </summary>
	private int NewGold;

	private void Start()
	{
		InputManager.Instance.TutorialNum = 0;
		TimeSpan totalTime = PlayerManager.Instance.EndTime.Subtract(PlayerManager.Instance.StartTime);
		Hours = totalTime.Hours;
		Minutes = totalTime.Minutes;
		Seconds = totalTime.Seconds;
		TotalSurvs = TokenManager.Instance.PlayerTokens.Count;
		TotalKills = PlayerManager.Instance.RecentKilled;
		TotalDead = PlayerManager.Instance.RecentLost;
		if (!PlayerManager.Instance.TutorialComplete)
		{
			PlayerManager.Instance.TutorialComplete = true;
		}
		NewGold = PlayerManager.Instance.TotalGold;
		if (PlayerManager.Instance.Won && !InputManager.Instance.LevelName.Equals("Tutorial"))
		{
			// A first win on the current difficulty pays the full RewardGold, and a repeat win
			// pays half with integer division, so 75 becomes 37. This check must run before the
			// defeated flag is set below.
			if ((!PlayerManager.Instance.HardDifficulty && !PlayerManager.Instance.LevelDefeated[InputManager.Instance.LevelNum]) || (PlayerManager.Instance.HardDifficulty && !PlayerManager.Instance.LevelDefeatedHard[InputManager.Instance.LevelNum]))
			{
				TotalGold = PlayerManager.Instance.GetCurrentLevel(PlayerManager.Instance.HardDifficulty, InputManager.Instance.LevelName).RewardGold;
			}
			else
			{
				TotalGold = PlayerManager.Instance.GetCurrentLevel(PlayerManager.Instance.HardDifficulty, InputManager.Instance.LevelName).RewardGold / 2;
			}
			NewGold = TotalGold + PlayerManager.Instance.TotalGold;
			Title.text = "*VICTORY*";
			SoundManager.Instance.SwitchSongs(1);
			// Winning 6-7 with no losses sets the secret unlock flag for the current difficulty
			// only.
			if (!PlayerManager.Instance.UnlockedSecretNormal && !PlayerManager.Instance.HardDifficulty && InputManager.Instance.LevelName.Equals("6-7") && TotalDead == 0)
			{
				PlayerManager.Instance.UnlockedSecretNormal = true;
			}
			if (!PlayerManager.Instance.UnlockedSecretHard && PlayerManager.Instance.HardDifficulty && InputManager.Instance.LevelName.Equals("6-7") && TotalDead == 0)
			{
				PlayerManager.Instance.UnlockedSecretHard = true;
			}
			// First win only: grant the reward card, show the matching new-card screen, mark the
			// level defeated and possibly unlock the next one.
			if ((!PlayerManager.Instance.HardDifficulty && !PlayerManager.Instance.LevelDefeated[InputManager.Instance.LevelNum]) || (PlayerManager.Instance.HardDifficulty && !PlayerManager.Instance.LevelDefeatedHard[InputManager.Instance.LevelNum]))
			{
				CardCreator.Card oRCard = LibraryManager.Instance.RetrieveCard(PlayerManager.Instance.GetCurrentLevel(PlayerManager.Instance.HardDifficulty, InputManager.Instance.LevelName).RewardID, 0);
				LibraryCard libCard = LibraryManager.Instance.RetrieveLibCard((int)oRCard.sCardNumber, 0);
				// A card already in the library gains a copy instead of a second entry.
				if (libCard == null)
				{
					PlayerManager.Instance.arLib.Add(new LibraryCard(oRCard, 1));
				}
				else
				{
					libCard.Copies++;
				}
				GameObject cardScreen = null;
				if (oRCard.csType.Equals("Character"))
				{
					cardScreen = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Screen_NewCard_C"));
				}
				else if (oRCard.csType.Equals("Equipment"))
				{
					cardScreen = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Screen_NewCard_E"));
				}
				else if (oRCard.csType.Equals("Skill"))
				{
					cardScreen = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Screen_NewCard_S"));
				}
				cardScreen.GetComponentInChildren<HandCard>().Init(oRCard, false);
				cardScreen.name = "InfoCard Base";
				if (PlayerManager.Instance.HardDifficulty)
				{
					PlayerManager.Instance.LevelDefeatedHard[InputManager.Instance.LevelNum] = true;
				}
				else
				{
					PlayerManager.Instance.LevelDefeated[InputManager.Instance.LevelNum] = true;
				}
				// Only beating the highest unlocked level opens another, and 6-8 never does.
				if (InputManager.Instance.LevelNum == PlayerManager.Instance.LevelsUnlocked && !InputManager.Instance.LevelName.Equals("6-8"))
				{
					PlayerManager.Instance.LevelsUnlocked++;
				}
			}
		}
		else if (!PlayerManager.Instance.Won && !InputManager.Instance.LevelName.Equals("Tutorial"))
		{
			Title.text = "*DEFEAT*";
			SoundManager.Instance.SwitchSongs(2);
		}
		// Shows the old total; updateNumbers counts it up to NewGold on a non-tutorial win.
		CurrGold.text = PlayerManager.Instance.TotalGold.ToString();
		CurrGold.Commit();
		StartCoroutine("updateNumbers");
	}

	private void Update()
	{
	}

	private IEnumerator updateNumbers()
	{
		int nKs = 0;
		int nDs = 0;
		int nGs = 0;
		int nSvs = 0;
		int nNGs = PlayerManager.Instance.TotalGold;
		double dH = 0.0;
		double dM = 0.0;
		double dS = 0.0;
		while (true)
		{
			// Every counter has reached its target. On a defeat the loop ends here; on a win it
			// also waits for the gold total to finish counting.
			if (dH == Hours && dM == Minutes && dS == Seconds && nKs == TotalKills && nDs == TotalDead && nGs == TotalGold && nSvs == TotalSurvs)
			{
				if (!PlayerManager.Instance.Won)
				{
					PlayerManager.Instance.RecentLost = 0;
					PlayerManager.Instance.RecentKilled = 0;
					break;
				}
				if (nNGs == NewGold)
				{
					PlayerManager.Instance.RecentLost = 0;
					PlayerManager.Instance.RecentKilled = 0;
					// The stored gold total is written only at the end of the count.
					PlayerManager.Instance.TotalGold = NewGold;
					break;
				}
			}
			// Each counter steps by one toward its own target independently, so small values
			// finish early while larger ones keep counting.
			if (dH != Hours)
			{
				dH += 1.0;
			}
			if (dM != Minutes)
			{
				dM += 1.0;
			}
			if (dS != Seconds)
			{
				dS += 1.0;
			}
			if (nKs != TotalKills)
			{
				nKs++;
			}
			if (nDs != TotalDead)
			{
				nDs++;
			}
			if (nSvs != TotalSurvs)
			{
				nSvs++;
			}
			if (nGs != TotalGold)
			{
				nGs++;
			}
			if (PlayerManager.Instance.Won && nNGs != NewGold)
			{
				nNGs++;
			}
			// Values under 10 get a leading zero, so 3 hours, 7 minutes and 45 seconds shows as
			// 03:07:45.
			if (dH < 10.0)
			{
				CompletionTime.text = "0" + dH + ":";
			}
			else
			{
				CompletionTime.text = dH + ":";
			}
			if (dM < 10.0)
			{
				CompletionTime.text += "0" + dM + ":";
			}
			else
			{
				CompletionTime.text += dM + ":";
			}
			if (dS < 10.0)
			{
				CompletionTime.text += "0" + dS;
			}
			else
			{
				CompletionTime.text += dS.ToString();
			}
			if (nKs < 10)
			{
				Kills.text = "0" + nKs;
			}
			else
			{
				Kills.text = nKs.ToString();
			}
			if (nDs < 10)
			{
				Dead.text = "0" + nDs;
			}
			else
			{
				Dead.text = nDs.ToString();
			}
			if (nSvs < 10)
			{
				Survivors.text = "0" + nSvs;
			}
			else
			{
				Survivors.text = nSvs.ToString();
			}
			if (nGs < 10)
			{
				Gold.text = "0" + nGs;
			}
			else
			{
				Gold.text = nGs.ToString();
			}
			// Outside non-tutorial wins, the gold total keeps the value set in Start.
			if (PlayerManager.Instance.Won && !InputManager.Instance.LevelName.Equals("Tutorial"))
			{
				CurrGold.text = nNGs.ToString();
			}
			CompletionTime.Commit();
			Kills.Commit();
			Dead.Commit();
			Survivors.Commit();
			Gold.Commit();
			CurrGold.Commit();
			// A tiny wait, so each step lasts about a frame.
			yield return new WaitForSeconds(1E-05f);
		}
		// Reached only after a break, once the kill and loss counts have been cleared.
		PlayerManager.Instance.SaveProfile();
	}
}
