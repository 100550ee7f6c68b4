/*
 * Backs out of the current screen, with Type choosing the behaviour. Types 1 to 3 release the
 * crafting slots, purge the library and reload the Cogsmith scene; the first two do this only once
 * the smith or meld step is complete. Any other Type opens a home message box suited to the scene,
 * or loads the main menu outside LevelSelect and GameGrid. In a PVP game it first saves the
 * tokens, hand, deck and discards into the player's GameState list under the current match name.
 */
using UnityEngine;
using System.Collections;

public class BackBtn : MonoBehaviour {
	/// <summary>
	/// Selects the branch in objectSelected: 1, 2 and 3 reset the Cogsmith slots, and any other
	/// value takes the home path.
	/// </summary>
	public int Type;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void objectSelected()
	{
		if(Type == 1)
		{
			// Until SmithComplete is set the press is ignored. Once it is set, the level slot and
			// three material slots are released before the library is purged and the scene
			// reloaded.
			if(PlayerManager.Instance.SmithComplete)
			{
			GameObject.Find("LevelSlot").GetComponent<CardLevelBtn>().ReleaseCard();
			GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().ReleaseCard();
			GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().ReleaseCard();
			GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().ReleaseCard();
			
				PlayerManager.Instance.purgeLibrary();
			Application.LoadLevel("Cogsmith");
			}
		}
		else if(Type == 2)
		{
			// Meld uses four material slots and no level slot, and waits on MeldComplete.
			if(PlayerManager.Instance.MeldComplete)
			{
			GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().ReleaseCard();
			GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().ReleaseCard();
			GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().ReleaseCard();
			GameObject.Find("MaterialSlot4").GetComponent<CardLevelBtn>().ReleaseCard();
			
				PlayerManager.Instance.purgeLibrary();
			Application.LoadLevel("Cogsmith");
			}
		}
		else if(Type == 3)
		{
			// Scrap has no completion check and leaves on every press.
			GameObject.Find("ScrapSlot").GetComponent<CardLevelBtn>().ReleaseCard();
			
			PlayerManager.Instance.purgeLibrary();
			Application.LoadLevel("Cogsmith");
		}
		else
		{
			// Each box created below is renamed HomeMsgBox, so this check stops a second one from
			// stacking on the first.
			if(GameObject.Find("HomeMsgBox") == null)
			{		
				if(InputManager.Instance.bPVP)
				{
					// While TurnNum is below 2 and player one is current, the player must have a
					// commander among their tokens before leaving. Later turns skip straight to
					// saving.
					if((GridManager.Instance.TurnNum) < 2 && GridManager.Instance.bPlayer1IsCurrent)
					{
						bool bHasCommander = false;
						
						foreach(Token currToken in TokenManager.Instance.PlayerTokens)
						{
							if(currToken.BaseCard.bCommander)
							{
								bHasCommander = true;
								break;
							}
						}
						
						if(!bHasCommander)
						{
							// Returning here means no state is saved and no home box is opened.
							Instantiate(Resources.Load("Prefabs/PlayCommMsgBox"));
							return;
						}
						else
						{	
							bool bFound = false;
							// A save with the same match name is overwritten in place; otherwise a
							// new GameState is appended. Because of this, the path never adds a
							// second entry for a name it finds.
							foreach(GameState game in PlayerManager.Instance.arGames)
							{
								if(game.Name.Equals(InputManager.Instance.CurrMatch.Name))
								{
									game.Name = InputManager.Instance.CurrMatch.Name;
									
									// ArrayList.Clone makes a shallow copy. Later changes to the
									// managers' lists do not alter the save, but the token and
									// card objects themselves are shared.
									game.PTokens = (ArrayList) TokenManager.Instance.PlayerTokens.Clone();
									game.ETokens = (ArrayList) TokenManager.Instance.EnemyTokens.Clone();
									
									int handcount = DeckManager.Instance.getHand(1).getHandTotal();
									// Cleared first so the hand is replaced rather than appended
									// to.
									game.Hand.Clear();
									for(int i=0; i<handcount; i++)
									{
										game.Hand.Add(DeckManager.Instance.getHand(1).getCard(i));
									}
									
									game.Deck = (ArrayList) DeckManager.Instance.arrCards1.Clone();
									game.Totalcards = DeckManager.Instance.ReturnCardNum();
									game.Discard1 = (ArrayList) DeckManager.Instance.arrDiscard1.Clone();
									game.Discard2 = (ArrayList) DeckManager.Instance.arrDiscard2.Clone();
									game.Type = InputManager.Instance.GameType;
									game.Grid = InputManager.Instance.GridType;
									game.Turn = GridManager.Instance.TurnNum;
									game.TimeStarted = PlayerManager.Instance.StartTime;
									bFound = true;
									break;
								}
							}
							if(!bFound)
							{
								GameState newGame = new GameState();
								newGame.Name = InputManager.Instance.CurrMatch.Name;
								newGame.PTokens = (ArrayList) TokenManager.Instance.PlayerTokens.Clone();
								newGame.ETokens = (ArrayList) TokenManager.Instance.EnemyTokens.Clone();
								
								int handcount = DeckManager.Instance.getHand(1).getHandTotal();
								
								for(int i=0; i<handcount; i++)
								{
									newGame.Hand.Add(DeckManager.Instance.getHand(1).getCard(i));
								}
								
								newGame.Deck = (ArrayList) DeckManager.Instance.arrCards1.Clone();
								
								// Indices is only written when a save is first made; updating an
								// existing save leaves it as it was.
								newGame.Indices = new int[DeckManager.Instance.arrCards1.Count];
								
								for(int j=0; j<19; j++)
								{
									newGame.Indices[j] = DeckManager.Instance.indices1[j];
								}
								
								newGame.Totalcards = DeckManager.Instance.ReturnCardNum();
								newGame.Discard1 = (ArrayList) DeckManager.Instance.arrDiscard1.Clone();
								newGame.Discard2 = (ArrayList) DeckManager.Instance.arrDiscard2.Clone();
								newGame.Type = InputManager.Instance.GameType;
								newGame.Grid = InputManager.Instance.GridType;
								newGame.Turn = GridManager.Instance.TurnNum;
								newGame.TimeStarted = PlayerManager.Instance.StartTime;
								
								PlayerManager.Instance.arGames.Add(newGame);
							}
						}
					}
					else
					{
						// Any later turn, or player two's turn, saves the same way without the
						// commander check.
						bool bFound = false;
						foreach(GameState game in PlayerManager.Instance.arGames)
						{
							if(game.Name.Equals(InputManager.Instance.CurrMatch.Name))
							{
								game.Name = InputManager.Instance.CurrMatch.Name;
								
								game.PTokens = (ArrayList) TokenManager.Instance.PlayerTokens.Clone();
								game.ETokens = (ArrayList) TokenManager.Instance.EnemyTokens.Clone();
								
								int handcount = DeckManager.Instance.getHand(1).getHandTotal();
								game.Hand.Clear();
								for(int i=0; i<handcount; i++)
								{
									game.Hand.Add(DeckManager.Instance.getHand(1).getCard(i));
								}
								
								game.Deck = (ArrayList) DeckManager.Instance.arrCards1.Clone();
								game.Totalcards = DeckManager.Instance.ReturnCardNum();
								game.Discard1 = (ArrayList) DeckManager.Instance.arrDiscard1.Clone();
								game.Discard2 = (ArrayList) DeckManager.Instance.arrDiscard2.Clone();
								game.Type = InputManager.Instance.GameType;
								game.Grid = InputManager.Instance.GridType;
								game.Turn = GridManager.Instance.TurnNum;
								game.TimeStarted = PlayerManager.Instance.StartTime;
								bFound = true;
								break;
							}
						}
						if(!bFound)
						{
							GameState newGame = new GameState();
							newGame.Name = InputManager.Instance.CurrMatch.Name;
							newGame.PTokens = (ArrayList) TokenManager.Instance.PlayerTokens.Clone();
							newGame.ETokens = (ArrayList) TokenManager.Instance.EnemyTokens.Clone();
							
							int handcount = DeckManager.Instance.getHand(1).getHandTotal();
							
							for(int i=0; i<handcount; i++)
							{
								newGame.Hand.Add(DeckManager.Instance.getHand(1).getCard(i));
							}
							
							newGame.Deck = (ArrayList) DeckManager.Instance.arrCards1.Clone();
							
							newGame.Indices = new int[DeckManager.Instance.arrCards1.Count];
							
							for(int j=0; j<19; j++)
							{
								newGame.Indices[j] = DeckManager.Instance.indices1[j];
							}
							
							newGame.Totalcards = DeckManager.Instance.ReturnCardNum();
							newGame.Discard1 = (ArrayList) DeckManager.Instance.arrDiscard1.Clone();
							newGame.Discard2 = (ArrayList) DeckManager.Instance.arrDiscard2.Clone();
							newGame.Type = InputManager.Instance.GameType;
							newGame.Grid = InputManager.Instance.GridType;
							newGame.Turn = GridManager.Instance.TurnNum;
							newGame.TimeStarted = PlayerManager.Instance.StartTime;
							
							PlayerManager.Instance.arGames.Add(newGame);
						}
					}
				}
				
				// The prefab depends on the scene and, in GameGrid, on PVP. Any other scene goes
				// straight to the main menu with no box.
				GameObject msgBox = null;
				if(Application.loadedLevelName.Equals("LevelSelect"))
				{
					msgBox = (GameObject) Instantiate(Resources.Load("Prefabs/HomeMsgBox_LS"));
					msgBox.name = "HomeMsgBox";
				}
				else if(Application.loadedLevelName.Equals("GameGrid") && InputManager.Instance.bPVP)
				{
					msgBox = (GameObject) Instantiate(Resources.Load("Prefabs/HomeMsgBox_PVP"));
					msgBox.name = "HomeMsgBox";
				}
				else if(Application.loadedLevelName.Equals("GameGrid") && !InputManager.Instance.bPVP)
				{
					msgBox = (GameObject) Instantiate(Resources.Load("Prefabs/HomeMsgBox"));
					msgBox.name = "HomeMsgBox";
				}
				else
				{
					Application.LoadLevel("MainMenu");
				}
			}
		}
	}
}
