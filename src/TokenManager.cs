using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

// This is the outer data of a token that is attached to a decktile
// and has a a specified position
public class TokenManager : MonoBehaviour 
{
	// Define the Layer for the Tokens
	public const int TOKEN_LAYER = -2;
	
	// Keep Track of the Token that is currently selected
	public GameObject goCurrToken;
	
	// Keep Track of a Token that is affecting the current selected token
	public GameObject goAbilityToken;
	
	// Use this to target a spell on somebody
	public GameObject goTargetToken;

	public GameObject StatPrintout;

	public GameObject Head;
	public GameObject Chest;
	public GameObject Feet;
	public GameObject Weapon1;
	public GameObject Weapon2;
	
	public GameObject XHead;
	public GameObject XTorso;
	public GameObject XFeet;
	public GameObject XMainHand;
	public GameObject XOffHand;
	
	public System.Random PlayerRNG;
	public System.Random EnemyRNG;
	
	// ARRAYLIST FOR PLAYER TOKENS
	public System.Collections.ArrayList PlayerTokens {get; set;}

	// ARRAYLIST FOR ENEMY TOKENS
	public System.Collections.ArrayList EnemyTokens {get; set;}	

	// Number of engineers each side has (to track how frequently items are dropped)
	public int nPlayerEngineers;
	public int nEnemyEngineers;
	
	// Variable for ability that is active
	public int nActiveAbility = -1;
	
	// boolean for if an Ability is Active
	public bool AbilityActive {get; set;}

	// boolean for if a token will be placed at the next square press
	public bool TokenToPlace {get; set;}
	
	public bool PlayerRNGSeeded {get; set;}
	public bool EnemyRNGSeeded {get; set;}
	public bool SwitchedSides {get; set;}
	
	public bool Paused {get; set;}
	public bool PausedAnim {get; set;}
	
	public bool PVPHit {get; set;}
	// the token that we will place on the grid
	public GameObject pPlaceableToken {get; set;}

	Token prevToken;
	
	public StatScript Stats;

	private static TokenManager instance;
	public static TokenManager Instance
    {
        get
        {
            return instance;
        }
    }

    public Token GetCurrToken()
    {
        if(goCurrToken)
            return goCurrToken.GetComponent<Token>();
        else
            return null;
    }

	/// <summary>
	/// Ending an ability (bStarted false) needs a selected token, because GetCurrToken() is
	/// dereferenced without a null check.
	/// </summary>
	public void AbilityStarted(bool bStarted, bool bUndo = false)
	{
		AbilityActive = bStarted;
		// Clears the origin and move count of the previously selected token before the ability
		// state changes.
		Instance.ResetOrigins();
		if(!AbilityActive)
		{
			goAbilityToken = null;
			GridManager.Instance.FlashAllySquare(0, 0, true);

			// -1 means no ability is active, so there is nothing to remove.
			if(nActiveAbility != -1)
			{
				GetCurrToken().RemoveAbility(nActiveAbility, true);
			}

			GetCurrToken().ItemsEquipped(false);
			
			// destroy target cursors
			GameObject goTargetCursor = GameObject.Find("TargetCursor");
			if(goTargetCursor)
				Destroy(goTargetCursor);

			goTargetCursor = GameObject.Find("WoodBGFake");
			if(goTargetCursor)
				Destroy(goTargetCursor);

			// only reset moves made when the ability/token is final
			if(!bUndo)
				GetCurrToken().MovesMade = 0;
		}

		// ability is now active, add the wood overlay 
		else
		{
			// The overlay is renamed so the Find("WoodBGFake") above can match it; Instantiate
			// would otherwise add "(Clone)" to the name.
			GameObject goWood = (GameObject) Instantiate(Resources.Load("Prefabs/WoodBGFake"));
			goWood.name = "WoodBGFake";

			// Volume is stored as 0 to 10, so a setting of 7 plays at 0.7.
			AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Pulley Clang") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume/10.0f);
		}
		GridManager.Instance.refreshSquares();

		Instance.PrintStats(0);
	}

