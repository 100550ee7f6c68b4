/*
 * Runs the turn of one computer-controlled token on a 7-row by 9-column battle grid as a Unity
 * coroutine. Static fields shared by every instance hold a pass counter, an end-of-turn flag and a
 * common commander target; ResetBrain clears them between battles, and Awake caches the Token
 * beside each brain. InitNeurons fixes the commander and then runs TakeTurn. TakeTurn waits until
 * no token is selected and the game is unpaused, selects its own token, and loops through hacking,
 * healing, abilities, attacks, moving beside allies and walking toward targets until it attacks,
 * defends, walks or runs out of options. Each finished turn bumps the shared counter; when it
 * reaches the number of enemy tokens the AI hand is played, and the next time it does, control
 * goes to player one.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Attached next to a Token on the same GameObject; its decisions read and change that Token, the
/// TokenManager and GridManager singletons, and the static state below.
/// </summary>
public class ReptileBrain : MonoBehaviour {
	/// <summary>
	/// Neighbour directions used only in the map-wide search of TakeTurn, where they are stored as
	/// ints in nDir and turned back into row and column offsets for the destination tile.
	/// </summary>
	enum eDirection { UP, DOWN, LEFT, RIGHT, UPLEFT, UPRIGHT, DOWNLEFT, DOWNRIGHT }
	
	/// <summary>
	/// Incremented in Awake for each brain that wakes and zeroed by ResetBrain, so it counts brains
	/// created since the last reset.
	/// </summary>
	public static int nCreated = 0;
	/// <summary>
	/// Number of brains that have finished TakeTurn in the current pass; TakeTurn compares it with
	/// EnemyTokens.Count to tell when every enemy has acted, then sets it back to 0.
	/// </summary>
	public static int nCurrent = 0;
	
	// The enemy this neuron is in control of.
	private GameObject goEnemy;
	/// <summary>
	/// Token on the same GameObject, cached in Awake; TakeTurn reads and changes it without null
	/// checks, so the GameObject must carry a Token.
	/// </summary>
	private Token tokEnemy;
	/// <summary>
	/// Shared by every brain: findCommander fills it only while it is null, so the first brain to
	/// run fixes the target for all until ResetBrain clears it. It stays null when there are no
	/// player tokens, and each use in TakeTurn tests for that first.
	/// </summary>
	public static Token tokCommander = null;
	/// <summary>
	/// Most recent target chosen by this brain. TakeTurn does not clear it when a turn starts, so
	/// the lower-HP comparisons in the target scans use the prey from an earlier turn until a new
	/// one is picked; while it is null, every hittable non-turncloak token is appended in list
	/// order.
	/// </summary>
	private Token tokPrey;
	
	// Initialize the numbers of enemies in preparation for a new battle.
	public static bool bEndOfTurn = false;
	
	// Check if the enemy has moved.
	private bool bMoved = false;
	/// <summary>
	/// Set once the token has attacked or used an ability that ends its turn; checked after each
	/// step to break out of the battle loop.
	/// </summary>
	private bool bInitialAttack = false;
	/// <summary>
	/// Part of the battle loop condition. It is set when the token is clamped, after a heal, or
	/// when a pass finds neither an attack nor a move, so the loop stops at its next check.
	/// </summary>
	private bool bCannotAttack = false;
	
	/// <summary>
	/// Clears every static field so a new battle starts with no counted brains, no end-of-turn flag
	/// and no commander; static values are not reset when the instances that used them are
	/// destroyed.
	/// </summary>
	public static void ResetBrain()
	{
		ReptileBrain.nCreated = 0;
		ReptileBrain.nCurrent = 0;
		ReptileBrain.bEndOfTurn = false;
		ReptileBrain.tokCommander = null;
	}
	
	// Called on the creation of a Token. Initializes the GameObject reference and increases localized
	// count of objects.
	void Awake()
	{
		// Awake runs when the instance is created, so tokEnemy is set before InitNeurons can be
		// started on this brain.
		this.tokEnemy = this.GetComponent<Token>();
		ReptileBrain.nCreated ++;
	}
	
	// Find the commander.
	public void findCommander()
	{
		// The search runs only while no commander is stored. The first pass takes the first
		// player-owned token in PlayerTokens whose card has bCommander set, and stops there.
		if (ReptileBrain.tokCommander == null)
		{
			bool bFound = false;
			foreach(Token tokPlayer in TokenManager.Instance.PlayerTokens)
			{
				if (tokPlayer.bPlayerOwned == true)
				{
					if (tokPlayer.BaseCard.bCommander == true)
					{
						ReptileBrain.tokCommander = tokPlayer;
						bFound = true;
						break;
					}
				}
			}
			
			// Single Player support
			if (bFound == false)
			{
				// Fallback when no player-owned commander exists. It starts with index 0 and moves
				// to any later token with strictly higher current HP that is not turncloaked, so
				// ties keep the earlier token. Example: HP 5, 9, 7 picks the 9, because 5 < 9
				// switches and 9 < 7 does not.
				if (TokenManager.Instance.PlayerTokens.Count > 0)
				{
					Token tokBest = (Token)TokenManager.Instance.PlayerTokens[0];
					Token tokCurr = null;
					
					for (int n = 1; n < TokenManager.Instance.PlayerTokens.Count; n ++)
					{
						tokCurr = (Token)TokenManager.Instance.PlayerTokens[n];
						if (tokBest.sCurrHP < tokCurr.sCurrHP)
						{
							if (tokCurr.Turncloak == false)
							{
								tokBest = tokCurr;
							}
						}
					}
					
					if (tokBest.Turncloak == true)
					{
						ReptileBrain.tokCommander = tokCurr;
					}
					else
					{
						ReptileBrain.tokCommander = tokBest;
					}
				}
				else
				{
					// An empty PlayerTokens list leaves the commander null, which the commander
					// branches of TakeTurn test before use.
					ReptileBrain.tokCommander = null;
				}
			}
		}
	}
	
	// First call: Finds the commander token, and has the neuron take its turn.
	public IEnumerator InitNeurons()
	{
		// Runs before the turn so tokCommander is set for the first attack checks; the yield makes
		// whoever started InitNeurons wait for the whole turn.
		this.findCommander();
		// The string form of StartCoroutine finds TakeTurn by name, so renaming that method needs
		// this literal changed too.
		yield return StartCoroutine("TakeTurn");
	}
	
	// The actions performed by the neuron during a turn.
	public IEnumerator TakeTurn()
	{
		// Clears the per-turn flags; a value left from the previous turn would stop the battle
		// loop at once or skip its search blocks.
		bMoved = bInitialAttack = bCannotAttack = false;
		
		// Valid enemy attack targets in area.
		ArrayList arrValidTargets = new ArrayList();
		
		// Valid attack target.
		Token validTarget = null;
		
		// Friendly token to heal after moving.
		Token healTarget = null;
		
		// Wait till it's this enemy's turn.
		while(true)
		{
			// Polls every half second until no token is selected and the game is not paused, then
			// selects this one. Brains waiting here therefore take turns one at a time, each
			// starting after the current token is deselected.
			if (!TokenManager.Instance.goCurrToken && TokenManager.Instance.Paused == false)
			{
				TokenManager.Instance.selectCurrentToken(this.gameObject);
				break;
			}
			else
			{
				yield return new WaitForSeconds(0.5f);
			}
		}
		
		#region Battle
		// Loops while the token may still act: not defending, not yet attacked, not blocked, not
		// kissed and with moves left. Each pass waits half a second first so actions are paced on
		// screen.
		while(tokEnemy.IsDefending == false && tokEnemy.HasAttacked == false &&
			bCannotAttack == false && tokEnemy.Kissed == false && tokEnemy.MovesLeft != 0)
		{
			yield return new WaitForSeconds(0.5f);
			
			// A hacking token hacks at most one piece per pass, in the order headpiece,
			// chestpiece, boots, weapon 1, shield, weapon 2, taking the first present piece not
			// yet hacked. Setting Hacked keeps this block from running again while it stays set.
			// If every piece is hacked or missing, Hacked stays false and the chain finds nothing
			// again on the next pass.
			if (tokEnemy.MovesLeft > 0 && tokEnemy.BaseCard.bHack == true && tokEnemy.Hacked == false)
			{
				if (tokEnemy.Headpiece != null && tokEnemy.Headpiece.bHacked == false)
				{
					tokEnemy.Headpiece.HackItem(-1);
					tokEnemy.Hacked = true;
				}
				else if (tokEnemy.Chestpiece != null && tokEnemy.Chestpiece.bHacked == false)
				{
					tokEnemy.Chestpiece.HackItem(-1);
					tokEnemy.Hacked = true;
				}
				else if (tokEnemy.Boots != null && tokEnemy.Boots.bHacked == false)
				{
					tokEnemy.Boots.HackItem(-1);
					tokEnemy.Hacked = true;
				}
				else if (tokEnemy.Weapon1 != null && tokEnemy.Weapon1.bHacked == false)
				{
					tokEnemy.Weapon1.HackItem(-1);
					tokEnemy.Hacked = true;
				}
				else if (tokEnemy.Shield != null && tokEnemy.Shield.bHacked == false)
				{
					tokEnemy.Shield.HackItem(-1);
					tokEnemy.Hacked = true;
				}
				else if (tokEnemy.Weapon2 != null && tokEnemy.Weapon2.bHacked == false)
				{
					tokEnemy.Weapon2.HackItem(-1);
					tokEnemy.Hacked = true;	
				}
			}
			
			// If the enemy is a healing enemy/is healing.
			if (tokEnemy.BaseCard.bHeal == true || tokEnemy.Heal == true)
			{
				// First, attack if the commander can be hit this turn.
				if (tokEnemy.getAttack() > tokEnemy.BaseCard.sAttackForce + 4)
				{
					// Healers attack only when their current attack exceeds the card's base force
					// by more than 4, so a base of 3 needs an attack of at least 8. The commander
					// is preferred when GridManager reports it attackable.
					if (tokCommander != null &&
						GridManager.Instance.canAttack(tokCommander.Row, tokCommander.Col) == true)
					{
						tokPrey = tokCommander;
						
						// With at least two moves left, an adjacent ally is healed for two moves
						// before the attack, using the same two-loop choice as the heal block
						// further down.
						if (tokEnemy.MovesLeft > 1)
						{
							int nFreeze = -1;
							bool bValid = false;
							Token tokTarget = null;

							// The first loop stops at the first adjacent enemy-side token that is
							// hurt or has a turncloak, kiss, slick or cooking flag. The increment
							// before break makes the second loop start just after it; for example,
							// a match at index 2 sets nFreeze to 3. With no match the loop leaves
							// nFreeze equal to Count, so the second loop does nothing and bValid
							// stays false.
							for (nFreeze = 0; nFreeze < TokenManager.Instance.EnemyTokens.Count; nFreeze ++)
							{
								tokTarget = (Token)TokenManager.Instance.EnemyTokens[nFreeze];
								if (TokenManager.Instance.AdjacentCheck(tokEnemy.Row, tokEnemy.Col, tokEnemy.bAttackAnyDir,
									tokTarget.Row, tokTarget.Col, -1) == true &&
									(tokTarget.sCurrHP < tokTarget.getMaxHP() || tokTarget.Turncloak == true ||
									tokTarget.Kissed == true || tokTarget.Slicked == true || tokTarget.Cooking == true))
								{
									nFreeze ++;
									bValid = true;
									break;
								}
							}

							if (nFreeze > 0)
							{
								Token tokFreeze;
								// A later adjacent token replaces the pick when its HP is lower
								// than the pick's, when the pick is this healer itself, or when it
								// has turncloak, kiss or qualifying slick flags. Each match
								// replaces the pick in turn, so list order decides among several
								// candidates.
								for (int n = nFreeze; n < TokenManager.Instance.EnemyTokens.Count; n ++)
								{
									tokFreeze = (Token)TokenManager.Instance.EnemyTokens[n];
									if (TokenManager.Instance.AdjacentCheck(tokEnemy.Row, tokEnemy.Col, tokEnemy.bAttackAnyDir,
											tokFreeze.Row, tokFreeze.Col, -1) == true &&
												(tokFreeze.sCurrHP < tokTarget.sCurrHP || tokTarget.gameObject == tokEnemy.gameObject ||
												tokFreeze.Turncloak == true || tokFreeze.Kissed == true || (tokFreeze.Slicked == true &&
												(tokTarget.Turncloak == false || tokTarget.Kissed == false))))
									{
										tokTarget = tokFreeze;
										bValid = true;
									}
								}
							}

							if (bValid == true)
							{	
								// healToken receives 0.25f, MovesLeft drops by 2, and
								// refreshSquares redraws the grid after the change.
								tokTarget.healToken(0.25f);
								tokEnemy.MovesLeft -= 2;
								GridManager.Instance.refreshSquares();
							}
						}

						// FrontFlipTarget is set before attackToken. Marking the token as having
						// attacked and breaking out of the battle loop ends the turn.
						tokEnemy.FrontFlipTarget = tokPrey;
						tokEnemy.attackToken(tokCommander, false, false);
						tokEnemy.AttackedOrDefended(true);
						this.bInitialAttack = true;
						break;
					}
					else
					{
						// No commander in reach, so the candidate list is built. A flying target
						// counts as hittable only when this token flies or either weapon has
						// bFlyingWeapon or the subtype "Range". A hittable, non-turncloak token
						// with less HP than the current prey is put first and ends the scan; other
						// hittable non-turncloak tokens are appended. The list is not cleared
						// between passes, so entries from earlier passes stay in it.
						foreach (Token tokTarget in TokenManager.Instance.PlayerTokens)
						{
							bool bCanHitFlier = false;
							
							if (tokTarget.bCanFly == false || (tokTarget.bCanFly == true &&
								(tokEnemy.bCanFly == true || (tokEnemy.Weapon1 != null && 
								(tokEnemy.Weapon1.EquippedCard.bFlyingWeapon == true || tokEnemy.Weapon1.EquippedCard.csWeaponSubType.Equals("Range"))) ||
								(tokEnemy.Weapon2 != null && (tokEnemy.Weapon2.EquippedCard.bFlyingWeapon == true ||
								tokEnemy.Weapon2.EquippedCard.csWeaponSubType.Equals("Range"))))))
							{
								bCanHitFlier = true;
							}
							
							if (tokPrey != null && tokTarget.sCurrHP < tokPrey.sCurrHP && tokTarget.Turncloak == false)
							{
								if (bCanHitFlier == true)
								{
									// Inserting at index 0 makes this weaker target the first one
									// tried in the attack loop below.
									arrValidTargets.Insert(0, tokTarget);
									break;
								}
							}
							else
							{
								if (tokTarget.Turncloak == false && bCanHitFlier == true)
								{
									arrValidTargets.Add(tokTarget);
								}
							}
						}
						
						// Attacks the first listed target GridManager reports attackable, after
						// the same optional heal; the break inside only leaves this foreach.
						foreach(Token tokTarget in arrValidTargets)
						{
							if (GridManager.Instance.canAttack(tokTarget.Row, tokTarget.Col) == true)
							{
								tokPrey = tokTarget;

								if (tokEnemy.MovesLeft > 1)
								{
									int nFreeze = -1;
									bool bValid = false;
									Token tokAlly = null;

									for (nFreeze = 0; nFreeze < TokenManager.Instance.EnemyTokens.Count; nFreeze ++)
									{
										tokAlly = (Token)TokenManager.Instance.EnemyTokens[nFreeze];
										if (TokenManager.Instance.AdjacentCheck(tokEnemy.Row, tokEnemy.Col, tokEnemy.bAttackAnyDir,
											tokAlly.Row, tokAlly.Col, -1) == true &&
											(tokAlly.sCurrHP < tokAlly.getMaxHP() || tokAlly.Turncloak == true ||
											tokAlly.Kissed == true || tokAlly.Slicked == true || tokAlly.Cooking == true))
										{
											nFreeze ++;
											bValid = true;
											break;
										}
									}

									if (nFreeze > 0)
									{
										Token tokFreeze;
										for (int n = nFreeze; n < TokenManager.Instance.EnemyTokens.Count; n ++)
										{
											tokFreeze = (Token)TokenManager.Instance.EnemyTokens[n];
											if (TokenManager.Instance.AdjacentCheck(tokEnemy.Row, tokEnemy.Col, tokEnemy.bAttackAnyDir,
													tokFreeze.Row, tokFreeze.Col, -1) == true &&
													(tokFreeze.sCurrHP < tokAlly.sCurrHP || tokAlly.gameObject == tokEnemy.gameObject ||
													tokFreeze.Turncloak == true || tokFreeze.Kissed == true || (tokFreeze.Slicked == true &&
													(tokAlly.Turncloak == false || tokAlly.Kissed == false))))
											{
												tokAlly = tokFreeze;
												bValid = true;
											}
										}
									}

									if (bValid == true)
									{	
										tokAlly.healToken(0.25f);
										tokEnemy.MovesLeft -= 2;
										GridManager.Instance.refreshSquares();
									}
								}

								tokEnemy.FrontFlipTarget = tokTarget;
								tokEnemy.attackToken(tokTarget, false, false);
								tokEnemy.AttackedOrDefended(true);
								this.bInitialAttack = true;
								break;
							}
						}
						
						// The foreach break does not leave the battle loop, so this check does it
						// once an attack was made.
						if (this.bInitialAttack == true)
						{
							break;
						}
					}
				}
				
				// If the heal enemy can't attack this turn, heal itself first or
				// sacrifice health to heal friendly tokens.
				if (TokenManager.Instance.EnemyTokens.Count != 1)
				{
					bool bHealed = false;
					bool bValid = false;

					// Same adjacent-heal choice as above, but here a heal sets bCannotAttack, so
					// the loop condition stops further passes after this one.
					if (tokEnemy.MovesLeft > 1)
					{
						int nFreeze = -1;
						Token tokInitial = null;
						
						for (nFreeze = 0; nFreeze < TokenManager.Instance.EnemyTokens.Count; nFreeze ++)
						{
							tokInitial = (Token)TokenManager.Instance.EnemyTokens[nFreeze];
							if (TokenManager.Instance.AdjacentCheck(tokEnemy.Row, tokEnemy.Col, tokEnemy.bAttackAnyDir,
								tokInitial.Row, tokInitial.Col, -1) == true &&
								(tokInitial.sCurrHP < tokInitial.getMaxHP() || tokInitial.Turncloak == true ||
								tokInitial.Kissed == true || tokInitial.Slicked == true || tokInitial.Cooking == true))
							{
								nFreeze ++;
								bValid = true;
								break;
							}
						}

						if (nFreeze > 0)
						{
							Token tokFreeze;
							for (int n = nFreeze; n < TokenManager.Instance.EnemyTokens.Count; n ++)
							{
								tokFreeze = (Token)TokenManager.Instance.EnemyTokens[n];
								if (TokenManager.Instance.AdjacentCheck(tokEnemy.Row, tokEnemy.Col, tokEnemy.bAttackAnyDir,
										tokFreeze.Row, tokFreeze.Col, -1) == true &&
										(tokFreeze.sCurrHP < tokInitial.sCurrHP || tokInitial.gameObject == tokEnemy.gameObject ||
										tokFreeze.Turncloak == true || tokFreeze.Kissed == true || (tokFreeze.Slicked == true &&
										(tokInitial.Turncloak == false || tokInitial.Kissed == false))))
								{
									tokInitial = tokFreeze;
									bValid = true;
								}
							}
						}

						if (bValid == true)
						{	
							tokInitial.healToken(0.25f);
							tokEnemy.MovesLeft -= 2;
							GridManager.Instance.refreshSquares();
							bCannotAttack = true;
							bHealed = true;
						}
					}

					// Without a heal, the brain walks next to the ally most in need. Starting from
					// index 0, a later token replaces the pick when its HP is lower, when the pick
					// is this healer, or when it carries turncloak, kiss or qualifying slick
					// flags.
					if (TokenManager.Instance.EnemyTokens.Count != 1 &&
						bHealed == false)
					{
						Token tokInitial = (Token)TokenManager.Instance.EnemyTokens[0];
						Token tokNext = null;

						for (int n = 1; n < TokenManager.Instance.EnemyTokens.Count; n ++)
						{
							tokNext = (Token)TokenManager.Instance.EnemyTokens[n];
							if (tokNext.sCurrHP < tokInitial.sCurrHP || tokInitial.gameObject == tokEnemy.gameObject ||
								tokNext.Turncloak == true || tokNext.Kissed == true || (tokNext.Slicked == true &&
								(tokInitial.Turncloak == false || tokInitial.Kissed == false)))
							{
								tokInitial = tokNext;
							}
						}
						
						int nRow = -1;
						int nCol = -1;
						int nBestRow = -1;
						int nBestCol = -1;
						int nMovesTaken = -1;
						// nBestMoves starts one above MovesLeft, so only a tile whose PathwayCount
						// does not exceed MovesLeft can win. With 3 moves it starts at 4: a tile
						// counted 4 is rejected and one counted 3 is taken.
						int nBestMoves = tokEnemy.MovesLeft + 1;
						
						// For tokens that cannot attack in any direction, no neighbour is
						// examined, so nBestRow stays -1 and no walk happens.
						if (tokEnemy.bAttackAnyDir == false)
						{
							// 0 or 1 not diagonals
						}
						else
						{
							// Downleft.
							if (tokInitial.Row + 1 >= 0 && tokInitial.Row + 1 < 7 &&
								tokInitial.Col + 1 >= 0 && tokInitial.Col + 1 < 9 &&
								GridManager.Instance.canMove(tokInitial.Row + 1, tokInitial.Col + 1))
							{
								// Each neighbour is bounds-checked against rows 0 to 6 and columns
								// 0 to 8 before canMove is asked. The strict less-than keeps the
								// earlier direction on equal counts, so the order of these blocks
								// is the tie-break.
								nRow = tokInitial.Row + 1;
								nCol = tokInitial.Col + 1;
								nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
								
								if (nMovesTaken < nBestMoves)
								{
									nBestMoves = nMovesTaken;
									nBestRow = nRow;
									nBestCol = nCol;
								}
							}

							// Upleft.
							if (tokInitial.Row - 1 >= 0 && tokInitial.Row - 1 < 7 &&
								tokInitial.Col - 1 >= 0 && tokInitial.Col - 1 < 9 &&
								GridManager.Instance.canMove(tokInitial.Row - 1, tokInitial.Col - 1))
							{
								nRow = tokInitial.Row - 1;
								nCol = tokInitial.Col - 1;
								nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
								
								if (nMovesTaken < nBestMoves)
								{
									nBestMoves = nMovesTaken;
									nBestRow = nRow;
									nBestCol = nCol;
								}
							}

							// Downright.
							if (tokInitial.Row + 1 >= 0 && tokInitial.Row + 1 < 7 &&
								tokInitial.Col - 1 >= 0 && tokInitial.Col - 1 < 9 &&
								GridManager.Instance.canMove(tokInitial.Row + 1, tokInitial.Col - 1))
							{
								nRow = tokInitial.Row + 1;
								nCol = tokInitial.Col - 1;
								nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
								
								if (nMovesTaken < nBestMoves)
								{
									nBestMoves = nMovesTaken;
									nBestRow = nRow;
									nBestCol = nCol;
								}
							}

							// Upright.
							if (tokInitial.Row - 1 >= 0 && tokInitial.Row - 1 < 7 &&
								tokInitial.Col + 1 >= 0 && tokInitial.Col + 1 < 9 &&
								GridManager.Instance.canMove(tokInitial.Row - 1, tokInitial.Col + 1))
							{
								nRow = tokInitial.Row - 1;
								nCol = tokInitial.Col + 1;
								nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
								
								if (nMovesTaken < nBestMoves)
								{
									nBestMoves = nMovesTaken;
									nBestRow = nRow;
									nBestCol = nCol;
								}
							}

							// Down.
							if (tokInitial.Row + 1 >= 0 && tokInitial.Row + 1 < 7 &&
								GridManager.Instance.canMove(tokInitial.Row + 1, tokInitial.Col))
							{
								nRow = tokInitial.Row + 1;
								nCol = tokInitial.Col;
								nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
								
								if (nMovesTaken < nBestMoves)
								{
									nBestMoves = nMovesTaken;
									nBestRow = nRow;
									nBestCol = nCol;
								}
							}

							// Up.
							if (tokInitial.Row - 1 >= 0 && tokInitial.Row - 1 < 7 &&
								GridManager.Instance.canMove(tokInitial.Row - 1, tokInitial.Col))
							{
								nRow = tokInitial.Row - 1;
								nCol = tokInitial.Col;
								nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
								
								if (nMovesTaken < nBestMoves)
								{
									nBestMoves = nMovesTaken;
									nBestRow = nRow;
									nBestCol = nCol;
								}
							}

							// Right.
							if (tokInitial.Col - 1 >= 0 && tokInitial.Col - 1 < 9 &&
								GridManager.Instance.canMove(tokInitial.Row, tokInitial.Col - 1))
							{
								nRow = tokInitial.Row;
								nCol = tokInitial.Col - 1;
								nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
								
								if (nMovesTaken < nBestMoves)
								{
									nBestMoves = nMovesTaken;
									nBestRow = nRow;
									nBestCol = nCol;
								}
							}

							// Left.
							if (tokInitial.Col + 1 >= 0 && tokInitial.Col + 1 < 9 &&
								GridManager.Instance.canMove(tokInitial.Row, tokInitial.Col + 1))
							{
								nRow = tokInitial.Row;
								nCol = tokInitial.Col + 1;
								nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
								
								if (nMovesTaken < nBestMoves)
								{
									nBestMoves = nMovesTaken;
									nBestRow = nRow;
									nBestCol = nCol;
								}
							}
						}

						// A destination was found. The ally is remembered in healTarget so the
						// block after the battle steps can heal it once the walk ends, and DestRow
						// and DestCol are set before traversePath starts.
						if (nBestRow != -1 && nBestCol != -1)
						{
							healTarget = tokInitial;
							// The destination fields are short, so the grid coordinates are
							// narrowed here.
							tokEnemy.DestRow = (short)nBestRow;
							tokEnemy.DestCol = (short)nBestCol;

							if (nMovesTaken != 17)
							{
								bMoved = true;
								// Waits for the walk to finish; the heal after moving is made below.
								yield return StartCoroutine(GridManager.Instance.traversePath(nBestRow, nBestCol));
							}
						}
					}
				}
			
				// A clamped token sets bCannotAttack, so the battle loop stops after this pass.
				if (tokEnemy.Clamped == true)
				{
					bCannotAttack = true;
				}
			}
			
			// Attack enemy if ready.
			if (tokEnemy.BaseCard.bSpringLoad || tokEnemy.BaseCard.bPrecision ||
				tokEnemy.BaseCard.bLivenUp || (tokEnemy.BaseCard.bCommander == true &&
				InputManager.Instance.GameType == 1))
			{
				// Tokens with Spring Load, Precision or Liven Up, and commanders in game type 1,
				// attack only when their attack is above the base force. A commander in game type
				// 1 also qualifies with an attack above twice the base, or with Weapon 1 plus any
				// other piece. Example: a base of 4 with an attack of 5 passes the first test.
				if (tokEnemy.getAttack() > tokEnemy.BaseCard.sAttackForce ||
					(tokEnemy.BaseCard.bCommander == true && InputManager.Instance.GameType == 1 &&
					 (tokEnemy.getAttack() > tokEnemy.BaseCard.sAttackForce * 2 ||
					 (tokEnemy.Weapon1 != null && (tokEnemy.Weapon2 != null || tokEnemy.Headpiece != null ||
					  tokEnemy.Chestpiece != null || tokEnemy.Boots != null || tokEnemy.Shield != null)))))
				{
					// Same order as the healer branch: the commander first when attackable, then
					// the candidate list.
					if (tokCommander != null &&
						GridManager.Instance.canAttack(tokCommander.Row, tokCommander.Col) == true)
					{
						tokPrey = tokCommander;
						
						// Liven Up is chosen when two or more moves remain, the card has it, and
						// FriendFinder reports at least one friend in its area; the attack still
						// follows.
						if (tokEnemy.MovesLeft > 1 && TokenManager.Instance.FriendFinder((int)TokenManager.aoeType.LIVEN_UP, tokEnemy.Row, tokEnemy.Col,
							false, 0) > 0 && tokEnemy.BaseCard.bLivenUp == true)
						{
							tokEnemy.selectAbility("*Liven Up*");
						}
						
						// Pressure needs more than one move, at least half health, no active
						// pressurized state, and the ability on the card or on a weapon. It uses
						// all moves and ends the turn without calling attackToken.
						if (tokEnemy.MovesLeft > 1 && tokEnemy.HealthRatio() >= 0.5f && tokEnemy.Pressurized == false &&
							(tokEnemy.BaseCard.bPressure == true || (tokEnemy.Weapon1 != null &&
							tokEnemy.Weapon1.EquippedCard.bPressure == true) || (tokEnemy.Weapon2 != null &&
							tokEnemy.Weapon2.EquippedCard.bPressure == true)))
						{
							tokEnemy.selectAbility("*Pressure*");
							// Zeroing MovesLeft also makes the loop condition fail, in addition to
							// the break.
							tokEnemy.MovesLeft = 0;
							tokEnemy.AttackedOrDefended(true);
							this.bInitialAttack = true;
							break;
						}
						
						// Cognition needs three moves, a target that would survive this token's
						// attack, and no protection flags on the target. It spends the moves,
						// calls TurnSides(1, 0) on the prey, and starts the prey's own brain, so
						// the prey must carry a ReptileBrain.
						if (tokEnemy.MovesLeft > 2 && tokPrey.sCurrHP > tokEnemy.getAttack() &&
							tokPrey.Turncloak == false && tokEnemy.BaseCard.bCognition == true &&
							tokPrey.ProBoth == false && tokPrey.ProNegative == false && tokPrey.Turncloak == false)
						{
							// MovesMade is set to 3 before MovesLeft is zeroed, so the three-move
							// cost is recorded even though every remaining move is dropped.
							tokEnemy.MovesLeft -= 3;
							tokEnemy.MovesMade = 3;
							tokPrey.TurnSides(1, 0);
							tokEnemy.MovesLeft = 0;
							tokEnemy.AttackedOrDefended(true);
							// This StartCoroutine is not awaited. The prey's TakeTurn sits in its
							// polling loop until no token is selected, which happens after this
							// turn ends.
							StartCoroutine(tokPrey.GetComponent<ReptileBrain>().InitNeurons());
							tokEnemy.AttackedOrDefended(true);
							this.bInitialAttack = true;
							break;
						}
						
						// Kiss needs three moves, a surviving target that is not already kissed,
						// and no protection on the target. TurnSides(1, 1) is applied and the
						// normal attack still follows.
						if (tokEnemy.MovesLeft > 2 && tokPrey.sCurrHP > tokEnemy.getAttack() &&
							tokPrey.Kissed == false && tokEnemy.BaseCard.bKiss == true &&
							tokPrey.ProBoth == false && tokPrey.ProNegative == false)
						{
							tokPrey.TurnSides(1, 1);
							tokEnemy.MovesLeft -= 3;
							tokEnemy.MovesMade = 3;
						}
						
						tokEnemy.FrontFlipTarget = tokPrey;
						tokEnemy.attackToken(tokCommander, false, false);
						tokEnemy.AttackedOrDefended(true);
						this.bInitialAttack = true;
						break;
					}
					else
					{
						// Same candidate-list building as in the healer branch, adding to the list
						// already filled this turn.
						foreach (Token tokTarget in TokenManager.Instance.PlayerTokens)
						{
							bool bCanHitFlier = false;
							
							if (tokTarget.bCanFly == false || (tokTarget.bCanFly == true && 
								(tokEnemy.bCanFly == true || (tokEnemy.Weapon1 != null && 
								(tokEnemy.Weapon1.EquippedCard.bFlyingWeapon == true || tokEnemy.Weapon1.EquippedCard.csWeaponSubType.Equals("Range"))) ||
								(tokEnemy.Weapon2 != null && (tokEnemy.Weapon2.EquippedCard.bFlyingWeapon == true ||
								tokEnemy.Weapon2.EquippedCard.csWeaponSubType.Equals("Range"))))))
							{
								bCanHitFlier = true;
							}
							
							if (tokPrey != null && tokTarget.sCurrHP < tokPrey.sCurrHP && tokTarget.Turncloak == false)
							{
								if (bCanHitFlier == true)
								{
									arrValidTargets.Insert(0, tokTarget);
									break;
								}
							}
							else if (tokTarget.Turncloak == false && bCanHitFlier == true)
							{
								arrValidTargets.Add(tokTarget);
							}
						}
						
						// The first attackable entry is hit after Liven Up, Pressure, Cognition
						// and Kiss are tried in that order.
						foreach(Token tokTarget in arrValidTargets)
						{
							if (GridManager.Instance.canAttack(tokTarget.Row, tokTarget.Col) == true)
							{
								tokPrey = tokTarget;

								if (tokEnemy.MovesLeft > 1 && TokenManager.Instance.FriendFinder((int)TokenManager.aoeType.LIVEN_UP, tokEnemy.Row, tokEnemy.Col,
									false, 0) > 0 && tokEnemy.BaseCard.bLivenUp == true)
								{
									tokEnemy.selectAbility("*Liven Up*");
								}
								
								if (tokEnemy.MovesLeft > 1 && tokEnemy.HealthRatio() >= 0.5f && tokEnemy.Pressurized == false &&
									(tokEnemy.BaseCard.bPressure == true || (tokEnemy.Weapon1 != null &&
									tokEnemy.Weapon1.EquippedCard.bPressure == true) || (tokEnemy.Weapon2 != null &&
									tokEnemy.Weapon2.EquippedCard.bPressure == true)))
								{
									tokEnemy.selectAbility("*Pressure*");
									tokEnemy.MovesLeft = 0;
									tokEnemy.AttackedOrDefended(true);
									this.bInitialAttack = true;
									break;
								}
								
								if (tokEnemy.MovesLeft > 2 && tokPrey.sCurrHP > tokEnemy.getAttack() &&
									tokPrey.Turncloak == false && tokEnemy.BaseCard.bCognition == true &&
									tokPrey.ProBoth == false && tokPrey.ProNegative == false && tokPrey.Turncloak == false)
								{
									tokEnemy.MovesLeft -= 3;
									tokEnemy.MovesMade = 3;
									tokPrey.TurnSides(1, 0);
									tokEnemy.MovesLeft = 0;
									tokEnemy.AttackedOrDefended(true);
									StartCoroutine(tokPrey.GetComponent<ReptileBrain>().InitNeurons());
									tokEnemy.AttackedOrDefended(true);
									this.bInitialAttack = true;
									break;
								}
								
								if (tokEnemy.MovesLeft > 2 && tokPrey.sCurrHP > tokEnemy.getAttack() &&
									tokPrey.Kissed == false && tokEnemy.BaseCard.bKiss == true &&
									tokPrey.ProBoth == false && tokPrey.ProNegative == false)
								{
									tokPrey.TurnSides(1, 1);
									tokEnemy.MovesLeft -= 3;
									tokEnemy.MovesMade = 3;
								}

								tokEnemy.FrontFlipTarget = tokTarget;
								tokEnemy.attackToken(tokTarget, false, false);
								tokEnemy.AttackedOrDefended(true);
								this.bInitialAttack = true;
								break;
							}
						}
						
						if (this.bInitialAttack == true)
						{
							break;
						}
					}
				}
				
				// No attack was made. Unless this is the only enemy or it is clamped, the token
				// moves beside the ally with the highest getAttack, skipping itself. Example with
				// attacks 6 (this token), 4 and 8: index 0 is replaced by the 4 because it is this
				// token, then 4 < 8 picks the 8.
				if (TokenManager.Instance.EnemyTokens.Count != 1 &&
					tokEnemy.Clamped == false)
				{
					Token tokInitial = (Token)TokenManager.Instance.EnemyTokens[0];
					Token tokNext = null;
				
					for (int n = 1; n < TokenManager.Instance.EnemyTokens.Count; n ++)
					{
						tokNext = (Token)TokenManager.Instance.EnemyTokens[n];
						if (tokInitial.getAttack() < tokNext.getAttack() || tokInitial.gameObject == tokEnemy.gameObject)
						{
							tokInitial = tokNext;
						}
					}
					
					// Already next to that ally: if no moves have been spent, shown by
					// getMovement(true) still equalling MovesLeft, the token defends. Either way,
					// the break ends the battle loop.
					if (TokenManager.Instance.AdjacentCheck(tokEnemy.Row, tokEnemy.Col,
						tokEnemy.bAttackAnyDir, tokInitial.Row, tokInitial.Col, -1) == true)
					{
						if (tokEnemy.getMovement(true) == tokEnemy.MovesLeft)
						{
							if (tokEnemy.MovesLeft > 1 && TokenManager.Instance.FriendFinder((int)TokenManager.aoeType.LIVEN_UP, tokEnemy.Row, tokEnemy.Col,
								false, 0) > 0 && tokEnemy.BaseCard.bLivenUp == true)
							{
								tokEnemy.selectAbility("*Liven Up*");
							}
							
							tokEnemy.AttackedOrDefended(false);
							// Needs a sprite named after the card with the "_Greyscale" suffix in
							// the tk2dSprite's collection. Clearing OriginRow and OriginCol and
							// zeroing MovesLeft leaves nothing more for this turn.
							this.GetComponent<tk2dSprite>().SetSprite(tokEnemy.BaseCard.csName + "_Greyscale");
							tokEnemy.OriginRow = tokEnemy.OriginCol = -1;
							tokEnemy.MovesLeft = 0;
							// Volume is SFXVolume divided by 10, so a setting of 7 plays at 0.7;
							// the clip is loaded from Resources by path.
							AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Gear Wind") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
						}
						
						break;
					}
					else
					{
						// Otherwise the token walks to the cheapest free tile beside the ally,
						// using the same neighbour search as the healer. The break after the walk
						// ends the battle loop, so no attack follows this walk.
						int nRow = -1;
						int nCol = -1;
						int nBestRow = -1;
						int nBestCol = -1;
						int nMovesTaken = -1;
						int nBestMoves = tokEnemy.MovesLeft + 1;
						
						if (tokEnemy.bAttackAnyDir == false)
						{
							// 0 or 1 not diagonals
						}
						else
						{
							// Downleft.
							if (tokInitial.Row + 1 >= 0 && tokInitial.Row + 1 < 7 &&
								tokInitial.Col + 1 >= 0 && tokInitial.Col + 1 < 9 &&
								GridManager.Instance.canMove(tokInitial.Row + 1, tokInitial.Col + 1))
							{
								nRow = tokInitial.Row + 1;
								nCol = tokInitial.Col + 1;
								nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
								
								if (nMovesTaken < nBestMoves)
								{
									nBestMoves = nMovesTaken;
									nBestRow = nRow;
									nBestCol = nCol;
								}
							}
							
							// Upleft.
							if (tokInitial.Row - 1 >= 0 && tokInitial.Row - 1 < 7 &&
								tokInitial.Col - 1 >= 0 && tokInitial.Col - 1 < 9 &&
								GridManager.Instance.canMove(tokInitial.Row - 1, tokInitial.Col - 1))
							{
								nRow = tokInitial.Row - 1;
								nCol = tokInitial.Col - 1;
								nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
								
								if (nMovesTaken < nBestMoves)
								{
									nBestMoves = nMovesTaken;
									nBestRow = nRow;
									nBestCol = nCol;
								}
							}
							
							// Downright.
							if (tokInitial.Row + 1 >= 0 && tokInitial.Row + 1 < 7 &&
								tokInitial.Col - 1 >= 0 && tokInitial.Col - 1 < 9 &&
								GridManager.Instance.canMove(tokInitial.Row + 1, tokInitial.Col - 1))
							{
								nRow = tokInitial.Row + 1;
								nCol = tokInitial.Col - 1;
								nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
								
								if (nMovesTaken < nBestMoves)
								{
									nBestMoves = nMovesTaken;
									nBestRow = nRow;
									nBestCol = nCol;
								}
							}
							
							// Upright.
							if (tokInitial.Row - 1 >= 0 && tokInitial.Row - 1 < 7 &&
								tokInitial.Col + 1 >= 0 && tokInitial.Col + 1 < 9 &&
								GridManager.Instance.canMove(tokInitial.Row - 1, tokInitial.Col + 1))
							{
								nRow = tokInitial.Row - 1;
								nCol = tokInitial.Col + 1;
								nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
								
								if (nMovesTaken < nBestMoves)
								{
									nBestMoves = nMovesTaken;
									nBestRow = nRow;
									nBestCol = nCol;
								}
							}
							
							// Down.
							if (tokInitial.Row + 1 >= 0 && tokInitial.Row + 1 < 7 &&
								GridManager.Instance.canMove(tokInitial.Row + 1, tokInitial.Col))
							{
								nRow = tokInitial.Row + 1;
								nCol = tokInitial.Col;
								nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
								
								if (nMovesTaken < nBestMoves)
								{
									nBestMoves = nMovesTaken;
									nBestRow = nRow;
									nBestCol = nCol;
								}
							}
							
							// Up.
							if (tokInitial.Row - 1 >= 0 && tokInitial.Row - 1 < 7 &&
								GridManager.Instance.canMove(tokInitial.Row - 1, tokInitial.Col))
							{
								nRow = tokInitial.Row - 1;
								nCol = tokInitial.Col;
								nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
								
								if (nMovesTaken < nBestMoves)
								{
									nBestMoves = nMovesTaken;
									nBestRow = nRow;
									nBestCol = nCol;
								}
							}
							
							// Right.
							if (tokInitial.Col - 1 >= 0 && tokInitial.Col - 1 < 9 &&
								GridManager.Instance.canMove(tokInitial.Row, tokInitial.Col - 1))
							{
								nRow = tokInitial.Row;
								nCol = tokInitial.Col - 1;
								nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
								
								if (nMovesTaken < nBestMoves)
								{
									nBestMoves = nMovesTaken;
									nBestRow = nRow;
									nBestCol = nCol;
								}
							}
							 
							// Left.
							if (tokInitial.Col + 1 >= 0 && tokInitial.Col + 1 < 9 &&
								GridManager.Instance.canMove(tokInitial.Row, tokInitial.Col + 1))
							{
								nRow = tokInitial.Row;
								nCol = tokInitial.Col + 1;
								nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
								
								if (nMovesTaken < nBestMoves)
								{
									nBestMoves = nMovesTaken;
									nBestRow = nRow;
									nBestCol = nCol;
								}
							}
						}
						
						if (nBestRow != -1 && nBestCol != -1)
						{
							tokEnemy.DestRow = (short)nBestRow;
							tokEnemy.DestCol = (short)nBestCol;
							
							if (nMovesTaken != 17)
							{
								bMoved = true;
								yield return StartCoroutine(GridManager.Instance.traversePath(nBestRow, nBestCol));
								break;
							}
						}
					}
				}
			
				if (tokEnemy.Clamped == true)
				{
					bCannotAttack = true;
				}
			}
			
			// Did not find enemy in immediate attack range, so search for supremo targets.
			if (bInitialAttack == false && bMoved == false)
			{
				// Considers only player tokens standing on squares GridManager marks T_ATTACK. A
				// non-turncloak commander is attacked at once when attackable and hittable;
				// otherwise it is put first in the list. Another token weaker than the current
				// prey is put first. Each of those ends the scan, and the remaining hittable
				// non-turncloak tokens are appended.
				foreach (Token tokTarget in TokenManager.Instance.PlayerTokens)
				{
					bool bCanHitFlier = false;
							
					if (tokTarget.bCanFly == false || (tokTarget.bCanFly == true && 
						(tokEnemy.bCanFly == true || (tokEnemy.Weapon1 != null && 
						(tokEnemy.Weapon1.EquippedCard.bFlyingWeapon == true || tokEnemy.Weapon1.EquippedCard.csWeaponSubType.Equals("Range"))) ||
						(tokEnemy.Weapon2 != null && (tokEnemy.Weapon2.EquippedCard.bFlyingWeapon == true ||
						tokEnemy.Weapon2.EquippedCard.csWeaponSubType.Equals("Range"))))))
					{
						bCanHitFlier = true;
					}
					
					if (GridManager.Instance.getGridSquare(tokTarget.Row, tokTarget.Col) == (int)GridManager.gridType.T_ATTACK)
					{
						if (tokTarget.BaseCard.bCommander == true && tokTarget.Turncloak == false)
						{
							if (GridManager.Instance.canAttack(tokTarget.Row, tokTarget.Col) == true && bCanHitFlier == true)
							{
								tokPrey = tokTarget;

								if (tokEnemy.MovesLeft > 1 && tokEnemy.HealthRatio() >= 0.5f && tokEnemy.Pressurized == false &&
									(tokEnemy.BaseCard.bPressure == true || (tokEnemy.Weapon1 != null &&
									tokEnemy.Weapon1.EquippedCard.bPressure == true) || (tokEnemy.Weapon2 != null &&
									tokEnemy.Weapon2.EquippedCard.bPressure == true)))
								{
									tokEnemy.selectAbility("*Pressure*");
									tokEnemy.MovesLeft = 0;
									tokEnemy.AttackedOrDefended(true);
									this.bInitialAttack = true;
									break;
								}
								
								if (tokEnemy.MovesLeft > 2 && tokPrey.sCurrHP > tokEnemy.getAttack() &&
									tokPrey.Turncloak == false && tokEnemy.BaseCard.bCognition == true &&
									tokPrey.ProBoth == false && tokPrey.ProNegative == false && tokPrey.Turncloak == false)
								{
									tokEnemy.MovesLeft -= 3;
									tokEnemy.MovesMade = 3;
									tokPrey.TurnSides(1, 0);
									tokEnemy.MovesLeft = 0;
									tokEnemy.AttackedOrDefended(true);
									StartCoroutine(tokPrey.GetComponent<ReptileBrain>().InitNeurons());
									tokEnemy.AttackedOrDefended(true);
									this.bInitialAttack = true;
									break;
								}
								
								if (tokEnemy.MovesLeft > 2 && tokPrey.sCurrHP > tokEnemy.getAttack() &&
									tokPrey.Kissed == false && tokEnemy.BaseCard.bKiss == true &&
									tokPrey.ProBoth == false && tokPrey.ProNegative == false)
								{
									tokPrey.TurnSides(1, 1);
									tokEnemy.MovesLeft -= 3;
									tokEnemy.MovesMade = 3;
								}

								// Fortify is only selected while it is not already active and a
								// move remains to pay for it.
								if (tokEnemy.MovesLeft > 1 && tokEnemy.BaseCard.bFortify == true &&
									tokEnemy.IsAbilityActive((int)Ability.enAbility.FORTIFY) == false)
								{
									tokEnemy.selectAbility("*Fortify*");
								}

								tokEnemy.FrontFlipTarget = tokTarget;
								tokEnemy.attackToken(tokTarget, false, false);
								tokEnemy.AttackedOrDefended(true);
								this.bInitialAttack = true;
								// This break leaves only the foreach; bInitialAttack then skips
								// the later searches, and the check at the end of the pass ends
								// the loop.
								break;
							}
							else if (tokTarget.Turncloak == false && bCanHitFlier == true)
							{
								// A hittable commander that cannot be attacked from here goes to
								// the front, so the walk search below tries it first.
								arrValidTargets.Insert(0, tokTarget);
								break;
							}
						}
						else if (tokPrey != null && tokTarget.sCurrHP < tokPrey.sCurrHP && tokTarget.Turncloak == false)
						{
							if (bCanHitFlier == true)
							{
								arrValidTargets.Insert(0, tokTarget);
								break;
							}
						}
						else if (tokTarget.Turncloak == false && bCanHitFlier == true)
						{
							arrValidTargets.Add(tokTarget);
						}
					}
				}
			}
			
			// Did not find in razor-sharp attack range, so look for enemy that can be razor-sharp attacked this turn.
			if (bInitialAttack == false && bMoved == false && tokEnemy.Clamped == false)
			{
				// Walks toward the first list entry that has a reachable tile from which it can be
				// hit. nBestMoves starts one above MovesLeft and is shared by every entry, so a
				// later entry must beat the best count already found for earlier ones.
				int nRow = -1;
				int nCol = -1;
				int nBestRow = -1;
				int nBestCol = -1;
				int nMovesTaken = -1;
				int nBestMoves = tokEnemy.MovesLeft + 1;
				
				foreach(Token tokTarget in arrValidTargets)
				{
					// An entry that is already attackable is hit on the spot after Pressure,
					// Cognition, Kiss and Fortify are tried, and the scan stops.
					if (GridManager.Instance.canAttack(tokTarget.Row, tokTarget.Col) == true)
					{
						tokPrey = tokTarget;

						if (tokEnemy.MovesLeft > 1 && tokEnemy.HealthRatio() >= 0.5f && tokEnemy.Pressurized == false &&
							(tokEnemy.BaseCard.bPressure == true || (tokEnemy.Weapon1 != null &&
							tokEnemy.Weapon1.EquippedCard.bPressure == true) || (tokEnemy.Weapon2 != null &&
							tokEnemy.Weapon2.EquippedCard.bPressure == true)))
						{
							tokEnemy.selectAbility("*Pressure*");
							tokEnemy.MovesLeft = 0;
							tokEnemy.AttackedOrDefended(true);
							this.bInitialAttack = true;
							break;
						}
						
						if (tokEnemy.MovesLeft > 2 && tokPrey.sCurrHP > tokEnemy.getAttack() &&
							tokPrey.Turncloak == false && tokEnemy.BaseCard.bCognition == true &&
							tokPrey.ProBoth == false && tokPrey.ProNegative == false && tokPrey.Turncloak == false)
						{
							tokEnemy.MovesLeft -= 3;
							tokEnemy.MovesMade = 3;
							tokPrey.TurnSides(1, 0);
							tokEnemy.MovesLeft = 0;
							tokEnemy.AttackedOrDefended(true);
							StartCoroutine(tokPrey.GetComponent<ReptileBrain>().InitNeurons());
							tokEnemy.AttackedOrDefended(true);
							this.bInitialAttack = true;
							break;
						}
								
						if (tokEnemy.MovesLeft > 2 && tokPrey.sCurrHP > tokEnemy.getAttack() &&
							tokPrey.Kissed == false && tokEnemy.BaseCard.bKiss == true &&
							tokPrey.ProBoth == false && tokPrey.ProNegative == false)
						{
							tokEnemy.MovesLeft -= 3;
							tokEnemy.MovesMade = 3;
							tokPrey.TurnSides(1, 1);
						}

						if (tokEnemy.MovesLeft > 1 && tokEnemy.BaseCard.bFortify == true &&
							tokEnemy.IsAbilityActive((int)Ability.enAbility.FORTIFY) == false)
						{
							tokEnemy.selectAbility("*Fortify*");
						}

						tokEnemy.FrontFlipTarget = tokTarget;
						tokEnemy.attackToken(tokTarget, false, false);
						tokEnemy.AttackedOrDefended(true);
						this.bInitialAttack = true;
						break;
					}
					
					// Orthogonal attackers try the four side tiles. The six-argument canAttack
					// asks whether the target can be hit from the candidate tile with this token's
					// range and direction rule.
					if (tokEnemy.bAttackAnyDir == false)
					{
						// Attack to the bottom.
						if (tokTarget.Row + 1 >= 0 && tokTarget.Row + 1 < 7 && GridManager.Instance.canMove(tokTarget.Row + 1, tokTarget.Col) &&
							GridManager.Instance.canAttack(tokTarget.Row, tokTarget.Col, tokTarget.Row + 1, tokTarget.Col,
							tokEnemy.sRange, tokEnemy.bAttackAnyDir) == true)
						{
							nRow = tokTarget.Row + 1;
							nCol = tokTarget.Col;
							nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
							
							if (nMovesTaken < nBestMoves)
							{
								nBestMoves = nMovesTaken;
								nBestRow = nRow;
								nBestCol = nCol;
							}
						}
						
						// Attack to the top.
						if (tokTarget.Row - 1 >= 0 && tokTarget.Row - 1 < 7 && GridManager.Instance.canMove(tokTarget.Row - 1, tokTarget.Col) &&
							GridManager.Instance.canAttack(tokTarget.Row, tokTarget.Col, tokTarget.Row - 1, tokTarget.Col,
							tokEnemy.sRange, tokEnemy.bAttackAnyDir) == true)
						{
							nRow = tokTarget.Row - 1;
							nCol = tokTarget.Col;
							nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
							
							if (nMovesTaken < nBestMoves)
							{
								nBestMoves = nMovesTaken;
								nBestRow = nRow;
								nBestCol = nCol;
							}
						}
						
						// Attack to the right.
						if (tokTarget.Col - 1 >= 0 && tokTarget.Col - 1 < 9 && GridManager.Instance.canMove(tokTarget.Row, tokTarget.Col - 1) &&
							GridManager.Instance.canAttack(tokTarget.Row, tokTarget.Col, tokTarget.Row, tokTarget.Col - 1,
							tokEnemy.sRange, tokEnemy.bAttackAnyDir) == true)
						{
							nRow = tokTarget.Row;
							nCol = tokTarget.Col - 1;
							nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
							
							if (nMovesTaken < nBestMoves)
							{
								nBestMoves = nMovesTaken;
								nBestRow = nRow;
								nBestCol = nCol;
							}
						}
						
						// Attack to the left.
						if (tokTarget.Col + 1 >= 0 && tokTarget.Col + 1 < 9 && GridManager.Instance.canMove(tokTarget.Row, tokTarget.Col + 1) &&
							GridManager.Instance.canAttack(tokTarget.Row, tokTarget.Col, tokTarget.Row, tokTarget.Col + 1,
							tokEnemy.sRange, tokEnemy.bAttackAnyDir) == true)
						{
							nRow = tokTarget.Row;
							nCol = tokTarget.Col + 1;
							nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
							
							if (nMovesTaken < nBestMoves)
							{
								nBestMoves = nMovesTaken;
								nBestRow = nRow;
								nBestCol = nCol;
							}
						}
					}
					else
					{
						// Attack to the downleft.
						if (tokTarget.Row + 1 >= 0 && tokTarget.Row + 1 < 7 &&
							tokTarget.Col + 1 >= 0 && tokTarget.Col + 1 < 9 &&
							GridManager.Instance.canMove(tokTarget.Row + 1, tokTarget.Col + 1) &&
							GridManager.Instance.canAttack(tokTarget.Row, tokTarget.Col, tokTarget.Row + 1, tokTarget.Col + 1,
							tokEnemy.sRange, tokEnemy.bAttackAnyDir) == true)
						{
							// Any-direction attackers try the four diagonal tiles first, then the
							// four side tiles, with the same strict less-than tie-break.
							nRow = tokTarget.Row + 1;
							nCol = tokTarget.Col + 1;
							nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
							
							if (nMovesTaken < nBestMoves)
							{
								nBestMoves = nMovesTaken;
								nBestRow = nRow;
								nBestCol = nCol;
							}
						}
						
						// Attack to the upleft.
						if (tokTarget.Row - 1 >= 0 && tokTarget.Row - 1 < 7 &&
							tokTarget.Col - 1 >= 0 && tokTarget.Col - 1 < 9 &&
							GridManager.Instance.canMove(tokTarget.Row - 1, tokTarget.Col - 1) &&
							GridManager.Instance.canAttack(tokTarget.Row, tokTarget.Col, tokTarget.Row - 1, tokTarget.Col - 1,
							tokEnemy.sRange, tokEnemy.bAttackAnyDir) == true)
						{
							nRow = tokTarget.Row - 1;
							nCol = tokTarget.Col - 1;
							nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
							
							if (nMovesTaken < nBestMoves)
							{
								nBestMoves = nMovesTaken;
								nBestRow = nRow;
								nBestCol = nCol;
							}
						}

						// Attack to the downright.
						if (tokTarget.Row + 1 >= 0 && tokTarget.Row + 1 < 7 &&
							tokTarget.Col - 1 >= 0 && tokTarget.Col - 1 < 9 &&
							GridManager.Instance.canMove(tokTarget.Row + 1, tokTarget.Col - 1) &&
							GridManager.Instance.canAttack(tokTarget.Row, tokTarget.Col, tokTarget.Row + 1, tokTarget.Col - 1,
							tokEnemy.sRange, tokEnemy.bAttackAnyDir) == true)
						{
							nRow = tokTarget.Row + 1;
							nCol = tokTarget.Col - 1;
							nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
							
							if (nMovesTaken < nBestMoves)
							{
								nBestMoves = nMovesTaken;
								nBestRow = nRow;
								nBestCol = nCol;
							}
						}
						
						// Attack to the upright.
						if (tokTarget.Row - 1 >= 0 && tokTarget.Row - 1 < 7 &&
							tokTarget.Col + 1 >= 0 && tokTarget.Col + 1 < 9 &&
							GridManager.Instance.canMove(tokTarget.Row - 1, tokTarget.Col + 1) &&
							GridManager.Instance.canAttack(tokTarget.Row, tokTarget.Col, tokTarget.Row - 1, tokTarget.Col + 1,
							tokEnemy.sRange, tokEnemy.bAttackAnyDir) == true)
						{
							nRow = tokTarget.Row - 1;
							nCol = tokTarget.Col + 1;
							nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
							
							if (nMovesTaken < nBestMoves)
							{
								nBestMoves = nMovesTaken;
								nBestRow = nRow;
								nBestCol = nCol;
							}
						}
						
						// Attack to the bottom.
						if (tokTarget.Row + 1 >= 0 && tokTarget.Row + 1 < 7 &&
							GridManager.Instance.canMove(tokTarget.Row + 1, tokTarget.Col) &&
							GridManager.Instance.canAttack(tokTarget.Row, tokTarget.Col, tokTarget.Row + 1, tokTarget.Col,
							tokEnemy.sRange, tokEnemy.bAttackAnyDir) == true)
						{
							nRow = tokTarget.Row + 1;
							nCol = tokTarget.Col;
							nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
							
							if (nMovesTaken < nBestMoves)
							{
								nBestMoves = nMovesTaken;
								nBestRow = nRow;
								nBestCol = nCol;
							}
						}
						
						// Attack to the top.
						if (tokTarget.Row - 1 >= 0 && tokTarget.Row - 1 < 7 &&
							GridManager.Instance.canMove(tokTarget.Row - 1, tokTarget.Col) &&
							GridManager.Instance.canAttack(tokTarget.Row, tokTarget.Col, tokTarget.Row - 1, tokTarget.Col,
							tokEnemy.sRange, tokEnemy.bAttackAnyDir) == true)
						{
							nRow = tokTarget.Row - 1;
							nCol = tokTarget.Col;
							nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
							
							if (nMovesTaken < nBestMoves)
							{
								nBestMoves = nMovesTaken;
								nBestRow = nRow;
								nBestCol = nCol;
							}
						}
						
						// Attack to the right.
						if (tokTarget.Col - 1 >= 0 && tokTarget.Col - 1 < 9 &&
							GridManager.Instance.canMove(tokTarget.Row, tokTarget.Col - 1) &&
							GridManager.Instance.canAttack(tokTarget.Row, tokTarget.Col, tokTarget.Row, tokTarget.Col - 1,
							tokEnemy.sRange, tokEnemy.bAttackAnyDir) == true)
						{
							nRow = tokTarget.Row;
							nCol = tokTarget.Col - 1;
							nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
							
							if (nMovesTaken < nBestMoves)
							{
								nBestMoves = nMovesTaken;
								nBestRow = nRow;
								nBestCol = nCol;
							}
						}
						
						// Attack to the left.
						if (tokTarget.Col + 1 >= 0 && tokTarget.Col + 1 < 9 &&
							GridManager.Instance.canMove(tokTarget.Row, tokTarget.Col + 1) &&
							GridManager.Instance.canAttack(tokTarget.Row, tokTarget.Col, tokTarget.Row, tokTarget.Col + 1,
							tokEnemy.sRange, tokEnemy.bAttackAnyDir) == true)
						{
							nRow = tokTarget.Row;
							nCol = tokTarget.Col + 1;
							nMovesTaken = GridManager.Instance.PathwayCount(nRow, nCol);
							
							if (nMovesTaken < nBestMoves)
							{
								nBestMoves = nMovesTaken;
								nBestRow = nRow;
								nBestCol = nCol;
							}
						}
					}
					
					// A tile was found. This target is remembered as validTarget and prey so the
					// block after the walk can attack it, the destination is set, and the walk
					// starts; the break leaves only the list loop.
					if (nBestRow != -1 && nBestCol != -1)
					{
						validTarget = tokTarget;
						tokPrey = tokTarget;
						tokEnemy.DestRow = (short)nBestRow;
						tokEnemy.DestCol = (short)nBestCol;
						
						if (nMovesTaken != 17)
						{
							bMoved = true;
							yield return StartCoroutine(GridManager.Instance.traversePath(nBestRow, nBestCol));
							break;
						}
					}
				}
			}
			
			if (tokEnemy.Clamped == true)
			{
				bCannotAttack = true;
			}
			
			// Nothing was attacked or walked to in this pass, so the token is marked unable to
			// attack. This lets the map-wide search below run and stops the loop afterwards.
			if (bInitialAttack == false && bMoved == false)
			{
				bCannotAttack = true;
			}
			
			// Did not find enemy in razor-sharp attack range, so search for supremo targets anywhere on map.
			if (bInitialAttack == false && bMoved == false && bCannotAttack == true &&
				tokEnemy.Clamped == false)
			{
				// Map-wide fallback: every EMPTY or ATTACK square is scored by its row plus column
				// distance from the commander. The destination is a movable neighbour of the best
				// square, not the square itself.
				int BestRow = -1;
				int BestCol = -1;
				int nCurrRowDif = -1;
				int nCurrColDif = -1;
				// 17 is above the largest possible distance on the grid, 6 + 8 = 14, so the first
				// square that has a movable neighbour always sets the best.
				int nBestDif = 17;

				// Go through the entire grid; find nearest empty tile that commander can move to.
				for (int iRow = 0; iRow < 7; iRow ++)
				{
					for (int iCol = 0; iCol < 9; iCol ++)
					{
						if (tokCommander != null && (GridManager.Instance.getGridSquare(iRow, iCol) == (int)GridManager.gridType.EMPTY || GridManager.Instance.getGridSquare(iRow, iCol) == (int)GridManager.gridType.ATTACK))
						{
							// The two if-else pairs compute the absolute row and column
							// differences.
							if (iRow - tokCommander.Row > 0)
							{
								nCurrRowDif = iRow - tokCommander.Row;
							}
							else
							{
								nCurrRowDif = tokCommander.Row - iRow;
							}
							
							if (iCol - tokCommander.Col > 0)
							{
								nCurrColDif = iCol - tokCommander.Col;
							}
							else
							{
								nCurrColDif = tokCommander.Col - iCol;
							}
							
							// If it can attack diagonally, decrement the column distance, as travel can put it one space closer.
							if (tokEnemy.bAttackAnyDir == true)
							{
								// Example: a commander at row 3, column 4 and a square at row 1,
								// column 2 give differences of 2 and 2. A diagonal attacker scores
								// 2 + 1 = 3; an orthogonal one scores 4.
								if (nCurrColDif == nCurrRowDif)
								{
									nCurrColDif --;
								}
							}
							
							// The strict less-than keeps the first square in row-major order among
							// equal scores, and nBestDif is lowered only when a neighbour can be
							// entered.
							if (nCurrRowDif + nCurrColDif < nBestDif)
							{
								bool bCanMove = false;
								int nDir = -1;
								
								// Neighbours are tried in a fixed order and the first movable one
								// is taken: down, up, right, left for orthogonal attackers; the
								// four diagonals and then the four sides for the others.
								if (tokEnemy.bAttackAnyDir == false)
								{
									// Check down.
									if (iRow + 1 < 7 && GridManager.Instance.canMove(iRow + 1, iCol) == true)
									{
										bCanMove = true;
										nDir = (int)eDirection.DOWN;
									}
									// Check up.
									else if (iRow - 1 >= 0 && GridManager.Instance.canMove(iRow - 1, iCol) == true)
									{
										bCanMove = true;
										nDir = (int)eDirection.UP;
									}
									// Check right.
									else if (iCol + 1 < 9 && GridManager.Instance.canMove(iRow, iCol + 1) == true)
									{
										bCanMove = true;
										nDir = (int)eDirection.RIGHT;
									}
									// Check left.
									else if (iCol - 1 >= 0 && GridManager.Instance.canMove(iRow, iCol - 1) == true)
									{
										bCanMove = true;
										nDir = (int)eDirection.LEFT;
									}
								}
								else
								{
									// Check downright.
									if (iRow + 1 < 7 && iCol + 1 < 9 && GridManager.Instance.canMove(iRow + 1, iCol + 1) == true)
									{
										bCanMove = true;
										nDir = (int)eDirection.DOWNRIGHT;
									}
									// Check upright.
									else if (iRow - 1 >= 0 && iCol + 1 < 9 && GridManager.Instance.canMove(iRow - 1, iCol + 1) == true)
									{
										bCanMove = true;
										nDir = (int)eDirection.UPRIGHT;
									}
									// Check downleft.
									else if (iCol - 1 >= 0 && iRow + 1 < 7 && GridManager.Instance.canMove(iRow + 1, iCol - 1) == true)
									{
										bCanMove = true;
										nDir = (int)eDirection.DOWNLEFT;
									}
									// Check upleft.
									else if (iCol - 1 >= 0 && iRow - 1 >= 0 && GridManager.Instance.canMove(iRow - 1, iCol - 1) == true)
									{
										bCanMove = true;
										nDir = (int)eDirection.UPLEFT;
									}
									// Check down.
									else if (iRow + 1 < 7 && GridManager.Instance.canMove(iRow + 1, iCol) == true)
									{
										bCanMove = true;
										nDir = (int)eDirection.DOWN;
									}
									// Check up.
									else if (iRow - 1 >= 0 && GridManager.Instance.canMove(iRow - 1, iCol) == true)
									{
										bCanMove = true;
										nDir = (int)eDirection.UP;
									}
									// Check right.
									else if (iCol + 1 < 9 && GridManager.Instance.canMove(iRow, iCol + 1) == true)
									{
										bCanMove = true;
										nDir = (int)eDirection.RIGHT;
									}
									// Check left.
									else if (iCol - 1 >= 0 && GridManager.Instance.canMove(iRow, iCol - 1) == true)
									{
										bCanMove = true;
										nDir = (int)eDirection.LEFT;
									}
								}
								
								if (bCanMove == true)
								{
									nBestDif = nCurrRowDif + nCurrColDif;
									
									// Turns the chosen direction back into an offset from the
									// scored square; DOWN adds a row, RIGHT adds a column.
									if (nDir == (int)eDirection.DOWN)
									{
										BestRow = iRow + 1;
										BestCol = iCol;
									}
									else if (nDir == (int)eDirection.UP)
									{
										BestRow = iRow - 1;
										BestCol = iCol;
									}
									else if (nDir == (int)eDirection.RIGHT)
									{
										BestRow = iRow;
										BestCol = iCol + 1;
									}
									else if (nDir == (int)eDirection.LEFT)
									{
										BestRow = iRow;
										BestCol = iCol - 1;
									}
									else if (nDir == (int)eDirection.DOWNRIGHT)
									{
										BestRow = iRow + 1;
										BestCol = iCol + 1;
									}
									else if (nDir == (int)eDirection.UPRIGHT)
									{
										BestRow = iRow - 1;
										BestCol = iCol + 1;
									}
									else if (nDir == (int)eDirection.DOWNLEFT)
									{
										BestRow = iRow + 1;
										BestCol = iCol - 1;
									}
									else if (nDir == (int)eDirection.UPLEFT)
									{
										BestRow = iRow - 1;
										BestCol = iCol - 1;
									}
								}
							}
						}
					}
				}
				
				// The destination is set and walked to when PathwayCount does not return 17; the
				// break then ends the battle loop.
				if (BestRow != -1 && BestCol != -1)
				{
					int nMoves = -1;
					
					tokEnemy.DestRow = (short)BestRow;
					tokEnemy.DestCol = (short)BestCol;
					nMoves = GridManager.Instance.PathwayCount(BestRow, BestCol);
					
					if (nMoves != 17)
					{
						bMoved = true;
						yield return StartCoroutine(GridManager.Instance.traversePath(BestRow, BestCol));
						break;
					}
				}
				else
				{
					// No square was found. An unmoved token defends as in the ally branch, and the
					// battle loop ends either way.
					if (tokEnemy.getMovement(true) == tokEnemy.MovesLeft)
					{
						tokEnemy.AttackedOrDefended(false);
						this.GetComponent<tk2dSprite>().SetSprite(tokEnemy.BaseCard.csName + "_Greyscale");
						tokEnemy.OriginRow = tokEnemy.OriginCol = -1;
						tokEnemy.MovesLeft = 0;
						AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Gear Wind") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
					}

					break;
				}
			}
			
			// Moved into range to attack, but did not or could not attack due to enemy death
			// or enemy being a turncloaker.
			if (bInitialAttack == false && bMoved == true && tokEnemy.DestRow == -1 &&
				tokEnemy.DestCol == -1)
			{
				// Check for healing a token.
				if (healTarget != null &&
					TokenManager.Instance.AdjacentCheck(tokEnemy.Row, tokEnemy.Col, tokEnemy.bAttackAnyDir,
					healTarget.Row, healTarget.Col, -1) == true)
				{
					// Reached after the healer's walk or a walk toward a listed target, once both
					// destination fields read -1. An ally remembered as healTarget and now
					// adjacent is healed for two moves, which ends the turn.
					healTarget.healToken(0.25f);
					tokEnemy.MovesLeft -= 2;
					GridManager.Instance.refreshSquares();
					bCannotAttack = true;
					break;
				}

				// Liven Up is tried again from the new position, under the same conditions as
				// before.
				if (tokEnemy.MovesLeft > 1 && TokenManager.Instance.FriendFinder((int)TokenManager.aoeType.LIVEN_UP, tokEnemy.Row, tokEnemy.Col,
					false, 0) > 0 && tokEnemy.BaseCard.bLivenUp == true)
				{
					tokEnemy.selectAbility("*Liven Up*");
				}

				// Did not attack due to enemy being turncloaker, so instead look for non-turncloak enemies.
				if (validTarget != null)
				{
					tokPrey = validTarget;

					bool bCanHitFlier = false;
							
					if (tokPrey.bCanFly == false || (tokPrey.bCanFly == true &&
						(tokEnemy.bCanFly == true || (tokEnemy.Weapon1 != null &&
						(tokEnemy.Weapon1.EquippedCard.bFlyingWeapon == true || tokEnemy.Weapon1.EquippedCard.csWeaponSubType.Equals("Range"))) ||
						(tokEnemy.Weapon2 != null && (tokEnemy.Weapon2.EquippedCard.bFlyingWeapon == true ||
						tokEnemy.Weapon2.EquippedCard.csWeaponSubType.Equals("Range"))))))
					{
						bCanHitFlier = true;
					}
					
					// The target picked before the walk is attacked only if it is now attackable,
					// not turncloaked and hittable; otherwise the loop ends without an attack.
					if (GridManager.Instance.canAttack(tokPrey.Row, tokPrey.Col) == true &&
						tokPrey.Turncloak == false && bCanHitFlier == true)
					{
						if (tokEnemy.MovesLeft > 1 && tokEnemy.HealthRatio() >= 0.5f && tokEnemy.Pressurized == false &&
							(tokEnemy.BaseCard.bPressure == true || (tokEnemy.Weapon1 != null &&
							tokEnemy.Weapon1.EquippedCard.bPressure == true) || (tokEnemy.Weapon2 != null &&
							tokEnemy.Weapon2.EquippedCard.bPressure == true)))
						{
							tokEnemy.selectAbility("*Pressure*");
							tokEnemy.MovesLeft = 0;
							tokEnemy.AttackedOrDefended(true);
							this.bInitialAttack = true;
							break;
						}
						
						if (tokEnemy.MovesLeft > 2 && tokPrey.sCurrHP > tokEnemy.getAttack() &&
							tokPrey.Turncloak == false && tokEnemy.BaseCard.bCognition == true &&
							tokPrey.ProBoth == false && tokPrey.ProNegative == false && tokPrey.Turncloak == false)
						{
							tokEnemy.MovesLeft -= 3;
							tokEnemy.MovesMade = 3;
							tokPrey.TurnSides(1, 0);
							tokEnemy.MovesLeft = 0;
							tokEnemy.AttackedOrDefended(true);
							StartCoroutine(tokPrey.GetComponent<ReptileBrain>().InitNeurons());
							tokEnemy.AttackedOrDefended(true);
							this.bInitialAttack = true;
							break;
						}
						
						if (tokEnemy.MovesLeft > 2 && tokPrey.sCurrHP > tokEnemy.getAttack() &&
							tokPrey.Kissed == false && tokEnemy.BaseCard.bKiss == true &&
							tokPrey.ProBoth == false && tokPrey.ProNegative == false)
						{
							tokEnemy.MovesLeft -= 3;
							tokEnemy.MovesMade = 3;
							tokPrey.TurnSides(1, 1);
						}

						if (tokEnemy.MovesLeft > 1 && tokEnemy.BaseCard.bFortify == true &&
							tokEnemy.IsAbilityActive((int)Ability.enAbility.FORTIFY) == false)
						{
							tokEnemy.selectAbility("*Fortify*");
						}

						tokEnemy.FrontFlipTarget = tokPrey;
						tokEnemy.attackToken(tokPrey, false, false);
						tokEnemy.AttackedOrDefended(true);
						this.bInitialAttack = true;
						// After this attack, the token's origin is cleared and its moves are
						// zeroed; the loop then ends through the bInitialAttack check below.
						tokEnemy.OriginRow = tokEnemy.OriginCol = -1;
						tokEnemy.MovesLeft = 0;
					}
					else
					{
						break;
					}
				}
				else
				{
					// No target was remembered, so only the heal walk led here and the turn ends.
					break;
				}
			}
			
			// Any attack or ability that ends the turn leaves the battle loop here.
			if (bInitialAttack == true)
			{
				break;
			}
		}
		#endregion

		// Counts this brain's finished turn toward the shared pass total.
		nCurrent ++;
	
		// Have all enemies taken their turn?
		if (nCurrent == TokenManager.Instance.EnemyTokens.Count)
		{
			// The first time every enemy has finished, the counter restarts, the flag is set, the
			// token is deselected and the AI hand is played; yield break ends this coroutine once
			// that hand finishes.
			if (bEndOfTurn == false)
			{
				nCurrent = 0;
				bEndOfTurn = true;
				TokenManager.Instance.deselectToken(true);
				yield return StartCoroutine(DeckManager.Instance.PlayAIHand(false, true));
				yield break;
			}
			else
			{
				// With the flag already set, the next completed pass hands the turn to player one
				// if that player is not current: it plays the end-turn clip, deselects, and calls
				// InitPlayer(true).
				if (GridManager.Instance.bPlayer1IsCurrent == false)
				{
					AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/End Turn_PlayCard") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
					TokenManager.Instance.deselectToken(true);
					GridManager.Instance.bPlayer1IsCurrent = true;
					GridManager.Instance.InitPlayer(true);
				}
			}
		}
		else
		{
			// Not the last brain: deselecting lets the next brain waiting in its polling loop
			// select its own token.
			TokenManager.Instance.deselectToken(true);
		}
	}
	
	/// <summary>
	/// Empty; there is no per-frame work, and turns run only through the coroutines.
	/// </summary>
	void Update()
	{}
}
