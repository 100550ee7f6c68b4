/*
 * Token is a Unity component for one board piece. It copies its stats from a Card, registers
 * itself with TokenManager and GridManager, and works out its ability flags. Unity calls Awake
 * first, which seeds the side's random generator, creates the Skills and Abilities lists and
 * caches the health bar script. Callers then run setToken(Card) and Init; Init and countAbilities
 * read BaseCard, which only the Card overload of setToken assigns. Row and Col must also be set
 * before Init, because Init marks that grid cell.
 */
using UnityEngine;
using System.Collections;
using System;
using CardCreator;

public partial class Token : MonoBehaviour {

	//public vars
	public GameObject CommBars;
	public GameObject HealthBar;
	public GameObject PositiveRays;
	public GameObject NegativeRays;
	public GameObject Ups;
	public GameObject StunHearts;
	public GameObject PressureSteam;
	public GameObject BoilerSteam;
	public GameObject BoilerExplosion;
	public GameObject CognitionSwirl;
	public GameObject CrushingGears;
	public GameObject DeathCogs;
	public GameObject Fervor;
	public GameObject FortifyShield;
	public GameObject GreaseFlames;
	public GameObject OilDrops;
	public GameObject Scavenger;
	public GameObject MechanicDispell;
	public GameObject ChopShopDispell;
	public GameObject LivelyMusic;
	public ArrayList Skills;
	public ArrayList Abilities;
	public HealthBarUpdate healthBar;

	//Gameplay member vars
	public bool bAttackAnyDir;
	public bool bMovAnyDir;
	public bool bCardinalDir;
	public bool bCanFly;
	public bool bPlayerOwned;
	public bool bFirstTurn;
	public short sMovSpeed;
	public short sMovMod;
	public short sMovDebuff;
	public short sRange;
	public short sRangeMod;
	public short sRangeDebuff;
	public short sAttack;
	public short sAttackMod;
	public short sAttackDebuff;
	public short sCurrHP;
	public short sMaxHP;
	public short sHPMod;
	public short sHPDebuff;
	public short sArmor;
	public short sArmorMod;
	public short sArmorDebuff;
	public short sAccuracy;
	public short sAccuracyMod;
	public short sAccuracyDebuff;
	public short sAttackCount;
	public short sUnstableDamage;
	/// <summary>
	/// Marks that this token already received the one-point armor bonus from Reinforce, so later
	/// Init calls that loop over all tokens do not add it again.
	/// </summary>
	public bool bReinforced;
	public bool bLivened;
	public bool bTranslate;
	public short sLivenBoost;

	public Token FrontFlipTarget;

	public bool ExtraHP {get; set;}
	public bool Clamped {get; set;}
	public bool Kissed {get; set;}
	public bool Turncloak {get; set;}
	public bool Scavenged {get;set;}
	public bool Cooking {get;set;}
	public bool Crushed {get;set;}
	public bool Loaded {get;set;}
	public bool Precise {get;set;}
	public bool Livened {get;set;}
	public bool Slicked {get;set;}

	public bool ProNegative {get;set;}
	public bool ProBoth {get;set;}
	public bool DualWield {get;set;}

	public bool Bow { get; set; }
    public bool Pierce { get; set; }
    public bool Pressure { get; set; }
    public bool FrontFlip { get; set; }
    public bool Fortify { get; set; }
    public bool Heal { get; set; }
    public bool TurtleHeal {get; set;}
    public bool SweepAttack { get; set; }
    public bool GB {get; set;}
    public bool Hacked { get; set; }
    public bool Receiving { get; set; }
    public bool Sending { get; set; }
    public int SendingType { get; set; }
    public bool Pressurized { get; set;}

    public Card BaseCard {get;set;}
    public Equipment Headpiece { get; set; }
    public Equipment Chestpiece { get; set; }
    public Equipment Boots { get; set; }
    public Equipment Shield { get; set; }
    public Equipment Weapon1 { get; set; }
    public Equipment Weapon2 { get; set; }
    public short Row { get; set; }
    public short Col { get; set; }
    public short OriginRow {get; set;}
    public short OriginCol {get; set;}
    public Vector3 vOrigin {get; set;}
    public short DestRow { get; set; }
    public short DestCol { get; set; }
    public Vector3 vDestination {get; set;}
    public short PlayerType { get; set; }
    public short MovesLeft { get; set; }
    public bool IsDefending { get; set; }
    public bool HasAttacked {get; set;}
    public bool Unique { get; set; }
    public bool Hallowed {get; set;}
    public short TurnBorn{ get; set;}

    public short MovesMade { get; set; }
    private bool wait;
    public short AbilityCount { get; set; }