	public void StopIconAnimations()
	{
		if(Head.animation.isPlaying)
			Head.animation.Stop();
		if(Chest.animation.isPlaying)
			Chest.animation.Stop();
		if(Feet.animation.isPlaying)
			Feet.animation.Stop();
		if(Weapon1.animation.isPlaying)
			Weapon1.animation.Stop();
		if(Weapon2.animation.isPlaying)
			Weapon2.animation.Stop();
	}

	public void TurnOffItemIcons()
	{
		XHead.SetActive(false);
		XTorso.SetActive(false);
		XFeet.SetActive(false);
		XMainHand.SetActive(false);
		XOffHand.SetActive(false);
		
		Head.SetActive(false);
		Chest.SetActive(false);
		Feet.SetActive(false);
		Weapon1.SetActive(false);
		Weapon2.SetActive(false);
	}

	public IEnumerator ItemCrystals(int nMainHandType = 0, bool bShield = false, int SHack = -1, bool bHead = false, int HHack = -1,
	                                                     bool bChest = false, int CHack = -1, bool bFeet = false, int FHack = -1,
	                                                     bool bWeapon1 = false, int W1Hack = -1, bool bWeapon2 = false, int W2Hack = -1,
	                                                     bool bDualWield = false, bool bIsAnimal = false, bool bCanFly = false, Token selectedToken = null)
	{
		// Waits only outside an ability, giving the stat parchment time to unroll before it is
		// checked.
		if(!AbilityActive)
			yield return new WaitForSeconds(0.5f);
			
		// Icons are drawn only once the parchment shows its fully open frame; otherwise the
		// coroutine stops with nothing changed.
		if(!Stats.ParchSprite.CurrentSprite.name.Equals("parchment_5"))
            yield break;
		
		XHead.SetActive(false);
		XTorso.SetActive(false);
		XFeet.SetActive(false);
		XMainHand.SetActive(false);
		XOffHand.SetActive(false);
		
		// Animals show only the head slot, and flyers only the main hand slot; both return before
		// the full human layout.
		if(bIsAnimal)
		{
			Head.SetActive(true);
			Chest.SetActive(false);
			Feet.SetActive(false);
			Weapon1.SetActive(false);
			Weapon2.SetActive(false);
			
			if(bHead)
			{
				// This tint marks an equipped slot and white marks an empty one, and the other
				// slots use the same two colours.
				Head.GetComponent<tk2dAnimationAdapter>().color = new Color(0.8f,0.6f,0.2f);
			}
			else
			{
				Head.GetComponent<tk2dAnimationAdapter>().color = Color.white;
				Head.GetComponent<EquipIcon>().setIcon();
			}
			
			yield break;
		}
		
		// currToken is worked out but never read later in this method.
		Token currToken = goCurrToken ? GetCurrToken() : null;
		if(selectedToken)
			currToken = selectedToken;
		
		if(bCanFly)
		{
			Head.SetActive(false);
			Chest.SetActive(false);
			Feet.SetActive(false);
			Weapon1.SetActive(true);
			Weapon2.SetActive(false);
			
			if(bWeapon1)
			{
				// main hand piece is a bow
				if(nMainHandType == 1)
					Weapon1.GetComponent<tk2dSprite>().SetSprite("equipment_bow");
				// main hand piece is a bomb
				else if (nMainHandType == 2)
					Weapon1.GetComponent<tk2dSprite>().SetSprite("equipment_bomb");
				
				Weapon1.GetComponent<tk2dAnimationAdapter>().color = new Color(0.8f,0.6f,0.2f);

				// A positive hack value selects a specific icon; zero or the default -1 falls back
				// to the plain icon.
				if(W1Hack > 0)
					Weapon1.GetComponent<EquipIcon>().setIcon(W1Hack);
				else
				{
					Weapon1.GetComponent<EquipIcon>().setIcon();
				}
			}
			else
			{
				Weapon1.GetComponent<tk2dAnimationAdapter>().color = Color.white;
				Weapon1.GetComponent<tk2dSprite>().SetSprite("equipment_hand");	// default state is an empty hand
				Weapon1.GetComponent<EquipIcon>().setIcon();
			}
			
			yield break;
		}
		
		// full human control
		Head.SetActive(true);
		Chest.SetActive(true);
		Feet.SetActive(true);
		Weapon1.SetActive(true);
		Weapon2.SetActive(true);
		
		StopIconAnimations();
		
		if(bHead)
		{
			Head.GetComponent<tk2dAnimationAdapter>().color = new Color(0.8f,0.6f,0.2f);
			if(HHack > 0)
				Head.GetComponent<EquipIcon>().setIcon(HHack);
			else
			{
				Head.GetComponent<EquipIcon>().setIcon();
			}
		}
		else
		{
			Head.GetComponent<tk2dAnimationAdapter>().color = Color.white;
			Head.GetComponent<EquipIcon>().setIcon();
		}
		
		if(bChest)
		{
			Chest.GetComponent<tk2dAnimationAdapter>().color = new Color(0.8f,0.6f,0.2f);
			if(CHack > 0)
				Chest.GetComponent<EquipIcon>().setIcon(CHack);
			else
			{
				Chest.GetComponent<EquipIcon>().setIcon();
			}
		}
		else
		{
			Chest.GetComponent<tk2dAnimationAdapter>().color = Color.white;
			Chest.GetComponent<EquipIcon>().setIcon();
		}
		
		if(bFeet)
		{
			Feet.GetComponent<tk2dAnimationAdapter>().color = new Color(0.8f,0.6f,0.2f);
			if(FHack > 0)
				Feet.GetComponent<EquipIcon>().setIcon(FHack);
			else
			{
				Feet.GetComponent<EquipIcon>().setIcon();
			}
		}
		else
		{
			Feet.GetComponent<tk2dAnimationAdapter>().color = Color.white;
			Feet.GetComponent<EquipIcon>().setIcon();
		}
		
		if(bWeapon1)
		{
			// main hand piece is a sword
			if(nMainHandType == 0)
				Weapon1.GetComponent<tk2dSprite>().SetSprite("equipment_sword");
			// main hand piece is a bow
			else if (nMainHandType == 1)
				Weapon1.GetComponent<tk2dSprite>().SetSprite("equipment_bow");
			// main hand piece is a bomb
			else if (nMainHandType == 2)
				Weapon1.GetComponent<tk2dSprite>().SetSprite("equipment_bomb");
			
			Weapon1.GetComponent<tk2dAnimationAdapter>().color = new Color(0.8f,0.6f,0.2f);			
			
            if(W1Hack > 0)
                Weapon1.GetComponent<EquipIcon>().setIcon(W1Hack);
            else
			{
				Weapon1.GetComponent<EquipIcon>().setIcon();
			}
		}
		else
		{
			Weapon1.GetComponent<tk2dSprite>().SetSprite("equipment_hand");	// default state is an empty hand
			Weapon1.GetComponent<tk2dAnimationAdapter>().color = Color.white;
			Weapon1.GetComponent<EquipIcon>().setIcon();
		}
		
		// Off hand piece is a shield or a sword
		if(bWeapon2 || bShield)
		{
			// if we're dual wielding we need a sword on the off hand
			if(bDualWield)
			{
				// if the offhand piece is a shield
				if(bShield)
				{
					Weapon2.GetComponent<tk2dSprite>().SetSprite("equipment_shield");
					Weapon2.GetComponent<ItemButton>().Type = (int)Equipment.equipType.SHIELD;
				}
				// offhand piece is a sword
				else
				{
					Weapon2.GetComponent<tk2dSprite>().SetSprite("equipment_sword");
					Weapon2.GetComponent<ItemButton>().Type = (int)Equipment.equipType.WEAPON2;
				}
			}
			// default is to have a shield in the offhand
			else
			{
				Weapon2.GetComponent<tk2dSprite>().SetSprite("equipment_shield");
				Weapon2.GetComponent<ItemButton>().Type = (int)Equipment.equipType.SHIELD;
			}
			
			Weapon2.GetComponent<tk2dAnimationAdapter>().color = new Color(0.8f,0.6f,0.2f);
			
			// The shield's hack value takes priority when both a shield and a second weapon are
			// flagged.
			int nHack = 0;
			if(bShield)
				nHack = SHack;
			else
				nHack = W2Hack;
			
            if(nHack > 0)
                Weapon2.GetComponent<EquipIcon>().setIcon(nHack);
            else
			{
				Weapon2.GetComponent<EquipIcon>().setIcon();
			}
		}
		else
		{
			// An empty off hand shows an empty hand only when dual wielding; otherwise it shows
			// the shield outline.
			if(!bDualWield)
				Weapon2.GetComponent<tk2dSprite>().SetSprite("equipment_shield");
			else
				Weapon2.GetComponent<tk2dSprite>().SetSprite("equipment_hand");
			
			Weapon2.GetComponent<tk2dAnimationAdapter>().color = Color.white;
			Weapon2.GetComponent<EquipIcon>().setIcon();
		}
	}

