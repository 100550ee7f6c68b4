/*
 * Holds one equipment slot's card and a one-time random stat boost applied to the token whose turn
 * it is. HackItem picks a bonus kind from the owner's random generator, a forced value, or attack
 * in the tutorial. It stores the bonus on this object and adds the same amount to the token's
 * matching modifier. checkHack later reports which bonus was stored.
 */
using UnityEngine;


public class Equipment
{
	#region Enums
    public enum equipType { HELMET = 0, CHEST, FEET, SHIELD, WEAPON1, WEAPON2 };

	#endregion

	#region Fields
	public bool bHacked;
	#endregion

	#region Getter/Setter Methods
    public CardCreator.Card EquippedCard { get; set; }
	public short AttackBonus { get; set; }
	public short ArmorBonus { get; set; }
	public short HealthBonus { get; set; }
	public short AccuracyBonus { get; set; }
	#endregion
	
	#region Methods
	public bool HackItem( int nHack = -1 )
	{
		if( !this.bHacked )
		{
			Token t = TokenManager.Instance.GetCurrToken();
			int HackType = -1;

			if( t.bPlayerOwned )
			{
				HackType = TokenManager.Instance.PlayerRNG.Next(0, 4);
			}
			else
			{
				HackType = TokenManager.Instance.EnemyRNG.Next(0, 4);
			}
			
			// A caller-supplied nHack overrides the random pick, but the tutorial check right
			// after overrides both.
			if( nHack != -1 )
				HackType = nHack;

			if( InputManager.Instance.LevelName.Equals( "Tutorial" ) )
			{
				HackType = 0;
			}

			if( HackType == 0 )	// Attack
			{
				this.AttackBonus = 3;
				t.sAttackMod += this.AttackBonus;
			}
			else if( HackType == 1 )	// Armor
			{
				this.ArmorBonus = 2;
				t.sArmorMod += this.ArmorBonus;
			}
			else if( HackType == 2  )	// HP
			{
				this.HealthBonus = 5;
				t.sHPMod += this.HealthBonus;
				
				t.healToken( 0 );
			}
			else if( HackType ==3 )		// Accuracy
			{
				this.AccuracyBonus = 10;
				t.sAccuracyMod += this.AccuracyBonus;
			}

			// Any HackType outside 0 to 3 still marks the item hacked with no bonus, and checkHack
			// then returns 0.
			this.bHacked = true;
			t.Ups.particleSystem.Play();
		}

		// A second call changes nothing and still returns true, so the result does not tell a
		// fresh hack from an earlier one.
		return this.bHacked;
	}

	public int checkHack()
	{
		if( this.bHacked )
		{
			// Codes are the bonus kind plus one (attack 1 through accuracy 4), tested in that
			// order; -1 means not hacked.
			if( this.AttackBonus > 0 )
				return 1;
			else if( this.ArmorBonus > 0 )
				return 2;
			else if(  this.HealthBonus > 0 )
				return 3;
			else if(  this.AccuracyBonus > 0 )
				return 4;
			else		// Should never occur
				return 0;
		}
		else
		{
			return -1;
		}
	}
	#endregion
}
