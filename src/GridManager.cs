/*
 * Loads the board prefab for the chosen level, keeps a ROWS by COLS integer grid of square states,
 * and works out where the selected token can move, attack or help before tinting the squares to
 * match. Squares register through addSquare once Awake has built the grid. refreshSquares clears
 * the per-selection marks and floods outward with determineRange or determineCardinalMove, which
 * call determineAttackRange; it then builds candidate routes in MovePaths with createPathways and
 * finishes with paintSquares. The first Update sets up the opening hands or restores a saved match
 * through LoadState, and InitPlayer begins every turn and calls checkForWinner. traversePath walks
 * the token along one stored route, charges its moves and calls refreshSquares again. All of these
 * share grid, arrSquares and MovePaths, and they work with the TokenManager, DeckManager,
 * InputManager and PlayerManager singletons.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Awake assigns the static instance without any check, so if a second GridManager woke up,
/// Instance would point to that one from then on.
/// </summary>
public class GridManager : MonoBehaviour
{
	#region Constants
	/// <summary>
	/// Every grid index runs from 0 to ROWS-1 and from 0 to COLS-1. determineRange,
	/// determineAttackRange and determineCardinalMove bound their checks with the literals 6, 7, 8
	/// and 9 instead of these constants, and those literals match this 7 by 9 board.
	/// </summary>
	public const int ROWS = 7;
	public const int COLS = 9;

	/// <summary>
	/// traversePath puts the moving token at this z on every step; LoadState instead places tokens
	/// at their square's z minus 4.
	/// </summary>
	public const int TOKEN_LAYER = -5;
	#endregion

	/// <summary>
	/// Values are stored as ints in grid. EMPTY is 0, the default of a new int array. addSquare
	/// writes OBSTACLE, refreshSquares writes P1_TOKEN or P2_TOKEN on the current token's square,
	/// and MOVEMENT, ATTACK, T_ATTACK and T_HELP are per-selection marks that refreshSquares wipes
	/// back to EMPTY before recomputing. T_HELP marks a square holding another token of the current
	/// token's side, T_ATTACK a square holding an opposing token, and ATTACK an empty square that
	/// is only in attack reach.
	/// </summary>
	public enum gridType { EMPTY, P1_TOKEN, P2_TOKEN, OBSTACLE, MOVEMENT, ATTACK, T_ATTACK, T_HELP };

	#region Properties
	//Instance
	private static GridManager instance;
	/// <summary>
	/// Null until some GridManager has run Awake.
	/// </summary>
	public static GridManager Instance
	{
		get { return instance; }
	}

	//Arrays for spawn points
	public ArrayList EnemySpawnPoints { get; set; }
	public ArrayList MovePath { get; set; }
	/// <summary>
	/// Each entry is an ArrayList of Coord for one route, starting with the square next to the
	/// token. refreshSquares clears the list and createPathways fills it; searchPathways and
	/// PathwayCount search it, and traversePath walks one entry square by square.
	/// </summary>
	public ArrayList MovePaths { get; set; }
	
	//Bools
	public short MovePathNum { get; set; }
	/// <summary>
	/// Outside PVP, InitPlayer adds one on every call for either side; the tutorial's scripted
	/// draws test for 1, 3 and 5 inside the player branch. In PVP the value comes from the match or
	/// from the saved state instead.
	/// </summary>
	public short TurnNum { get; set; }
	public bool bConfirmMove { get; set; }
	public bool bConfirmAttack { get; set; }
	public bool bConfirmAbility { get; set; }
	public bool bConfirmDefend { get; set; }
	/// <summary>
	/// Set from InitPlayer's argument each turn; LoadState forces it to true.
	/// </summary>
	public bool bPlayer1IsCurrent { get; set; }
	/// <summary>
	/// Update clears this on its first frame and LoadState then sets it, so it is true only for a
	/// match restored from a saved GameState.
	/// </summary>
	public bool GameLoaded { get; set; }
	#endregion

	#region Public_Vars
	/// <summary>
	/// False until Update's first frame runs the one-time match setup; setting it back to false
	/// would run that setup again on the next frame.
	/// </summary>
	public bool bGameStarted;
	/// <summary>
	/// Cleared in Awake and again when traversePath finishes a move.
	/// </summary>
	public bool bIsPathComplete;
	/// <summary>
	/// True from the moment traversePath finds a route until the bookkeeping at its end has run.
	/// </summary>
	public bool bIsTraversing;
	//GUI Text
	public GameObject goTxtTurn;
	public GameObject goGuidePlate;
	/// <summary>
	/// Awake switches goTutorial and goTutArrow on only when the level is named Tutorial, and also
	/// hands the arrow to InputManager.
	/// </summary>
	public GameObject goTutorial;
	public GameObject goTutArrow;
	public BoosterBtn ScavengeBtn;
	public TxtUpdate TutTxt;
	#endregion

	//Private Variables
	#region Private_Variables
	//Grid around which to make path
	private int[,] grid;
	//Array of squares on the grid
	private ArrayList arrSquares;
	//Variables for tracking current column and row
	private int nCurrCol;
	/// <summary>
	/// Hold the coordinates of the most recently registered square; addSquare uses them to index
	/// grid.
	/// </summary>
	private int nCurrRow;

	//Pathway Vars
	private int PathCntr;
	/// <summary>
	/// Cursor into MovePaths and the current quadrant, 1 to 4, for determineRangePaths.
	/// refreshSquares resets them to 0 and 1 before each recomputation.
	/// </summary>
	private int PathIndex;
	private int PathQuadrant;

	/// <summary>
	/// Makes InitPlayer show the level goal only on its first call; Start sets it to false.
	/// </summary>
	private bool bBeginning;
	#endregion

	#region Awake
	/// <summary>
	/// Reads the level's settings, instantiates its board prefab, and then creates grid, arrSquares
	/// and the MovePaths, MovePath and EnemySpawnPoints lists. addSquare writes into grid,
	/// arrSquares and EnemySpawnPoints, so squares can register only after this method has
	/// finished.
	/// </summary>
	void Awake()
	{
		// Set reference to GridManager class
		instance = this;
		// Both lookups use the same difficulty and level name, so they fetch the same level entry;
		// GridNum picks the board prefab below.
		int gridNum = PlayerManager.Instance.GetCurrentLevel(PlayerManager.Instance.HardDifficulty, InputManager.Instance.LevelName).GridNum;
		// KillCom selects rule set 1 (win or lose by commanders); otherwise rule set 2 applies
		// (lose by commander, win by wiping out the enemy). checkForWinner and InitPlayer's goal
		// message read this value.
		InputManager.Instance.GameType = PlayerManager.Instance.GetCurrentLevel(PlayerManager.Instance.HardDifficulty, InputManager.Instance.LevelName).KillCom ? 1 : 2;
		// A level already beaten at the current difficulty is replayed under rule set 0, where
		// only wiping out a side decides the match. The defeated table is chosen by difficulty and
		// indexed by LevelNum.
		if(((!PlayerManager.Instance.HardDifficulty && PlayerManager.Instance.LevelDefeated[InputManager.Instance.LevelNum]) ||
			(PlayerManager.Instance.HardDifficulty && PlayerManager.Instance.LevelDefeatedHard[InputManager.Instance.LevelNum])))
		{
			InputManager.Instance.GameType = 0;
		}
		// PVP records grid type 40, but the prefab chain below still tests gridNum, so the board
		// loaded is the level's own.
		InputManager.Instance.GridType = gridNum;
		//Create the grid bases on the gridnumber specified from the Level selection
		if(InputManager.Instance.bPVP)
		{
			InputManager.Instance.GridType = 40;
		}
		// Tutorial is tested first, so a tutorial level always gets its own board whatever its
		// GridNum, and it also starts the tutorial text.
		if(InputManager.Instance.LevelName == "Tutorial")
		{
			Instantiate(Resources.Load("Prefabs/Grid - Tutorial"));
			goTutorial.SetActive(true);
			goTutArrow.SetActive(true);
			// InputManager keeps the arrow reference and restarts its tutorial line counter at 0
			// before NextLineWait starts as a coroutine on this behaviour.
			InputManager.Instance.TutArrow = goTutArrow;
			InputManager.Instance.TutorialNum = 0;
			StartCoroutine(InputManager.Instance.NextLineWait());
		}
		else if(gridNum == 1)
		{
			// Each value from 1 to 43 loads the prefab whose name ends in that number. Any other
			// value, such as 0, 44 or a negative number, falls through to the Grid - 0 board at
			// the end.
			Instantiate(Resources.Load("Prefabs/Grid - 1"));
		}
		else if(gridNum == 2)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 2"));
		}
		else if(gridNum == 3)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 3"));
		}
		else if(gridNum == 4)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 4"));
		}
		else if(gridNum == 5)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 5"));
		}
		else if(gridNum == 6)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 6"));
		}
		else if(gridNum == 7)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 7"));
		}
		else if(gridNum == 8)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 8"));
		}
		else if(gridNum == 9)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 9"));
		}
		else if(gridNum == 10)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 10"));
		}
		else if(gridNum == 11)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 11"));
		}
		else if(gridNum == 12)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 12"));
		}
		else if(gridNum == 13)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 13"));
		}
		else if(gridNum == 14)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 14"));
		}
		else if(gridNum == 15)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 15"));
		}
		else if(gridNum == 16)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 16"));
		}
		else if(gridNum == 17)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 17"));
		}
		else if(gridNum == 18)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 18"));
		}
		else if(gridNum == 19)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 19"));
		}
		else if(gridNum == 20)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 20"));
		}
		else if(gridNum == 21)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 21"));
		}
		else if(gridNum == 22)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 22"));
		}
		else if(gridNum == 23)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 23"));
		}
		else if(gridNum == 24)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 24"));
		}
		else if(gridNum == 25)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 25"));
		}
		else if(gridNum == 26)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 26"));
		}
		else if(gridNum == 27)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 27"));
		}
		else if(gridNum == 28)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 28"));
		}
		else if(gridNum == 29)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 29"));
		}
		else if(gridNum == 30)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 30"));
		}
		else if(gridNum == 31)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 31"));
		}
		else if(gridNum == 32)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 32"));
		}
		else if(gridNum == 33)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 33"));
		}
		else if(gridNum == 34)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 34"));
		}
		else if(gridNum == 35)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 35"));
		}
		else if(gridNum == 36)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 36"));
		}
		else if(gridNum == 37)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 37"));
		}
		else if(gridNum == 38)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 38"));
		}
		else if(gridNum == 39)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 39"));
		}
		else if(gridNum == 40)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 40"));
		}
		else if(gridNum == 41)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 41"));
		}
		else if(gridNum == 42)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 42"));
		}
		else if(gridNum == 43)
		{
			Instantiate(Resources.Load("Prefabs/Grid - 43"));
		}
		else
		{
			// Fallback board for any gridNum outside 1 to 43.
			Instantiate(Resources.Load("Prefabs/Grid - 0"));
		}
		bIsPathComplete = false;
		bIsTraversing = false;
		//Create Grid
		grid = new int[ROWS, COLS];
		// A new int array already holds zeros, and EMPTY is the enum's first member, 0, so this
		// loop states the starting state without changing it.
		for(int i = 0; i < ROWS; i++)
		{
			for(int j = 0; j < COLS; j++)
			{
				grid[i, j] = (int)gridType.EMPTY;
			}
		}
		//Set Initial Values
		nCurrCol = nCurrRow = 0;
		// One entry per square, as each square registers through addSquare.
		arrSquares = new ArrayList(ROWS * COLS);
		// MovePaths must exist before refreshSquares or any path search runs, and EnemySpawnPoints
		// must exist before the first enemy spawn point registers.
		MovePath = new ArrayList();
		MovePaths = new ArrayList();
		EnemySpawnPoints = new ArrayList();
	}
	#endregion
	#region Start
	//=========================================================
	// Set up initial map
	//========================================================= 
	void Start()
	{
		// Start runs after Awake and before the first Update, so the goal message in InitPlayer is
		// still pending when the match begins.
		bBeginning = false;
	}
	#endregion

	#region Initialize_Player
	//=========================================================
	// Inits the IsPlayer1 flag.  If bIsPlayer1 is false, pull
	// a card from the CPU deck and place it on the board
	//=========================================================
	public void InitPlayer(bool bIsPlayer1)
	{
		// Only rule sets 0, 1 and 2 have a goal message; any other GameType shows none but still
		// marks the message as shown.
		if(!bBeginning)
		{
			//Let the player know what the goal of the level is
			if(InputManager.Instance.GameType == 0)
			{
				// Each goal message is a fresh instance of the same message box prefab with a
				// different text.
				GameObject msg = (GameObject)Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
				msg.GetComponent<MessageBox>().SetMessage("GOAL: Defeat all of the enemy units.\nLOSS: Lose all of your units.");
			}
			else if(InputManager.Instance.GameType == 1)
			{
				GameObject msg = (GameObject)Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
				msg.GetComponent<MessageBox>().SetMessage("GOAL: Defeat the enemy commander.\nLOSS: Lose your commander.");
			}
			else if(InputManager.Instance.GameType == 2)
			{
				GameObject msg = (GameObject)Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
				msg.GetComponent<MessageBox>().SetMessage("GOAL: Defeat all of the enemy units.\nLOSS: Lose your commander.");
			}
			bBeginning = true;
		}

		// Set before the turn graphic and the card draws, so the rest of the turn setup sees the
		// new side.
		bPlayer1IsCurrent = bIsPlayer1;

		#region Handle_Player_Card_Draw
		//Announce Whose Turn It Is
		if(!bIsPlayer1)
		{
			// The announcement is a new TurnGraphic instance. Its text mesh must be committed
			// before its animation plays.
			GameObject turnGraphic = (GameObject)Instantiate(Resources.Load("Prefabs/TurnGraphic"));
			turnGraphic.GetComponentInChildren<tk2dTextMesh>().text = "  Enemy Turn";
			turnGraphic.GetComponentInChildren<tk2dTextMesh>().Commit();
			turnGraphic.animation.Play();
			// PlayClipAtPoint plays a one-shot clip at (1,1,1) with SFXVolume divided by 10 as the
			// volume; the player branch plays the same clip.
			AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Turn Flyin") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume/10.0f);

			//Reset CPU
			ReptileBrain.nCurrent = 0;
			// Clears the CPU's position counter and end-of-turn flag so the computer starts its
			// turn fresh; the player branch leaves them alone.
			ReptileBrain.bEndOfTurn = false;
		}
		else
		{
			GameObject turnGraphic = (GameObject)Instantiate(Resources.Load("Prefabs/TurnGraphic"));
			turnGraphic.GetComponentInChildren<tk2dTextMesh>().text = "  Player Turn";
			turnGraphic.GetComponentInChildren<tk2dTextMesh>().Commit();
			turnGraphic.animation.Play();
			AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Turn Flyin") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume/10.0f);
		}

		//Increment Turn
		if(!InputManager.Instance.bPVP)
		{
			// In PVP the turn count comes from the match, so it is not advanced here.
			TurnNum++;
		}

		// ResetTokenBars gets false for the player's side and true for the enemy's, the inverse of
		// bIsPlayer1.
		if(bIsPlayer1)
		{
			//Start up all of the player's tokens
			TokenManager.Instance.ResetTokenBars(false);
			// Count is read again on every pass because startOfTurn can shrink the list, in which
			// case the index is stepped back.
			for(int i = 0; i < TokenManager.Instance.PlayerTokens.Count; i++)
			{
				Token t = (Token)TokenManager.Instance.PlayerTokens[i];
				t.startOfTurn(false);
				// The flag is read and cleared right after each startOfTurn call, so it reports
				// only on that one token.
				if(TokenManager.Instance.SwitchedSides)
				{
					TokenManager.Instance.SwitchedSides = false;
					// startOfTurn moved this token to the other team, out of this list, so i--
					// visits the token that took its slot; none is skipped or started twice.
					i--;
				}
			}
			// The first remaining player token becomes the selection; when there are no player
			// tokens, nothing is selected.
			if(TokenManager.Instance.PlayerTokens.Count > 0)
			{
				// selectCurrentToken takes the token's GameObject, not its Token component.
				TokenManager.Instance.selectCurrentToken(((Token)TokenManager.Instance.PlayerTokens[0]).gameObject);
			}
		}
		else
		{
			//Start up all of the opponent's tokens
			TokenManager.Instance.ResetTokenBars(true);
			// The opponent's move is taken from the first stored match whose name equals the
			// current match's name.
			if(InputManager.Instance.bPVP)
			{
				//Check for the opponent's move
				string otherMoveStr = string.Empty;
				foreach(Match m in PlayerManager.Instance.arMatches)
				{
					if(m.Name.Equals(InputManager.Instance.CurrMatch.Name))
					{
						otherMoveStr = m.OppMessage;
						m.OppMessage = string.Empty; //Clear it after copying in case there are concurrent requests
						break;
					}
				}
				// With no pending message the opponent's turn does nothing here; Update plays back
				// a message that arrives later.
				if(!otherMoveStr.Equals(string.Empty))
				{
					// PlaybackEnemy runs as a coroutine on this behaviour, so its work can
					// continue after this method has returned.
					StartCoroutine(DeckManager.Instance.PlaybackEnemy(otherMoveStr, false));
				}
			}
			else
			{
				// Outside PVP the computer plays its hand. Both arguments are false here, while
				// the opening setup in Update passes true as the first one.
				StartCoroutine(DeckManager.Instance.PlayAIHand(false, false));
			}
		}
		#endregion

		//Give P1 the ability to draw a card
		if(InputManager.Instance.LevelName.Equals("Tutorial"))
		{
			// The tutorial advances its text on every player turn but hands out only three fixed
			// cards, on turns 1, 3 and 5; other player turns draw nothing.
			if(bIsPlayer1)
			{
				InputManager.Instance.NextLine();
				if(TurnNum == 1)
				{
					// The arguments are the side (1), the card number and the mutation number. The
					// final false matches the other turn-start draws, while LoadState passes true.
					DeckManager.Instance.drawRequestedCard(1, 37, 0, false);
				}
				else if(TurnNum == 3)
				{
					DeckManager.Instance.drawRequestedCard(1, 45, 0, false);
				}
				else if(TurnNum == 5)
				{
					DeckManager.Instance.drawRequestedCard(1, 59, 0, false);
				}
			}
		}
		else
		{
			if(bIsPlayer1)
			{
				// Outside the tutorial the player draws one card at the start of each of their
				// turns; this method draws nothing for the enemy.
				DeckManager.Instance.drawCard(1);
			}
		}

		// On turn 1 no winner check runs, so empty token lists at the very start cannot end the
		// match. In PVP, TurnNum holds the match's turn value at this point.
		if(TurnNum > 1)
		{
			checkForWinner();
		}
	}
	#endregion

	#region addSquare
	//=========================================================
	// Adds a square to the grid and updates it 
	//=========================================================
	public void addSquare(GameObject go)
	{
		// The square's own Row and Col decide where it lands in grid. Two squares with the same
		// coordinates would both be kept, and the lookups below would always find the first one.
		nCurrRow = go.GetComponent<GridSquare>().Row;
		nCurrCol = go.GetComponent<GridSquare>().Col;

		// Obstacles are the only squares that change grid here; spawn points and plain squares
		// stay EMPTY.
		if(go.CompareTag("Obstacle"))
		{
			// refreshSquares never clears OBSTACLE, and every flood and attack ray stops on it.
			grid[nCurrRow, nCurrCol] = (int)gridType.OBSTACLE;
		}
		else if(go.CompareTag("SpawnPoint"))
		{
			//Extra step for enemy tokens
			if(!go.GetComponent<SpawnBehavior>().bPlayerOwned)
			{
				// Only spawn points whose SpawnBehavior is not player owned are collected.
				EnemySpawnPoints.Add(go);
			}
		}

		// Every square is kept whatever its tag, so getSquare, OccupySquare and the flash methods
		// can reach it.
		arrSquares.Add(go);
	}
	#endregion

	#region OccupySquare
	/// <summary>
	/// A linear search of arrSquares sets the flag on the first square at these coordinates and
	/// stops. Unknown coordinates change nothing. The flag lives on the GridSquare and is separate
	/// from grid.
	/// </summary>
	public void OccupySquare(int nRow, int nCol, bool bOccupied = true)
	{
		foreach(GameObject go in arrSquares)
		{
			GridSquare gs = go.GetComponent<GridSquare>();
			if(gs.Row == nRow && gs.Col == nCol)
			{
				// grid is not touched, so the move and attack marks are unaffected.
				gs.occupied = bOccupied;
				break;
			}
		}
	}
	#endregion

	#region CheckOccupySquare
	/// <summary>
	/// Coordinates with no registered square read as unoccupied, the same answer as for an empty
	/// square.
	/// </summary>
	public bool CheckOccupySquare(int nRow, int nCol)
	{
		foreach(GameObject go in arrSquares)
		{
			GridSquare gs = go.GetComponent<GridSquare>();
			if(gs.Row == nRow && gs.Col == nCol)
			{
				return gs.occupied;
			}
		}

		return false;
	}
	#endregion

	#region Flash_Squares
	/// <summary>
	/// With bStop the coordinates are ignored: every square's playing animation is stopped, and
	/// refreshSquares recomputes and repaints the highlights. Without bStop, AllyFlash plays on the
	/// first square at the coordinates.
	/// </summary>
	public void FlashAllySquare(int nRow, int nCol, bool bStop = false)
	{
		if(bStop)
		{
			foreach(GameObject go in arrSquares)
			{
				GridSquare gs = go.GetComponent<GridSquare>();
				// The play branches below and in FlashEnemySquare expect the matching square to
				// have an animation component.
				if(gs.animation != null)
				{
					if(gs.animation.isPlaying)
					{
						gs.animation.Stop();
					}
				}
			}
			// refreshSquares both recomputes and repaints, so the square colours are rebuilt from
			// grid.
			refreshSquares();
		}
		else
		{
			foreach(GameObject go in arrSquares)
			{
				GridSquare gs = go.GetComponent<GridSquare>();
				if(gs.Row == nRow && gs.Col == nCol)
				{
					gs.animation.Play("AllyFlash");
					break;
				}
			}
		}
	}

	/// <summary>
	/// Plays EnemyFlash on the first square at the coordinates. There is no stop mode here;
	/// FlashAllySquare with bStop stops every square's animation, these included.
	/// </summary>
	public void FlashEnemySquare(int nRow, int nCol)
	{
		foreach(GameObject go in arrSquares)
		{
			GridSquare gs = go.GetComponent<GridSquare>();
			if(gs.Row == nRow && gs.Col == nCol)
			{
				gs.animation.Play("EnemyFlash");
				break;
			}
		}
	}
	#endregion

	#region getSquare
	//=========================================================
	// Get a squar on the grid by Row and Col
	//=========================================================
	public GridSquare getSquare(int Row, int Col)
	{
		// Returns null when no square has the coordinates; LoadState uses the result without
		// checking it.
		foreach(GameObject go in arrSquares)
		{
			GridSquare gs = go.GetComponent<GridSquare>();
			if(gs.Row == Row && gs.Col == Col)
			{
				return gs;
			}
		}

		return null;
	}
	#endregion

	#region Grid_Functions
	//Get Grid value
	public int getGridSquare(int nRow, int nCol)
	{
		// There is no bounds check, so a row outside 0 to ROWS-1 or a column outside 0 to COLS-1
		// throws IndexOutOfRangeException. The values are gridType members cast to int.
		return grid[nRow, nCol];
	}
	//Set Grid value
	public void setGridSquare(int nRow, int nCol, int nValue)
	{
		// Callers pass gridType values cast to int; traversePath uses this to empty the square a
		// token leaves.
		grid[nRow, nCol] = nValue;
	}
	#endregion

	#region refreshSquares
	//=========================================================
	// Clear the squares calculated for movement/attack.
	//========================================================= 
	public void refreshSquares()
	{
		//Clear the previous moves
		//Set variables and clear move squares
		for(int iRow = 0; iRow < ROWS; iRow++)
		{
			// Only the per-selection marks are cleared. OBSTACLE, P1_TOKEN and P2_TOKEN squares
			// survive, so obstacles registered by addSquare are never lost.
			for(int iCol = 0; iCol < COLS; iCol++)
			{
				if(grid[iRow, iCol] == (int)gridType.MOVEMENT ||
					grid[iRow, iCol] == (int)gridType.ATTACK ||
					grid[iRow, iCol] == (int)gridType.T_ATTACK ||
					grid[iRow, iCol] == (int)gridType.T_HELP)
				{
					// Cleared squares go back to EMPTY, the value Awake starts with, so the flood
					// below starts from a board holding only obstacles and side values.
					grid[iRow, iCol] = (int)gridType.EMPTY;
				}
			}
		}
		// Both teams' tokens get resetGridChar before the new marks are computed.
		foreach(Token t in TokenManager.Instance.PlayerTokens)
		{
			t.resetGridChar();
		}
		foreach(Token t in TokenManager.Instance.EnemyTokens)
		{
			t.resetGridChar();
		}

		//Recalculate moves
		if(TokenManager.Instance.goCurrToken)
		{
			// Everything below applies only when a token is selected; with no selection the grid
			// is painted clear of marks.
			Token tCurr = TokenManager.Instance.GetCurrToken();
			// Path state is reset so createPathways and determineRangePaths start from an empty
			// list at index 0, quadrant 1.
			PathIndex = 0;
			PathQuadrant = 1;
			// Old routes are dropped here because createPathways appends to this list rather than
			// replacing it.
			MovePaths.Clear();

			//Get the row, col, mov, and range
			int nRow = tCurr.Row;
			int nCol = tCurr.Col;
			// A clamped token is treated as having no moves, even when MovesLeft is higher, so
			// only attack squares from its own position are computed.
			int nMov = tCurr.MovesLeft;
			if(tCurr.Clamped)
			{
				nMov = 0;
			}
			//Nothing left to show for a token that can't move and has already acted
			if(nMov == 0)
			{
				// A token with no moves that has already attacked, is defending or is Kissed has
				// nothing to show, so the grid is painted with all marks cleared. A token with no
				// moves that can still act falls through, and determineRange goes straight to its
				// attack range.
				if(tCurr.HasAttacked || tCurr.IsDefending || tCurr.Kissed)
				{
					paintSquares();
					// Returning here skips both the route building and the restoring of the
					// token's own square.
					return;
				}
			}
			// Range comes from the token and is counted outward from each square where its
			// movement ends.
			int nRange = tCurr.getRange();

			//Determine type
			int nPlayerType = (int)gridType.P1_TOKEN;
			// This value decides which tokens are friendly: other tokens in the same list as the
			// current token become T_HELP, and tokens in the other list become T_ATTACK.
			if(!tCurr.bPlayerOwned)
			{
				nPlayerType = (int)gridType.P2_TOKEN;
			}

			//Allow for special movement
			int nDiagMovNum = 2;
			// nDiagMovNum is the budget of diagonal steps determineRange may take: 2 normally, 1
			// when an any-direction mover has a single move left. For example, MovesLeft 1 gives 1
			// and MovesLeft 3 gives 2.
			if(tCurr.bMovAnyDir && nMov == 1)
			{
				nDiagMovNum = 1;
			}

			#region determineCardinalMove
			if(tCurr.bCardinalDir)
			{
				// Cardinal movers only move in straight lines. No routes are built on this branch,
				// so MovePaths stays empty after the Clear above and searchPathways finds nothing
				// for these tokens.
				determineCardinalMove(nPlayerType, nRow, nCol, nMov, nRange, -1, tCurr.bAttackAnyDir);
			}
			#endregion
			#region determineRange
			else
			{
				// determineRange marks the squares, then createPathways builds the routes;
				// createPathways reads grid only to skip obstacles, so the marks do not affect it.
				// The flood can step back onto the token's own square and mark it, because the
				// current token is excluded from the token checks; the assignment at the end of
				// this block puts the side value back.
				determineRange(nPlayerType, nRow, nCol, nMov, nRange, tCurr.bMovAnyDir, tCurr.bAttackAnyDir, nDiagMovNum);
				createPathways(nPlayerType, nRow, nCol, nMov, tCurr.bMovAnyDir, nDiagMovNum);
			}
			#endregion
			#region Special_Range
			//Check for some special conditions after regular movement is already calculated
			if(tCurr.bAttackAnyDir)
			{
				//Loop through all squares
				foreach(GameObject go in arrSquares)
				{
					// For any-direction attackers, each square marked MOVEMENT, and then the
					// token's own square, gets its four diagonal neighbours marked, so diagonal
					// attacks are offered from anywhere the token could stand.
					GridSquare g = go.GetComponent<GridSquare>();

					//Check for empty spaces
					if(grid[g.Row, g.Col] == (int)gridType.MOVEMENT)
					{
						//Calc * attack from square
						determineDiagAttack(nPlayerType, g.Row, g.Col);
					}
				}

				//Calc from center too
				determineDiagAttack(nPlayerType, nRow, nCol);
			}
			#endregion

			//Put the current character's square back to Player_1, and highlight it
			grid[nRow, nCol] =  nPlayerType;
		}
		//paint them all at the end
		paintSquares();
	}
	#endregion
	#region determineDiagAttack
	//=========================================================
	// Determine diagonal attack at position
	//========================================================= 
	private void determineDiagAttack(int nPlayerType, int nRow, int nCol)
	{
		//Empty vars
		bool bPlayer = false;
		// Checks the four diagonal neighbours of the square in turn. A neighbour that is off the
		// board, an obstacle or already a movement square is skipped. Otherwise it becomes T_HELP
		// if a token of the current side stands there, T_ATTACK if an opposing token does, and
		// ATTACK if it is empty. The current token itself never counts.
		bool bEnemy = false;
		
		//check for range on all surrounding squares
		//SE
		if(nRow + 1 < ROWS &&
			nCol - 1 >= 0 &&
			grid[nRow + 1, nCol - 1] != (int)gridType.OBSTACLE &&
			grid[nRow + 1, nCol - 1] != (int)gridType.MOVEMENT)
		{
			// A match in the player list is friendly when the current side is P1_TOKEN and
			// opposing otherwise; the enemy list below gives the opposite result.
			foreach(Token t in TokenManager.Instance.PlayerTokens)
			{
				if(nRow + 1 == t.Row && nCol - 1 == t.Col && t != TokenManager.Instance.GetCurrToken())
				{
					if(nPlayerType == (int)gridType.P1_TOKEN)
					{
						bPlayer = true;
					}
					else
					{
						bEnemy = true;
					}
					break;
				}
			}
			if(!bPlayer || !bEnemy)
			{
				foreach(Token t in TokenManager.Instance.EnemyTokens)
				{
					if(nRow + 1 == t.Row && nCol - 1 == t.Col && t != TokenManager.Instance.GetCurrToken())
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bEnemy = true;
						}
						else
						{
							bPlayer = true;
						}
						break;
					}
				}
			}
			
			// Help takes precedence over attack, and any earlier mark on the square, such as
			// ATTACK, is overwritten.
			if(bPlayer)
			{
				grid[nRow + 1, nCol - 1] = (int)gridType.T_HELP;
			}
			else if(bEnemy)
			{
				grid[nRow + 1, nCol - 1] = (int)gridType.T_ATTACK;
			}
			else if(!bPlayer && !bEnemy)
			{
				grid[nRow + 1, nCol - 1] = (int)gridType.ATTACK;
			}
		}
		//SW
		if(nRow + 1 < ROWS &&
			nCol + 1 < COLS &&
			grid[nRow + 1, nCol + 1] != (int)gridType.OBSTACLE &&
			grid[nRow + 1, nCol + 1] != (int)gridType.MOVEMENT)
		{
			// The flags are reset for each new direction, so a token found at one diagonal does
			// not mark the next one.
			bPlayer = false;
			bEnemy = false;
			foreach(Token t in TokenManager.Instance.PlayerTokens)
			{
				if(nRow + 1 == t.Row && nCol + 1 == t.Col && t != TokenManager.Instance.GetCurrToken())
				{
					if(nPlayerType == (int)gridType.P1_TOKEN)
					{
						bPlayer = true;
					}
					else
					{
						bEnemy = true;
					}
					break;
				}
			}
			if(!bPlayer || !bEnemy)
			{
				foreach(Token t in TokenManager.Instance.EnemyTokens)
				{
					if(nRow + 1 == t.Row && nCol + 1 == t.Col && t != TokenManager.Instance.GetCurrToken())
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bEnemy = true;
						}
						else
						{
							bPlayer = true;
						}
						break;
					}
				}
			}
			
			if(bPlayer)
			{
				grid[nRow + 1, nCol + 1] = (int)gridType.T_HELP;
			}
			else if(bEnemy)
			{
				grid[nRow + 1, nCol + 1] = (int)gridType.T_ATTACK;
			}
			else if(!bPlayer && !bEnemy)
			{
				grid[nRow + 1, nCol + 1] = (int)gridType.ATTACK;
			}
		}
		//NW
		if(nRow - 1 >= 0 &&
			nCol - 1 >= 0 &&
			grid[nRow - 1, nCol - 1] != (int)gridType.OBSTACLE &&
			grid[nRow - 1, nCol - 1] != (int)gridType.MOVEMENT)
		{
			bPlayer = false;
			bEnemy = false;
			foreach(Token t in TokenManager.Instance.PlayerTokens)
			{
				if(nRow - 1 == t.Row && nCol - 1 == t.Col && t != TokenManager.Instance.GetCurrToken())
				{
					if(nPlayerType == (int)gridType.P1_TOKEN)
					{
						bPlayer = true;
					}
					else
					{
						bEnemy = true;
					}
					break;
				}
			}
			if(!bPlayer || !bEnemy)
			{
				foreach(Token t in TokenManager.Instance.EnemyTokens)
				{
					if(nRow - 1 == t.Row && nCol - 1 == t.Col && t != TokenManager.Instance.GetCurrToken())
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bEnemy = true;
						}
						else
						{
							bPlayer = true;
						}
						break;
					}
				}
			}
			
			if(bPlayer)
			{
				grid[nRow - 1, (nCol - 1)] = (int)gridType.T_HELP;
			}
			else if(bEnemy)
			{
				grid[nRow - 1, (nCol - 1)] = (int)gridType.T_ATTACK;
			}
			else if(!bPlayer && !bEnemy)
			{
				grid[nRow - 1, (nCol - 1)] = (int)gridType.ATTACK;
			}
		}
		//NE
		if(nRow - 1 >= 0 &&
			nCol + 1 < COLS &&
			grid[nRow - 1, nCol + 1] != (int)gridType.OBSTACLE &&
			grid[nRow - 1, nCol + 1] != (int)gridType.MOVEMENT)
		{
			bPlayer = false;
			bEnemy = false;
			foreach(Token t in TokenManager.Instance.PlayerTokens)
			{
				if(nRow - 1 == t.Row && nCol + 1 == t.Col && t != TokenManager.Instance.GetCurrToken())
				{
					if(nPlayerType == (int)gridType.P1_TOKEN)
					{
						bPlayer = true;
					}
					else
					{
						bEnemy = true;
					}
					break;
				}
			}
			if(!bPlayer || !bEnemy)
			{
				foreach(Token t in TokenManager.Instance.EnemyTokens)
				{
					if(nRow - 1 == t.Row && nCol + 1 == t.Col && t != TokenManager.Instance.GetCurrToken())
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bEnemy = true;
						}
						else
						{
							bPlayer = true;
						}
						break;
					}
				}
			}
			
			if(bPlayer)
			{
				grid[nRow - 1, (nCol + 1)] = (int)gridType.T_HELP;
			}
			else if(bEnemy)
			{
				grid[nRow - 1, (nCol + 1)] = (int)gridType.T_ATTACK;
			}
			else if(!bPlayer && !bEnemy)
			{
				grid[nRow - 1, (nCol + 1)] = (int)gridType.ATTACK;
			}
		}
	}
	#endregion

	#region createPathway
	
	//Search through all of the pathways to give the number of tiles along
	//that path... used for Slick
	public int PathwayCount(int Row, int Col)
	{
		// Returns the full length of the first route containing the square, not the square's
		// position along it, or -1 when no route contains it. Example: with routes
		// [(3,4),(3,5),(3,6)] and [(2,4)], asking for (3,5) returns 3.
		int count = -1;
		
		foreach(ArrayList path in MovePaths)
		{
			foreach(Coord c in path)
			{
				if(c.CoordCompare(Row, Col))
				{
					count = path.Count;
					break;
				}
			}
			
			if(count != -1)
			{
				break;
			}
		}
		
		return count;
	}
	
	//Searches through all of the pathways and returns the index of a match
	private int searchPathways(int Row, int Col)
	{
		// Routes are searched in list order, and a route is always checked before the extensions
		// built from it, because createPathways leaves a route in place and appends its extensions
		// later. The first route containing the square wins, and -1 means none does.
		int index = -1;
		
		foreach(ArrayList path in MovePaths)
		{
			foreach(Coord c in path)
			{
				if(c.CoordCompare(Row, Col))
				{
					// IndexOf finds the same ArrayList object that was just searched and gives its
					// position in MovePaths.
					index = MovePaths.IndexOf(path);
					break;
				}
			}
			
			if(index != -1)
			{
				break;
			}
		}
		
		return index;
	}
	
	/* Create all of the 'paths' at this point
	 *
	 * For all squares in the regular cross pattern:
	 * (middle square is collated into the rest)
	 * up (0), left(1), right(2), down(3)
	 * Note - Up, Left, Right, Down is the default order within this method
	 * and determines the path order
	 * 
	 * 
	 * If this is a diagonal move (* MOVEMENT ==> <*> COORD PLACEMENTS):
	 * up-right(4), up-left(5), down-right(6), down-left(7)
	*/
	private void createPathways(int nPlayerType, int Row, int Col, int Mov, bool IsMovDiag = false, int DiagMov = 0)
	{
		// Index of the first route that the next step extends; each step extends only the routes
		// added by the step before it.
		int start = 0;
		
		//Create the first pathway
		MovePaths.Add(new ArrayList());
		// Four starting slots, one per straight neighbour: slot 0 takes (Row+1, Col), slot 1
		// (Row-1, Col), slot 2 (Row, Col+1), slot 3 (Row, Col-1). With a Mov of 0 the loop below
		// never runs, and these four empty lists stay in MovePaths.
		MovePaths.Add(new ArrayList());
		MovePaths.Add(new ArrayList());
		MovePaths.Add(new ArrayList());
		
		//Loop through all of the movement needed
		for(int i = 0; i < Mov; i++)
		{
			//Create all of the individual paths for the first move far from the center space
			if(i == 0)
			{
				// A first step is kept only if it is on the board, not an obstacle and not under
				// another token; the current token is excluded by comparing against goCurrToken.
				if(Row+1 < ROWS && grid[Row+1, Col] != (int)gridType.OBSTACLE)
				{
					bool bTaken = false;
					//Make sure the token isn't taken
					foreach(Token t in TokenManager.Instance.PlayerTokens)
					{
						if(Row+1 == t.Row && Col == t.Col &&
							t.gameObject != TokenManager.Instance.goCurrToken)
						{
							bTaken = true;
							break;
						}
					}
					foreach(Token t in TokenManager.Instance.EnemyTokens)
					{
						if(Row+1 == t.Row && Col == t.Col &&
							t.gameObject != TokenManager.Instance.goCurrToken)
						{
							bTaken = true;
							break;
						}
					}
					
					// A blocked first square leaves its slot empty, and the cleanup at the end of
					// this first step removes it.
					if(!bTaken)
					{
						((ArrayList)MovePaths[0]).Add(new Coord(Row+1, Col));
					}
				}
				if(Row-1 >= 0 && grid[Row-1, Col] != (int)gridType.OBSTACLE)
				{
					bool bTaken = false;
					//Make sure the token isn't taken
					foreach(Token t in TokenManager.Instance.PlayerTokens)
					{
						if(Row-1 == t.Row && Col == t.Col &&
							t.gameObject != TokenManager.Instance.goCurrToken)
						{
							bTaken = true;
							break;
						}
					}
					foreach(Token t in TokenManager.Instance.EnemyTokens)
					{
						if(Row-1 == t.Row && Col == t.Col &&
							t.gameObject != TokenManager.Instance.goCurrToken)
						{
							bTaken = true;
							break;
						}
					}
					
					if(!bTaken)
					{
						((ArrayList)MovePaths[1]).Add(new Coord(Row-1, Col));
					}
				}
				if(Col+1 < COLS && grid[Row, Col+1] != (int)gridType.OBSTACLE)
				{
					bool bTaken = false;
					//Make sure the token isn't taken
					foreach(Token t in TokenManager.Instance.PlayerTokens)
					{
						if(Row == t.Row && Col+1 == t.Col &&
							t.gameObject != TokenManager.Instance.goCurrToken)
						{
							bTaken = true;
							break;
						}
					}
					foreach(Token t in TokenManager.Instance.EnemyTokens)
					{
						if(Row == t.Row && Col+1 == t.Col &&
							t.gameObject != TokenManager.Instance.goCurrToken)
						{
							bTaken = true;
							break;
						}
					}
					
					if(!bTaken)
					{
						((ArrayList)MovePaths[2]).Add(new Coord(Row, Col+1));
					}
				}
				if(Col-1 >= 0 && grid[Row, Col-1] != (int)gridType.OBSTACLE)
				{
					bool bTaken = false;
					//Make sure the token isn't taken
					foreach(Token t in TokenManager.Instance.PlayerTokens)
					{
						if(Row == t.Row && Col-1 == t.Col &&
							t.gameObject != TokenManager.Instance.goCurrToken)
						{
							bTaken = true;
							break;
						}
					}
					foreach(Token t in TokenManager.Instance.EnemyTokens)
					{
						if(Row == t.Row && Col-1 == t.Col &&
							t.gameObject != TokenManager.Instance.goCurrToken)
						{
							bTaken = true;
							break;
						}
					}
					
					if(!bTaken)
					{
						((ArrayList)MovePaths[3]).Add(new Coord(Row, Col-1));
					}
				}
				
				//Create these if this is a diagonal move
				if(IsMovDiag)
				{
					//Up/left/right/down Right
					MovePaths.Add(new ArrayList());
					MovePaths.Add(new ArrayList());
					MovePaths.Add(new ArrayList());
					MovePaths.Add(new ArrayList());
					
					// Diagonal slots: 4 takes (Row+1, Col+1), 5 (Row+1, Col-1), 6 (Row-1, Col+1),
					// 7 (Row-1, Col-1).
					if(Row+1 < ROWS && Col+1 < COLS && grid[Row+1, Col+1] != (int)gridType.OBSTACLE)
					{
						bool bTaken = false;
						//Make sure the token isn't taken
						foreach(Token t in TokenManager.Instance.PlayerTokens)
						{
							if(Row+1 == t.Row && Col+1 == t.Col &&
								t.gameObject != TokenManager.Instance.goCurrToken)
							{
								bTaken = true;
								break;
							}
						}
						foreach(Token t in TokenManager.Instance.EnemyTokens)
						{
							if(Row+1 == t.Row && Col+1 == t.Col &&
								t.gameObject != TokenManager.Instance.goCurrToken)
							{
								bTaken = true;
								break;
							}
						}
						
						if(!bTaken)
						{
							((ArrayList)MovePaths[4]).Add(new Coord(Row+1, Col+1));
						}
					}
					if(Row+1 < ROWS && Col-1 >= 0 && grid[Row+1, Col-1] != (int)gridType.OBSTACLE)
					{
						bool bTaken = false;
						//Make sure the token isn't taken
						foreach(Token t in TokenManager.Instance.PlayerTokens)
						{
							if(Row+1 == t.Row && Col-1 == t.Col &&
								t.gameObject != TokenManager.Instance.goCurrToken)
							{
								bTaken = true;
								break;
							}
						}
						foreach(Token t in TokenManager.Instance.EnemyTokens)
						{
							if(Row+1 == t.Row && Col-1 == t.Col &&
								t.gameObject != TokenManager.Instance.goCurrToken)
							{
								bTaken = true;
								break;
							}
						}
						
						if(!bTaken)
						{
							((ArrayList)MovePaths[5]).Add(new Coord(Row+1, Col-1));
						}
					}
					if(Row-1 >= 0 && Col+1 < COLS && grid[Row-1, Col+1] != (int)gridType.OBSTACLE)
					{
						bool bTaken = false;
						//Make sure the token isn't taken
						foreach(Token t in TokenManager.Instance.PlayerTokens)
						{
							if(Row-1 == t.Row && Col+1 == t.Col &&
								t.gameObject != TokenManager.Instance.goCurrToken)
							{
								bTaken = true;
								break;
							}
						}
						foreach(Token t in TokenManager.Instance.EnemyTokens)
						{
							if(Row-1 == t.Row && Col+1 == t.Col &&
								t.gameObject != TokenManager.Instance.goCurrToken)
							{
								bTaken = true;
								break;
							}
						}
						
						if(!bTaken)
						{
							((ArrayList)MovePaths[6]).Add(new Coord(Row-1, Col+1));
						}
					}
					if(Row-1 >= 0 && Col-1 >= 0 && grid[Row-1, Col-1] != (int)gridType.OBSTACLE)
					{
						bool bTaken = false;
						//Make sure the token isn't taken
						foreach(Token t in TokenManager.Instance.PlayerTokens)
						{
							if(Row-1 == t.Row && Col-1 == t.Col &&
								t.gameObject != TokenManager.Instance.goCurrToken)
							{
								bTaken = true;
								break;
							}
						}
						foreach(Token t in TokenManager.Instance.EnemyTokens)
						{
							if(Row-1 == t.Row && Col-1 == t.Col &&
								t.gameObject != TokenManager.Instance.goCurrToken)
							{
								bTaken = true;
								break;
							}
						}
						
						if(!bTaken)
						{
							((ArrayList)MovePaths[7]).Add(new Coord(Row-1, Col-1));
						}
					}
				}
				
				//Erase any Arraylists with 0 children
				for(int i2 = 0; i2 < MovePaths.Count; i2++)
				{
					// Removing an entry shifts the later ones down, so the scan restarts from 0
					// (i2 becomes -1 and the loop increments it). After this, slot positions no
					// longer match directions. Example: a token on row 0 leaves slot 1 empty, so
					// slot 1 is removed and the old slot 2 becomes slot 1.
					if(((ArrayList)MovePaths[i2]).Count == 0)
					{
						//Remove and reset loop
						MovePaths.RemoveAt(i2);
						i2 = -1;
					}
				}
			}
			//Create the rest of the paths farther from the center space
			else
			{
				//Check to see how many paths already exist before adding new ones
				int cnt = MovePaths.Count;
				// cnt is taken before any copies are added, so routes created in this step are not
				// extended again within it. startCnt walks the parents from start to cnt-1, and
				// currCnt is where the current parent's copies begin.
				int startCnt = start;
				int currCnt = cnt;
				
				for(int k = start; k < cnt; k++)
				{
					#region MovePaths.Add
					//Make copies of all of the pathways
					MovePaths.Add(new ArrayList((ArrayList)MovePaths[startCnt]));
					MovePaths.Add(new ArrayList((ArrayList)MovePaths[startCnt]));
					MovePaths.Add(new ArrayList((ArrayList)MovePaths[startCnt]));
					MovePaths.Add(new ArrayList((ArrayList)MovePaths[startCnt]));
					#endregion
					
					//Get the last key out of the path before adding one to it
					ArrayList arPath = ((ArrayList)MovePaths[startCnt]);
					// The parent's last square is the frontier from which each copy takes its next
					// step.
					Coord c = (Coord)arPath[arPath.Count-1];
					int Row2 = c.Row;
					int Col2 = c.Col;
					
					#region UP
					//up
					if(Row2+1 < ROWS && grid[Row2+1, Col2] != (int)gridType.OBSTACLE)
					{
						bool bTaken = false;
						//Make sure the token isn't taken
						foreach(Token t in TokenManager.Instance.PlayerTokens)
						{
							// Unlike the first step, the current token is not excluded here, so no
							// route steps back onto the starting square.
							if(Row2+1 == t.Row && Col2 == t.Col)
							{
								bTaken = true;
								break;
							}
						}
						foreach(Token t in TokenManager.Instance.EnemyTokens)
						{
							if(Row2+1 == t.Row && Col2 == t.Col)
							{
								bTaken = true;
								break;
							}
						}
						
						//Check for existing squares within the path
						arPath = ((ArrayList)MovePaths[currCnt]);
						// A copy whose next square is off the board, an obstacle, under a token or
						// already in the copy is cleared instead of extended, and the cleanup
						// below drops it. This keeps every route free of repeated squares.
						if(!bTaken)
						{
							//Create a temp coord to hold the new square to add
							Coord tempCoord = new Coord(Row2+1, Col2);
							foreach(Coord c2 in arPath)
							{
								//If the coord is found in this path, stop adding
								if(tempCoord.CoordCompare(c2))
								{
									bTaken = true;
									//Clear this if square was found
									arPath.Clear();
									break;
								}
							}
							if(!bTaken)
							{							
								arPath.Add(tempCoord);
							}
						}
						else
						{
							// A token on the next square ends this copy, so routes never pass
							// through tokens.
							arPath.Clear();
						}
					}
					else
					{
						((ArrayList)MovePaths[currCnt]).Clear();
					}
					#endregion
					#region DOWN
					//down
					if(Row2-1 >= 0 && grid[Row2-1, Col2] != (int)gridType.OBSTACLE)
					{
						bool bTaken = false;
						//Make sure the token isn't taken
						foreach(Token t in TokenManager.Instance.PlayerTokens)
						{
							if(Row2-1 == t.Row && Col2 == t.Col)
							{
								bTaken = true;
								break;
							}
						}
						foreach(Token t in TokenManager.Instance.EnemyTokens)
						{
							if(Row2-1 == t.Row && Col2 == t.Col)
							{
								bTaken = true;
								break;
							}
						}
						
						//Check for existing squares within the path
						arPath = ((ArrayList)MovePaths[currCnt+1]);
						if(!bTaken)
						{
							//Create a temp coord to hold the new square to add
							Coord tempCoord = new Coord(Row2-1, Col2);
							foreach(Coord c2 in arPath)
							{
								//If the coord is found in this path, stop adding
								if(tempCoord.CoordCompare(c2))
								{
									bTaken = true;
									//Clear this if square was found
									arPath.Clear();
									break;
								}
							}
							if(!bTaken)
							{							
								arPath.Add(tempCoord);
							}
						}
						else
						{
							arPath.Clear();
						}
					}
					else
					{
						((ArrayList)MovePaths[currCnt+1]).Clear();
					}
					#endregion
					#region RIGHT
					//right
					if(Col2+1 < COLS && grid[Row2, Col2+1] != (int)gridType.OBSTACLE)
					{
						bool bTaken = false;
						//Make sure the token isn't taken
						foreach(Token t in TokenManager.Instance.PlayerTokens)
						{
							if(Row2 == t.Row && Col2+1 == t.Col)
							{
								bTaken = true;
								break;
							}
						}
						foreach(Token t in TokenManager.Instance.EnemyTokens)
						{
							if(Row2 == t.Row && Col2+1 == t.Col)
							{
								bTaken = true;
								break;
							}
						}
						
						//Check for existing squares within the path
						arPath = ((ArrayList)MovePaths[currCnt+2]);
						if(!bTaken)
						{
							//Create a temp coord to hold the new square to add
							Coord tempCoord = new Coord(Row2, Col2+1);
							foreach(Coord c2 in arPath)
							{
								//If the coord is found in this path, stop adding
								if(tempCoord.CoordCompare(c2))
								{
									bTaken = true;
									//Clear this if square was found
									arPath.Clear();
									break;
								}
							}
							if(!bTaken)
							{							
								arPath.Add(tempCoord);
							}
						}
						else
						{
							arPath.Clear();
						}
					}
					else
					{
						((ArrayList)MovePaths[currCnt+2]).Clear();
					}
					#endregion
					#region LEFT
					//left
					if(Col2-1 >= 0 && grid[Row2, Col2-1] != (int)gridType.OBSTACLE)
					{
						bool bTaken = false;
						//Make sure the token isn't taken
						foreach(Token t in TokenManager.Instance.PlayerTokens)
						{
							if(Row2 == t.Row && Col2-1 == t.Col)
							{
								bTaken = true;
								break;
							}
						}
						foreach(Token t in TokenManager.Instance.EnemyTokens)
						{
							if(Row2 == t.Row && Col2-1 == t.Col)
							{
								bTaken = true;
								break;
							}
						}
						
						//Check for existing squares within the path
						arPath = ((ArrayList)MovePaths[currCnt+3]);
						if(!bTaken)
						{
							//Create a temp coord to hold the new square to add
							Coord tempCoord = new Coord(Row2, Col2-1);
							foreach(Coord c2 in arPath)
							{
								//If the coord is found in this path, stop adding
								if(tempCoord.CoordCompare(c2))
								{
									bTaken = true;
									//Clear this if square was found
									arPath.Clear();
									break;
								}
							}
							if(!bTaken)
							{							
								arPath.Add(tempCoord);
							}
						}
						else
						{
							arPath.Clear();
						}
					}
					else
					{
						((ArrayList)MovePaths[currCnt+3]).Clear();
					}
					#endregion
					
					#region DIAGONAL
					//Additional diag movement
					if(IsMovDiag && i == 1)
					{
						#region Diag MovePaths.Add
						//Make copies of all of the pathways
						//4,5,6,7 : currCnt+4,+5,+6,+7
						MovePaths.Add(new ArrayList((ArrayList)MovePaths[startCnt]));
						// Diagonal extensions are added only at the second step (i == 1) and only
						// for diagonal movers. They are four more copies at currCnt+4 to
						// currCnt+7, extended in the order (row+1,col+1), (row+1,col-1),
						// (row-1,col+1), (row-1,col-1).
						MovePaths.Add(new ArrayList((ArrayList)MovePaths[startCnt]));
						MovePaths.Add(new ArrayList((ArrayList)MovePaths[startCnt]));
						MovePaths.Add(new ArrayList((ArrayList)MovePaths[startCnt]));
						#endregion

						#region UP_RIGHT
						if(Row2+1 < ROWS && Col2+1 < COLS && grid[Row2+1, Col2+1] != (int)gridType.OBSTACLE)
						{
							bool bTaken = false;
							//Make sure the token isn't taken
							foreach(Token t in TokenManager.Instance.PlayerTokens)
							{
								if(Row2+1 == t.Row && Col2+1 == t.Col)
								{
									bTaken = true;
									break;
								}
							}
							foreach(Token t in TokenManager.Instance.EnemyTokens)
							{
								if(Row2+1 == t.Row && Col2+1 == t.Col)
								{
									bTaken = true;
									break;
								}
							}
							
							//Check for existing squares within the path
							arPath = ((ArrayList)MovePaths[currCnt+4]);
							if(!bTaken)
							{
								//Create a temp coord to hold the new square to add
								Coord tempCoord = new Coord(Row2+1, Col2+1);
								foreach(Coord c2 in arPath)
								{
									//If the coord is found in this path, stop adding
									if(tempCoord.CoordCompare(c2))
									{
										bTaken = true;
										//Clear this if square was found
										arPath.Clear();
										break;
									}
								}
								if(!bTaken)
								{							
									arPath.Add(tempCoord);
								}
							}
							else
							{
								arPath.Clear();
							}
						}
						else
						{
							((ArrayList)MovePaths[currCnt+4]).Clear();
						}
						#endregion

						#region DOWN_RIGHT
						if(Row2+1 < ROWS && Col2-1 >= 0 && grid[Row2+1, Col2-1] != (int)gridType.OBSTACLE)
						{
							bool bTaken = false;
							//Make sure the token isn't taken
							foreach(Token t in TokenManager.Instance.PlayerTokens)
							{
								if(Row2+1 == t.Row && Col2-1 == t.Col)
								{
									bTaken = true;
									break;
								}
							}
							foreach(Token t in TokenManager.Instance.EnemyTokens)
							{
								if(Row2+1 == t.Row && Col2-1 == t.Col)
								{
									bTaken = true;
									break;
								}
							}
							
							//Check for existing squares within the path
							arPath = ((ArrayList)MovePaths[currCnt+5]);
							if(!bTaken)
							{
								//Create a temp coord to hold the new square to add
								Coord tempCoord = new Coord(Row2+1, Col2-1);
								foreach(Coord c2 in arPath)
								{
									//If the coord is found in this path, stop adding
									if(tempCoord.CoordCompare(c2))
									{
										bTaken = true;
										//Clear this if square was found
										arPath.Clear();
										break;
									}
								}
								if(!bTaken)
								{							
									arPath.Add(tempCoord);
								}
							}
							else
							{
								arPath.Clear();
							}
						}
						else
						{
							((ArrayList)MovePaths[currCnt+5]).Clear();
						}
						#endregion

						#region UP_LEFT
						if(Row2-1 >= 0 && Col2+1 < COLS && grid[Row2-1, Col2+1] != (int)gridType.OBSTACLE)
						{
							bool bTaken = false;
							//Make sure the token isn't taken
							foreach(Token t in TokenManager.Instance.PlayerTokens)
							{
								if(Row2-1 == t.Row && Col2+1 == t.Col)
								{
									bTaken = true;
									break;
								}
							}
							foreach(Token t in TokenManager.Instance.EnemyTokens)
							{
								if(Row2-1 == t.Row && Col2+1 == t.Col)
								{
									bTaken = true;
									break;
								}
							}
							
							//Check for existing squares within the path
							arPath = ((ArrayList)MovePaths[currCnt+6]);
							if(!bTaken)
							{
								//Create a temp coord to hold the new square to add
								Coord tempCoord = new Coord(Row2-1, Col2+1);
								foreach(Coord c2 in arPath)
								{
									//If the coord is found in this path, stop adding
									if(tempCoord.CoordCompare(c2))
									{
										bTaken = true;
										//Clear this if square was found
										arPath.Clear();
										break;
									}
								}
								if(!bTaken)
								{							
									arPath.Add(tempCoord);
								}
							}
							else
							{
								arPath.Clear();
							}
						}
						else
						{
							((ArrayList)MovePaths[currCnt+6]).Clear();
						}
						#endregion

						#region DOWN_LEFT
						if(Row2-1 >= 0 && Col2-1 >= 0 && grid[Row2-1, Col2-1] != (int)gridType.OBSTACLE)
						{
							bool bTaken = false;
							//Make sure the token isn't taken
							foreach(Token t in TokenManager.Instance.PlayerTokens)
							{
								if(Row2-1 == t.Row && Col2-1 == t.Col)
								{
									bTaken = true;
									break;
								}
							}
							foreach(Token t in TokenManager.Instance.EnemyTokens)
							{
								if(Row2-1 == t.Row && Col2-1 == t.Col)
								{
									bTaken = true;
									break;
								}
							}
							
							//Check for existing squares within the path
							arPath = ((ArrayList)MovePaths[currCnt+7]);
							if(!bTaken)
							{
								//Create a temp coord to hold the new square to add
								Coord tempCoord = new Coord(Row2-1, Col2-1);
								foreach(Coord c2 in arPath)
								{
									//If the coord is found in this path, stop adding
									if(tempCoord.CoordCompare(c2))
									{
										bTaken = true;
										//Clear this if square was found
										arPath.Clear();
										break;
									}
								}
								if(!bTaken)
								{							
									arPath.Add(tempCoord);
								}
							}
							else
							{
								arPath.Clear();
							}
						}
						else
						{
							((ArrayList)MovePaths[currCnt+7]).Clear();
						}
						#endregion
					}
					#endregion
					
					//Erase any Arraylists with 0 children
					//currCnt - currCnt+7
					for(int i2 = currCnt; i2 < MovePaths.Count; i2++)
					{
						// Only this parent's new copies, from currCnt on, are checked. A removal
						// restarts the scan at currCnt because the later entries shift down.
						if(((ArrayList)MovePaths[i2]).Count == 0)
						{
							//Remove and reset loop
							MovePaths.RemoveAt(i2);
							i2 = currCnt-1;
						}
					}
					
					//Shift to next position
					currCnt = currCnt + (MovePaths.Count - currCnt);
					// The assignment before this sets currCnt to MovePaths.Count, so the next
					// parent's copies go right after the surviving ones, and startCnt moves to the
					// next parent. Example: with cnt 3 and start 0, parent 0 gets copies at 3 to
					// 6; if two survive, currCnt becomes 5 and parent 1's copies start at 5. After
					// the loop, start becomes cnt, so the next step extends only entries from 3
					// on.
					startCnt++;
				}
				
				//Start where the pathway stopped enlarging
				start = cnt;
			}
		}
	}
	#endregion

	#region determineRangePaths
	//Calculate Path out to square range like cross pattern
	private void determineRangePaths(int nPlayerType, int nRow, int nCol, int nMov, int MaxMov, int nRange, bool bIsMovDiag = false, int nDiagMov = 0)
	{
		// Floods outward like determineRange, marking MOVEMENT squares and stopping at tokens,
		// while also recording routes into MovePaths through PathIndex and PathQuadrant. Steps to
		// row+1 are recorded in quadrants 1 and 4, to col+1 in 1 and 2, to row-1 in 2 and 3, and
		// to col-1 in 3 and 4. Each quadrant owns MaxMov consecutive slots. With no moves left,
		// the attack range is marked from the square instead.
		if(nMov > 0)
		{
			#region right
			if(nRow+1 < ROWS && grid[nRow+1, nCol] != (int)gridType.OBSTACLE)
			{
				//Check for tokens
				bool bPlayer = false;
				bool bEnemy = false;
				foreach(Token t in TokenManager.Instance.PlayerTokens)
				{
					if(nRow+1 == t.Row && nCol == t.Col && t != TokenManager.Instance.GetCurrToken())
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bPlayer = true;
						}
						else
						{
							bEnemy = true;
						}
						break;
					}
				}
				foreach(Token t in TokenManager.Instance.EnemyTokens)
				{
					if(nRow+1 == t.Row && nCol == t.Col && t != TokenManager.Instance.GetCurrToken())
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bEnemy = true;
						}
						else
						{
							bPlayer = true;
						}
						break;
					}
				}
				
				//Don't add if token is in the way
				if(bPlayer)
				{
					// A token stops movement in this direction, but its square is marked; while
					// range is above 1, the attack ray continues past it with one point of range
					// spent on the token's square.
					grid[nRow+1, nCol] = (int)gridType.T_HELP;
					//Check for range
					if(nRange > 1)
					{
						determineAttackRange(nPlayerType, nRow+1, nCol, nRange-1, 0/* All Right Attack*/);
					}
				}
				else if(bEnemy)
				{
					grid[nRow+1, nCol] = (int)gridType.T_ATTACK;
					//Check for range
					if(nRange > 1)
					{
						determineAttackRange(nPlayerType, nRow+1, nCol, nRange-1, 0/* All Right Attack*/);
					}
				}
				else if(!bPlayer && !bEnemy)
				{
					//Create all of the pathways
					if(nMov == MaxMov)
					{
						// Each time a direction is entered at the top level (nMov equal to
						// MaxMov), another MaxMov empty slots are appended, so up to four times
						// MaxMov slots can exist.
						for(int i = 0; i < MaxMov; i++)
						{
							MovePaths.Add(new ArrayList());
						}
					}
					
					if(PathIndex < MovePaths.Count)
					{
						if(PathQuadrant == 1 || PathQuadrant == 4)
						{
							ArrayList arPath = ((ArrayList)MovePaths[PathIndex]);
							arPath.Add(new Coord(nRow+1, nCol));
							if(arPath.Count == MaxMov)
							{
								PathIndex++;
								// Example with MaxMov 2: quadrant 1 owns slots 0 and 1. Two steps
								// fill slot 0 to length 2, PathIndex becomes 1, and slot 1 starts
								// as slot 0 minus its last square. When slot 1 reaches length 2,
								// PathIndex becomes 2, which equals 1 times MaxMov, and the
								// quadrant moves to 2.
								if(PathIndex < PathQuadrant*MaxMov)
								{
									// Clone returns a new list sharing the Coord objects; it
									// replaces the empty slot that was appended for this index.
									MovePaths[PathIndex] = ((ArrayList)MovePaths[PathIndex-1]).Clone();
									arPath = ((ArrayList)MovePaths[PathIndex]);
									arPath.RemoveAt(arPath.Count-1);
								}
								else if(PathIndex == PathQuadrant*MaxMov)
								{
									PathQuadrant++;
								}
							}
						}
					}
					
					grid[nRow+1, nCol] = (int)gridType.MOVEMENT;
					// The recursion does not skip squares already marked MOVEMENT, so a square
					// reachable by several routes is visited once per route, with the depth
					// bounded by nMov.
					determineRangePaths(nPlayerType, nRow+1, nCol, nMov-1, MaxMov, nRange, bIsMovDiag, nDiagMov);
				}
			}
			#endregion
			#region left
			if(nCol+1 < COLS && grid[nRow, nCol+1] != (int)gridType.OBSTACLE)
			{
				//Check for tokens
				bool bPlayer = false;
				bool bEnemy = false;
				foreach(Token t in TokenManager.Instance.PlayerTokens)
				{
					if(nRow == t.Row && nCol+1 == t.Col && t != TokenManager.Instance.GetCurrToken())
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bPlayer = true;
						}
						else
						{
							bEnemy = true;
						}
						break;
					}
				}
				foreach(Token t in TokenManager.Instance.EnemyTokens)
				{
					if(nRow == t.Row && nCol+1 == t.Col && t != TokenManager.Instance.GetCurrToken())
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bEnemy = true;
						}
						else
						{
							bPlayer = true;
						}
						break;
					}
				}
				
				//Don't add if token is in the way
				if(bPlayer)
				{
					grid[nRow, nCol+1] = (int)gridType.T_HELP;
					//Check for range
					if(nRange > 1)
					{
						determineAttackRange(nPlayerType, nRow, nCol+1, nRange-1, 2/* All Left Attack*/);
					}
				}
				else if(bEnemy)
				{
					grid[nRow, nCol+1] = (int)gridType.T_ATTACK;
					//Check for range
					if(nRange > 1)
					{
						determineAttackRange(nPlayerType, nRow, nCol+1, nRange-1, 2/* All Left Attack*/);
					}
				}
				else if(!bPlayer && !bEnemy)
				{
					//Create all of the pathways
					if(nMov == MaxMov)
					{
						for(int i = 0; i < MaxMov; i++)
						{
							MovePaths.Add(new ArrayList());
						}
					}
					
					if(PathIndex < MovePaths.Count)
					{
						if(PathQuadrant == 1 || PathQuadrant == 2)
						{
							ArrayList arPath = ((ArrayList)MovePaths[PathIndex]);
							arPath.Add(new Coord(nRow, nCol+1));
							if(arPath.Count == MaxMov)
							{
								PathIndex++;
								if(PathIndex < PathQuadrant*MaxMov)
								{
									MovePaths[PathIndex] = ((ArrayList)MovePaths[PathIndex-1]).Clone();
									arPath = ((ArrayList)MovePaths[PathIndex]);
									arPath.RemoveAt(arPath.Count-1);
								}
								else if(PathIndex == PathQuadrant*MaxMov)
								{
									PathQuadrant++;
								}
							}
						}
					}
					
					grid[nRow, nCol+1] = (int)gridType.MOVEMENT;
					determineRangePaths(nPlayerType, nRow, nCol+1, nMov-1, MaxMov, nRange, bIsMovDiag, nDiagMov);
				}
			}
			#endregion
			#region up
			if(nRow-1 >= 0 && grid[nRow-1, nCol] != (int)gridType.OBSTACLE)
			{
				//Check for tokens
				bool bPlayer = false;
				bool bEnemy = false;
				foreach(Token t in TokenManager.Instance.PlayerTokens)
				{
					if(nRow-1 == t.Row && nCol == t.Col && t != TokenManager.Instance.GetCurrToken())
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bPlayer = true;
						}
						else
						{
							bEnemy = true;
						}
						break;
					}
				}
				foreach(Token t in TokenManager.Instance.EnemyTokens)
				{
					if(nRow-1 == t.Row && nCol == t.Col && t != TokenManager.Instance.GetCurrToken())
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bEnemy = true;
						}
						else
						{
							bPlayer = true;
						}
						break;
					}
				}
				
				//Don't add if token is in the way
				if(bPlayer)
				{
					grid[nRow-1, nCol] = (int)gridType.T_HELP;
					//Check for range
					if(nRange > 1)
					{
						determineAttackRange(nPlayerType, nRow-1, nCol, nRange-1, 1/* All Down Attack*/);
					}
				}
				else if(bEnemy)
				{
					grid[nRow-1, nCol] = (int)gridType.T_ATTACK;
					//Check for range
					if(nRange > 1)
					{
						determineAttackRange(nPlayerType, nRow-1, nCol, nRange-1, 1/* All Down Attack*/);
					}
				}
				else if(!bPlayer && !bEnemy)
				{
					//Create all of the pathways
					if(nMov == MaxMov)
					{
						for(int i = 0; i < MaxMov; i++)
						{
							MovePaths.Add(new ArrayList());
						}
					}
					
					if(PathIndex < MovePaths.Count)
					{
						if(PathQuadrant == 2 || PathQuadrant == 3)
						{
							ArrayList arPath = ((ArrayList)MovePaths[PathIndex]);
							arPath.Add(new Coord(nRow-1, nCol));
							if(arPath.Count == MaxMov)
							{
								PathIndex++;
								if(PathIndex < PathQuadrant*MaxMov)
								{
									MovePaths[PathIndex] = ((ArrayList)MovePaths[PathIndex-1]).Clone();
									arPath = ((ArrayList)MovePaths[PathIndex]);
									arPath.RemoveAt(arPath.Count-1);
								}
								else if(PathIndex == PathQuadrant*MaxMov)
								{
									PathQuadrant++;
								}
							}
						}
					}
					
					grid[nRow-1, nCol] = (int)gridType.MOVEMENT;
					determineRangePaths(nPlayerType, nRow-1, nCol, nMov-1, MaxMov, nRange, bIsMovDiag, nDiagMov);
				}
			}
			#endregion
			#region down
			if(nCol-1 >= 0 && grid[nRow, nCol-1] != (int)gridType.OBSTACLE)
			{
				//Check for tokens
				bool bPlayer = false;
				bool bEnemy = false;
				foreach(Token t in TokenManager.Instance.PlayerTokens)
				{
					if(nRow == t.Row && nCol-1 == t.Col && t != TokenManager.Instance.GetCurrToken())
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bPlayer = true;
						}
						else
						{
							bEnemy = true;
						}
						break;
					}
				}
				foreach(Token t in TokenManager.Instance.EnemyTokens)
				{
					if(nRow == t.Row && nCol-1 == t.Col)
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bEnemy = true;
						}
						else
						{
							bPlayer = true;
						}
						break;
					}
				}
				
				//Don't add if token is in the way
				if(bPlayer)
				{
					grid[nRow, nCol-1] = (int)gridType.T_HELP;
					//Check for range
					if(nRange > 1)
					{
						determineAttackRange(nPlayerType, nRow, nCol-1, nRange-1, 3/* All Left Attack*/);
					}
				}
				else if(bEnemy)
				{
					grid[nRow, nCol-1] = (int)gridType.T_ATTACK;
					//Check for range
					if(nRange > 1)
					{
						determineAttackRange(nPlayerType, nRow, nCol-1, nRange-1, 3/* All Left Attack*/);
					}
				}
				else if(!bPlayer && !bEnemy)
				{
					//Create all of the pathways
					if(nMov == MaxMov)
					{
						for(int i = 0; i < MaxMov; i++)
						{
							MovePaths.Add(new ArrayList());
						}
					}
					
					if(PathIndex < MovePaths.Count)
					{
						if(PathQuadrant == 3 || PathQuadrant == 4)
						{
							ArrayList arPath = ((ArrayList)MovePaths[PathIndex]);
							arPath.Add(new Coord(nRow, nCol-1));
							if(arPath.Count == MaxMov)
							{
								PathIndex++;
								if(PathIndex < PathQuadrant*MaxMov)
								{
									MovePaths[PathIndex] = ((ArrayList)MovePaths[PathIndex-1]).Clone();
									arPath = ((ArrayList)MovePaths[PathIndex]);
									arPath.RemoveAt(arPath.Count-1);
								}
								else if(PathIndex == PathQuadrant*MaxMov)
								{
									PathQuadrant++;
								}
							}
						}
					}
					
					grid[nRow, nCol-1] = (int)gridType.MOVEMENT;
					determineRangePaths(nPlayerType, nRow, nCol-1, nMov-1, MaxMov, nRange, bIsMovDiag, nDiagMov);
				}
			}
			#endregion
		}
		//No movement left, check for attacks
		else
		{
			// With no moves left, attack rays are cast in all four directions from this square.
			determineAttackRange(nPlayerType, nRow, nCol, nRange, -1);
		}
	}
	#endregion

	#region determineRange
	//=========================================================
	// Check all 4 directions for movement/range
	//========================================================= 
	private void determineRange(int nPlayerType, int nRow, int nCol, int nMov, int nRange, bool bIsMovDiag = false,
	                            bool bIsAtkDiag = false, int nDiagMov = 0)
	{
		// Each call spends one move per step. With moves left it first tries diagonal steps when
		// they are allowed and then the four straight neighbours; with none left it marks the
		// attack range from where it stands. Obstacles and board edges end a branch, while squares
		// already marked MOVEMENT are walked again, so the work grows with the number of routes
		// rather than the number of squares.
		if(nMov > 0)
		{
			#region Diagonal Movement
			// Diagonal steps need a diagonal mover with diagonal budget left, and they are allowed
			// only while fewer than two squares of the token's full movement have been spent.
			// Example: full movement 3 allows diagonals at nMov 3 and 2 but not at nMov 1; each
			// diagonal step also uses up one point of nDiagMov.
			if(bIsMovDiag && nDiagMov > 0 && TokenManager.Instance.GetCurrToken().getMovement(true)-nMov < 2)
			{
				//SE
				if(nRow+1 <= 6 && nCol-1 >= 0 && grid[nRow+1, nCol-1] != (int)gridType.OBSTACLE)
				{
					//Check for tokens
					bool bPlayer = false;
					bool bEnemy = false;
					foreach(Token t in TokenManager.Instance.PlayerTokens)
					{
						if(nRow+1 == t.Row && nCol-1 == t.Col && t != TokenManager.Instance.GetCurrToken())
						{
							if(nPlayerType == (int)gridType.P1_TOKEN)
							{
								bPlayer = true;
							}
							else
							{
								bEnemy = true;
							}
							break;
						}
					}
					foreach(Token t in TokenManager.Instance.EnemyTokens)
					{
						if(nRow+1 == t.Row && nCol-1 == t.Col && t != TokenManager.Instance.GetCurrToken())
						{
							if(nPlayerType == (int)gridType.P1_TOKEN)
							{
								bEnemy = true;
							}
							else
							{
								bPlayer = true;
							}
							break;
						}
					}
					
					//Can't move here but can go diag past it
					if(bPlayer || bEnemy)
					{
					}
					//Can only move if space is empty
					else if(!bPlayer && !bEnemy)
					{
						// A diagonal square with a token on it is neither marked nor passed. An
						// empty one becomes MOVEMENT, and the flood continues with one move and
						// one diagonal step fewer.
						grid[nRow + 1, nCol - 1] = (int)gridType.MOVEMENT;
						determineRange(nPlayerType, nRow + 1, nCol - 1, nMov-1, nRange, bIsMovDiag, bIsAtkDiag, nDiagMov-1);
					}
				}
				
				//SW
				if(nRow+1 <= 6 && nCol+1 <= 8 && grid[nRow+1, nCol+1] != (int)gridType.OBSTACLE)
				{
					//Check for tokens
					bool bPlayer = false;
					bool bEnemy = false;
					foreach(Token t in TokenManager.Instance.PlayerTokens)
					{
						if(nRow+1 == t.Row && nCol+1 == t.Col && t != TokenManager.Instance.GetCurrToken())
						{
							if(nPlayerType == (int)gridType.P1_TOKEN)
							{
								bPlayer = true;
							}
							else
							{
								bEnemy = true;
							}
							break;
						}
					}
					foreach(Token t in TokenManager.Instance.EnemyTokens)
					{
						if(nRow+1 == t.Row && nCol+1 == t.Col && t != TokenManager.Instance.GetCurrToken())
						{
							if(nPlayerType == (int)gridType.P1_TOKEN)
							{
								bEnemy = true;
							}
							else
							{
								bPlayer = true;
							}
							break;
						}
					}
					
					//Can't move here but can go diag past it
					if(bPlayer || bEnemy)
					{
					}
					//Can only move if space is empty
					else if(!bPlayer && !bEnemy)
					{
						grid[nRow + 1, nCol + 1] = (int)gridType.MOVEMENT;
						determineRange(nPlayerType, nRow + 1, nCol + 1, nMov-1, nRange, bIsMovDiag, bIsAtkDiag, nDiagMov-1);
					}
				}
				
				//NE
				if(nRow-1 >= 0 && nCol+1 <= 8 && grid[nRow-1, nCol+1] != (int)gridType.OBSTACLE)
				{
					//Check for tokens
					bool bPlayer = false;
					bool bEnemy = false;
					foreach(Token t in TokenManager.Instance.PlayerTokens)
					{
						if(nRow-1 == t.Row && nCol+1 == t.Col && t != TokenManager.Instance.GetCurrToken())
						{
							if(nPlayerType == (int)gridType.P1_TOKEN)
							{
								bPlayer = true;
							}
							else
							{
								bEnemy = true;
							}
							break;
						}
					}
					foreach(Token t in TokenManager.Instance.EnemyTokens)
					{
						if(nRow-1 == t.Row && nCol+1 == t.Col && t != TokenManager.Instance.GetCurrToken())
						{
							if(nPlayerType == (int)gridType.P1_TOKEN)
							{
								bEnemy = true;
							}
							else
							{
								bPlayer = true;
							}
							break;
						}
					}
					
					//Can't move here but can go diag past it
					if(bPlayer || bEnemy)
					{
					}
					//Can only move if space is empty
					else if(!bPlayer && !bEnemy)
					{
						grid[nRow - 1, nCol + 1] = (int)gridType.MOVEMENT;
						determineRange(nPlayerType, nRow - 1, nCol + 1, nMov-1, nRange, bIsMovDiag, bIsAtkDiag, nDiagMov-1);
					}
				}
				
				//NW
				if(nRow-1 >= 0 && nCol-1 >= 0 && grid[nRow-1, nCol-1] != (int)gridType.OBSTACLE)
				{
					//Check for tokens
					bool bPlayer = false;
					bool bEnemy = false;
					foreach(Token t in TokenManager.Instance.PlayerTokens)
					{
						if(nRow-1 == t.Row && nCol-1 == t.Col && t != TokenManager.Instance.GetCurrToken())
						{
							if(nPlayerType == (int)gridType.P1_TOKEN)
							{
								bPlayer = true;
							}
							else
							{
								bEnemy = true;
							}
							break;
						}
					}
					foreach(Token t in TokenManager.Instance.EnemyTokens)
					{
						if(nRow-1 == t.Row && nCol-1 == t.Col && t != TokenManager.Instance.GetCurrToken())
						{
							if(nPlayerType == (int)gridType.P1_TOKEN)
							{
								bEnemy = true;
							}
							else
							{
								bPlayer = true;
							}
							break;
						}
					}
					
					//Can't move here but can go diag past it
					if(bPlayer || bEnemy)
					{
					}
					//Can only move if space is empty
					else if(!bPlayer && !bEnemy)
					{
						grid[nRow - 1, nCol - 1] = (int)gridType.MOVEMENT;
						determineRange(nPlayerType, nRow - 1, nCol - 1, nMov-1, nRange, bIsMovDiag, bIsAtkDiag, nDiagMov-1);
					}
				}
			}
			#endregion
			#region Normal Movement
			//check for movement on all 4 directions
			//down
			if(nRow+1 < 7 && grid[nRow+1, nCol] != (int)gridType.OBSTACLE)
			{
				//Check for tokens
				bool bPlayer = false;
				// A token on the neighbour ends movement in that direction: the square becomes
				// T_HELP for a token of the current side and T_ATTACK for an opposing one, with an
				// attack ray beyond it while range is above 1. An empty neighbour becomes
				// MOVEMENT, and the flood continues with nDiagMov unchanged, since straight steps
				// do not use the diagonal budget.
				bool bEnemy = false;
				foreach(Token t in TokenManager.Instance.PlayerTokens)
				{
					if(nRow+1 == t.Row && nCol == t.Col && t != TokenManager.Instance.GetCurrToken())
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bPlayer = true;
						}
						else
						{
							bEnemy = true;
						}
						break;
					}
				}
				foreach(Token t in TokenManager.Instance.EnemyTokens)
				{
					if(nRow+1 == t.Row && nCol == t.Col && t != TokenManager.Instance.GetCurrToken())
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bEnemy = true;
						}
						else
						{
							bPlayer = true;
						}
						break;
					}
				}

				//Attack if token is in the way
				if(bPlayer)
				{
					grid[nRow+1, nCol] = (int)gridType.T_HELP;
					//Check for range
					if(nRange > 1)
					{
						// Example: with nRange 3 and an enemy on the neighbouring square, that
						// square becomes T_ATTACK, and determineAttackRange with range 2 marks up
						// to two more squares beyond it in the same line.
						determineAttackRange(nPlayerType, nRow+1, nCol, nRange-1, 0/* All Right Attack*/, bIsAtkDiag, nDiagMov);
					}
				}
				else if(bEnemy)
				{
					grid[nRow+1, nCol] = (int)gridType.T_ATTACK;
					//Check for range
					if(nRange > 1)
					{
						determineAttackRange(nPlayerType, nRow+1, nCol, nRange-1, 0/* All Right Attack*/, bIsAtkDiag, nDiagMov);
					}
				}
				else if(!bPlayer && !bEnemy)
				{
					// MOVEMENT wins over attack marks in either order: this assignment overwrites
					// an earlier ATTACK, and rays cast later never overwrite MOVEMENT.
					grid[nRow+1, nCol] = (int)gridType.MOVEMENT;
					determineRange(nPlayerType, nRow+1, nCol, nMov-1, nRange, bIsMovDiag, bIsAtkDiag, nDiagMov);
				}
			}
			//up
			if(nRow-1 >= 0 && grid[nRow-1, nCol] != (int)gridType.OBSTACLE)
			{
				//Check for tokens
				bool bPlayer = false;
				bool bEnemy = false;
				foreach(Token t in TokenManager.Instance.PlayerTokens)
				{
					if(nRow-1 == t.Row && nCol == t.Col && t != TokenManager.Instance.GetCurrToken())
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bPlayer = true;
						}
						else
						{
							bEnemy = true;
						}
						break;
					}
				}
				foreach(Token t in TokenManager.Instance.EnemyTokens)
				{
					if(nRow-1 == t.Row && nCol == t.Col && t != TokenManager.Instance.GetCurrToken())
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bEnemy = true;
						}
						else
						{
							bPlayer = true;
						}
						break;
					}
				}
				
				//Attack if token is in the way
				if(bPlayer)
				{
					grid[nRow-1, nCol] = (int)gridType.T_HELP;
					//Check for range
					if(nRange > 1)
					{
						determineAttackRange(nPlayerType, nRow-1, nCol, nRange-1, 1/* All Down Attack*/, bIsAtkDiag, nDiagMov);
					}
				}
				else if(bEnemy)
				{
					grid[nRow-1, nCol] = (int)gridType.T_ATTACK;
					//Check for range
					if(nRange > 1)
					{
						determineAttackRange(nPlayerType, nRow-1, nCol, nRange-1, 1/* All Down Attack*/, bIsAtkDiag, nDiagMov);
					}
				}
				else if(!bPlayer && !bEnemy)
				{
					grid[nRow-1, nCol] = (int)gridType.MOVEMENT;
					determineRange(nPlayerType, nRow-1, nCol, nMov-1, nRange, bIsMovDiag, bIsAtkDiag, nDiagMov);
				}
			}
			//right
			if(nCol+1 < 9 && grid[nRow, nCol+1] != (int)gridType.OBSTACLE)
			{
				//Check for tokens
				bool bPlayer = false;
				bool bEnemy = false;
				foreach(Token t in TokenManager.Instance.PlayerTokens)
				{
					if(nRow == t.Row && nCol+1 == t.Col && t != TokenManager.Instance.GetCurrToken())
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bPlayer = true;
						}
						else
						{
							bEnemy = true;
						}
						break;
					}
				}
				foreach(Token t in TokenManager.Instance.EnemyTokens)
				{
					if(nRow == t.Row && nCol+1 == t.Col && t != TokenManager.Instance.GetCurrToken())
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bEnemy = true;
						}
						else
						{
							bPlayer = true;
						}
						break;
					}
				}
				
				//Attack if token is in the way
				if(bPlayer)
				{
					grid[nRow, nCol+1] = (int)gridType.T_HELP;
					//Check for range
					if(nRange > 1)
					{
						determineAttackRange(nPlayerType, nRow, nCol+1, nRange-1, 2/* All Left Attack*/, bIsAtkDiag, nDiagMov);
					}
				}
				else if(bEnemy)
				{
					grid[nRow, nCol+1] = (int)gridType.T_ATTACK;
					//Check for range
					if(nRange > 1)
					{
						determineAttackRange(nPlayerType, nRow, nCol+1, nRange-1, 2/* All Left Attack*/, bIsAtkDiag, nDiagMov);
					}
				}
				else if(!bPlayer && !bEnemy)
				{
					grid[nRow, nCol+1] = (int)gridType.MOVEMENT;
					determineRange(nPlayerType, nRow, nCol+1, nMov-1, nRange, bIsMovDiag, bIsAtkDiag, nDiagMov);
				}
			}
			//left
			if(nCol-1 >= 0 && grid[nRow, nCol-1] != (int)gridType.OBSTACLE)
			{
				//Check for tokens
				bool bPlayer = false;
				bool bEnemy = false;
				foreach(Token t in TokenManager.Instance.PlayerTokens)
				{
					if(nRow == t.Row && nCol-1 == t.Col && t != TokenManager.Instance.GetCurrToken())
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bPlayer = true;
						}
						else
						{
							bEnemy = true;
						}
						break;
					}
				}
				foreach(Token t in TokenManager.Instance.EnemyTokens)
				{
					if(nRow == t.Row && nCol-1 == t.Col)
					{
						if(nPlayerType == (int)gridType.P1_TOKEN)
						{
							bEnemy = true;
						}
						else
						{
							bPlayer = true;
						}
						break;
					}
				}

				//Attack if token is in the way
				if(bPlayer)
				{
					grid[nRow, nCol-1] = (int)gridType.T_HELP;
					//Check for range
					if(nRange > 1)
					{
						determineAttackRange(nPlayerType, nRow, nCol-1, nRange-1, 3/* All Left Attack*/, bIsAtkDiag, nDiagMov);
					}
				}
				else if(bEnemy)
				{
					grid[nRow, nCol-1] = (int)gridType.T_ATTACK;
					//Check for range
					if(nRange > 1)
					{
						determineAttackRange(nPlayerType, nRow, nCol-1, nRange-1, 3/* All Left Attack*/, bIsAtkDiag, nDiagMov);
					}
				}
				else if(!bPlayer && !bEnemy)
				{
					grid[nRow, nCol-1] = (int)gridType.MOVEMENT;
					determineRange(nPlayerType, nRow, nCol-1, nMov-1, nRange, bIsMovDiag, bIsAtkDiag, nDiagMov);
				}
			}
			#endregion
		}
		//No movement left, check for attacks
		else
		{
			// With no moves left, rays in all four directions start here at the token's full
			// range.
			determineAttackRange(nPlayerType, nRow, nCol, nRange, -1, bIsAtkDiag, nRange);
		}
	}
	#endregion

	#region determineAttackRange
	/// <summary>
	/// Casts straight attack rays. Direction -1 starts one ray in each of the four directions, and
	/// 0 to 3 continue a single ray towards row+1, row-1, col+1 or col-1. Each square costs one
	/// point of range; an obstacle or the board edge ends the ray, while tokens and movement
	/// squares do not.
	/// </summary>
	private void determineAttackRange(int nPlayerType, int nRow, int nCol, int nRange, int nDirection, bool bIsDiagonal = false, int nDiagMov = 0)
	{
		// Example: nRange 2 from (3,4) with direction -1 on an open board marks (4,4), (5,4),
		// (2,4), (1,4), (3,5), (3,6), (3,3) and (3,2).
		if(nRange > 0)
		{
			//change square to attack
			if(nDirection == -1 || nDirection == 0) //down
			{
				if(nRow+1 <= 6 && grid[nRow+1, nCol] != (int)gridType.OBSTACLE)
				{
					// Movement squares keep their mark so the move area is not recoloured, but the
					// ray still passes through them.
					int nVal = grid[nRow+1, nCol];
					//don't overwrite movement
					if(nVal != (int)gridType.MOVEMENT)
					{
						//Check for tokens if the square isn't in range already
						bool bPlayer = false;
						bool bEnemy = false;
						foreach(Token t in TokenManager.Instance.PlayerTokens)
						{
							if(nRow+1 == t.Row && nCol == t.Col && t != TokenManager.Instance.GetCurrToken())
							{
								if(nPlayerType == (int)gridType.P1_TOKEN)
								{
									bPlayer = true;
								}
								else
								{
									bEnemy = true;
								}
								break;
							}
						}
						foreach(Token t in TokenManager.Instance.EnemyTokens)
						{
							if(nRow+1 == t.Row && nCol == t.Col && t != TokenManager.Instance.GetCurrToken())
							{
								if(nPlayerType == (int)gridType.P1_TOKEN)
								{
									bEnemy = true;
								}
								else
								{
									bPlayer = true;
								}
								break;
							}
						}

						//Update the attack type
						if(nVal == (int)gridType.EMPTY)
						{
							grid[nRow+1, nCol] = (int)gridType.ATTACK;
						}
						// An EMPTY square becomes ATTACK first. A square holding a token is then
						// overwritten with T_HELP or T_ATTACK whatever its earlier value, and any
						// other existing mark, such as ATTACK from another ray, stays as it is.
						if(bPlayer)
						{
							grid[nRow+1, nCol] = (int)gridType.T_HELP;
						}
						if(bEnemy)
						{
							grid[nRow+1, nCol] = (int)gridType.T_ATTACK;
						}
					}
					
					// The ray continues from the new square in the same direction with one less
					// range; the diagonal arguments are not passed on.
					determineAttackRange(nPlayerType, nRow+1, nCol, nRange-1, 0/* All Right Attack*/);
				}
			}
			if(nDirection == -1 || nDirection == 1) //up
			{
				if(nRow-1 >= 0 && grid[nRow-1, nCol] != (int)gridType.OBSTACLE)
				{
					int nVal = grid[nRow-1, nCol];
					//don't overwrite movement
					if(nVal != (int)gridType.MOVEMENT)
					{
						//Check for tokens if the square isn't in range already
						bool bPlayer = false;
						bool bEnemy = false;
						foreach(Token t in TokenManager.Instance.PlayerTokens)
						{
							if(nRow-1 == t.Row && nCol == t.Col && t != TokenManager.Instance.GetCurrToken())
							{
								if(nPlayerType == (int)gridType.P1_TOKEN)
								{
									bPlayer = true;
								}
								else
								{
									bEnemy = true;
								}
								break;
							}
						}
						foreach(Token t in TokenManager.Instance.EnemyTokens)
						{
							if(nRow-1 == t.Row && nCol == t.Col && t != TokenManager.Instance.GetCurrToken())
							{
								if(nPlayerType == (int)gridType.P1_TOKEN)
								{
									bEnemy = true;
								}
								else
								{
									bPlayer = true;
								}
								break;
							}
						}

						//Update the attack type
						if(nVal == (int)gridType.EMPTY)
						{
							grid[nRow-1, nCol] = (int)gridType.ATTACK;
						}
						if(bPlayer)
						{
							grid[nRow-1, nCol] = (int)gridType.T_HELP;
						}
						if(bEnemy)
						{
							grid[nRow-1, nCol] = (int)gridType.T_ATTACK;
						}
					}
					
					determineAttackRange(nPlayerType, nRow-1, nCol, nRange-1, 1/* All Down Attack*/);
				}
			}
			if(nDirection == -1 || nDirection == 2) //right
			{
				if(nCol+1 <= 8 && grid[nRow, nCol+1] != (int)gridType.OBSTACLE)
				{
					int nVal = grid[nRow, nCol+1];
					//don't overwrite movement
					if(nVal != (int)gridType.MOVEMENT)
					{
						//Check for tokens if the square isn't in range already
						bool bPlayer = false;
						bool bEnemy = false;
						foreach(Token t in TokenManager.Instance.PlayerTokens)
						{
							if(nRow == t.Row && nCol+1 == t.Col && t != TokenManager.Instance.GetCurrToken())
							{
								if(nPlayerType == (int)gridType.P1_TOKEN)
								{
									bPlayer = true;
								}
								else
								{
									bEnemy = true;
								}
								break;
							}
						}
						foreach(Token t in TokenManager.Instance.EnemyTokens)
						{
							if(nRow == t.Row && nCol+1 == t.Col && t != TokenManager.Instance.GetCurrToken())
							{
								if(nPlayerType == (int)gridType.P1_TOKEN)
								{
									bEnemy = true;
								}
								else
								{
									bPlayer = true;
								}
								break;
							}
						}

						//Update the attack type
						if(nVal == (int)gridType.EMPTY)
						{
							grid[nRow, nCol+1] = (int)gridType.ATTACK;
						}
						if(bPlayer)
						{
							grid[nRow, nCol+1] = (int)gridType.T_HELP;
						}
						if(bEnemy)
						{
							grid[nRow, nCol+1] = (int)gridType.T_ATTACK;
						}
					}
					
					determineAttackRange(nPlayerType, nRow, nCol+1, nRange-1, 2/* All Left Attack*/);
				}
			}
			if(nDirection == -1 || nDirection == 3) //left
			{
				if(nCol-1 >= 0 && grid[nRow, nCol-1] != (int)gridType.OBSTACLE)
				{
					int nVal = grid[nRow, nCol-1];
					//don't overwrite movement
					if(nVal != (int)gridType.MOVEMENT)
					{
						//Check for tokens if the square isn't in range already
						bool bPlayer = false;
						bool bEnemy = false;
						foreach(Token t in TokenManager.Instance.PlayerTokens)
						{
							if(nRow == t.Row && nCol-1 == t.Col && t != TokenManager.Instance.GetCurrToken())
							{
								if(nPlayerType == (int)gridType.P1_TOKEN)
								{
									bPlayer = true;
								}
								else
								{
									bEnemy = true;
								}
								break;
							}
						}
						foreach(Token t in TokenManager.Instance.EnemyTokens)
						{
							if(nRow == t.Row && nCol-1 == t.Col && t != TokenManager.Instance.GetCurrToken())
							{
								if(nPlayerType == (int)gridType.P1_TOKEN)
								{
									bEnemy = true;
								}
								else
								{
									bPlayer = true;
								}
								break;
							}
						}

						//Update the attack type
						if(nVal == (int)gridType.EMPTY)
						{
							grid[nRow, nCol-1] = (int)gridType.ATTACK;
						}
						if(bPlayer)
						{
							grid[nRow, nCol-1] = (int)gridType.T_HELP;
						}
						if(bEnemy)
						{
							grid[nRow, nCol-1] = (int)gridType.T_ATTACK;
						}
					}
					
					determineAttackRange(nPlayerType, nRow, nCol-1, nRange-1, 3/* All Left Attack*/);
				}
			}
		}
	}
	#endregion
	#region determineCardinalMove
	/// <summary>
	/// Straight-line movement: the first call, with direction -1, tries all four neighbours, and
	/// each branch then keeps going in its own direction only. Every movement square also gets
	/// attack rays in all four directions at full range. A token ends the line with a T_HELP or
	/// T_ATTACK mark but no ray beyond it.
	/// </summary>
	private void determineCardinalMove(int nPlayerType, int nRow, int nCol, int nMov, int nRange, int nDirection, bool bIsAtkDiag)
	{
		// Example: nMov 2 and nRange 1 at (3,4) on an open board give MOVEMENT at (4,4), (5,4),
		// (2,4), (1,4), (3,5), (3,6), (3,3) and (3,2), and ATTACK on the non-movement neighbours
		// of those squares, such as (4,5) and (6,4).
		if(nMov > 0)
		{
			if(nDirection == -1 || nDirection == 0) //down
			{
				if(nRow+1 <= 6 && grid[nRow+1, nCol] != (int)gridType.OBSTACLE)
				{
					//Check for tokens
					bool bPlayer = false;
					bool bEnemy = false;
					foreach(Token t in TokenManager.Instance.PlayerTokens)
					{
						// These token checks do not exclude the current token; the lines start
						// from its neighbours and never turn back, so its square is never reached
						// as a movement step.
						if(nRow+1 == t.Row && nCol == t.Col)
						{
							if(nPlayerType == (int)gridType.P1_TOKEN)
							{
								bPlayer = true;
							}
							else
							{
								bEnemy = true;
							}
							break;
						}
					}
					foreach(Token t in TokenManager.Instance.EnemyTokens)
					{
						if(nRow+1 == t.Row && nCol == t.Col)
						{
							if(nPlayerType == (int)gridType.P1_TOKEN)
							{
								bEnemy = true;
							}
							else
							{
								bPlayer = true;
							}
							break;
						}
					}
					
					//Attack if token is in the way
					if(bPlayer)
					{
						// In this mode a token in the line gets no attack ray beyond it, unlike in
						// determineRange.
						grid[nRow+1, nCol] = (int)gridType.T_HELP;
					}
					else if(bEnemy)
					{
						grid[nRow+1, nCol] = (int)gridType.T_ATTACK;
					}
					else if(!bPlayer && !bEnemy)
					{
						grid[nRow+1, nCol] = (int)gridType.MOVEMENT;
						// Attack rays are cast from each movement square before the line
						// continues, and the next square of the line then overwrites any ATTACK
						// mark on it with MOVEMENT.
						determineAttackRange(nPlayerType, nRow+1, nCol, nRange, -1/* Diagonal Attack*/, bIsAtkDiag);
						determineCardinalMove(nPlayerType, nRow+1, nCol, nMov-1, nRange, 0, bIsAtkDiag);
					}
				}
			}
			if(nDirection == -1 || nDirection == 1) //up
			{
				if(nRow-1 >= 0 && grid[nRow-1, nCol] != (int)gridType.OBSTACLE)
				{
					//Check for tokens
					bool bPlayer = false;
					bool bEnemy = false;
					foreach(Token t in TokenManager.Instance.PlayerTokens)
					{
						if(nRow-1 == t.Row && nCol == t.Col)
						{
							if(nPlayerType == (int)gridType.P1_TOKEN)
							{
								bPlayer = true;
							}
							else
							{
								bEnemy = true;
							}
							break;
						}
					}
					foreach(Token t in TokenManager.Instance.EnemyTokens)
					{
						if(nRow-1 == t.Row && nCol == t.Col)
						{
							if(nPlayerType == (int)gridType.P1_TOKEN)
							{
								bEnemy = true;
							}
							else
							{
								bPlayer = true;
							}
							break;
						}
					}
					
					//Attack if token is in the way
					if(bPlayer)
					{
						grid[nRow-1, nCol] = (int)gridType.T_HELP;
					}
					else if(bEnemy)
					{
						grid[nRow-1, nCol] = (int)gridType.T_ATTACK;
					}
					else if(!bPlayer && !bEnemy)
					{
						grid[nRow-1, nCol] = (int)gridType.MOVEMENT;
						determineAttackRange(nPlayerType, nRow-1, nCol, nRange, -1/* Diagonal Attack*/, bIsAtkDiag);
						determineCardinalMove(nPlayerType, nRow-1, nCol, nMov-1, nRange, 1, bIsAtkDiag);
					}
				}
			}
			if(nDirection == -1 || nDirection == 2) //right
			{
				if(nCol+1 <= 8 && grid[nRow, nCol+1] != (int)gridType.OBSTACLE)
				{
					//Check for tokens
					bool bPlayer = false;
					bool bEnemy = false;
					foreach(Token t in TokenManager.Instance.PlayerTokens)
					{
						if(nRow == t.Row && nCol+1 == t.Col)
						{
							if(nPlayerType == (int)gridType.P1_TOKEN)
							{
								bPlayer = true;
							}
							else
							{
								bEnemy = true;
							}
							break;
						}
					}
					foreach(Token t in TokenManager.Instance.EnemyTokens)
					{
						if(nRow == t.Row && nCol+1 == t.Col)
						{
							if(nPlayerType == (int)gridType.P1_TOKEN)
							{
								bEnemy = true;
							}
							else
							{
								bPlayer = true;
							}
							break;
						}
					}
					
					//Attack if token is in the way
					if(bPlayer)
					{
						grid[nRow, nCol+1] = (int)gridType.T_HELP;
					}
					else if(bEnemy)
					{
						grid[nRow, nCol+1] = (int)gridType.T_ATTACK;
					}
					else if(!bPlayer && !bEnemy)
					{
						grid[nRow, nCol+1] = (int)gridType.MOVEMENT;
						determineAttackRange(nPlayerType, nRow, nCol+1, nRange, -1/* Diagonal Attack*/, bIsAtkDiag);
						determineCardinalMove(nPlayerType, nRow, nCol+1, nMov-1, nRange, 2, bIsAtkDiag);
					}
				}
			}
			if(nDirection == -1 || nDirection == 3) //left
			{
				if(nCol-1 >= 0 && grid[nRow, nCol-1] != (int)gridType.OBSTACLE)
				{
					//Check for tokens
					bool bPlayer = false;
					bool bEnemy = false;
					foreach(Token t in TokenManager.Instance.PlayerTokens)
					{
						if(nRow == t.Row && nCol-1 == t.Col)
						{
							if(nPlayerType == (int)gridType.P1_TOKEN)
							{
								bPlayer = true;
							}
							else
							{
								bEnemy = true;
							}
							break;
						}
					}
					foreach(Token t in TokenManager.Instance.EnemyTokens)
					{
						if(nRow == t.Row && nCol-1 == t.Col)
						{
							if(nPlayerType == (int)gridType.P1_TOKEN)
							{
								bEnemy = true;
							}
							else
							{
								bPlayer = true;
							}
							break;
						}
					}
					
					//Attack if token is in the way
					if(bPlayer)
					{
						grid[nRow, nCol-1] = (int)gridType.T_HELP;
					}
					else if(bEnemy)
					{
						grid[nRow, nCol-1] = (int)gridType.T_ATTACK;
					}
					else if(!bPlayer && !bEnemy)
					{
						grid[nRow, nCol-1] = (int)gridType.MOVEMENT;
						determineAttackRange(nPlayerType, nRow, nCol-1, nRange, -1/* Diagonal Attack*/, bIsAtkDiag);
						determineCardinalMove(nPlayerType, nRow, nCol-1, nMov-1, nRange, 3, bIsAtkDiag);
					}
				}
			}
		}
		else
		{
			// With no moves left, attack rays go out from the token's own square.
			determineAttackRange(nPlayerType, nRow, nCol, nRange, -1, bIsAtkDiag, nRange);
		}
	}
	#endregion

	#region Tokens

	#region traversePath
	//=========================================================
	// Move the token along all squares in the path
	//=========================================================
	public IEnumerator traversePath(int Row, int Col)
	{
		// Coroutine that moves the selected token along a stored route, one square every 0.3
		// seconds. When no route contains the target, it ends at once and changes nothing.
		bool bIsSlipping = false;
		
		//Search through all of the pathways to find a match
		int Path = searchPathways(Row, Col);

		if(Path != -1)
		{
			// Set before the first wait so other code can tell a move is in progress; it is
			// cleared only after the bookkeeping at the end.
			bIsTraversing = true;

			//random
			if(TokenManager.Instance.GetCurrToken().Slicked)
			{
				// A Slicked token ignores the chosen route and takes a random one. Random.Range
				// with int arguments excludes the upper bound, so any index from 0 to Count-1 can
				// be picked.
				bIsSlipping = true;
				Path = UnityEngine.Random.Range(0, MovePaths.Count);
			}

			ArrayList movPath = ((ArrayList)MovePaths[Path]);
			if(bIsSlipping)
			{
				// The destination is rewritten to the random route's last square. Without
				// slipping, DestRow and DestCol must already hold the target, because the end of
				// this method copies them into Row and Col.
				TokenManager.Instance.GetCurrToken().DestRow = (short)((Coord)movPath[movPath.Count-1]).Row;
				TokenManager.Instance.GetCurrToken().DestCol = (short)((Coord)movPath[movPath.Count-1]).Col;
			}
			//Use initial token values to compare rows/cols
			Coord prevCoord = new Coord(TokenManager.Instance.GetCurrToken().Row,
				TokenManager.Instance.GetCurrToken().Col);

			//Travel along the wanted path
			foreach(Coord coord in movPath)
			{
				// For each route square, the matching GameObject is looked up in arrSquares; a
				// coordinate with no square is skipped without a step or a wait.
				foreach(GameObject go in arrSquares)
				{
					GridSquare square = go.GetComponent<GridSquare>();
					if(coord.Row == square.Row && coord.Col == square.Col)
					{
						//Turn around depending on relative positions
						if(prevCoord.Row > coord.Row ||
							prevCoord.Col > coord.Col)
						{
							// Any decrease in row or column clears FlipX, and otherwise any
							// increase sets it; prevCoord then follows the token.
							TokenManager.Instance.goCurrToken.GetComponent<tk2dSprite>().FlipX = false;
							prevCoord = new Coord(coord.Row, coord.Col);
						}
						else if(prevCoord.Row < coord.Row ||
							prevCoord.Col < coord.Col)
						{
							TokenManager.Instance.goCurrToken.GetComponent<tk2dSprite>().FlipX = true;
							prevCoord = new Coord(coord.Row, coord.Col);
						}

						AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click4") as AudioClip,
							Vector3.one, PlayerManager.Instance.SFXVolume/10.0f);

						// MovePathNum counts the squares actually stepped on, and the final
						// bookkeeping charges that many moves. Example: a three-square route
						// lowers MovesLeft by 3 and raises MovesMade by 3.
						MovePathNum++;
						// The token jumps straight to the square's x and y at TOKEN_LAYER depth;
						// the wait below paces the steps.
						TokenManager.Instance.goCurrToken.transform.position = new Vector3(square.transform.position.x, square.transform.position.y, TOKEN_LAYER);
						// At 0.3 seconds per square, a five-square route takes 1.5 seconds plus
						// the final 0.1.
						yield return new WaitForSeconds(0.3f);
						break;
					}
				}
			}

			//Let the last part finish
			yield return new WaitForSeconds(0.1f);

			// If the current token has been destroyed during the walk, none of the bookkeeping
			// below runs.
			if(TokenManager.Instance.goCurrToken)
			{
				// Any object named GhostToken in the scene is destroyed once the move ends.
				GameObject ghost = GameObject.Find("GhostToken");
				if(ghost)
				{
					Destroy(ghost);
				}
				
				Token t = TokenManager.Instance.GetCurrToken();

				AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click4") as AudioClip,
				       Vector3.one, PlayerManager.Instance.SFXVolume/10.0f);
				
				//Remove prev square's occupied status
				setGridSquare(t.OriginRow, t.OriginCol, (int)gridType.EMPTY);
				//Copy new square occupied status
				t.Row = t.DestRow;
				// The square the move started from, OriginRow and OriginCol, is emptied in grid,
				// the token takes its destination, and that square's GridSquare is flagged
				// occupied; the destination is then reset to -1.
				t.Col = t.DestCol;
				OccupySquare(t.Row, t.Col, true);
				//Reset the destination rows/cols
				t.DestRow = t.DestCol = -1;
				
				//Reset Origin
				TokenManager.Instance.ResetOrigins(false);
				//Update the moves left
				t.MovesLeft -= MovePathNum;
				// MovesMade keeps a running total of the squares walked.
				t.MovesMade += MovePathNum;
				TokenManager.Instance.PrintStats(0, null);
				
				bIsPathComplete = false;
				// Resetting the counter lets the next move count from zero; refreshSquares then
				// recomputes the marks from the new square with the reduced moves.
				MovePathNum = 0;
				bIsTraversing = false;
				
				refreshSquares();
			}
		}
	}
	#endregion
	
	#region get_directions
	//Determine the index'ed direction used
	public void getDirections(int Row, int Col, int currRow, int currCol, ref int RowDir, ref int ColDir)
	{
		//SW
		if(Row < currRow && Col < currCol)
		{
			// Each output is the sign of the difference from (currRow, currCol) to (Row, Col): -1,
			// 0 or 1. Example: Row 5, Col 2 seen from currRow 3, currCol 4 gives RowDir 1 and
			// ColDir -1. Every combination has a branch, so both refs are always written.
			RowDir = -1;
			ColDir = -1;
		}
		//SE
		else if(Row < currRow && Col > currCol)
		{
			RowDir = -1;
			ColDir = 1;
		}
		//NE
		else if(Row > currRow && Col > currCol)
		{
			RowDir = 1;
			ColDir = 1;
		}
		//NW
		else if(Row > currRow && Col < currCol)
		{
			RowDir = 1;
			ColDir = -1;
		}
		//W
		else if(Row == currRow && Col < currCol)
		{
			RowDir = 0;
			ColDir = -1;
		}
		//S
		else if(Row < currRow && Col == currCol)
		{
			RowDir = -1;
			ColDir = 0;
		}
		//E
		else if(Row == currRow && Col > currCol)
		{
			RowDir = 0;
			ColDir = 1;
		}
		//N
		else if(Row > currRow && Col == currCol)
		{
			RowDir = 1;
			ColDir = 0;
		}
		//NONE
		else if(Row == currRow && Col == currCol)
		{
			RowDir = 0;
			ColDir = 0;
		}
	}
	
	/// <summary>
	/// Makes the same comparisons as getDirections but returns a single code: 0 to 3 for the
	/// diagonals, 4 to 7 for the straight directions in the order the labels show, or -1 when both
	/// positions are equal. Example: Row 2, Col 6 seen from currRow 2, currCol 4 returns 6.
	/// </summary>
	public short getCurrentMoveDirection(int Row, int Col, int currRow, int currCol)
	{
		//SW
		if(Row < currRow && Col < currCol)
		{
			return 0;
		}
		//SE
		else if(Row < currRow && Col > currCol)
		{
			return 1;
		}
		//NE
		else if(Row > currRow && Col > currCol)
		{
			return 2;
		}
		//NW
		else if(Row > currRow && Col < currCol)
		{
			return 3;
		}
		//W
		else if(Row == currRow && Col < currCol)
		{
			return 4;
		}
		//S
		else if(Row < currRow && Col == currCol)
		{
			return 5;
		}
		//E
		else if(Row == currRow && Col > currCol)
		{
			return 6;
		}
		//N
		else if(Row > currRow && Col == currCol)
		{
			return 7;
		}
		else
		{
			return -1;
		}
	}
	#endregion

	#endregion

	#region Squares
	//=========================================================
	// Paint squares according to grid selections
	//========================================================= 
	private void paintSquares()
	{
		//Anger yellow overrides battle red
		foreach(GameObject go in arrSquares)
		{
			// Colours every registered square from its grid value through its tk2dAnimationAdapter
			// colour; all highlight tints use alpha 0.45.
			tk2dAnimationAdapter a;
			a = go.GetComponent<tk2dAnimationAdapter>();
			GridSquare g = go.GetComponent<GridSquare>();

			// While an ability is active, only T_HELP squares are tinted, and every other square
			// except obstacles is cleared, so movement and attack marks are hidden. Obstacles keep
			// whatever colour they had in both modes.
			if(TokenManager.Instance.AbilityActive)
			{
				if(grid[g.Row, g.Col] == (int)gridType.T_HELP)
				{
					// Yellow is (1,1,0) at 0.45 alpha, the same tint used for T_HELP in the normal
					// mode.
					a.color = new UnityEngine.Color(1,1,0,0.45f);
				}
				else if(grid[g.Row,g.Col] != (int)gridType.OBSTACLE)
				{
					a.color = UnityEngine.Color.clear;
				}
			}
			else if(!TokenManager.Instance.AbilityActive)
			{
				// In the normal mode, empty and side squares are cleared, MOVEMENT is blue, ATTACK
				// and T_ATTACK are red, and T_HELP is yellow.
				if(grid[g.Row,g.Col] == (int)gridType.EMPTY || 
					grid[g.Row,g.Col] == (int)gridType.P1_TOKEN ||
					grid[g.Row,g.Col] == (int)gridType.P2_TOKEN)
				{
					a.color = UnityEngine.Color.clear;
				}
				else if(grid[g.Row,g.Col] == (int)gridType.MOVEMENT)
				{
					a.color = new UnityEngine.Color(0,0,0.75f,0.45f);
				}
				else if(grid[g.Row,g.Col] == (int)gridType.ATTACK ||
					grid[g.Row,g.Col] == (int)gridType.T_ATTACK)
				{
					a.color = new UnityEngine.Color(1,0,0,0.45f);
				}
				else if(grid[g.Row,g.Col] == (int)gridType.T_HELP)
				{
					a.color = new UnityEngine.Color(1,1,0,0.45f);
				}
			}
		}
	}
	#endregion

	#region canAttack
	//=========================================================
	// Checks for the possibility to attack
	//========================================================= 
	public bool canAttack(int nRow, int nCol)
	{
		// Decides whether the current token may attack the square. The square must already be
		// marked T_ATTACK by the last refreshSquares, so this reads grid rather than the token
		// lists.
		Token t = TokenManager.Instance.GetCurrToken();

		//Don't kill yourself with attack any direction on range 1
		if(t.bAttackAnyDir)
		{
			// For an any-direction attacker, a T_ATTACK square on one of the four diagonal
			// neighbours is accepted at once; this loop covers distance 1 only.
			for(int i = 1; i <= 1; i++)
			{
				if(grid[nRow, nCol] == (int)gridType.T_ATTACK)
				{
					if(t.Row+i == nRow && t.Col+i == nCol ||
						t.Row-i == nRow && t.Col-i == nCol ||
						t.Col+i == nCol && t.Row-i == nRow ||
						t.Col-i == nCol && t.Row+i == nRow)
					{
						return true;
					}
				}
			}
		}

		// One blocked flag per straight direction. Walking outward from distance 1 to the token's
		// range, an obstacle found at distance i sets that direction's flag, and a target farther
		// out that way is then refused. Example: token at (3,4), range 3, target (3,7): an
		// obstacle at (3,5) sets the flag at i = 1, so at i = 3 the match is refused and the
		// method returns false.
		bool bSW = false;
		bool bSE = false;
		bool bNE = false;
		bool bNW = false;
		for(int i = 1; i <= t.getRange(); i++)
		{
			if(grid[nRow, nCol] == (int)gridType.T_ATTACK)
			{
				//down (E)
				if(t.Row+i == nRow && t.Col == nCol && !bSE)
				{
					return true;
				}
				else if(t.Row+i < ROWS && grid[t.Row+i, nCol] == (int)gridType.OBSTACLE)
				{
					bSE = true;
				}
				//up (W)
				if(t.Row-i == nRow && t.Col == nCol && !bNW)
				{
					return true;
				}
				else if(t.Row-i >= 0 && grid[t.Row-i, nCol] == (int)gridType.OBSTACLE)
				{
					bNW = true;
				}
				//right (S)
				if(t.Row == nRow && t.Col+i == nCol && !bSW)
				{
					return true;
				}
				else if(t.Col+i < COLS && grid[nRow, t.Col+i] == (int)gridType.OBSTACLE)
				{
					bSW = true;
				}
				//left (N)
				if(t.Row == nRow && t.Col-i == nCol && !bNE)
				{
					return true;
				}
				else if(t.Col-i >= 0 && grid[nRow, t.Col-i] == (int)gridType.OBSTACLE)
				{
					bNE = true;
				}
			}
		}
		
		// Reached when the target is beyond range, off the straight lines, or behind an obstacle.
		return false;
	}

	/// <summary>
	/// Variant for a token at (nTRow, nTCol) with the given range. There is no obstacle check here,
	/// and any-direction attackers also reach the diagonal squares at each distance up to the
	/// range. The T_ATTACK test still reads grid as the last refreshSquares left it.
	/// </summary>
	public bool canAttack(int nRow, int nCol, int nTRow, int nTCol, int nTRange, bool bAttackAnyDir)
	{
		if(!bAttackAnyDir)
		{
			for(int i = 1; i <= nTRange; i++)
			{
				if(grid[nRow, nCol] == (int)gridType.T_ATTACK)
				{
					// Example: for a token at (2,2) with range 2 and the target (2,4) marked
					// T_ATTACK, i = 2 matches the column test and the method returns true; a
					// target at (4,4) is accepted only with bAttackAnyDir.
					if(nTRow+i == nRow && nTCol == nCol ||
					   nTRow-i == nRow && nTCol == nCol ||
					   nTCol+i == nCol && nTRow == nRow ||
				   		nTCol-i == nCol && nTRow == nRow)
					{
						return true;
					}
				}
			}
			return false;
		}
		else
		{
			for(int i = 1; i <= nTRange; i++)
			{
				if(grid[nRow, nCol] == (int)gridType.T_ATTACK)
				{
					if(nTRow+i == nRow && nTCol == nCol ||
					   nTRow-i == nRow && nTCol == nCol ||
					   nTCol+i == nCol && nTRow == nRow ||
					   nTCol-i == nCol && nTRow == nRow ||
					   nTRow+i == nRow && nTCol+i == nCol ||
					   nTRow-i == nRow && nTCol-i == nCol ||
				   		nTCol+i == nCol && nTRow-i == nRow ||
				   		nTCol-i == nCol && nTRow+i == nRow)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
	#endregion

	#region canMove
	//=========================================================
	// Check to see if the token has enough moves left and if the
	// location to move is valid
	//========================================================= 
	public bool canMove(int nRow, int nCol)
	{
		// Needs a MOVEMENT mark from the last refreshSquares, moves left and no clamp. It does not
		// check route length; traversePath charges the moves from the steps actually taken.
		if(grid[nRow,nCol] == (int)gridType.MOVEMENT && TokenManager.Instance.GetCurrToken().MovesLeft > 0 &&
			!TokenManager.Instance.GetCurrToken().Clamped)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	#endregion
	
	#region LoadState
	/// <summary>
	/// Rebuilds a saved PVP match: player tokens from the Patrick prefab and enemy tokens from the
	/// WolfPlayer prefab, then the deck, hand, discards, level settings, turn and start time.
	/// </summary>
	public void LoadState(GameState currState)
	{
		//Free camera in matches
		GameLoaded = true;
		//Reset the grid
		foreach(Token j in currState.PTokens)
		{
			GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Patrick"));
			Token tok = go.GetComponent<Token>();
			tok.bPlayerOwned = true;
			// setToken comes first, then the position and occupied flag, then Init. Every saved
			// stat is copied after Init, so anything Init sets in these fields is replaced by the
			// saved value.
			tok.setToken(j.BaseCard);
			tok.Row = j.Row;
			// getSquare returns null when no square has the saved coordinates, and the next
			// statement reads its transform; the token is placed at the square's position with z
			// reduced by 4.
			tok.Col = j.Col;

			//Get the square and move the token to it
			go.transform.position = getSquare(tok.Row, tok.Col).transform.position + new Vector3(0, 0, -4);
			OccupySquare(tok.Row, tok.Col);
			// Init runs only after the token is positioned and its square is flagged occupied.
			tok.Init();

			tok.sCurrHP = j.sCurrHP;
			tok.sHPMod = j.sHPMod;
			tok.sHPDebuff = j.sHPDebuff;
			tok.MovesLeft = j.MovesLeft;
			tok.MovesMade = j.MovesMade;
			tok.sMovMod = j.sMovMod;
			tok.sMovDebuff = j.sMovDebuff;
			tok.sAttackMod = j.sAttackMod;
			tok.sAttackDebuff = j.sAttackDebuff;
			tok.sAttackCount = j.sAttackCount;
			tok.sUnstableDamage = j.sUnstableDamage;
			tok.sArmorMod = j.sArmorMod;
			tok.sArmorDebuff = j.sArmorDebuff;
			tok.sAccuracyMod = j.sAccuracyMod;
			tok.sAccuracyDebuff = j.sAccuracyDebuff;
			tok.sRangeMod = j.sRangeMod;
			tok.sRangeDebuff = j.sRangeDebuff;
			// For player tokens, HasAttacked is restored through AttackedOrDefended; the enemy
			// loop assigns HasAttacked directly.
			tok.AttackedOrDefended(j.HasAttacked);
			tok.IsDefending = j.IsDefending;
			tok.sAttackCount = j.sAttackCount;
			foreach(Ability a in j.Abilities)
			{
				// Abilities are appended to whatever list the token already holds after Init.
				tok.Abilities.Add(a);
			}
			foreach(Skill sk in j.Skills)
			{
				// Each skill gets a fresh card fetched from LibraryManager by card and mutation
				// number, and keeps the saved negative flag and duration.
				Skill save = new Skill();
				save.SkillCard = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(sk.SkillCard.sCardNumber
					, sk.SkillCard.sMutationNumber));
				save.bNegative = sk.bNegative;
				save.nDuration = sk.nDuration;
				tok.Skills.Add(save);
			}
			// Status flags are copied one by one, so a flag added to both Token and GameState
			// survives a reload only if it is copied in both loops here.
			tok.Clamped = j.Clamped;
			tok.Kissed = j.Kissed;
			tok.Turncloak = j.Turncloak;
			tok.Scavenged = j.Scavenged;
			tok.Cooking = j.Cooking;
			tok.Crushed = j.Crushed;
			tok.Loaded = j.Loaded;
			tok.Precise = j.Precise;
			tok.Livened = j.Livened;
			tok.Slicked = j.Slicked;
			tok.ProBoth = j.ProBoth;
			tok.ProNegative = j.ProNegative;
			tok.Pierce = j.Pierce;
			tok.Pressure = j.Pressure;
			tok.FrontFlip = j.FrontFlip;
			tok.Fortify = j.Fortify;
			tok.Heal = j.Heal;
			tok.TurtleHeal = j.TurtleHeal;
			tok.SweepAttack = j.SweepAttack;
			tok.GB = j.GB;
			tok.Hacked = j.Hacked;
			tok.Receiving = j.Receiving;
			tok.Sending = j.Sending;
			tok.SendingType = j.SendingType;
			tok.Pressurized = j.Pressurized;
			tok.Hallowed = j.Hallowed;
			tok.TurnBorn = j.TurnBorn;

			//Equips
			if(j.Headpiece != null)
			{
				// Each equipment slot present in the save is rebuilt with a card fetched by number
				// and mutation, and its hacked flag and four bonuses are copied. Slots that are
				// null in the save are left as the token already has them.
				tok.Headpiece = new Equipment();
				tok.Headpiece.EquippedCard = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(j.Headpiece.EquippedCard.sCardNumber,
					j.Headpiece.EquippedCard.sMutationNumber));
				tok.Headpiece.bHacked = j.Headpiece.bHacked;
				tok.Headpiece.AttackBonus = j.Headpiece.AttackBonus;
				tok.Headpiece.ArmorBonus = j.Headpiece.ArmorBonus;
				tok.Headpiece.HealthBonus = j.Headpiece.HealthBonus;
				tok.Headpiece.AccuracyBonus = j.Headpiece.AccuracyBonus;
			}
			if(j.Chestpiece != null)
			{
				tok.Chestpiece = new Equipment();
				tok.Chestpiece.EquippedCard = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(j.Chestpiece.EquippedCard.sCardNumber,
					j.Chestpiece.EquippedCard.sMutationNumber));
				tok.Chestpiece.bHacked = j.Chestpiece.bHacked;
				tok.Chestpiece.AttackBonus = j.Chestpiece.AttackBonus;
				tok.Chestpiece.ArmorBonus = j.Chestpiece.ArmorBonus;
				tok.Chestpiece.HealthBonus = j.Chestpiece.HealthBonus;
				tok.Chestpiece.AccuracyBonus = j.Chestpiece.AccuracyBonus;
			}
			if(j.Boots != null)
			{
				tok.Boots = new Equipment();
				tok.Boots.EquippedCard = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(j.Boots.EquippedCard.sCardNumber,
					j.Boots.EquippedCard.sMutationNumber));
				tok.Boots.bHacked = j.Boots.bHacked;
				tok.Boots.AttackBonus = j.Boots.AttackBonus;
				tok.Boots.ArmorBonus = j.Boots.ArmorBonus;
				tok.Boots.HealthBonus = j.Boots.HealthBonus;
				tok.Boots.AccuracyBonus = j.Boots.AccuracyBonus;
			}
			if(j.Shield != null)
			{
				tok.Shield = new Equipment();
				tok.Shield.EquippedCard = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(j.Shield.EquippedCard.sCardNumber,
					j.Shield.EquippedCard.sMutationNumber));
				tok.Shield.bHacked = j.Shield.bHacked;
				tok.Shield.AttackBonus = j.Shield.AttackBonus;
				tok.Shield.ArmorBonus = j.Shield.ArmorBonus;
				tok.Shield.HealthBonus = j.Shield.HealthBonus;
				tok.Shield.AccuracyBonus = j.Shield.AccuracyBonus;
			}
			if(j.Weapon1 != null)
			{
				tok.Weapon1 = new Equipment();
				tok.Weapon1.EquippedCard = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(j.Weapon1.EquippedCard.sCardNumber,
					j.Weapon1.EquippedCard.sMutationNumber));
				tok.Weapon1.bHacked = j.Weapon1.bHacked;
				tok.Weapon1.AttackBonus = j.Weapon1.AttackBonus;
				tok.Weapon1.ArmorBonus = j.Weapon1.ArmorBonus;
				tok.Weapon1.HealthBonus = j.Weapon1.HealthBonus;
				tok.Weapon1.AccuracyBonus = j.Weapon1.AccuracyBonus;
			}
			if(j.Weapon2 != null)
			{
				tok.Weapon2 = new Equipment();
				tok.Weapon2.EquippedCard = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(j.Weapon2.EquippedCard.sCardNumber,
					j.Weapon2.EquippedCard.sMutationNumber));
				tok.Weapon2.bHacked = j.Weapon2.bHacked;
				tok.Weapon2.AttackBonus = j.Weapon2.AttackBonus;
				tok.Weapon2.ArmorBonus = j.Weapon2.ArmorBonus;
				tok.Weapon2.HealthBonus = j.Weapon2.HealthBonus;
				tok.Weapon2.AccuracyBonus = j.Weapon2.AccuracyBonus;
			}

			//Health
			float h = tok.sCurrHP;
			// The health bar fill is current HP over maximum HP as floats, so 15 of 20 gives 0.75.
			// getMaxHP runs after the equipment has been restored, and this is done for player
			// tokens only.
			float hm = tok.getMaxHP();
			tok.healthBar.UpdateHealthBar(h / hm);
		}
		foreach(Token j in currState.ETokens)
		{
			// Enemy tokens follow the same steps as player tokens, with bPlayerOwned false.
			GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/WolfPlayer"));
			Token tok = go.GetComponent<Token>();
			tok.bPlayerOwned = false;
			tok.setToken(j.BaseCard);
			tok.Row = j.Row;
			tok.Col = j.Col;

			//Get the square and move the token to it
			go.transform.position = getSquare(tok.Row, tok.Col).transform.position + new Vector3(0, 0, -4);
			OccupySquare(tok.Row, tok.Col);
			tok.Init();
			
			tok.sCurrHP = j.sCurrHP;
			tok.sHPMod = j.sHPMod;
			tok.sHPDebuff = j.sHPDebuff;
			tok.MovesLeft = j.MovesLeft;
			tok.MovesMade = j.MovesMade;
			tok.sMovMod = j.sMovMod;
			tok.sMovDebuff = j.sMovDebuff;
			tok.sAttackMod = j.sAttackMod;
			tok.sAttackDebuff = j.sAttackDebuff;
			tok.sAttackCount = j.sAttackCount;
			tok.sUnstableDamage = j.sUnstableDamage;
			tok.sArmorMod = j.sArmorMod;
			tok.sArmorDebuff = j.sArmorDebuff;
			tok.sAccuracyMod = j.sAccuracyMod;
			tok.sAccuracyDebuff = j.sAccuracyDebuff;
			tok.sRangeMod = j.sRangeMod;
			tok.sRangeDebuff = j.sRangeDebuff;
			tok.HasAttacked = j.HasAttacked;
			tok.IsDefending = j.IsDefending;
			tok.sAttackCount = j.sAttackCount;
			foreach(Ability a in j.Abilities)
			{
				tok.Abilities.Add(a);
			}
			foreach(Skill sk in j.Skills)
			{
				Skill save = new Skill();
				save.SkillCard = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(sk.SkillCard.sCardNumber
					, sk.SkillCard.sMutationNumber));
				save.bNegative = sk.bNegative;
				save.nDuration = sk.nDuration;
				tok.Skills.Add(save);
			}
			tok.Clamped = j.Clamped;
			tok.Kissed = j.Kissed;
			tok.Turncloak = j.Turncloak;
			tok.Scavenged = j.Scavenged;
			tok.Cooking = j.Cooking;
			tok.Crushed = j.Crushed;
			tok.Loaded = j.Loaded;
			tok.Precise = j.Precise;
			tok.Livened = j.Livened;
			tok.Slicked = j.Slicked;
			tok.ProBoth = j.ProBoth;
			tok.ProNegative = j.ProNegative;
			tok.Pierce = j.Pierce;
			tok.Pressure = j.Pressure;
			tok.FrontFlip = j.FrontFlip;
			tok.Fortify = j.Fortify;
			tok.Heal = j.Heal;
			tok.TurtleHeal = j.TurtleHeal;
			tok.SweepAttack = j.SweepAttack;
			tok.GB = j.GB;
			tok.Hacked = j.Hacked;
			tok.Receiving = j.Receiving;
			tok.Sending = j.Sending;
			tok.SendingType = j.SendingType;
			tok.Pressurized = j.Pressurized;
			tok.Hallowed = j.Hallowed;
			tok.TurnBorn = j.TurnBorn;
			
			//Equips
			if(j.Headpiece != null)
			{
				tok.Headpiece = new Equipment();
				tok.Headpiece.EquippedCard = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(j.Headpiece.EquippedCard.sCardNumber,
					j.Headpiece.EquippedCard.sMutationNumber));
				tok.Headpiece.bHacked = j.Headpiece.bHacked;
				tok.Headpiece.AttackBonus = j.Headpiece.AttackBonus;
				tok.Headpiece.ArmorBonus = j.Headpiece.ArmorBonus;
				tok.Headpiece.HealthBonus = j.Headpiece.HealthBonus;
				tok.Headpiece.AccuracyBonus = j.Headpiece.AccuracyBonus;
			}
			if(j.Chestpiece != null)
			{
				tok.Chestpiece = new Equipment();
				tok.Chestpiece.EquippedCard = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(j.Chestpiece.EquippedCard.sCardNumber,
					j.Chestpiece.EquippedCard.sMutationNumber));
				tok.Chestpiece.bHacked = j.Chestpiece.bHacked;
				tok.Chestpiece.AttackBonus = j.Chestpiece.AttackBonus;
				tok.Chestpiece.ArmorBonus = j.Chestpiece.ArmorBonus;
				tok.Chestpiece.HealthBonus = j.Chestpiece.HealthBonus;
				tok.Chestpiece.AccuracyBonus = j.Chestpiece.AccuracyBonus;
			}
			if(j.Boots != null)
			{
				tok.Boots = new Equipment();
				tok.Boots.EquippedCard = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(j.Boots.EquippedCard.sCardNumber,
					j.Boots.EquippedCard.sMutationNumber));
				tok.Boots.bHacked = j.Boots.bHacked;
				tok.Boots.AttackBonus = j.Boots.AttackBonus;
				tok.Boots.ArmorBonus = j.Boots.ArmorBonus;
				tok.Boots.HealthBonus = j.Boots.HealthBonus;
				tok.Boots.AccuracyBonus = j.Boots.AccuracyBonus;
			}
			if(j.Shield != null)
			{
				tok.Shield = new Equipment();
				tok.Shield.EquippedCard = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(j.Shield.EquippedCard.sCardNumber,
					j.Shield.EquippedCard.sMutationNumber));
				tok.Shield.bHacked = j.Shield.bHacked;
				tok.Shield.AttackBonus = j.Shield.AttackBonus;
				tok.Shield.ArmorBonus = j.Shield.ArmorBonus;
				tok.Shield.HealthBonus = j.Shield.HealthBonus;
				tok.Shield.AccuracyBonus = j.Shield.AccuracyBonus;
			}
			if(j.Weapon1 != null)
			{
				tok.Weapon1 = new Equipment();
				tok.Weapon1.EquippedCard = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(j.Weapon1.EquippedCard.sCardNumber,
					j.Weapon1.EquippedCard.sMutationNumber));
				tok.Weapon1.bHacked = j.Weapon1.bHacked;
				tok.Weapon1.AttackBonus = j.Weapon1.AttackBonus;
				tok.Weapon1.ArmorBonus = j.Weapon1.ArmorBonus;
				tok.Weapon1.HealthBonus = j.Weapon1.HealthBonus;
				tok.Weapon1.AccuracyBonus = j.Weapon1.AccuracyBonus;
			}
			if(j.Weapon2 != null)
			{
				tok.Weapon2 = new Equipment();
				tok.Weapon2.EquippedCard = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(j.Weapon2.EquippedCard.sCardNumber,
					j.Weapon2.EquippedCard.sMutationNumber));
				tok.Weapon2.bHacked = j.Weapon2.bHacked;
				tok.Weapon2.AttackBonus = j.Weapon2.AttackBonus;
				tok.Weapon2.ArmorBonus = j.Weapon2.ArmorBonus;
				tok.Weapon2.HealthBonus = j.Weapon2.HealthBonus;
				tok.Weapon2.AccuracyBonus = j.Weapon2.AccuracyBonus;
			}
		}
		// Both sides' token bars are reset once all tokens exist.
		TokenManager.Instance.ResetTokenBars(true);
		TokenManager.Instance.ResetTokenBars(false);

		//Reset the decks
		bPlayer1IsCurrent = true;
		// The deck is a shallow copy of the saved list, so later draws do not change the save's
		// own ArrayList.
		DeckManager.Instance.arrCards1 = (ArrayList)currState.Deck.Clone();
		foreach(CardCreator.Card j in currState.Hand)
		{
			// Hand cards are drawn one by one by card and mutation number; the final true sets
			// these draws apart from the turn-start ones.
			DeckManager.Instance.drawRequestedCard(1, j.sCardNumber, j.sMutationNumber, true);
		}
		// The saved Indices must hold at least 19 values; exactly the first 19 are copied into a
		// new array.
		DeckManager.Instance.indices1 = new int[19];
		for(int i = 0; i < 19; i++)
		{
			DeckManager.Instance.indices1[i] = currState.Indices[i];
		}
		// SetCardNum and UpdatePlayerDeck run only after the deck, hand and indices are in place.
		DeckManager.Instance.SetCardNum(currState.Totalcards);
		//Get the deck set onto the screen
		DeckManager.Instance.UpdatePlayerDeck();

		//Reset the discards
		foreach(CardCreator.Card j in currState.Discard1)
		{
			// Each discard goes back to pile 1 or pile 2 according to the list it was saved in.
			DeckManager.Instance.AddDiscard(j, 1);
		}
		foreach(CardCreator.Card j in currState.Discard2)
		{
			DeckManager.Instance.AddDiscard(j, 2);
		}

		//Reset the level stuff and turns
		InputManager.Instance.GridType = currState.Grid;
		// The saved rule set and grid type replace the values chosen in Awake.
		InputManager.Instance.GameType = currState.Type;
		TurnNum = (short)currState.Turn;

		// Update stores the current time just before calling this method, so the saved start time
		// overwrites it.
		PlayerManager.Instance.StartTime = currState.TimeStarted;
	}
	#endregion

	/// <summary>
	/// Runs the one-time match setup on the first frame, and on every frame plays back any opponent
	/// message waiting on the current match.
	/// </summary>
	void Update()
	{
		//Initialize Game
		if(!bGameStarted)
		{
			//Used for matches
			GameLoaded = false;

			// Set first so the setup runs only once.
			bGameStarted = true;
			// The start time is recorded here; LoadState replaces it for a restored match, and
			// checkForWinner records the end time.
			PlayerManager.Instance.StartTime = System.DateTime.Now;
			
			if(!InputManager.Instance.bPVP)
			{
				//Pull the right character for the Commander
				LibraryDeck ld = PlayerManager.Instance.GetCurrentLevel(PlayerManager.Instance.HardDifficulty, InputManager.Instance.LevelName);
				// Outside PVP, the enemy (side 2) gets the level's commander card and then three
				// drawn cards, the CPU brain is reset, and the AI plays its opening hand with the
				// first argument true.
				DeckManager.Instance.drawRequestedCard(2, ld.CommMain, ld.CommMut, false);
				//Draw the starting cards
				DeckManager.Instance.drawCard(2);
				DeckManager.Instance.drawCard(2);
				DeckManager.Instance.drawCard(2);

				ReptileBrain.ResetBrain();
				//cpu is enemy
				StartCoroutine(DeckManager.Instance.PlayAIHand(true, false));
			}
			else
			{
				//Check to see if there is already a game for this match, load its state
				bool bFound = false;
				GameState save = null;
				// A saved GameState whose name matches the current match is restored, and the
				// first one found is used.
				foreach(GameState g in PlayerManager.Instance.arGames)
				{
					if(g.Name.Equals(InputManager.Instance.CurrMatch.Name))
					{
						bFound = true;
						save = g;
						break;
					}
				}

				if(bFound)
				{
					// LoadState rebuilds everything, so no cards are drawn and InitPlayer is not
					// called on this path.
					LoadState(save);
				}
				else
				{
					//Set up the neccesities
					TurnNum = (short)InputManager.Instance.CurrMatch.Turn;

					// A pending opponent message is played back with the second argument true and
					// then cleared, so the per-frame check below does not play it again.
					if(InputManager.Instance.CurrMatch.OppMessage.Length > 0)
					{
						//Play enemy team and start the game
						StartCoroutine(DeckManager.Instance.PlaybackEnemy(InputManager.Instance.CurrMatch.OppMessage, true));
						InputManager.Instance.CurrMatch.OppMessage = string.Empty;
					}
					else
					{
						//Player's first turn
						//Pull the right character for the Commander
						DeckManager.Instance.drawRequestedCard(1, PlayerManager.Instance.Commander.sCardNumber, PlayerManager.Instance.Commander.sMutationNumber, false);
						//Draw the starting cards
						DeckManager.Instance.drawCard(1);
						DeckManager.Instance.drawCard(1);
						DeckManager.Instance.drawCard(1);
						
						// With no save and no message, the player gets their commander and three
						// cards, and the first player turn begins.
						InitPlayer(true);
					}
				}
			}
		}

		//Player 2 Update
		if(InputManager.Instance.CurrMatch.OppMessage.Length > 0)
		{
			//Play enemy team and start the game
			StartCoroutine(DeckManager.Instance.PlaybackEnemy(InputManager.Instance.CurrMatch.OppMessage, false));
			// This runs on every frame in every mode and reads CurrMatch, which must therefore be
			// set. Clearing the message right after starting playback makes each message play only
			// once.
			InputManager.Instance.CurrMatch.OppMessage = string.Empty;
		}
	}
	#region Win

	/// <summary>
	/// Shows the result, then loads the Win Screen scene after 2.5 seconds; TokenManager is marked
	/// paused before anything is shown.
	/// </summary>
	private IEnumerator LoadResultsScreen()
	{
		TokenManager.Instance.Paused = true;

		if(PlayerManager.Instance.Won)
		{
			// After a win on the level named 6-7, a journal entry prefab is shown with a fixed
			// text and the coroutine ends there, without the victory graphic or the scene load.
			if(InputManager.Instance.LevelName.Equals("6-7"))
			{
				//Show the closing journal entry after the final level
				GameObject journal = (GameObject)Instantiate(Resources.Load("Prefabs/JournalEnd"));
				journal.GetComponent<JournalEntry>().UpdateEntry("Merlin - We stopped Morgana. Her devotion to her creations was eerie. She cried out for each one we destroyed. I almost felt bad for her, but the pain she must have put the animals and some of the people through to create them could only have been worse. I do not know I could ever fathom what she thought she was going to accomplish. \n\nWe grabbed some sample pieces from her shop before setting it on fire. We will bring those back for you to inspect. I am sure we can glean a few new engineering tricks from them. I will be home soon and we can talk more about everything that has happened then.");
				yield break;
			}

			if(InputManager.Instance.bPVP)
			{
				// A PVP win sends a final game update and removes the finished match by name. The
				// loop stops right after the removal, so the shifted indices are never read.
				ClientManager.Instance.SendGameUpdate();

				//Remove the game/match
				for(int i = 0; i < PlayerManager.Instance.arMatches.Count; i++)
				{
					Match m = (Match)PlayerManager.Instance.arMatches[i];
					if(m.Name.Equals(InputManager.Instance.CurrMatch.Name))
					{
						PlayerManager.Instance.arMatches.Remove(m);
						break;
					}
				}
			}

			// Victory and defeat use the same TurnGraphic prefab with different text and sounds.
			GameObject goTurn = (GameObject)Instantiate(Resources.Load("Prefabs/TurnGraphic"));
			goTurn.GetComponentInChildren<tk2dTextMesh>().text = "Player Victory!";
			goTurn.GetComponentInChildren<tk2dTextMesh>().Commit();
			goTurn.animation.Play();
			AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Turn Flyin") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume/10.0f);
			AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Loose") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume/10.0f);
		}
		else
		{
			GameObject goTurn = (GameObject)Instantiate(Resources.Load("Prefabs/TurnGraphic"));
			goTurn.GetComponentInChildren<tk2dTextMesh>().text = "Player Defeat";
			goTurn.GetComponentInChildren<tk2dTextMesh>().Commit();
			goTurn.animation.Play();
			AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Turn Flyin") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume/10.0f);
			AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Loose2") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume/10.0f);
		}
		yield return new WaitForSeconds(2.5f);
		// The scene is loaded by name only after the wait, so the result graphic has 2.5 seconds
		// to play.
		Application.LoadLevel("Win Screen");
	}
	
	/// <summary>
	/// Applies the current rule set (0, 1 or 2 in InputManager.GameType). When the match is
	/// decided, it records the result and end time and starts LoadResultsScreen by name; any other
	/// GameType never ends the match here.
	/// </summary>
	public void checkForWinner()
	{
		//Normal win condition
		if(InputManager.Instance.GameType == 0)
		{
			//Player loses if he is out of tokens
			if(TokenManager.Instance.PlayerTokens.Count == 0 && TokenManager.Instance.EnemyTokens.Count > 0)
			{
				// Rule set 0: the player loses when they have no tokens while the enemy still has
				// some, unless one of the enemy's tokens is Turncloaked. When both lists are
				// empty, nothing is decided.
				bool bTurncloaked = false;
				foreach(Token t in TokenManager.Instance.EnemyTokens)
				{
					if(t.Turncloak)
					{
						bTurncloaked = true;
						break;
					}
				}
				if(!bTurncloaked)
				{
					PlayerManager.Instance.Won = false;
					PlayerManager.Instance.EndTime = System.DateTime.Now;
					// The coroutine is started by its name as a string rather than by calling the
					// method.
					StartCoroutine("LoadResultsScreen");
				}
			}
			//Player wins if the opponent is out of tokens
			else if(TokenManager.Instance.EnemyTokens.Count == 0 && TokenManager.Instance.PlayerTokens.Count > 0)
			{
				// The win test mirrors the loss test: the enemy list is empty, the player has
				// tokens, and no player token is Turncloaked.
				bool bTurncloaked = false;
				foreach(Token t in TokenManager.Instance.PlayerTokens)
				{
					if(t.Turncloak)
					{
						bTurncloaked = true;
						break;
					}
				}
				if(!bTurncloaked)
				{
					PlayerManager.Instance.Won = true;
					PlayerManager.Instance.EndTime = System.DateTime.Now;
					StartCoroutine("LoadResultsScreen");
				}
			}
		}
		//Win condition where only the commander needs to die
		else if(InputManager.Instance.GameType == 1)
		{
			// Rule set 1: the player side counts as having a commander if any player token is a
			// commander or any enemy token is a Turncloaked commander, and the enemy side is
			// tested the same way with the lists swapped. Example: if no player token is a
			// commander and no enemy commander is Turncloaked, the player loses once TurnNum is
			// above 1.
			bool bPlayerCommander = false;
			//Check if the player has the commander on the field
			foreach(Token t in TokenManager.Instance.PlayerTokens)
			{
				if(t.BaseCard.bCommander)
				{
					bPlayerCommander = true;
					break;
				}
			}
			foreach(Token t in TokenManager.Instance.EnemyTokens)
			{
				if(t.BaseCard.bCommander && t.Turncloak)
				{
					bPlayerCommander = true;
					break;
				}
			}
			//Player loses if his commander has died
			if(!bPlayerCommander && TurnNum > 1)
			{
				// The loss test waits until after turn 1, while the win test below has no turn
				// condition; both run in the same call.
				PlayerManager.Instance.Won = false;
				PlayerManager.Instance.EndTime = System.DateTime.Now;
				StartCoroutine("LoadResultsScreen");
			}


			//Check if the enemy has a commander on the field
			bPlayerCommander = false;
			foreach(Token t in TokenManager.Instance.EnemyTokens)
			{
				if(t.BaseCard.bCommander)
				{
					bPlayerCommander = true;
					break;
				}
			}
			foreach(Token t in TokenManager.Instance.PlayerTokens)
			{
				if(t.BaseCard.bCommander && t.Turncloak)
				{
					bPlayerCommander = true;
					break;
				}
			}
			//Player wins if the enemy's commander has died
			if(!bPlayerCommander)
			{
				PlayerManager.Instance.Won = true;
				PlayerManager.Instance.EndTime = System.DateTime.Now;
				StartCoroutine("LoadResultsScreen");
			}
		}
		//Hybrid of Normal and Commander win condition
		else if(InputManager.Instance.GameType == 2)
		{
			// Rule set 2 uses the commander loss test of rule set 1 and the wipe-out win test of
			// rule set 0.
			bool bPlayerCommander = false;
			//Check if the player has the commander on the field
			foreach(Token t in TokenManager.Instance.PlayerTokens)
			{
				if(t.BaseCard.bCommander)
				{
					bPlayerCommander = true;
					break;
				}
			}
			foreach(Token t in TokenManager.Instance.EnemyTokens)
			{
				if(t.BaseCard.bCommander && t.Turncloak)
				{
					bPlayerCommander = true;
					break;
				}
			}
			//Player loses if his commander has died
			if(!bPlayerCommander && TurnNum > 1)
			{
				PlayerManager.Instance.Won = false;
				PlayerManager.Instance.EndTime = System.DateTime.Now;
				StartCoroutine("LoadResultsScreen");
			}


			//Player wins if the opponent is out of tokens
			if(TokenManager.Instance.EnemyTokens.Count == 0 && TokenManager.Instance.PlayerTokens.Count > 0)
			{
				bool bTurncloaked = false;
				foreach(Token t in TokenManager.Instance.PlayerTokens)
				{
					if(t.Turncloak)
					{
						bTurncloaked = true;
						break;
					}
				}
				if(!bTurncloaked)
				{
					PlayerManager.Instance.Won = true;
					PlayerManager.Instance.EndTime = System.DateTime.Now;
					StartCoroutine("LoadResultsScreen");
				}
			}
		}
	}
	#endregion

	#region Battle

	#region damageCheck
	//=========================================================
	// Check one team against another and see if any attacks
	//can be done.
	//========================================================= 
	public bool damageCheck()
	{
		//Check the player's tokens
		foreach(Token t1 in TokenManager.Instance.PlayerTokens)
		{
			//cross check the enemy's tokens for armor
			foreach(Token t2 in TokenManager.Instance.EnemyTokens)
			{
				// Returns true as soon as a player token's attack exceeds some enemy token's
				// armor. Example: a player attack of 3 against enemy armors of 4 and 2 returns
				// true, since 3 > 2.
				if(t1.getAttack() > t2.getArmor())
				{
					return true;
				}
			}
		}
		
		//Check the enemy's tokens
		foreach(Token t1 in TokenManager.Instance.EnemyTokens)
		{
			//cross check the enemy's tokens for armor
			foreach(Token t2 in TokenManager.Instance.PlayerTokens)
			{
				// The same comparison runs with the roles swapped, so a side able to hurt the
				// other in either direction makes the result true.
				if(t1.getAttack() > t2.getArmor())
				{
					return true;
				}
			}
		}
		// Reached only when no pair qualifies, which includes the case where either side has no
		// tokens.
		return false;
	}
	#endregion

	#endregion
}