	/// <summary>
	/// With bFlashAll and bCurrToken false, goAbilityToken must be set, since it is dereferenced
	/// directly.
	/// </summary>
	public void FlashCrystals(bool bCurrToken, bool bFlashAll = false)
    {
		// flash everything
		if(bFlashAll)
		{
			Token currToken = null;
			if(bCurrToken)
				currToken = GetCurrToken();
			else
				currToken = goAbilityToken.GetComponent<Token>();
				
			if(currToken.Headpiece != null)
				Head.animation.Play();
			if(currToken.Chestpiece != null)
				Chest.animation.Play();
			if(currToken.Boots != null)
				Feet.animation.Play();
			if(currToken.Weapon1 != null)
				Weapon1.animation.Play();
			if(currToken.Weapon2 != null || currToken.Shield != null)
				Weapon2.animation.Play();
		}
		else
		{
			// Hacked items do not flash here, while the flash-all branch flashes every equipped
			// item.
			Token currToken = GetCurrToken();
			if(currToken.Headpiece != null && !currToken.Headpiece.bHacked)
				Head.animation.Play();
			if(currToken.Chestpiece != null && !currToken.Chestpiece.bHacked)
				Chest.animation.Play();
			if(currToken.Boots != null && !currToken.Boots.bHacked)
				Feet.animation.Play();
			if(currToken.Weapon1 != null && !currToken.Weapon1.bHacked)
				Weapon1.animation.Play();
			if((currToken.Weapon2 != null && !currToken.Weapon2.bHacked) || (currToken.Shield != null && !currToken.Shield.bHacked))
				Weapon2.animation.Play();
		}
    }
	// add a token to the array list of enemy tokens, which are used to check for spring loaded boots
	public void addEnemyToken(Token token)
	{
		// STANDARD ACTION
		if(EnemyTokens.Count == 0 || token.BaseCard.bSpringLoad || InputManager.Instance.bPVP)
		{
			// The first token, every spring-loaded token and all tokens in PVP are appended
			// without ordering.
			EnemyTokens.Add(token);
		}
		// ADVNAACED ACTION, enemies who have spring loaded boots need to be at the front of the list
		else
		{
			bool bAdded = false;
			// Scans in list order and inserts on the first element this token beats, so one match
			// is enough to move it ahead.
			for(int i = 0; i < EnemyTokens.Count; i++)
			{
				Token bufElem = (Token)EnemyTokens[i];
				
				// if we're not a spring loaded token and the current element is, insert in front of it,
				// if we're a faster card than the current element, insert in front of it
				// if we're the same card, but this one bounces on an enemy, insert in front of it
				// if we're the same cards with same movement, but this one bounces on an enemy, insert in front of it
				if((!token.BaseCard.bSpringLoad && bufElem.BaseCard.bSpringLoad) ||
				   bufElem.getMovement() < token.getMovement() ||			
				   (bufElem.getMovement() == token.getMovement() && !bufElem.bAttackAnyDir && token.bAttackAnyDir) ||
				   (bufElem.getMovement() == token.getMovement() || bufElem.getMovement()+1 == token.getMovement()) && (!bufElem.bMovAnyDir && token.bMovAnyDir))
				{
					// The token goes to the very front rather than before the element it was
					// compared with, so with three or more enemies the list is not a full sort; it
					// only lets a qualifying token jump ahead of all others.
					EnemyTokens.Insert(0, token);
					bAdded = true;
					break;
				}
			}
			
			if(!bAdded)
			{
				// No element was beaten, so the token keeps its arrival order at the back.
				EnemyTokens.Add(token);
			}
		}	
	}
	// area of effect types
	public enum aoeType {
		SPRING_LOAD = 0,	// for spring loaded boots
		PRECISION = 1,		// for precision footwear
		LIVEN_UP = 2 		// liven up moves
	};
	