    /// <summary>
    /// Builds a multi-line stat summary using the getter methods for the modified stats. It adds
    /// the any-direction line only when bAttackAnyDir is set.
    /// </summary>
    public override string ToString()
    {
        string s = String.Empty;

        s = "Name: " + this.name + '\n';
        s += "Attack: " + this.getAttack().ToString() + '\n';
        // Health reads sCurrHP directly rather than through a getter.
        s += "Health: " + this.sCurrHP.ToString() + '\n';
        s += "Accuracy: " + this.getAccuracy().ToString() + '\n';
        s += "Movement: " + this.getMovement(true).ToString() + '\n';
        s += "Armor: " + this.getArmor().ToString() + '\n';
        s += "Range: " + this.getRange().ToString() + '\n';
        if (this.bAttackAnyDir)
        {
            s += "Can attack in all directions." + '\n';
        }
        return s;
    }

    /// <summary>
    /// Sets the same core stats as the Card overload but leaves BaseCard, Unique and bCanFly
    /// untouched.
    /// </summary>
    public void setToken(string Name, short Mov, string MovType, short Attk, short Acc, short HP, short Arm, short Range, bool AttkAll, string Subtype1, string Subtype2)
    {
        this.name = Name;
        // The tk2dSprite is switched by name, so Name must match a sprite in the token's sprite
        // collection.
        this.GetComponent<tk2dSprite>().SetSprite(Name);

        // A new token starts at full health: current and maximum HP both take HP.
        this.sMaxHP = this.sCurrHP = HP;
        this.sAttack = Attk;
        this.sAccuracy = Acc;
        this.sMovSpeed = Mov;
        this.sArmor = Arm;
        this.sRange = Range;
        this.bAttackAnyDir = AttkAll;

        // Only the exact string "Diagonal" sets bMovAnyDir. Any other value leaves the field as it
        // was rather than setting it to false.
        if (MovType.Equals("Diagonal"))
        {
            this.bMovAnyDir = true;
        }
    }

    public void setToken(Card currCard)
    {
        this.name = currCard.csName;
        this.GetComponent<tk2dSprite>().SetSprite(currCard.csName);
        this.BaseCard = currCard;

        this.sMaxHP = this.sCurrHP = currCard.sHealth;
        this.sAttack = currCard.sAttackForce;
        this.sAccuracy = currCard.sAccuracy;
        this.sMovSpeed = currCard.sMovementRange;
        this.sArmor = currCard.sArmor;
        this.sRange = currCard.sAttackRange;
        this.bAttackAnyDir = currCard.bAttackAnyDirection;
        // bCanFly is cleared first, so only a Flier subtype leaves the token able to fly.
        this.bCanFly = false;

        if (currCard.csMovementType.Equals("Diagonal"))
        {
            this.bMovAnyDir = true;
        }

        // The Knight and Witch checks are case-sensitive and look only at csCharSubType1.
        if (currCard.csCharSubType1.Equals("Knight"))
        {
            this.Unique = true;
        }

        if (currCard.csCharSubType1.Equals("Witch"))
        {
            this.Unique = true;
        }

        if (currCard.csCharSubType1.Equals("Flier"))
        {
            this.bCanFly = true;
        }

        // Bow and DualWield are only ever set to true here, so a token reused for another card
        // keeps earlier true values.
        if (currCard.bBow)
        {
        	this.Bow = true;
        }

        if (currCard.bDualWield)
        {
        	this.DualWield = true;
        }

        // Commander cards show the CommBars object; nothing here hides it again.
        if (currCard.bCommander)
        {
            CommBars.SetActive(true);
        }

    }

    /// <summary>
    /// Each side has its own shared RNG. Awake replaces it with a new one whenever that side's
    /// Seeded flag is false, and this method never sets that flag. bPlayerOwned must therefore
    /// already hold its prefab value when Awake runs.
    /// </summary>
    void Awake()
    {

        if (this.bPlayerOwned && TokenManager.Instance.PlayerRNGSeeded == false)
        {
            // Casting Ticks to int keeps only its low 32 bits as the seed.
            TokenManager.Instance.PlayerRNG = new System.Random((int)System.DateTime.Now.Ticks);
        }
        else if (this.bPlayerOwned == false && TokenManager.Instance.EnemyRNGSeeded == false)
        {
            TokenManager.Instance.EnemyRNG = new System.Random((int)System.DateTime.Now.Ticks);
        }

        this.Skills = new ArrayList();
        this.Abilities = new ArrayList();
        // The HealthBar object must carry a HealthBarUpdate component.
        this.healthBar = this.HealthBar.GetComponent<HealthBarUpdate>();
    }

