/*
 * A store button whose behaviour is chosen by its integer Type. Types 0 and 1 spend coins to
 * unlock deck 3 or deck 4 at once. Types 2 and 3 only start a real-money purchase through
 * Billing.Purchase; the unlock happens later, when the completion event reaches UnlockEpisode.
 * UnlockEpisode raises the owned-episode count, redraws through VisualUpdate, re-initialises the
 * three booster buttons and saves the profile. PrevEpsOwned caches the last count seen, so Update
 * redraws an episode panel whenever PlayerManager's count changes elsewhere.
 */
using UnityEngine;

public class StoreBtn : MonoBehaviour {
	public int Type;		// 0 Purchase Virt Good, 1 Buy liberate, 2 Purchase Virt Currency, 3 Link, 4 Buy Episode
	public int Cost;

	public BoosterBtn One;
	public BoosterBtn Two;
	public BoosterBtn Three;

	public TxtUpdate CoinCount;

	public tk2dSprite Map;

	// Episode num 
	public tk2dTextMesh EpNum;
	public tk2dTextMesh EpNum3;
	public tk2dTextMesh EpNum4;
	public tk2dTextMesh EpNum5;
	public tk2dTextMesh EpNum6;

	public tk2dTextMesh PaidCost;
	public tk2dTextMesh Descrip;
	
	/// <summary>
	/// Compared each frame with PlayerManager.Instance.EpisodesOwned and resynced after each
	/// redraw, so VisualUpdate runs once per change.
	/// </summary>
	private int PrevEpsOwned;			// Monitors whether player owns an episode or not

	// Use this for initialization
	void Start () {
		// CoinCount may be left unassigned here, but the Type 0 and 1 purchase branches call it
		// without a check, so those buttons need it set.
		if(CoinCount != null)
		{
			CoinCount.updateText(PlayerManager.Instance.TotalGold.ToString());
		}

		if( Type == 2 || Type == 3)
		{
			VisualUpdate();
		}

		// Taken after the first redraw, so Update does not redraw again on the first frame.
		PrevEpsOwned = PlayerManager.Instance.EpisodesOwned;
	}
	
	// Update is called once per frame
	void Update () {
		// Check to see if user bought a new episode
		if( PrevEpsOwned != PlayerManager.Instance.EpisodesOwned )
		{
			if( Type == 2 || Type == 3)
			{
				VisualUpdate();
				PrevEpsOwned = PlayerManager.Instance.EpisodesOwned;
			}
		}
	}