	// Use this for initialization
	void Awake () 
	{
		// Instance is set in Awake, so other scripts must not read it before this object has
		// awoken.
		instance = this;
		
		// will always be false at the start of the game
		AbilityActive = false;
		
		// will always be false at teh start of the game
		TokenToPlace = false;

		prevToken = null;
		
		Stats = StatPrintout.GetComponent<StatScript>();
		
		PlayerTokens = new ArrayList();
		EnemyTokens = new ArrayList();
	}
	
	public void EraseStats()
	{
		Stats.TStatText.SetActive(false);
		Stats.TBasicItem.SetActive(false);
		Stats.TDoubleItem.SetActive(false);
		Stats.TSpringBoot.SetActive(false);
		Stats.TSkill.SetActive(false);
	}

	/////////////////////////
	//PRINT THE TOKEN STATISTICS
	/////////////////////////
	public void PrintStats(int nType = 0, Token tokShown = null)
	{
		// Print the stats of the token that we are looking at
		if(nType == 3)
		{
			StartCoroutine(Stats.Init(tokShown));
		}
		
		// Print the stats of the token that we are attack
		else if(goTargetToken && nType == 2)
		{
			StartCoroutine(Stats.Init(goTargetToken.GetComponent<Token>()));
		}
		// Print the stats of the currently used ability token
		else if(goAbilityToken && nType == 1)
		{
			StartCoroutine(Stats.Init(goAbilityToken.GetComponent<Token>()));
		}
		
		// Print the stats of the hovered over token card
		else if(goCurrToken && nType == 0)
		{
			StartCoroutine(Stats.Init(GetCurrToken()));
		}
	}	
	
