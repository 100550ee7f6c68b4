/*
 * Plain data holder pairing a card with a duration and a negative flag.
 */
using UnityEngine;


public class Skill
{
	#region Getter/Setter Methods
	public CardCreator.Card SkillCard { get; set; }
	#endregion

	#region Fields
	public int nDuration;
	public bool bNegative;
	#endregion
}
