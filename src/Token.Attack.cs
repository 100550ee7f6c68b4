/*
 * Resolves one token attacking another on the grid and returns whether the attack landed.
 * attackToken first refuses the attack when a grounded attacker with no flying or Range weapon
 * targets a flyer. It then runs four area-effect stages in a fixed order: pierce, front flip,
 * sweep and ground break. Each stage may spawn an effect, move the attacker, or fill shared victim
 * slots with tokens next to the target. After a random roll, which tutorial and PVP rules can
 * override, a hit starts a Translate coroutine, calls DetermineAttackResult for the target unless
 * a flip took place, calls it again for every filled slot, and queues a PVP message; a miss shows
 * a MISS label and plays a sound. The stages share the attacker's Row, Col and MovesLeft with the
 * grid and token managers, so a flip changes the position that every later adjacency test uses.
 */
using System;
using UnityEngine;

public partial class Token : MonoBehaviour {
	/// <summary>
	/// bHit forces the roll only in PVP when this token is not player-owned: true sets rand to 0,
	/// false sets it to 1. bTA only suppresses the PVP hit and miss messages. Returns true when the
	/// hit branch ran, and false on a miss or when a flyer cannot be reached; in the second case
	/// nothing else happens.
	/// </summary>
	public bool attackToken(Token target, bool bHit = false, bool bTA = false){
		float rand = -1;
		bool bAttacked = false;
		// bFlipAttack marks a player-owned flip, and bGBAttack marks any ground-break find. The
		// Check flags are set only on the AI paths, and they gate the later AI-only conditions:
		// unless the matching ability is active, an AI token that pierces never flips, sweeps or
		// ground-breaks in the same attack.
		bool bFlipAttack = false, bGBAttack = false, bPierceCheck = false;
		bool bFlipCheck = false;
		bool bSweepCheck = false;
		bool bGBCheck = false;
		// Extra victim slots for ground break. They are filled after sweepFirstToken and
		// sweepSecondToken, in the order t1 to t6.
		Token t1AdjToken = null, t2AdjToken = null, t3AdjToken = null, t4AdjToken = null;
		Token t5AdjToken = null, t6AdjToken = null;
		Token sweepFirstToken = null, sweepSecondToken = null;
		
		// Unity's global generator is reseeded from the clock on every call. The cast narrows the
		// long tick count to int, keeping its low 32 bits.
		DateTime time = DateTime.Now;
		UnityEngine.Random.seed = (int)time.Ticks;
		rand = UnityEngine.Random.Range(0f, 1f); // Number between 0.0 and 1.0 
			// rand now lies between -0.02 and 0.98, so the later test rand <= accuracy*0.01 hits
			// two points more often: with accuracy 75, a draw of 0.76 becomes 0.74 and hits.
			rand -= 0.02f; // Account for floating point silliness.
		
		// Stays 0 unless the hit branch finds a Range Weapon1 named Hunting Bow or Long Bow. It is
		// passed to Translate for flips and to every DetermineAttackResult call.
		int nBowReduction = 0;
		
		// Flyer rule: a flying attacker may always hit a flyer. A grounded one needs a card in
		// either weapon slot that is a flying weapon or has subtype Range.
		if(target.bCanFly){
			if(!bCanFly){ // Attacker must have flying weapon to hit flyers.
				bool bCanHitFlyer = (Weapon1 != null && (Weapon1.EquippedCard.bFlyingWeapon || Weapon1.EquippedCard.csWeaponSubType.Equals("Range")))
					|| (Weapon2 != null && (Weapon2.EquippedCard.bFlyingWeapon || Weapon2.EquippedCard.csWeaponSubType.Equals("Range")));
				// Returning here skips every effect, the roll and the PVP message. The caller sees
				// false just as for a miss, but no MISS label appears.
				if(!bCanHitFlyer){
					return bAttacked;
				}
			}
		}
		
		// Pierce
		if(IsAbilityActive((int)Ability.enAbility.PIERCE) || ( 
		   !InputManager.Instance.bPVP && !bPlayerOwned && MovesLeft > 1 && ( (BaseCard.bPierce) 
		                     || ((Weapon1 != null && Weapon1.EquippedCard.bPierce) 
									   || (Weapon2 != null && Weapon2.EquippedCard.bPierce)
		    )
		   )
		 )
		){
			// Pierce runs when its ability is active, or for an AI token outside PVP with
			// MovesLeft above 1 whose base card or either weapon pierces. A player's token scans
			// EnemyTokens. The first grounded token that passes AdjacentCheck against the target,
			// with the same direction index as the attacker-to-target step, becomes
			// sweepFirstToken, and break ends the scan, so at most one token is pierced.
			if(bPlayerOwned){
				foreach(Token t in TokenManager.Instance.EnemyTokens){
					
					if(!t.bCanFly && TokenManager.Instance.AdjacentCheck(target.Row, target.Col, false, t.Row, t.Col, -1)){ // If an enemy token is adjacent to the target token (but not the attacking token)
						// Row + 1 == target.Row is the case the comments call above. The four
						// cases pass direction 0, 1, 2 and 3 and rotate the SwordPierce effect 90,
						// 0, 270 and 180 degrees about z.
						if(Row + 1 == target.Row && Col == target.Col){ // above attacker
							if(TokenManager.Instance.AdjacentCheck (target.Row, target.Col, false, t.Row, t.Col, 0)){
								sweepFirstToken = t;
								// The effect is spawned before the roll, so it still shows when
								// the attack misses.
								GameObject prefabSParticle = (GameObject)Instantiate(Resources.Load("Prefabs/SwordPierce"));
								prefabSParticle.transform.position = target.transform.position;
								prefabSParticle.transform.Rotate(0, 0, 90);
								break;
							}
						} else if(Row == target.Row && Col + 1 == target.Col){ // right of attacker
							if(TokenManager.Instance.AdjacentCheck (target.Row, target.Col, false, t.Row, t.Col, 1)){
								sweepFirstToken = t;
								GameObject prefabSParticle = (GameObject)Instantiate(Resources.Load("Prefabs/SwordPierce"));
								prefabSParticle.transform.position = target.transform.position;
								break;
							}
						} else if(Row - 1 == target.Row && Col == target.Col){ // below attacker
							if(TokenManager.Instance.AdjacentCheck (target.Row, target.Col, false, t.Row, t.Col, 2)){
								sweepFirstToken = t;
								GameObject prefabSParticle = (GameObject)Instantiate(Resources.Load("Prefabs/SwordPierce"));
								prefabSParticle.transform.position = target.transform.position;
								prefabSParticle.transform.Rotate(0, 0, 270);
								break;
							}
						} else if(Row == target.Row && Col - 1 == target.Col){ // left of attacker
							if(TokenManager.Instance.AdjacentCheck (target.Row, target.Col, false, t.Row, t.Col, 3)){
								sweepFirstToken = t;
								GameObject prefabSParticle = (GameObject)Instantiate(Resources.Load("Prefabs/SwordPierce"));
								prefabSParticle.transform.position = target.transform.position;
								prefabSParticle.transform.Rotate(0, 0, 180);
								break;
							}
						}
					}
				}
			} else {
				// Same scan for an AI attacker over PlayerTokens. Only this branch sets
				// bPierceCheck, which later keeps the AI-only conditions of flip, sweep and ground
				// break from firing.
				foreach(Token t in TokenManager.Instance.PlayerTokens){
					if(!t.bCanFly && TokenManager.Instance.AdjacentCheck(target.Row, target.Col, false, t.Row, t.Col, -1)){ // If an enemy token is adjacent to the target token (but not the attacking token)
						if(Row + 1 == target.Row && Col == target.Col){ // above attacker
							if(TokenManager.Instance.AdjacentCheck (target.Row, target.Col, false, t.Row, t.Col, 0)){
								sweepFirstToken = t;
								bPierceCheck = true;
								GameObject prefabSParticle = (GameObject)Instantiate(Resources.Load("Prefabs/SwordPierce"));
								prefabSParticle.transform.position = target.transform.position;
								prefabSParticle.transform.Rotate(0, 0, 90);
								break;
							}
						} else if(Row == target.Row && Col + 1 == target.Col){ // right of attacker
							if(TokenManager.Instance.AdjacentCheck (target.Row, target.Col, false, t.Row, t.Col, 1)){
								sweepFirstToken = t;
								bPierceCheck = true;
								GameObject prefabSParticle = (GameObject)Instantiate(Resources.Load("Prefabs/SwordPierce"));
								prefabSParticle.transform.position = target.transform.position;
								break;
							}
						} else if(Row - 1 == target.Row && Col == target.Col){ // below attacker
							if(TokenManager.Instance.AdjacentCheck (target.Row, target.Col, false, t.Row, t.Col, 2)){
								sweepFirstToken = t;
								bPierceCheck = true;
								GameObject prefabSParticle = (GameObject)Instantiate(Resources.Load("Prefabs/SwordPierce"));
								prefabSParticle.transform.position = target.transform.position;
								prefabSParticle.transform.Rotate(0, 0, 270);
								break;
							}
						} else if(Row == target.Row && Col - 1 == target.Col){ // left of attacker
							if(TokenManager.Instance.AdjacentCheck (target.Row, target.Col, false, t.Row, t.Col, 3)){
								sweepFirstToken = t;
								bPierceCheck = true;
								GameObject prefabSParticle = (GameObject)Instantiate(Resources.Load("Prefabs/SwordPierce"));
								prefabSParticle.transform.position = target.transform.position;
								prefabSParticle.transform.Rotate(0, 0, 180);
								break;
							}
						}
					}
				}
			}
		}
		
		// pos is only read by Translate(8, ...), and that call runs only when a flip flag is set,
		// which happens only where a landing square was found and pos was assigned.
		Vector3 pos = new Vector3(1, 1, 1); // Must set this value to something or it won't compile. -- Don't need vector field in AttackResults(), only token
		// FlipAttack
		if(IsAbilityActive((int)Ability.enAbility.FRONT_FLIP) || ( 
		   !InputManager.Instance.bPVP && !bPlayerOwned && MovesLeft > 1 && !bPierceCheck && ( (BaseCard.bFrontFlip) 
		                     || ((Weapon1 != null && Weapon1.EquippedCard.bFrontFlip) 
									   || (Weapon2 != null && Weapon2.EquippedCard.bFrontFlip)
		    )
		   )
		 )
		){
		// Front flip: the target must be orthogonally next to the attacker, and the square beyond
		// it, on the far side from the attacker, must be inside the grid and EMPTY, MOVEMENT or
		// ATTACK; the attacker then jumps there. Example: an attacker at row 2, col 3 and a target
		// at row 3, col 3 match this first case, and the attacker lands on row 4, col 3 if ROWS is
		// above 4.
		if(target.Row+1 < GridManager.ROWS && Row + 1 == target.Row && Col == target.Col){ // above attacker	
				int n = GridManager.Instance.getGridSquare(target.Row+1, target.Col);
				// A player token sets bFlipAttack and an AI token sets bFlipCheck. Either flag
				// forces the hit branch later, so the roll can never turn a flip into a miss.
				if(n == (int)GridManager.gridType.EMPTY || n == (int)GridManager.gridType.MOVEMENT || n == (int)GridManager.gridType.ATTACK){
					if(bPlayerOwned){
						bFlipAttack = true;
					} else {
						bFlipCheck = true;
					}
					pos = GridManager.Instance.getSquare(target.Row+1, target.Col).transform.position;
					// Grid bookkeeping happens now, before the roll: the old square is marked
					// EMPTY, Row and Col move to the landing square, and that square is occupied.
					// Every later adjacency test here sees the new position, with the target now
					// on the opposite side; this includes sweep, ground break and the choice of
					// animation.
					GridManager.Instance.setGridSquare(Row, Col, (int)GridManager.gridType.EMPTY);
					Row = (short)(target.Row + 1);
					Col = target.Col;
					GridManager.Instance.OccupySquare(Row, Col, true);
				}
			} else if(target.Col+1 < GridManager.COLS && Row == target.Row && Col + 1 == target.Col){ // right of attacker
				int n = GridManager.Instance.getGridSquare(target.Row, target.Col + 1);
				if(n == (int)GridManager.gridType.EMPTY || n == (int)GridManager.gridType.MOVEMENT || n == (int)GridManager.gridType.ATTACK){
					if(bPlayerOwned){
						bFlipAttack = true;
					} else {
						bFlipCheck = true;
					}
					pos = GridManager.Instance.getSquare(target.Row, target.Col+1).transform.position;
					GridManager.Instance.setGridSquare(Row, Col, (int)GridManager.gridType.EMPTY);
					Row = target.Row;
					Col = (short)(target.Col + 1);
					GridManager.Instance.OccupySquare(Row, Col, true);
				}
			} else if(target.Row-1 >= 0 && Row - 1 == target.Row && Col == target.Col){ // below attacker
				int n = GridManager.Instance.getGridSquare(target.Row - 1, target.Col);
				if(n == (int)GridManager.gridType.EMPTY || n == (int)GridManager.gridType.MOVEMENT || n == (int)GridManager.gridType.ATTACK){
					if(bPlayerOwned){
						bFlipAttack = true;
					} else {
						bFlipCheck = true;
					}
					pos = GridManager.Instance.getSquare(target.Row-1, target.Col).transform.position;
					GridManager.Instance.setGridSquare(Row, Col, (int)GridManager.gridType.EMPTY);
					Row = (short)(target.Row - 1);
					Col = target.Col;
					GridManager.Instance.OccupySquare(Row, Col, true);
				}
			} else if(target.Col-1 >= 0 && Row == target.Row && Col - 1 == target.Col){ // left of attacker
				int n = GridManager.Instance.getGridSquare (target.Row, target.Col - 1);
				if(n == (int)GridManager.gridType.EMPTY || n == (int)GridManager.gridType.MOVEMENT || n == (int)GridManager.gridType.ATTACK){
					if(bPlayerOwned){
						bFlipAttack = true;
					} else {
						bFlipCheck = true;
					}
					pos = GridManager.Instance.getSquare(target.Row, target.Col-1).transform.position;
					GridManager.Instance.setGridSquare(Row, Col, (int)GridManager.gridType.EMPTY);
					Row = target.Row;
					Col = (short)(target.Col - 1);
					GridManager.Instance.OccupySquare(Row, Col, true);
				}
			}
			// The sprite moves to z -5 whenever this stage's condition held, even if no landing
			// square was free.
			transform.position = new Vector3(transform.position.x, transform.position.y, -5f);
		}
		
		// SweepAttack
		if(IsAbilityActive((int)Ability.enAbility.SWEEP_ATTACK) || ( 
		   !InputManager.Instance.bPVP && !bPlayerOwned && MovesLeft > 1 && !bFlipCheck && !bPierceCheck && ( (BaseCard.bSweepAttack) 
		                     || ( Weapon1 != null && Weapon1.EquippedCard.bSweepAttack && BaseCard.bTank)
		    )
		   )
		 ){
			// Sweep runs when its ability is active, or for an AI outside PVP with more than one
			// move left when no pierce or flip was chosen and either the base card sweeps or a
			// tank's Weapon1 sweeps. For a vertical attack it looks at the target's right and left
			// neighbours, and for a horizontal one at those above and below. An index from
			// GetToken(false, ...) is read from EnemyTokens and one from GetToken(true, ...) from
			// PlayerTokens, with -1 meaning nothing was found.
			if(bPlayerOwned){
				if(Row + 1 == target.Row|| Row-1 == target.Row){ // above or below attacker
					if(Col == target.Col){
						GameObject prefabSParticle = (GameObject)Instantiate(Resources.Load("Prefabs/SwordSweep"));
						prefabSParticle.transform.position = target.transform.position;
						if(Row + 1 == target.Row){ // above
							prefabSParticle.transform.Rotate(0, 0, 90);
						} else {
							prefabSParticle.transform.Rotate(0, 0, 270);
						}

						// This assignment replaces whatever pierce stored in sweepFirstToken. A
						// found token that flies is set back to null, so the left neighbour can
						// take the first slot instead.
						int tempIndex = TokenManager.Instance.GetToken(false, target.Row, target.Col + 1); // Right of attacker
						if(tempIndex != -1){
							sweepFirstToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
							if(sweepFirstToken.bCanFly){
								sweepFirstToken = null;
							}						
						}
						
						// The second neighbour goes to whichever slot is still empty, so a single
						// grounded neighbour always ends up in sweepFirstToken.
						tempIndex = TokenManager.Instance.GetToken(false, target.Row , target.Col - 1); // Left of attacker
						if(tempIndex != -1){
							if(sweepFirstToken == null){ // If token is null
								sweepFirstToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
								if(sweepFirstToken.bCanFly){
									sweepFirstToken = null;
								}	
							} else {
								sweepSecondToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
								if(sweepSecondToken.bCanFly){
									sweepSecondToken = null;
								}	
							}
						}
					}
				}
				// Not an else, but the two blocks exclude each other: one needs the same column
				// and the other the same row. For a target that is not orthogonally adjacent,
				// neither matches and no effect spawns. Only the left case rotates the effect, by
				// 180 degrees.
				if(Col + 1 == target.Col|| Col-1 == target.Col){ // left or right of attacker
					if(Row == target.Row){
						GameObject prefabSParticle = (GameObject)Instantiate(Resources.Load("Prefabs/SwordSweep"));
						prefabSParticle.transform.position = target.transform.position;
						if(Col-1 == target.Col){ // left of attacker
							prefabSParticle.transform.Rotate(0, 0, 180);
						}
						// The comments name squares relative to the attacker, but the checks are
						// on the target's row plus or minus one.
						int tempIndex = TokenManager.Instance.GetToken(false, target.Row + 1 , target.Col); // above attacker
						if(tempIndex != -1){
							sweepFirstToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
							if(sweepFirstToken.bCanFly){
								sweepFirstToken = null;
							}	
						}

						tempIndex = TokenManager.Instance.GetToken(false, target.Row- 1 , target.Col); // below attacker
						if(tempIndex != -1){
							if(sweepFirstToken == null){ // If token is null
								sweepFirstToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
								if(sweepFirstToken.bCanFly){
									sweepFirstToken = null;
								}	
							} else {
								sweepSecondToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
								if(sweepSecondToken.bCanFly){
									sweepSecondToken = null;
								}	
							}
						}
					}
				}
			} else {
				if(Row + 1 == target.Row|| Row-1 == target.Row){ // above or below attacker
					if(Col == target.Col){
						GameObject prefabSParticle = (GameObject)Instantiate(Resources.Load("Prefabs/SwordSweep"));
						prefabSParticle.transform.position = target.transform.position;
						if(Row + 1 == target.Row){
							prefabSParticle.transform.Rotate(0, 0, 90);
						} else {
							prefabSParticle.transform.Rotate(0, 0, 270);
						}
						int tempIndex = TokenManager.Instance.GetToken(true, target.Row, target.Col + 1); // Right of attacker
						if(tempIndex != -1){
							sweepFirstToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
							// AI branch: bSweepCheck is set whenever a neighbour index is found,
							// even if that token is then dropped as a flyer, and it blocks the
							// AI-only ground-break condition.
							bSweepCheck = true;
							if(sweepFirstToken.bCanFly){
								sweepFirstToken = null;
							}	
						}
						
						tempIndex = TokenManager.Instance.GetToken(true, target.Row , target.Col - 1); // Left of attacker
						if(tempIndex != -1){		
							if(sweepFirstToken == null){ // If token is null
								sweepFirstToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
								if(sweepFirstToken.bCanFly){
									sweepFirstToken = null;
								}	
							} else {
								sweepSecondToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
								if(sweepSecondToken.bCanFly){
									sweepSecondToken = null;
								}	
							}
							bSweepCheck = true;
						}
					}
				}
				if(Col + 1 == target.Col|| Col-1 == target.Col){ // left or right of attacker
					if(Row == target.Row){
						GameObject prefabSParticle = (GameObject)Instantiate(Resources.Load("Prefabs/SwordSweep"));
						prefabSParticle.transform.position = target.transform.position;
						if(Col-1 == target.Col){ // left of attacker
							prefabSParticle.transform.Rotate(0, 0, 180);
						}
						int tempIndex = TokenManager.Instance.GetToken(true, target.Row + 1 , target.Col);
						if(tempIndex != -1){
							sweepFirstToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
							if(sweepFirstToken.bCanFly){
								sweepFirstToken = null;
							}	
							bSweepCheck = true;
						}
						
						tempIndex = TokenManager.Instance.GetToken(true, target.Row- 1 , target.Col);
						if(tempIndex != -1){
							if(sweepFirstToken == null){ // If token is null
								sweepFirstToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
								if(sweepFirstToken.bCanFly){
									sweepFirstToken = null;
								}	
							} else {
								sweepSecondToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
								if(sweepSecondToken.bCanFly){
									sweepSecondToken = null;
								}	
							}
							bSweepCheck = true;
						}
					}
				}
			}
		}
		
		// GroundBreaker
		if(IsAbilityActive((int)Ability.enAbility.GIANT_BOMB) || ( 
		   !InputManager.Instance.bPVP && !bPlayerOwned && MovesLeft > 1 && !bFlipCheck && !bPierceCheck && !bSweepCheck && GB
		 ))
		{
			// Ground break needs the target orthogonally next to the attacker. It then collects
			// every token of the opposing list on the eight squares around the target, flyers
			// included, in this order: right, left, above, below, above-right, above-left,
			// below-left, below-right.
			if(bPlayerOwned){
				if( ((Row + 1 == target.Row || Row-1 == target.Row) && Col == target.Col) 
				   || ((Col + 1 == target.Col|| Col-1 == target.Col) && Row == target.Row)){
					// The slots start with whatever pierce or sweep stored. The right neighbour
					// overwrites sweepFirstToken directly, while each later find takes the first
					// null slot among sweepFirstToken, sweepSecondToken and t1AdjToken onward.
					int tempIndex = TokenManager.Instance.GetToken(false, target.Row, target.Col + 1); // Right of attacker
					if(tempIndex != -1){
						sweepFirstToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						bGBAttack = true;
					}
					tempIndex = TokenManager.Instance.GetToken(false, target.Row , target.Col - 1); // Left of attacker
					if(tempIndex != -1){
						if(sweepFirstToken == null){ // If token is null
							sweepFirstToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else {
							sweepSecondToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						}
						bGBAttack = true;
					}
					// Example with empty starting slots and tokens at left, above and below-right:
					// left goes to sweepFirstToken, above to sweepSecondToken, and below-right to
					// t1AdjToken.
					tempIndex = TokenManager.Instance.GetToken(false, target.Row + 1, target.Col); // Above of attacker
					if(tempIndex != -1){
						if(sweepFirstToken == null){ // If token is null
							sweepFirstToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(sweepSecondToken == null){
							sweepSecondToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else {
							t1AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						}
						bGBAttack = true;
					}
					tempIndex = TokenManager.Instance.GetToken(false, target.Row - 1 , target.Col); // below attacker
					if(tempIndex != -1){
						if(sweepFirstToken == null){ // If token is null
							sweepFirstToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(sweepSecondToken == null){
							sweepSecondToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(t1AdjToken == null){
							t1AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else {
							t2AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						}
						bGBAttack = true;
					}
					tempIndex = TokenManager.Instance.GetToken(false, target.Row + 1, target.Col + 1); // above right corner of attacker
					if(tempIndex != -1){
						if(sweepFirstToken == null){ // If token is null
							sweepFirstToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(sweepSecondToken == null){
							sweepSecondToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(t1AdjToken == null){
							t1AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(t2AdjToken == null){
							t2AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else {
							t3AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						}
						bGBAttack = true;
					}
					tempIndex = TokenManager.Instance.GetToken(false, target.Row + 1, target.Col - 1); // above left corner of attacker
					if(tempIndex != -1){
						if(sweepFirstToken == null){ // If token is null
							sweepFirstToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(sweepSecondToken == null){
							sweepSecondToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(t1AdjToken == null){
							t1AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(t2AdjToken == null){
							t2AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(t3AdjToken == null){
							t3AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else {
							t4AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						}
						bGBAttack = true;
					}
					tempIndex = TokenManager.Instance.GetToken(false, target.Row - 1 , target.Col - 1); // below left corner of attacker
					if(tempIndex != -1){
						if(sweepFirstToken == null){ // If token is null
							sweepFirstToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(sweepSecondToken == null){
							sweepSecondToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(t1AdjToken == null){
							t1AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(t2AdjToken == null){
							t2AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(t3AdjToken == null){
							t3AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(t4AdjToken == null){
							t4AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else {
							t5AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						}
						bGBAttack = true;
					}
					// With all eight squares occupied and empty starting slots, this eighth find
					// lands in t6AdjToken.
					tempIndex = TokenManager.Instance.GetToken(false, target.Row - 1 , target.Col + 1); // below right corner of attacker
					if(tempIndex != -1){
						if(sweepFirstToken == null){ // If token is null
							sweepFirstToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(sweepSecondToken == null){
							sweepSecondToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(t1AdjToken == null){
							t1AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(t2AdjToken == null){
							t2AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(t3AdjToken == null){
							t3AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(t4AdjToken == null){
							t4AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else if(t5AdjToken == null){
							t5AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						} else {
							t6AdjToken = (Token)TokenManager.Instance.EnemyTokens[tempIndex];
						}
						bGBAttack = true;
					}
				}
			} else {
				// AI branch: the same collection from PlayerTokens. bGBCheck marks any find, and
				// it later costs MovesLeft.
				if( ((Row + 1 == target.Row || Row-1 == target.Row) && Col == target.Col) 
				   || ((Col + 1 == target.Col|| Col-1 == target.Col) && Row == target.Row)){
					int tempIndex = TokenManager.Instance.GetToken(true, target.Row, target.Col + 1); // Right of attacker
					if(tempIndex != -1){
						sweepFirstToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						bGBAttack = true;
						bGBCheck = true;
					}
					tempIndex = TokenManager.Instance.GetToken(true, target.Row , target.Col - 1); // Left of attacker
					if(tempIndex != -1){
						if(sweepFirstToken == null){ // If token is null
							sweepFirstToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else {
							sweepSecondToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						}
						bGBAttack = true;
						bGBCheck = true;
					}
					tempIndex = TokenManager.Instance.GetToken(true, target.Row + 1, target.Col); // Above of attacker
					if(tempIndex != -1){
						if(sweepFirstToken == null){ // If token is null
							sweepFirstToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(sweepSecondToken == null){
							sweepSecondToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else {
							t1AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						}
						bGBAttack = true;
						bGBCheck = true;
					}
					tempIndex = TokenManager.Instance.GetToken(true, target.Row - 1 , target.Col); // below attacker
					if(tempIndex != -1){
						if(sweepFirstToken == null){ // If token is null
							sweepFirstToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(sweepSecondToken == null){
							sweepSecondToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(t1AdjToken == null){
							t1AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else {
							t2AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						}
						bGBAttack = true;
						bGBCheck = true;
					}
					tempIndex = TokenManager.Instance.GetToken(true, target.Row + 1, target.Col + 1); // above right corner of attacker
					if(tempIndex != -1){
						if(sweepFirstToken == null){ // If token is null
							sweepFirstToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(sweepSecondToken == null){
							sweepSecondToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(t1AdjToken == null){
							t1AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(t2AdjToken == null){
							t2AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else {
							t3AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						}
						bGBAttack = true;
						bGBCheck = true;
					}
					tempIndex = TokenManager.Instance.GetToken(true, target.Row + 1, target.Col - 1); // above left corner of attacker
					if(tempIndex != -1){
						if(sweepFirstToken == null){ // If token is null
							sweepFirstToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(sweepSecondToken == null){
							sweepSecondToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(t1AdjToken == null){
							t1AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(t2AdjToken == null){
							t2AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(t3AdjToken == null){
							t3AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else {
							t4AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						}
						bGBAttack = true;
						bGBCheck = true;
					}
					tempIndex = TokenManager.Instance.GetToken(true, target.Row - 1 , target.Col - 1); // below left corner of attacker
					if(tempIndex != -1){
						if(sweepFirstToken == null){ // If token is null
							sweepFirstToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(sweepSecondToken == null){
							sweepSecondToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(t1AdjToken == null){
							t1AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(t2AdjToken == null){
							t2AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(t3AdjToken == null){
							t3AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(t4AdjToken == null){
							t4AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else {
							t5AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						}
						bGBAttack = true;
						bGBCheck = true;
					}
					tempIndex = TokenManager.Instance.GetToken(true, target.Row - 1 , target.Col + 1); // below right corner of attacker
					if(tempIndex != -1){
						if(sweepFirstToken == null){ // If token is null
							sweepFirstToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(sweepSecondToken == null){
							sweepSecondToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(t1AdjToken == null){
							t1AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(t2AdjToken == null){
							t2AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(t3AdjToken == null){
							t3AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(t4AdjToken == null){
							t4AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else if(t5AdjToken == null){
							t5AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						} else {
							t6AdjToken = (Token)TokenManager.Instance.PlayerTokens[tempIndex];
						}
						bGBAttack = true;
						bGBCheck = true;
					}
				}
			}
		}
		
		// In the level named Tutorial the roll is fixed. rand 1, for the token named Sow on turn
		// 3, misses unless accuracy is at least 100 or a flip or pressure forces the hit. rand 0,
		// for every other attack, hits whenever accuracy is 0 or more.
		if(InputManager.Instance.LevelName.Equals("Tutorial")){
			if(name.Equals("Sow") && GridManager.Instance.TurnNum == 3){
				rand = 1f;
			} else {
				rand = 0f;
			}
		}
		
		// For the opponent's token in PVP the result comes in as bHit instead of a local roll,
		// overriding any tutorial value too; PVPHit is then cleared.
		if(InputManager.Instance.bPVP && !bPlayerOwned){
			if(bHit){
				rand = 0f;
			} else {
				rand = 1f;	
			}
			TokenManager.Instance.PVPHit = false;
		}
		// Accuracy is read as a percentage, so getAccuracy() of 60 gives a threshold of 0.6.
		// Pressurized and either flip flag force a hit whatever rand is.
		if( ( rand <= getAccuracy()*.01f ) || Pressurized || bFlipAttack || bFlipCheck) {
			
			bAttacked = true;
			
			// Only attacks made while Player 1 is current, and without bTA, are queued as
			// "A;attackerIndex;targetIndex;H/". IndexOf gives -1 for a token not in its list.
			// Messages build up in PendingMessage, each ending with a slash.
			if(InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent && !bTA){
				int myIndex = TokenManager.Instance.PlayerTokens.IndexOf(this);
				int targetIndex = TokenManager.Instance.EnemyTokens.IndexOf(target);
				string pendingMessage = "A;" + myIndex + ";" + targetIndex + ";H/"; // Index of my token, index of the token I'm attacking, hit
				ClientManager.Instance.PendingMessage += pendingMessage;
			}
			
			if(Weapon1 != null){
				// Reduction is 2 for "Hunting Bow" and 3 for "Long Bow", but only when the target
				// counts as adjacent. Otherwise it stays 0.
				if(Weapon1.EquippedCard.csWeaponSubType.Equals("Range") && TokenManager.Instance.AdjacentCheck (Row, Col, bAttackAnyDir, target.Row, target.Col, -1)){
					if(Weapon1.EquippedCard.csName.Equals("Hunting Bow")){
						nBowReduction = 2;
					} else if(Weapon1.EquippedCard.csName.Equals("Long Bow")){
						nBowReduction = 3;
					}
				}
			}
			
			// Both flips use Translate mode 8 toward the landing square with nBowReduction, and
			// neither calls DetermineAttackResult for the target here. Only the AI flip, in the
			// else branch, also costs 2 moves.
			if(!bFlipCheck){
				if(bFlipAttack){
					StartCoroutine(Translate(8, pos, nBowReduction));
				} else {
					// Without a flip, the Translate mode follows the direction. The tests with
					// false give modes 2, 0, 3 and 1 for directions 0 to 3, and the tests with
					// true give modes 4 to 7. FlipX is set for directions 0 and 1 and cleared for
					// 2 and 3.
					if(TokenManager.Instance.AdjacentCheck (Row, Col, false, target.Row, target.Col, 0)){
						GetComponent<tk2dSprite>().FlipX = true;
						StartCoroutine(Translate(2, target.transform.position, 0));
					} else if(TokenManager.Instance.AdjacentCheck (Row, Col, false, target.Row, target.Col, 1)){
						GetComponent<tk2dSprite>().FlipX = true;
						StartCoroutine(Translate(0, target.transform.position, 0));
					} else if(TokenManager.Instance.AdjacentCheck (Row, Col, false, target.Row, target.Col, 2)){
						GetComponent<tk2dSprite>().FlipX = false;
						StartCoroutine(Translate(3, target.transform.position, 0));
					} else if(TokenManager.Instance.AdjacentCheck (Row, Col, false, target.Row, target.Col, 3)){
						GetComponent<tk2dSprite>().FlipX = false;
						StartCoroutine(Translate(1, target.transform.position, 0));
					} else if(TokenManager.Instance.AdjacentCheck (Row, Col, true, target.Row, target.Col, 0)){
						GetComponent<tk2dSprite>().FlipX = true;
						StartCoroutine(Translate(4, target.transform.position, 0));
					} else if(TokenManager.Instance.AdjacentCheck (Row, Col, true, target.Row, target.Col, 1)){
						GetComponent<tk2dSprite>().FlipX = true;
						StartCoroutine(Translate(5, target.transform.position, 0));
					} else if(TokenManager.Instance.AdjacentCheck (Row, Col, true, target.Row, target.Col, 2)){
						GetComponent<tk2dSprite>().FlipX = false;
						StartCoroutine(Translate(6, target.transform.position, 0));
					} else if(TokenManager.Instance.AdjacentCheck (Row, Col, true, target.Row, target.Col, 3)){
						GetComponent<tk2dSprite>().FlipX = false;
						StartCoroutine(Translate(7, target.transform.position, 0));
					}
					// Runs for every non-flip hit, even when no direction test matched and no
					// Translate coroutine started. It passes 0 where ground-break victims get
					// Weapon1's sAttackBonus.
					DetermineAttackResult(target, nBowReduction, 0);
				}
			} else {
				StartCoroutine(Translate(8, pos, nBowReduction));
				MovesLeft -= 2;
			}
			
			// Extra victims from pierce, sweep or ground break are resolved only on a hit, after
			// the main target. Ground-break victims, found under either flag, get Weapon1's card
			// sAttackBonus as the third argument, so this path needs Weapon1 to be set. Pierce and
			// sweep victims get 0.
			if(sweepFirstToken != null){
				if(bGBAttack || bGBCheck){
					// The explosion and bomb sound play once, at the target, and only when
					// sweepFirstToken is filled.
					GameObject prefabSParticle = (GameObject)Instantiate(Resources.Load("Prefabs/Particle_Explosion"));
					prefabSParticle.transform.position = target.transform.position;
					prefabSParticle.particleSystem.Play();
					AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Bomb Assault") as AudioClip, new Vector3(1,1,1), PlayerManager.Instance.SFXVolume/10f); // SFX
					DetermineAttackResult(sweepFirstToken, nBowReduction, Weapon1.EquippedCard.sAttackBonus);
					// AI ground break costs moves: 2 here for sweepFirstToken, 2 for
					// sweepSecondToken and 2 more below. One victim costs 4, and two or more cost
					// 6.
					if(bGBCheck){
						MovesLeft -= 2;
					}
				 } else {
					DetermineAttackResult(sweepFirstToken, nBowReduction, 0);				
				}
			}
			
			if(sweepSecondToken != null){
				if(bGBAttack || bGBCheck){
					DetermineAttackResult(sweepSecondToken, nBowReduction, Weapon1.EquippedCard.sAttackBonus);
					if(bGBCheck){
						MovesLeft -= 2;
					}
				 } else {
					DetermineAttackResult(sweepSecondToken, nBowReduction, 0);				
				}
			}
			
			// t1AdjToken to t6AdjToken are filled only by ground break, so this block is the only
			// place they take damage.
			if(bGBAttack || bGBCheck){
				if(bGBCheck){
					MovesLeft -= 2;
				}
				if(t1AdjToken != null){
					DetermineAttackResult(t1AdjToken, nBowReduction, Weapon1.EquippedCard.sAttackBonus);
				}
				if(t2AdjToken != null){
					DetermineAttackResult(t2AdjToken, nBowReduction, Weapon1.EquippedCard.sAttackBonus);
				}
				if(t3AdjToken != null){
					DetermineAttackResult(t3AdjToken, nBowReduction, Weapon1.EquippedCard.sAttackBonus);
				}
				if(t4AdjToken != null){
					DetermineAttackResult(t4AdjToken, nBowReduction, Weapon1.EquippedCard.sAttackBonus);
				}
				if(t5AdjToken != null){
					DetermineAttackResult(t5AdjToken, nBowReduction, Weapon1.EquippedCard.sAttackBonus);
				}
				if(t6AdjToken != null){
					DetermineAttackResult(t6AdjToken, nBowReduction, Weapon1.EquippedCard.sAttackBonus);
				}
			}	
			
			// Pressurized forces the hit branch, so the steam effect is stopped and the flag
			// cleared only here; the pressure lasts for a single attack.
			if(Pressurized){
				PressureSteam.particleSystem.Stop();
			}

			Pressurized = false;
		} else { // Missed!
			// The miss message matches the hit message with M in place of H. Pierce and sweep
			// effects spawned before the roll are left in place.
			if(InputManager.Instance.bPVP && GridManager.Instance.bPlayer1IsCurrent && !bTA){
				int myIndex = TokenManager.Instance.PlayerTokens.IndexOf(this);
				int targetIndex = TokenManager.Instance.EnemyTokens.IndexOf(target);
				string pendingMessage = "A;" + myIndex + ";" + targetIndex + ";M/"; // Index of my token, index of the token I'm attacking, miss
				ClientManager.Instance.PendingMessage += pendingMessage;
			}
			
			// The MISS label sits over the target at z -5, coloured blue with cyan as its second
			// colour.
			GameObject prefabMissDamageNumber = (GameObject)Instantiate(Resources.Load("Prefabs/Txt StatUp"));
			prefabMissDamageNumber.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, -5f);
			prefabMissDamageNumber.GetComponent<tk2dTextMesh>().color = Color.blue;
			prefabMissDamageNumber.GetComponent<tk2dTextMesh>().color2 = Color.cyan;
			prefabMissDamageNumber.GetComponent<TxtUpdate>().updateText("MISS!");
			
			// The miss sound follows Weapon1's subtype: Blade, Range, Pole or Longarm, and Weapon
			// each have a clip. Any other subtype plays nothing.
			if(Weapon1 != null){
				if(Weapon1.EquippedCard.csWeaponSubType.Equals("Blade")){
					AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Melee_Miss") as AudioClip, new Vector3(1,1,1), PlayerManager.Instance.SFXVolume/10f); // SFX
				} else if(Weapon1.EquippedCard.csWeaponSubType.Equals("Range")){
					AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Arrow_Miss") as AudioClip, new Vector3(1,1,1), PlayerManager.Instance.SFXVolume/10f); // SFX
				} else if(Weapon1.EquippedCard.csWeaponSubType.Equals("Pole") || Weapon1.EquippedCard.csWeaponSubType.Equals("Longarm")){
					AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Large_Melee_Miss") as AudioClip, new Vector3(1,1,1), PlayerManager.Instance.SFXVolume/10f); // SFX
				} else if(Weapon1.EquippedCard.csWeaponSubType.Equals("Weapon")){
					AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Dagger_Miss") as AudioClip, new Vector3(1,1,1), PlayerManager.Instance.SFXVolume/10f); // SFX
				}
			} else {
				// With no Weapon1, the dagger miss sound is used.
				AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Dagger_Miss") as AudioClip, new Vector3(1,1,1), PlayerManager.Instance.SFXVolume/10f); // SFX
			}
		}
		// True for every hit, forced ones included; false for a miss or a refused attack on a
		// flyer.
		return bAttacked;
	}
}