	// FUNCTION FOR SELECTING A TOKEN
	public void selectCurrentToken(GameObject thisToken)
	{
		DeckManager.Instance.TurnOffFlashers();
		
		GameObject goSelectCursor = null;
		// Only player-owned tokens are remembered as previous, so ResetOrigins never clears enemy
		// origins.
		if(goCurrToken && GetCurrToken().bPlayerOwned)
			prevToken = GetCurrToken();

		goCurrToken = thisToken;
		
		Token currToken = GetCurrToken();
		// An OriginRow of -1 means no origin is recorded, so the first selection records where the
		// token started this move.
		if(currToken.OriginRow == -1)
		{
			currToken.OriginRow = currToken.Row;
			currToken.OriginCol = currToken.Col;
			currToken.vOrigin = currToken.transform.position;
		}
		
		// find the existing glow cursor
		goSelectCursor = GameObject.Find("SelectCursor");
		
		// destroy the other glow cursor if it exists
		if(goSelectCursor)
		{
			// DestroyImmediate is used so the new cursor created below with the same name cannot
			// be confused with the old one by a later Find.
			DestroyImmediate(goSelectCursor);
		}
		
		goSelectCursor = GameObject.Find("TargetCursor");
		if(goSelectCursor)
		{
			DestroyImmediate(goSelectCursor);
			goTargetToken = null;
		}

		goSelectCursor = (GameObject) Instantiate(Resources.Load("Prefabs/SelectCursor"));
		goSelectCursor.name = "SelectCursor";
		goSelectCursor.transform.position = goCurrToken.transform.position;
		
		goSelectCursor.GetComponent<tk2dSprite>().color = Color.cyan;

		currToken.ItemsEquipped(false);
		
		// shortcut for first turns
		if(currToken.bFirstTurn)
		{
			if(currToken.BaseCard.bBeast)
				StartCoroutine(firstTurnIcons(true, false));
			else if(currToken.bCanFly)
				StartCoroutine(firstTurnIcons(false, true));
			else if(!currToken.BaseCard.bBeast && !currToken.bCanFly)
				StartCoroutine(firstTurnIcons(false, false));
		}

		GridManager.Instance.refreshSquares();
	}
	