	void objectSelected()
	{
		if( Type == 0)		// Purchasing Item with Virtual Currency, in this case coins
		{
			// The coin check runs before the already-unlocked check, so a player short of coins
			// gets the message even if deck 3 is already unlocked.
			if( PlayerManager.Instance.TotalGold < Cost )
			{
				AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
				
				GameObject temp = (GameObject)Instantiate( Resources.Load("Prefabs/3MsgBox") );	
				temp.GetComponent<MessageBox>().SetMessage("You need more coins to make this purchase.");
				return;
			}
			else
			{
				// A repeat purchase is refused with the error sound and nothing is charged.
				if( PlayerManager.Instance.Deck3Unlocked )
				{
					AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
					return;
				}

				// Update coin count
				PlayerManager.Instance.TotalGold -= Cost;
				CoinCount.updateText( PlayerManager.Instance.TotalGold.ToString() );

				PlayerManager.Instance.Deck3Unlocked = true;
						
				
				// Liberate Deck 3
				AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Spend") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
					
				// Saved only after both the deduction and the unlock flag are set, so they are
				// persisted together.
				PlayerManager.Instance.SaveProfile();
			}
		}
		else if( Type == 1 )	// Purchasing Item with Virtual Currency, liberate deck
		{
			// Same flow as Type 0, but it checks and sets the deck 4 flag.
			if( PlayerManager.Instance.TotalGold < Cost )
			{
				AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);

				GameObject temp = (GameObject)Instantiate( Resources.Load("Prefabs/3MsgBox") );	
				temp.GetComponent<MessageBox>().SetMessage("You need more coins to make this purchase.");
				return;
			}
			else
			{
				if( PlayerManager.Instance.Deck4Unlocked )
				{
					AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Back_bad2") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
					return;
				}
				
				// Update coin count
				PlayerManager.Instance.TotalGold -= Cost;
				CoinCount.updateText( PlayerManager.Instance.TotalGold.ToString() );

				PlayerManager.Instance.Deck4Unlocked = true;

				// Liberate Deck 4
				AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Spend") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
					
				PlayerManager.Instance.SaveProfile();
			}
		}
		else if( Type == 2 )	// Purchasing Item with Real $
		{
			// If player clicked next episode and he owns all the episodes
			if( PlayerManager.Instance.EpisodesOwned == 6 )
			{
				GameObject msg = (GameObject)Instantiate( Resources.Load("Prefabs/3MsgBox") );	
				msg.GetComponent<MessageBox>().SetMessage("You already own all the episodes.");
				return;
			}
		}
		else if( Type == 3 )	// Link to store
		{
			if( PlayerManager.Instance.EpisodesOwned == 6 )
			{
				GameObject msg = (GameObject)Instantiate( Resources.Load("Prefabs/3MsgBox") );	
				msg.GetComponent<MessageBox>().SetMessage("You already own all the episodes.");
				return;
			}
		}
		// Types 2 and 3 reach Billing only when fewer than six episodes are owned. Nothing changes
		// here; the count rises only when Billing's Purchased event calls UnlockEpisode.
		if( Type == 2 || Type == 3 ) Billing.Purchase( Type );
	}

	// Called after purchase is completed
	public void UnlockEpisode( int PremCred = 0, int ProCred = 0)
	{
		// Increment the number of episodes that the player has paid for
		if( Type == 2 )
		{
			// Each completed next-episode purchase adds exactly one. Example: owning 3 becomes 4,
			// and VisualUpdate then offers episode 5.
			PlayerManager.Instance.EpisodesOwned += 1;

			VisualUpdate();
			// Synced here so Update does not redraw a second time for this same change.
			PrevEpsOwned = PlayerManager.Instance.EpisodesOwned;

			// Unlock Padlock
			AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Unlock Padlock") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
			
			// Can only instantiate a msgbox if there isn't one already
			if(!GameObject.Find("LongMsgBox(Clone)"))
			{
				// The lookup by clone name keeps repeated completions from stacking several
				// success boxes.
				GameObject msg = (GameObject)Instantiate( Resources.Load("Prefabs/LongMsgBox") );	
				msg.GetComponent<MessageBox>().SetMessage("\n\nYour purchase was successful. Good luck on your new missions and don't forget to open up your new booster packs!");
			}
		}
		else if( Type == 3 )		// Unlock all episodes
		{
			// The bundle sets the count straight to the maximum of six instead of adding to it.
			PlayerManager.Instance.EpisodesOwned = 6;
		}

		// Runs for both purchase types after the count has changed and before the profile is
		// saved.
		One.Init();
		Two.Init();
		Three.Init();
		PlayerManager.Instance.SaveProfile();
	}
	
	public void VisualUpdate()
	{
		if( Type == 2 )	// Store Panel is next episode panel
		{
			// Shows the episode after the last one owned: owning 2 shows episode 3 and map piece
			// 3, up to owning 5 showing 6. A count below 2 leaves the panel as it is.
			if( PlayerManager.Instance.EpisodesOwned == 2 )
			{
				EpNum.text = "3";
				EpNum.Commit();				
				Map.SetSprite("mappieces_3");
			}
			else if( PlayerManager.Instance.EpisodesOwned == 3 )
			{							
				EpNum.text = "4";
				EpNum.Commit();				
				Map.SetSprite("mappieces_4");
			}
			else if( PlayerManager.Instance.EpisodesOwned == 4 )
			{				
				EpNum.text = "5";
				EpNum.Commit();				
				Map.SetSprite("mappieces_5");
			}
			else if(PlayerManager.Instance.EpisodesOwned == 5)
			{
				EpNum.text = "6";
				EpNum.Commit();
				Map.SetSprite("mappieces_6");
			}
			else if(PlayerManager.Instance.EpisodesOwned > 5)
			{
				// At six or more owned, episode 6 stays on display and the cost label switches to
				// Unlocked.
				EpNum.text = "6";
				EpNum.Commit();
				Map.SetSprite("mappieces_6");
				PaidCost.text = "Unlocked";
				PaidCost.Commit();
			}
		}
		else
		{
			// Bundle panel: the price and description shrink as more episodes are owned ($7.99 at
			// 2 owned, $5.99 at 3, $3.99 at 4), and one more episode label is blanked at each
			// step.
			if( PlayerManager.Instance.EpisodesOwned == 2 )
			{
				EpNum.text = "";
				EpNum.Commit();				
				PaidCost.text = "Cost: $7.99";
				PaidCost.Commit();
				Descrip.text = "Unlocks episodes 3,4,5, and 6 in the game. This adds 28 new missions and 44 new cards to the overall library. It also credits 4 premium and 7professional booster packs.";
				Descrip.Commit();
			}
			else if( PlayerManager.Instance.EpisodesOwned == 3 )
			{				
				EpNum.text = "";
				EpNum.Commit();
				EpNum3.text = "";
				EpNum3.Commit();
				PaidCost.text = "Cost: $5.99";
				PaidCost.Commit();
				Descrip.text = "Unlocks episodes 4,5, and 6 in the game. This adds 21 new missions and 33 new cards to the overall library. It also credits 3 premium and 5professional booster packs.";
				Descrip.Commit();
			}
			else if( PlayerManager.Instance.EpisodesOwned == 4 )
			{				
				EpNum.text = "";
				EpNum.Commit();
				EpNum3.text = "";
				EpNum3.Commit();
				EpNum4.text = "";
				EpNum4.Commit();
				PaidCost.text = "Cost: $3.99";
				PaidCost.Commit();
				Descrip.text = "Unlocks episodes 5 and 6 in the game. This adds 14 new missions and 22 new cards to the overall library. It also credits 2 premium and 3professional booster packs.";				
				Descrip.Commit();
			}
			else if(PlayerManager.Instance.EpisodesOwned > 4)
			{
				// At five or more owned, only the cost label changes; EpNum5 and EpNum6 are never
				// written in this method.
				PaidCost.text = "Unlocked";
				PaidCost.Commit();
			}
		}
	}
}
