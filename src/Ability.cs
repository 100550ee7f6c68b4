/*
 * Plain data holder for an ability: integer type, turn count and activation flag, plus ability
 * kinds.
 */
using UnityEngine;


public class Ability
{
	#region Enums
	public enum enAbility { FORTIFY, FERVOR, KISS, PRESSURE, PIERCE, COGNITION, HEAL, LIVEN_UP, FRONT_FLIP, SWEEP_ATTACK, GIANT_BOMB, OIL_SLICK }
	#endregion
	
	#region Fields
	public int nType;
	public int nTurns;
	public bool bActivated;
	#endregion
}