	// shortcut for first turns
	private IEnumerator firstTurnIcons(bool bBeast = false, bool bFly = false)
	{
		// Same half-second delay as ItemCrystals, so the icons appear after the parchment.
		yield return new WaitForSeconds(0.5f);
		
		if(bBeast)
		{
			Head.SetActive(true);
			Chest.SetActive(false);
			Feet.SetActive(false);
			Weapon1.SetActive(false);
			Weapon2.SetActive(false);
			
			XHead.SetActive(true);
		}
		if(bFly)
		{
			Head.SetActive(false);
			Chest.SetActive(false);
			Feet.SetActive(false);
			Weapon1.SetActive(true);
			Weapon2.SetActive(false);
			
			XMainHand.SetActive(true);
		}
		if(!bBeast && !bFly)
		{
			Head.SetActive(true);
			Chest.SetActive(true);
			Feet.SetActive(true);
			Weapon1.SetActive(true);
			Weapon2.SetActive(true);
			
			XHead.SetActive(true);
			XTorso.SetActive(true);
			XFeet.SetActive(true);
			XMainHand.SetActive(true);
			XOffHand.SetActive(true);
		}
	}
	
	public void selectAbilityToken(GameObject thisToken)
	{
		GameObject goTargetCursor = null;
		
		// destroy the other glow cursor if it exists
		goTargetCursor = GameObject.Find("TargetCursor");
		if(goTargetCursor)
		{
			DestroyImmediate(goTargetCursor);
			goAbilityToken = null;
		}
	
		goAbilityToken = thisToken;

		goTargetCursor = (GameObject) Instantiate(Resources.Load("Prefabs/SelectCursor"));
		goTargetCursor.name = "TargetCursor";
		goTargetCursor.transform.position = goAbilityToken.transform.position;
		
		// the target cursor is green
		goTargetCursor.GetComponent<tk2dSprite>().color = Color.green;
		
		PrintStats(1);

		if(GetCurrToken().Sending || GetCurrToken().Receiving)
			FlashCrystals(false, true);
	}
	