    public void Init()
    {

        if (this.bPlayerOwned == true)
        {
            TokenManager.Instance.PlayerTokens.Add(this);

            if(BaseCard.bEngineer)
            {
                TokenManager.Instance.nPlayerEngineers ++;
            }

            // Every player token is rechecked after this one is added. For example, a Reinforce
            // token placed before any engineer gets its +1 armor when the first engineer arrives,
            // and bReinforced limits it to one bonus.
            foreach(Token token in TokenManager.Instance.PlayerTokens){

                if(token.BaseCard.bReinforce && TokenManager.Instance.nPlayerEngineers > 0 && !token.bReinforced)
                {
                    token.sArmorMod ++;
                    token.bReinforced = true;
                }

            }

        }
        else
        {
            // Enemy tokens go through addEnemyToken, while player tokens are added straight to the
            // list.
            TokenManager.Instance.addEnemyToken(this);

            if(BaseCard.bEngineer)
            {
                TokenManager.Instance.nEnemyEngineers ++;
            }

            foreach(Token enemyToken in TokenManager.Instance.EnemyTokens){

                if(enemyToken.BaseCard.bReinforce && TokenManager.Instance.nEnemyEngineers > 0 && !enemyToken.bReinforced)
                {
                    enemyToken.sArmorMod ++;
                    enemyToken.bReinforced = true;
                }

            }
        }

        // Ownership is mapped to the grid cell type P1_TOKEN or P2_TOKEN, and that value is
        // written into the grid at Row and Col.
        this.PlayerType = this.bPlayerOwned ? (short) GridManager.gridType.P1_TOKEN : (short) GridManager.gridType.P2_TOKEN;

        GridManager.Instance.setGridSquare(this.Row, this.Col, this.PlayerType);
        // A value of -1 means no move is pending and no origin is recorded.
        this.DestCol = this.DestRow = this.OriginCol = this.OriginRow = -1;

        this.TurnBorn = GridManager.Instance.TurnNum;

        this.bFirstTurn = true;
        this.countAbilities();
    }

    /// <summary>
    /// Writes this token's cell type back into the grid at its current position.
    /// </summary>
    public void resetGridChar()
    {
        GridManager.Instance.setGridSquare(Row, Col, PlayerType);
    }

    /// <summary>
    /// Clears the six item-driven flags, then recounts abilities from the base card and equipment.
    /// Each ability counts once however many sources grant it, so Pierce on both the card and
    /// Weapon1 still adds 1. For example, a card with only bHack and bHeal and no equipment gives
    /// AbilityCount 2 and sets Heal.
    /// </summary>
    private void countAbilities(){

        int count = 0;
        ResetItemAbilities();

        if(this.BaseCard.bPierce || (Weapon1 != null && Weapon1.EquippedCard.bPierce) || (Weapon2 != null && Weapon2.EquippedCard.bPierce))
        {
            Pierce = true;
            count++;
        }

        if(this.BaseCard.bPressure || (Weapon1 != null && Weapon1.EquippedCard.bPressure) || (Weapon2 != null && Weapon2.EquippedCard.bPressure))
        {
            Pressure = true;
            count++;
        }

        if(this.BaseCard.bFrontFlip || (Weapon1 != null && Weapon1.EquippedCard.bFrontFlip) || (Weapon2 != null && Weapon2.EquippedCard.bFrontFlip))
        {
            FrontFlip = true;
            count++;
        }

        // Fortify is the only ability here that the Shield slot can also grant.
        if(this.BaseCard.bFortify || (Weapon1 != null && Weapon1.EquippedCard.bFortify) ||(Weapon2 != null && Weapon2.EquippedCard.bFortify) || (Shield != null && Shield.EquippedCard.bFortify))
        {
            Fortify = true;
            count++;
        }

        // Hack, Pass, LivenUp, Throw, Cognition and Kiss come only from the base card. They are
        // counted here without setting any flag.
        if(this.BaseCard.bHack)
        {
            count++;
        }

        if(this.BaseCard.bPass)
        {
            count++;
        }

        if(this.BaseCard.bLivenUp)
        {
            count++;
        }

        // A weapon grants SweepAttack only through Weapon1, and only when the base card is a Tank.
        if(this.BaseCard.bSweepAttack || (Weapon1 != null && Weapon1.EquippedCard.bSweepAttack && BaseCard.bTank))
        {
            SweepAttack = true;
            count++;
        }

        if(this.BaseCard.bThrow)
        {
            count++;
        }

        // GB and TurtleHeal are set outside this method and are not cleared by ResetItemAbilities,
        // so they survive every recount.
        if(GB)
        {
            count++;
        }

        if(this.BaseCard.bHeal || this.TurtleHeal)
        {
            Heal = true;
            count++;
        }

        if(this.BaseCard.bCognition)
        {
            count++;
        }

        if(this.BaseCard.bKiss)
        {
            count++;
        }


        this.AbilityCount = (short)count;
    }

    /// <summary>
    /// Resets only the flags countAbilities can set, so an ability that came from removed equipment
    /// is dropped on the next recount.
    /// </summary>
    private void ResetItemAbilities(){

        bool trueFalse = false;
        Heal = trueFalse;
        SweepAttack = trueFalse;
        Fortify = trueFalse;
        FrontFlip = trueFalse;
        Pressure = trueFalse;
        Pierce = trueFalse;

    }
}
