/*
 * Models one trading card for a card-creator tool, holding the fields of three card kinds
 * (Character, Equipment, Skill) side by side in one flat class, with csType naming which group
 * applies. The parameterless constructor gives every field a neutral value, using a single space
 * for unset strings. The copy constructor copies the shared fields, the keyword flags, and only
 * the group that matches csType. A card's identity is the pair of card number and mutation number,
 * and both the IComparer ordering and Equals use it. ToString builds a text summary for each kind,
 * and canEquip decides whether this card, read as equipment, may be attached to a token by
 * checking flags on that token's base card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = System.Object;

namespace CardCreator
{
    /// <summary>
    /// Implements the non-generic IComparer so an instance can serve as the comparer of a sorted
    /// collection; the comparison ignores the instance's own fields and looks only at the two
    /// arguments it is given.
    /// </summary>
    public class Card : IComparer
    {
        //Both
        public string   csName;
        /// <summary>
        /// First half of a card's identity; Compare and Equals treat two cards with equal
        /// sCardNumber and sMutationNumber as the same card, whatever their other fields hold.
        /// </summary>
        public short    sCardNumber;
        /// <summary>
        /// Second half of the identity, and the tie-breaker in Compare when card numbers match.
        /// </summary>
        public short    sMutationNumber;
        public string   csRarity;
        public string   csArtPathAndFN;
        public string   csArtFN;
        public string   csArtCollection;
        public string   csFlavorText;
        public string   csAdditionalText;
        /// <summary>
        /// Selects which field group is meaningful. The copy constructor and ToString match it
        /// exactly against "Character", "Equipment" and "Skill", so any other spelling or case gets
        /// no group copied and an empty ToString result.
        /// </summary>
        public string   csType;

        //Character
        public string   csCharSubType1;
        public string   csCharSubType2;
        public string   csCharFaction;
        public short    sAttackForce;
        public short    sHealth;
        public short    sAccuracy;
        public short    sMovementRange;
        public string   csMovementType;
        public short    sAllRange;
        public short    sArmor;
        public short    sAttackRange;
        public bool     bAttackAnyDirection;
        public short    sAttackAnyDirectionRange;
        public short    sCharAttackBonusLvl2;
        public short    sCharAttackBonusLvl3;
        public short    sCharAttackBonusLvl4;
        public short    sCharHealthBonusLvl2;
        public short    sCharHealthBonusLvl3;
        public short    sCharHealthBonusLvl4;
        public bool     bCommander;
        public bool     bBeast;
        public bool     bComani;
        public bool     bCommoner;
        public bool     bEngineer;
        public bool     bHomunculus;
        public bool     bKnight;
        public bool     bRogue;
        public bool     bTank;
        public bool     bWitch;
        public bool     bAdept;
        public bool     bAdvanced;
        public bool     bBow;
        public bool     bDualWield;
        public bool     bLancer;

        //Equipment
        public string   csEquipmentSubType;
        /// <summary>
        /// canEquip treats the exact value "Range" here as usable by flying tokens, and ToString
        /// prints it unless it is still the single-space placeholder.
        /// </summary>
        public string   csWeaponSubType;
        public short    sArmorBonus;
        public short    sClassArmorBonus;
        public short    sAttackBonus;
        public short    sClassAttackBonus;
        public short    sSnSATKBonus;
        public short    sHealthPoints;
        public short    sRandomAttackDefenseBonus;
        public short    sAccuracyBonus;
        public short    sRangeBonus;
        public short    sAccuracyDeBuffOnOpponents;
        public short    sMovementBonus;
        public bool     bInclusion;
        public bool     bExclusion;
        public bool     bDrawCardWhenPlayed;
        public bool     bIgnoreObstacles;
        public bool     bAdeptWeapon;
        public bool     bAdvancedArmor;
        public bool     bKnightBonusAttack;
        public bool     bWitchBonusAttack;
        public bool     bLancerBonusAttack;
        public bool     bRogueBonusAttack;
        public bool     bEngineerBonusAttack;
        public bool     bCommonerBonusAttack;
        public bool     bComaniBonusAttack;
        public bool     bHomunculusBonusAttack;
        public bool     bFlyingWeapon;
        public bool     bTankWeapon;

        //Skill
        public short     sDurationOfEffect;
        public short    sMovementUp;
        public short    sMovementDown;
        public short    sArmorDown;
        public bool     bTranslateSlideUnitOffPlayerPath;
        public short    sDamageOverTime;
        public short    sReduceAttack;
        public short    sReduceAccuracy;
        public bool     bDrawCard;
        public bool     bRemoveSkillCardStatusEffect;
        public bool     bRemoveNegativeStatusEffect;
        public short    sReduceHealth;
        public short    sCardinalMove;
        public short    sDiagonalMove;
        public short    sSkillAttackBonus;
        public short    sSkillAccuracyBonus;
        public double   dChanceToPickUpCards;
        public double   dHealthRecover;
        /// <summary>
        /// The keyword flags from here to the end of the block are copied by the copy constructor
        /// for every card kind, not only Skill. A Character card can therefore carry keywords such
        /// as bHack, bPass and bFlying, which ToString and canEquip read.
        /// </summary>
        public bool     bPierce;
        public bool     bPressure;
        public bool     bFrontFlip;
        public bool     bVigilance;
        public bool     bHack;
        public bool     bFortify;
        public bool     bFervor;
        public bool     bLivenUp;
        public bool     bPrecision;
        public bool     bSweepAttack;
        public bool     bPass;
        public bool     bThrow;
        public bool     bSpringLoad;
        public bool     bCognition;
        public bool     bKiss;
        public bool     bMarionette;
        /// <summary>
        /// canEquip reads this on the token's base card and restricts that token to flying or Range
        /// equipment when it is set.
        /// </summary>
        public bool     bFlying;
        public bool     bHeal;
        public bool     bReIncardnation;
        public bool     bReinforce;
        public bool     bEagleEye;



        /*
         * CONSTRUCTORS
         */
        public Card()
        {
            //Both
            csName = " ";
            // A single space, not an empty string or null, marks an unset string throughout this
            // class; the Equipment branch of ToString compares against " " to decide whether to
            // print a subtype line.
            sCardNumber = 0;
            sMutationNumber = 0;
            csRarity = " ";
            csArtPathAndFN = " ";
            csArtFN = " ";
            csFlavorText = " ";
            csAdditionalText = " ";
            csType = " ";

            //Character
            csCharSubType1 = " ";
            csCharSubType2 = " ";
            csCharFaction = " ";
            // This is the only string given a non-blank default; the copy constructor copies it
            // unconditionally along with the other shared fields.
            csArtCollection = "CardArt1";
            sAttackForce = 0;
            sHealth = 0;
            sAccuracy = 0;
            sMovementRange = 0;
            csMovementType = " ";
            sAllRange = 0;
            sArmor = 0;
            sAttackRange = 0;
            bAttackAnyDirection = false;
            sAttackAnyDirectionRange = 0;
            sCharAttackBonusLvl2 = 0;
            sCharAttackBonusLvl3 = 0;
            sCharAttackBonusLvl4 = 0;
            sCharHealthBonusLvl2 = 0;
            sCharHealthBonusLvl3 = 0;
            sCharHealthBonusLvl4 = 0;
            bCommander = false;
            bBeast = false;
            bComani = false;
            bCommoner = false;
            bEngineer = false;
            bHomunculus = false;
            bKnight = false;
            bRogue = false;
            bTank = false;
            bWitch = false;
            bAdept = false;
            bAdvanced = false;
            bBow = false;
            bDualWield = false;
            bLancer = false;

            //Equipment
            csEquipmentSubType = " ";
            csWeaponSubType = " ";
            sArmorBonus = 0;
            sClassArmorBonus = 0;
            sAttackBonus = 0;
            sClassAttackBonus = 0;
            sSnSATKBonus = 0;
            sHealthPoints = 0;
            sRandomAttackDefenseBonus = 0;
            sAccuracyBonus = 0;
            sRangeBonus = 0;
            sAccuracyDeBuffOnOpponents = 0;
            sMovementBonus = 0;
            bInclusion = false;
            bExclusion = false;
            bDrawCardWhenPlayed = false;
            bIgnoreObstacles = false;
            bAdeptWeapon = false;
            bAdvancedArmor = false;
            bKnightBonusAttack = false;
            bWitchBonusAttack = false;
            bLancerBonusAttack = false;
            bRogueBonusAttack = false;
            bEngineerBonusAttack = false;
            bCommonerBonusAttack = false;
            bComaniBonusAttack = false;
            bHomunculusBonusAttack = false;
            bFlyingWeapon = false;
            bTankWeapon = false;

            //Skill
            sDurationOfEffect = 0;
            sMovementUp = 0;
            sMovementDown = 0;
            sArmorDown = 0;
            bTranslateSlideUnitOffPlayerPath = false;
            sDamageOverTime = 0;
            sReduceAttack = 0;
            sReduceAccuracy = 0;
            bDrawCard = false;
            bRemoveSkillCardStatusEffect = false;
            bRemoveNegativeStatusEffect = false;
            sReduceHealth = 0;
            bPierce = false;
            bPressure = false;
            bFrontFlip = false;
            bVigilance = false;
            bHack = false;
            bFortify = false;
            bFervor = false;
            bLivenUp = false;
            bPrecision = false;
            bSweepAttack = false;
            bPass = false;
            bThrow = false;
            bSpringLoad = false;
            bCognition = false;
            bKiss = false;
            bMarionette = false;
            bFlying = false;
            bHeal = false;
            bReIncardnation = false;
            bReinforce = false;
            bEagleEye = false;
            sSkillAttackBonus = 0;
            sSkillAccuracyBonus = 0;
            // dHealthRecover, sCardinalMove and sDiagonalMove are not assigned here, so they keep
            // the language default of zero.
            dChanceToPickUpCards = 0.00;
        }

        //Use to create a copy of a Card from an existing Card object



        public Card(Card Card1)
        {
            //Both
            this.csName = Card1.csName;
            // The shared fields are always copied whatever the type. String fields share
            // references with the source, but assigning a new value to either card replaces its
            // own reference and does not alter the other card.
            this.csRarity = Card1.csRarity;
            this.csArtPathAndFN = Card1.csArtPathAndFN;
            this.csArtFN = Card1.csArtFN;
            this.csArtCollection = Card1.csArtCollection;
            this.csFlavorText = Card1.csFlavorText;
            this.csAdditionalText = Card1.csAdditionalText;
            this.sCardNumber = Card1.sCardNumber;
            this.sMutationNumber = Card1.sMutationNumber;
            this.csType = Card1.csType;

            // Only the group matching csType is copied. Fields of the other groups stay at the
            // language defaults (null strings, zero, false), not the single-space placeholders
            // that the parameterless constructor sets. A null csType on the source throws
            // NullReferenceException here.
            if (Card1.csType.Equals("Character"))
            {
                this.csCharSubType1 = Card1.csCharSubType1;
                this.csCharSubType2 = Card1.csCharSubType2;
                this.csCharFaction = Card1.csCharFaction;
                this.sAttackForce = Card1.sAttackForce;
                this.sHealth = Card1.sHealth;
                this.sAccuracy = Card1.sAccuracy;
                this.sMovementRange = Card1.sMovementRange;
                this.csMovementType = Card1.csMovementType;
                this.sAllRange = Card1.sAllRange;
                this.sArmor = Card1.sArmor;
                this.sAttackRange = Card1.sAttackRange;
                this.bAttackAnyDirection = Card1.bAttackAnyDirection;
                this.sAttackAnyDirectionRange = Card1.sAttackAnyDirectionRange;
                this.sCharAttackBonusLvl2 = Card1.sCharAttackBonusLvl2;
                this.sCharAttackBonusLvl3 = Card1.sCharAttackBonusLvl3;
                this.sCharAttackBonusLvl4 = Card1.sCharAttackBonusLvl4;
                this.sCharHealthBonusLvl2 = Card1.sCharHealthBonusLvl2;
                this.sCharHealthBonusLvl3 = Card1.sCharHealthBonusLvl3;
                this.sCharHealthBonusLvl4 = Card1.sCharHealthBonusLvl4;
                this.bCommander = Card1.bCommander;
                this.bBeast = Card1.bBeast;
                this.bComani = Card1.bComani;
                this.bCommoner = Card1.bCommoner;
                this.bEngineer = Card1.bEngineer;
                this.bHomunculus = Card1.bHomunculus;
                this.bKnight = Card1.bKnight;
                this.bRogue = Card1.bRogue;
                this.bTank = Card1.bTank;
                this.bWitch = Card1.bWitch;
                this.bAdept = Card1.bAdept;
                this.bAdvanced = Card1.bAdvanced;
                this.bBow = Card1.bBow;
                this.bDualWield = Card1.bDualWield;
                this.bLancer = Card1.bLancer;
            }
            else if (Card1.csType.Equals("Equipment"))
            {
                this.csEquipmentSubType = Card1.csEquipmentSubType;
                this.csWeaponSubType = Card1.csWeaponSubType;
                this.sClassArmorBonus = Card1.sClassArmorBonus;
                this.sArmorBonus = Card1.sArmorBonus;
                this.sAttackBonus = Card1.sAttackBonus;
                this.sClassAttackBonus = Card1.sClassAttackBonus;
                this.sSnSATKBonus = Card1.sSnSATKBonus;
                this.sHealthPoints = Card1.sHealthPoints;
                this.sRandomAttackDefenseBonus = Card1.sRandomAttackDefenseBonus;
                this.sAccuracyBonus = Card1.sAccuracyBonus;
                this.sRangeBonus = Card1.sRangeBonus;
                this.sAccuracyDeBuffOnOpponents = Card1.sAccuracyDeBuffOnOpponents;
                this.sMovementBonus = Card1.sMovementBonus;
                this.bInclusion = Card1.bInclusion;
                this.bExclusion = Card1.bExclusion;
                this.bDrawCardWhenPlayed = Card1.bDrawCardWhenPlayed;
                this.bIgnoreObstacles = Card1.bIgnoreObstacles;
                this.bAdvancedArmor = Card1.bAdvancedArmor;
                this.bAdeptWeapon = Card1.bAdeptWeapon;
                this.bKnightBonusAttack = Card1.bKnightBonusAttack;
                this.bWitchBonusAttack = Card1.bWitchBonusAttack;
                this.bLancerBonusAttack = Card1.bLancerBonusAttack;
                this.bEngineerBonusAttack = Card1.bEngineerBonusAttack;
                this.bRogueBonusAttack = Card1.bRogueBonusAttack;
                this.bCommonerBonusAttack = Card1.bCommonerBonusAttack;
                this.bComaniBonusAttack = Card1.bComaniBonusAttack;
                this.bHomunculusBonusAttack = Card1.bHomunculusBonusAttack;
                this.bFlyingWeapon = Card1.bFlyingWeapon;
                this.bTankWeapon = Card1.bTankWeapon;
            }
            else if (Card1.csType.Equals("Skill"))
            {
                this.sDurationOfEffect = Card1.sDurationOfEffect;
                this.sMovementUp = Card1.sMovementUp;
                this.sMovementDown = Card1.sMovementDown;
                this.sArmorDown = Card1.sArmorDown;
                this.bTranslateSlideUnitOffPlayerPath = Card1.bTranslateSlideUnitOffPlayerPath;
                this.sDamageOverTime = Card1.sDamageOverTime;
                this.sReduceAttack = Card1.sReduceAttack;
                this.sReduceAccuracy = Card1.sReduceAccuracy;
                this.bDrawCard = Card1.bDrawCard;
                this.bRemoveSkillCardStatusEffect = Card1.bRemoveSkillCardStatusEffect;
                this.bRemoveNegativeStatusEffect = Card1.bRemoveNegativeStatusEffect;
                this.sReduceHealth = Card1.sReduceHealth;
                this.dChanceToPickUpCards = Card1.dChanceToPickUpCards;
                this.dHealthRecover = Card1.dHealthRecover;
                this.sCardinalMove = Card1.sCardinalMove;
                this.sDiagonalMove = Card1.sDiagonalMove;
                this.sSkillAttackBonus = Card1.sSkillAttackBonus;
                this.sSkillAccuracyBonus = Card1.sSkillAccuracyBonus;
            }

            // The keyword flags are copied for every card kind, outside the type branches, because
            // character and equipment logic also reads them.
            this.bPierce = Card1.bPierce;
            this.bPressure = Card1.bPressure;
            this.bFrontFlip = Card1.bFrontFlip;
            this.bVigilance = Card1.bVigilance;
            this.bHack = Card1.bHack;
            this.bFortify = Card1.bFortify;
            this.bFervor = Card1.bFervor;
            this.bLivenUp = Card1.bLivenUp;
            this.bPrecision = Card1.bPrecision;
            this.bSweepAttack = Card1.bSweepAttack;
            this.bPass = Card1.bPass;
            this.bThrow = Card1.bThrow;
            this.bSpringLoad = Card1.bSpringLoad;
            this.bCognition = Card1.bCognition;
            this.bKiss = Card1.bKiss;
            this.bMarionette = Card1.bMarionette;
            this.bReinforce = Card1.bReinforce;
            this.bEagleEye = Card1.bEagleEye;
            this.bFlying = Card1.bFlying;
            this.bHeal = Card1.bHeal;
            this.bReIncardnation = Card1.bReIncardnation;
        }















        //This class needs to inherit from IComparer and override the Compare function if this card is going to be added to a SortedList
        int IComparer.Compare(Object x, Object y)
        {
            // The casts throw InvalidCastException if either argument is not a Card. A null
            // argument casts to null and then throws NullReferenceException at the first field
            // access.
            Card Card1;
            Card Card2;

            Card1 = (Card)x;
            Card2 = (Card)y;

            //If they have the same card number and mutation they are the same
            if ((Card1.sCardNumber == Card2.sCardNumber) && (Card1.sMutationNumber == Card2.sMutationNumber))
            {
                // The same number and mutation count as equal, which matches what Equals reports.
                return 0;
            }
            //Special case where  card numbers are equal but mutation isn't--then sort by mutation
            else if(Card1.sCardNumber == Card2.sCardNumber && Card1.sMutationNumber < Card2.sMutationNumber)
            {
                // When card numbers are equal, mutation decides the order. Comparing card 5
                // mutation 1 with card 5 mutation 2 returns -1, so the lower mutation sorts first.
                return -1;
            }
            else if (Card1.sCardNumber == Card2.sCardNumber && Card1.sMutationNumber > Card2.sMutationNumber)
            {
                return 1;
            }
            //All other cases where card numbers are NOT equal, sort by card number
            else if (Card1.sCardNumber < Card2.sCardNumber)
            {
                // When card numbers differ, they alone decide the order and mutation is ignored.
                // Card 3 mutation 9 against card 5 mutation 0 gives -1.
                return -1;
            }
            else if (Card1.sCardNumber > Card2.sCardNumber)
            {
                return 1;
            }

            //The cards should be identical
            return 0;
        }

        /// <summary>
        /// Uses the same identity test as Compare returning 0. It is an overload taking Card, not
        /// an override of Object.Equals, so it runs only where the argument's static type is Card.
        /// Collection lookups such as List&lt;Card&gt;.Contains, and GetHashCode, keep the
        /// inherited reference behaviour. A null argument throws.
        /// </summary>
        public bool Equals(Card card){
            if ((sCardNumber == card.sCardNumber) && (sMutationNumber == card.sMutationNumber))
            {
                return true;
            }
            return false;
        }
  
        /// <summary>
        /// Builds a multi-line summary whose content depends on csType; a type other than the three
        /// known kinds returns an empty string.
        /// </summary>
        public override string ToString()
        {
            string ret = string.Empty;
            // Character cards always list their six core stats, each on its own line. Keyword
            // phrases follow on one shared line with no trailing newline.
            if (csType.Equals("Character"))
            {
                ret  = "Name: " + this.csName + '\n';
                ret += "Attack: " + this.sAttackForce.ToString() + '\n';
                ret += "Health: " + this.sHealth.ToString() + '\n';
                ret += "Accuracy: " + this.sAccuracy.ToString() + '\n';
                ret += "Movement: " + this.sMovementRange.ToString() + '\n';
                ret += "Armor: " + this.sArmor.ToString() + '\n';
                ret += "Range: " + this.sAttackRange.ToString() + '\n';
                if (this.bAttackAnyDirection)
                    ret += "Can attack in all directions.\n";
                //KEYWORDS:
                if (this.bAdept)
                    ret += "Adept. ";
                // Each keyword phrase carries its own spacing. With bAdept and bBow set, the tail
                // reads "Adept.  Can use bow. " with a double space between the two phrases.
                if (this.bAdvanced)
                    ret += " Adv. ";
                if (this.bBow)
                    ret += " Can use bow. ";
                if (this.bHack)
                    ret += " Can use hack. ";
                if (this.bPass)
                    ret += " Can use pass. ";
                if (this.bReIncardnation)
                    ret += " Has re-incardnation. ";
            }
            else if (csType.Equals("Equipment"))
            {
                ret = "Name: " + this.csName + '\n';
                // Equipment lines are printed only for fields that differ from their defaults. A
                // card with sAttackBonus 2 and every other bonus 0 shows just the name, any
                // subtype lines, and "Attack: 2". Both subtype fields print under the same "Type:"
                // label.
                if(!csEquipmentSubType.Equals(" "))
                    ret += "Type: " + this.csEquipmentSubType.ToString() + '\n';
                if(!csWeaponSubType.Equals(" "))
                    ret += "Type: " + this.csWeaponSubType.ToString() + '\n';
                if(sAttackBonus!=0)
                    ret += "Attack: " + this.sAttackBonus.ToString() + '\n';
                if(sArmorBonus!=0)
                    ret += "Armor: " + this.sArmorBonus.ToString() + '\n';
                if(sAccuracyBonus!=0)
                    ret += "Accuracy: " + this.sAccuracyBonus.ToString() + '\n';
                if(sRangeBonus!=0)
                    ret += "Range: " + this.sRangeBonus.ToString() + '\n';
                if (bDrawCardWhenPlayed)
                    ret += "Draw a card when played.\n";
            }

            else if (csType.Equals("Skill"))
            {
                // Skill cards show only their name.
                ret = "Name: " + this.csName + '\n';
            }

            return ret;
        }

        /// <summary>
        /// Decides whether this card, read as equipment, may be attached to the token by reading
        /// flags on the token's BaseCard. The checks run in a fixed order and the first one that
        /// returns settles the answer, so reordering them changes results.
        /// </summary>
        public bool canEquip(Token currToken)
        {
            // Beasts are handled first and exclusively. They accept Collar equipment and nothing
            // else, so no later check applies to them.
            if (currToken.BaseCard.bBeast == true)
            {
                if (this.csEquipmentSubType.Equals("Collar"))
                    return true;
                else
                    return false;
            }
            else
            {
                // For every non-beast, a Collar is refused before any flying or class check runs.
                if (this.csEquipmentSubType.Equals("Collar"))
                    return false;
            }
            // Flying tokens skip the class checks below entirely. They take only flying weapons or
            // items whose weapon subtype is "Range", even when the item carries no advanced or
            // adept restriction.
            if (currToken.BaseCard.bFlying == true)
            {
                if (this.bFlyingWeapon == true || this.csWeaponSubType.Equals("Range"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // For ground tokens, restricted items pass when the token has the matching class
                // flag. An item flagged both bAdeptWeapon and bLancerBonusAttack is still accepted
                // by a Lancer that is not Adept, because the Lancer check returns true first.
                if (this.bAdvancedArmor == true && currToken.BaseCard.bAdvanced == true)
                    return true;
                if (this.bLancerBonusAttack == true && currToken.BaseCard.bLancer == true)
                    return true;
                if (this.bAdeptWeapon == true && currToken.BaseCard.bAdept == true)
                    return true;
                // Items with neither the advanced-armor nor the adept-weapon restriction fit any
                // ground token. By contrast, an item with bAdvancedArmor set, offered to a token
                // without bAdvanced and without a matching Lancer pairing, fails every check and
                // falls through to false.
                if (this.bAdvancedArmor == false && this.bAdeptWeapon == false)
                    return true;
            }
            // Reached only by a ground, non-beast token offered a restricted item whose class
            // requirement it does not meet.
            return false;
        }

    }//end of Card class

}//end of namespace