	// deselct the current and ability token
	public void deselectToken(bool bEraseStats = true)
	{
		GridManager.Instance.MovePathNum = 0;
		GridManager.Instance.FlashAllySquare(0, 0, true);

		if(goCurrToken)
		{			
			// A token moved from its origin frees its origin square.
			if(GetCurrToken().OriginRow != GetCurrToken().Row || GetCurrToken().OriginCol != GetCurrToken().Col)
			{
				GridManager.Instance.OccupySquare(GetCurrToken().OriginRow, GetCurrToken().OriginCol, false);
			}
		}
		
		if(goCurrToken && GetCurrToken() != prevToken)
		{
			prevToken = GetCurrToken();
		}
		goCurrToken = null;
		goTargetToken = null;
		
		GameObject goSelectCursor = GameObject.Find("SelectCursor");
		if(goSelectCursor)
		{
			DestroyImmediate(goSelectCursor);
			goSelectCursor = null;
		}
		goSelectCursor = GameObject.Find("TargetCursor");
		if(goSelectCursor)
		{
			DestroyImmediate(goSelectCursor);
			goSelectCursor = null;
		}
		
		if(bEraseStats)
		{
			EraseStats();	
			Stats.UnrollParchment(false);
		}
		
		TurnOffItemIcons();
		
		GridManager.Instance.refreshSquares();
		
		Head.SetActive(false);
		Chest.SetActive(false);
		Feet.SetActive(false);
		Weapon1.SetActive(false);
		Weapon2.SetActive(false);
	}
	
	// reset the previous value that the user had selected
	public void ResetOrigins(bool bEnemy = false)
	{
		if(prevToken != null)
		{
			if((prevToken != null) && (GetCurrToken() != prevToken))
			{
				// Clears the old selection's origin so its next selection records a fresh one.
				prevToken.OriginRow = prevToken.OriginCol = -1;
                prevToken.MovesMade = 0;
			}
		}
	}
	
	// reset the sizes of the player and enemy tokens' health bars
	public void ResetTokenBars(bool bEnemy = false)
	{
		// bEnemy false refreshes the enemy bars and true refreshes the player bars, the reverse of
		// what the name suggests.
		if(!bEnemy)
		{
			foreach(Token item in EnemyTokens)
			{
				float Curr = item.sCurrHP;
				float Max = item.getMaxHP();
				// getMaxHP() is cast to float, so a maximum of zero gives infinity or NaN instead
				// of an exception; 30 of 40 gives 0.75.
				item.healthBar.UpdateHealthBar(Curr/Max);
				item.healthBar.EnemyHealthBar();
			}
		}
		else
		{
			foreach(Token item in PlayerTokens)
			{
				float Curr = item.sCurrHP;
				float Max = item.getMaxHP();
				item.healthBar.UpdateHealthBar(Curr/Max);
				item.healthBar.PlayerHealthBar();
			}
		}
	}
	
	/// <summary>
	/// Returns the index in the owner's list of the token at Row, Col, or -1 when the square is
	/// empty.
	/// </summary>
	public int GetToken(bool bPlayerOwned, int Row, int Col)
	{
		if(!bPlayerOwned)
		{
			foreach(Token item in EnemyTokens)
			{
				if(item.Row == Row && item.Col == Col)
				{
					return EnemyTokens.IndexOf(item);
				}
			}
		}
		else
		{
			foreach(Token item in PlayerTokens)
			{
				if(item.Row == Row && item.Col == Col)
				{
					return PlayerTokens.IndexOf(item);
				}
			}	
		}
		
		return -1;	
	}

	// Returns the number of people who can boost a token
	// and boosts the token if set
	public int FriendFinder(int Type, int nRow, int nCol, bool bPlayerOwned, short sAttackBoost = 0)
	{
		int nNum = 0;
			
		// Get the number of friends
		// Is a token that we want to count (ie spring loaded boots, liven up with skill 2)
		
		// Enemy token loop
		if(!bPlayerOwned)
		{
			foreach(Token item in EnemyTokens)
			{
				// we're in an adjacent square
				if(AdjacentCheck(nRow,nCol,true,item.Row,item.Col))
				{
					// Spring Load type, spring-loaded token
					if(Type == (int)aoeType.SPRING_LOAD && item.BaseCard.bSpringLoad)
						nNum++;
					// Precision type, precision token
					else if(Type == (int)aoeType.PRECISION && item.BaseCard.bPrecision)
						nNum++;
					else if(Type == (int)aoeType.LIVEN_UP && item.BaseCard.bLivenUp && item.IsAbilityActive((int)Ability.enAbility.LIVEN_UP))
						nNum++;
					else if(Type == 42)
						nNum++;
					if(sAttackBoost > 0)
					{
						item.sAttackMod += sAttackBoost;
						// Only enemy tokens play the boost particles.
						item.Ups.particleSystem.Play();
					}
				}
			}	
		}
		else
		{	
			foreach(Token item in PlayerTokens)
			{
				// we're in an adjacent square
				if(AdjacentCheck(nRow,nCol,true,item.Row,item.Col))
				{
					if(Type == (int)aoeType.SPRING_LOAD &&
					   (item.BaseCard.bSpringLoad || (item.Shield != null && item.Shield.EquippedCard.bSpringLoad)))
						nNum++;
					else if(Type == (int)aoeType.PRECISION &&
					        (item.BaseCard.bPrecision || ((item.Shield != null && item.Shield.EquippedCard.bPrecision))))
						nNum++;
					// if we're the type we want and don't enable that skill then we don't get a boost
					else if(Type == (int)aoeType.LIVEN_UP && item.BaseCard.bLivenUp && item.IsAbilityActive((int)Ability.enAbility.LIVEN_UP))
						nNum++;
					else if(Type == 42)
						nNum++;
					
					if(sAttackBoost > 0)
						item.sAttackMod += sAttackBoost;
				}
			}	
		}
		
		return nNum;
	}

	// check if the token is next to a certain coordinate
	public bool AdjacentCheck (int nRow, int nCol, bool bDiag, int nFRow, int nFCol, int Dir = -1)
	{
		if(bDiag)
		{
			if(Dir != -1)
			{
				// see if next to enemy diagonally in specified direction
				if(Dir == 0 && (nFRow == nRow+1 && nFCol == nCol+1))
					return true;
				if(Dir == 1 && (nFRow == nRow-1 && nFCol == nCol+1))
					return true;
				if(Dir == 2 && (nFRow == nRow-1 && nFCol == nCol-1))
					return true;
				if(Dir == 3 && (nFRow == nRow+1 && nFCol == nCol-1))
					return true;
			}
			else
			{
				if((nFRow == nRow && nFCol+1 == nCol)
			   	|| (nFRow == nRow && nFCol-1 == nCol)
			   	|| (nFRow+1 == nRow && nFCol == nCol)
			   	|| (nFRow-1 == nRow && nFCol == nCol)
			   	|| (nFRow+1 == nRow && nFCol+1 == nCol)
			   	|| (nFRow-1 == nRow && nFCol-1 == nCol)
			   	|| (nFRow+1 == nRow && nFCol-1 == nCol)
			   	|| (nFRow-1 == nRow && nFCol+1 == nCol))
					return true;
			}
		}
		// no diagonals
		else
		{
		// Checks for any direction (can be used to move)
        if(Dir == -1)
        {
			if((nFRow == nRow && nFCol+1 == nCol)
			   	|| (nFRow == nRow && nFCol-1 == nCol)
			   	|| (nFRow+1 == nRow && nFCol == nCol)
			   	|| (nFRow-1 == nRow && nFCol == nCol))
				return true;
        }
        // Check in specific direction
        else 
        {
            // see if next to enemy in a certain direction
            if(Dir == 0 && (nFRow == nRow+1 && nFCol == nCol))
                return true;
            if(Dir == 1 && (nFRow == nRow && nFCol == nCol+1))
                return true;
            if(Dir == 2 && (nFRow == nRow-1 && nFCol == nCol))
                return true;
            if(Dir == 3 && (nFRow == nRow && nFCol == nCol-1))
                return true;
        }
		}

		return false;
	}

	// Update is called once per frame
	void Update () 
	{
		
	}
}
