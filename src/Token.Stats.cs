/*
 * Keeps a battle token's combat numbers up to date. startOfTurn runs the per-turn upkeep: it
 * counts down and expires skill effects, applies armor loss and burn damage, drops abilities, and
 * resets the per-turn move and attack flags. The get methods compute effective attack, accuracy,
 * movement, armor, range and max HP. Each one adds base, buff and debuff fields to bonuses from
 * nearby friendly tokens counted through TokenManager.FriendFinder. passEquipment and
 * removeEquipment add and subtract matching deltas on the same modifier fields, so equipping and
 * unequipping must stay symmetric for the stats to return to their base values.
 */
using System;
using UnityEngine;

// Token class; tracks each unit placed on the battle grid.
// MUST BE ATTACHED TO EACH CHARACTER TOKEN PREFAB
public partial class Token : MonoBehaviour
{
    #region Methods

    // start of the new turn for this token
    public void startOfTurn(bool bCogged = false)
    {
        // bFirstTurn only stays true during the grid turn in which the token was created. It is
        // cleared at the first start of turn on a later turn number.
        if (bFirstTurn)
        {
            if (TurnBorn != GridManager.Instance.TurnNum)
            {
                bFirstTurn = false;
            }
        }
        //startOfTurn particle resets
        LivelyMusic.particleSystem.Stop();

        // A cogged start of turn skips all skill and ability upkeep, so durations freeze and no
        // burn damage lands. The per-turn resets below still run.
        if (!bCogged)
        {
            //decrement duration for skills
            //if new turn, decrement duration for all skills
            for (int nIndex = 0; nIndex < Skills.Count; nIndex++)
            {
                // A skill whose duration has already reached zero is expired here. Otherwise it is
                // counted down at the end of the else branch. So a skill with nDuration 2 ticks to
                // 1, then to 0, and its effects are undone on the third start of turn.
                Skill skill = (Skill)Skills[nIndex];
                if (skill.nDuration == 0)
                {
                    // undo movement buffs
                    if (skill.SkillCard.sMovementUp > 0)
                    {
                        // Expiry subtracts exactly what the skill card added. The same card's
                        // fields must be unchanged between apply and expire, or the modifiers
                        // drift.
                        sMovMod -= skill.SkillCard.sMovementUp;
                    }
                    // undo movement debuffs
                    if (skill.SkillCard.sMovementDown > 0)
                    {
                        sMovDebuff -= skill.SkillCard.sMovementDown;
                    }
                    // undo crit enhancements
                    if (skill.SkillCard.csName.Equals("C-Clamp"))
                    {
                        Clamped = false;
                    }
                    // The attack bonus is undone for any expiring skill card with a positive
                    // sSkillAttackBonus, not only C-Clamp.
                    if (skill.SkillCard.sSkillAttackBonus > 0)
                    {
                        sAttackMod -= skill.SkillCard.sSkillAttackBonus;
                    }
                    // undo burning
                    if (skill.SkillCard.sDamageOverTime > 0)
                    {
                        // Burning is tied to any positive damage-over-time value, so its flag and
                        // flame particles are cleared together.
                        Cooking = false;
                        GreaseFlames.particleSystem.Stop();
                    }
                    // remove slickness
                    if (skill.SkillCard.bTranslateSlideUnitOffPlayerPath)
                    {
                        Slicked = false;
                        OilDrops.particleSystem.Stop();
                    }
                    // remove lively positives
                    if (skill.SkillCard.bRemoveNegativeStatusEffect)
                    {
                        ProNegative = false;
                    }
                    if (skill.SkillCard.bRemoveSkillCardStatusEffect)
                    {
                        ProBoth = false;
                    }
                    // remove hallow buffs
                    if (skill.SkillCard.csName.Equals("Turtle"))
                    {
                        TurtleHeal = false;
                        // Ability totals are recounted right after TurtleHeal is cleared, so that
                        // state reflects the removed heal.
                        countAbilities();
                    }
                    // finally remove it
                    Skills.RemoveAt(nIndex);
                    // Stepping the index back after RemoveAt keeps the loop from skipping the
                    // skill that shifted into this slot.
                    nIndex--;
                }
                else
                {
                    // lose armor
                    if (skill.SkillCard.sArmorDown > 0)
                    {
                        // Armor loss drains the armor modifier first and spills any remainder into
                        // base armor. Example: sArmorMod 2 and sArmorDown 3 gives sArmorMod -1.
                        // Then sArmor drops by 1 and sArmorMod resets to 0.
                        if (sArmorMod > 0)
                        {
                            sArmorMod -= skill.SkillCard.sArmorDown;
                            if (sArmorMod < 0)
                            {
                                sArmor += sArmorMod;
                                sArmorMod = 0;
                            }
                        }
                        else
                        {
                            // With no positive modifier left, the whole loss comes straight off
                            // base armor.
                            sArmor -= skill.SkillCard.sArmorDown;
                        }
                        // play negative status sound
                        AudioSource.PlayClipAtPoint((AudioClip)UnityEngine.Resources.Load("Audio/Sound Effects/Negative Status"),
                            Vector3.one, PlayerManager.Instance.SFXVolume / 10.0f);
                        // Once effective armor is gone, base armor is pinned to 0 and the crushing
                        // effect ends. The skill is removed, and continue skips the
                        // damage-over-time and duration steps for it.
                        if (getArmor() <= 0)
                        {
                            sArmor = 0;
                            Crushed = false;
                            CrushingGears.particleSystem.Stop();	//TURN OFF CLOUD AND GEARS
                            Skills.RemoveAt(nIndex);
                            nIndex--;
                            continue;
                        }
                    }
                    // do damage over time
                    if (skill.SkillCard.sDamageOverTime > 0)
                    {
                        // Burn damage goes through damageHP, so extra HP absorbs it first and a
                        // death check follows every tick.
                        damageHP(skill.SkillCard.sDamageOverTime);
                        // play sounds
                        AudioSource.PlayClipAtPoint((AudioClip)UnityEngine.Resources.Load("Audio/Sound Effects/Grease Fire"),
                            Vector3.one, PlayerManager.Instance.SFXVolume / 10.0f);
                    }
                    // This decrement only happens for skills that were not expired or crushed away
                    // this turn.
                    skill.nDuration--;
                }
            }
            for (int a = 0; a < Abilities.Count; a++)
            {
                Ability abi = (Ability)Abilities[a];
                // deactivateAbility decides whether each ability ends. A true result removes it,
                // and the index steps back the same way as the skill loop.
                bool bRemove = deactivateAbility(abi, false);
                if (bRemove == true)
                {
                    Abilities.RemoveAt(a);
                    a--;
                }
            }
        }

        // initialize our reset values
        MovesLeft = getMovement(true);
        // Move counters and the origin square are reset for the new turn. Origin -1 means no move
        // has started.
        MovesMade = 0;
        OriginRow = OriginCol = -1;
        // A clamped token keeps its defending stance across the turn boundary. Everyone else stops
        // defending.
        if (!Clamped)
        {
            IsDefending = false;
        }
        HasAttacked = false;


        bool isNull = false;
        // Equipment send/receive and hacked states only last one turn and are all turned off here.
        Sending = isNull;
        Receiving = isNull;
        Hacked = isNull;

        // reset lively; sucks, cuz it has to be done here
        bLivened = false;
        // bLivened, the liven boost and the attack count are reset after MovesLeft was already
        // set. Because of that, getMovement(false) can apply the liven boost again during this
        // turn.
        sLivenBoost = 0;
        sAttackCount = 0;
        // reset sending type; must do here cuz turndifficulty and startofturn
        SendingType = -1;
        // change sprite back to normal if it's not defending
        if (!IsDefending)
        {
            // The sprite is set back to the base card's name only when not defending. A clamped
            // defender keeps its defending look. The health bar colour is then set by owner.
            GetComponent<tk2dSprite>().SetSprite(BaseCard.csName);
            if (bPlayerOwned)
            {
                healthBar.PlayerHealthBar();
            }
            else
            {
                healthBar.EnemyHealthBar();
            }
        }

        // kissed tokens are grayed out and can't move
        if (Kissed)
        {
            // This runs after every reset, so a kissed token always ends the upkeep grayed out
            // with zero moves.
            healthBar.GrayHealthBar();
            MovesLeft = 0;
        }
    }

    // total attack
    public short getAttack()
    {
        // Effective attack is base plus modifier minus debuff, before neighbour and gas-cloud
        // bonuses.
        short total = (short)(sAttack + sAttackMod - sAttackDebuff);

        // check neighbors for preloading
        int preLoadNum = TokenManager.Instance.FriendFinder(
            (int)TokenManager.aoeType.SPRING_LOAD, Row, Col,
            bPlayerOwned, 0);

        // Spring-load support only counts for Dark faction tokens that are not witches. Every
        // other token has the count zeroed, and Loaded is set as a side effect of asking for
        // attack.
        if (preLoadNum > 0)
        {
            if (!BaseCard.csCharFaction.Equals("Dark") ||
                (BaseCard.csCharFaction.Equals("Dark") && BaseCard.bWitch))
            {
                preLoadNum = 0;
            }else
            {
                Loaded = true;
            }
        }

        if (preLoadNum == 0)
        {
            // Loaded is only true while at least one counted spring-load neighbour remains.
            Loaded = false;
        }

        // each unit gives 5 attack
        total += (short)(5 * preLoadNum);

        // check to see if we're in a pressurized gas cloud
        if (Pressurized)
        {
            // 50% increase to attack
            double fMultiplier = total * 0.5;
            // check to see if it rounds up
            if (fMultiplier % 1 > 0)
            {
                // add a point
                fMultiplier += 1;
            }
            // fill the normal multiplier
            total += (short)fMultiplier;
        }

        // The result is recomputed on every call, so callers get the live neighbour state rather
        // than a cached value.
        return total;
    }

    public short getMaxHP()
    {
        // sHPMod is part of max HP. When damageHP drains extra HP from sHPMod, the maximum shrinks
        // with it.
        return (short)(sMaxHP + sHPMod - sHPDebuff);
    }

    // damage
    public void damageHP(short sDamage)
    {
        if (sDamage < 0)
        {
            // Negative damage is treated as zero, so this method never heals.
            sDamage = 0;
        }
        if (ExtraHP)
        {
            // While extra HP is active, damage comes off sHPMod first. Example: sHPMod 3 and
            // damage 5 gives -2. Then 2 damage carries through, sHPMod becomes 0 and ExtraHP ends.
            sHPMod = (short)(sHPMod - sDamage);
            if (sHPMod < 0)
            {
                sDamage = sHPMod;
                sDamage *= -1;
                sHPMod = 0;
                ExtraHP = false;
            }
            else if (sHPMod == 0)
            {
                // Damage that exactly uses up the extra HP ends the effect and leaves current HP
                // untouched.
                sDamage = 0;
                ExtraHP = false;
            }
        }
        // If extra HP absorbed everything and still has some left, ExtraHP stays true and current
        // HP does not change.
        if (ExtraHP == false && sDamage != 0)
        {
            sCurrHP = (short)(sCurrHP - sDamage);

        }
        // The health display is refreshed and death is checked on every call, even when no damage
        // got through.
        HealthChanged();
        CheckForDeath(this);
    }

    // total accuracy, including critical hit rate
    public short getAccuracy()
    {
        // Effective accuracy is base plus modifier minus debuff. Each friendly precision source
        // nearby then adds 5.
        short total = (short)(sAccuracy + sAccuracyMod - sAccuracyDebuff);

        // check neighbors for critical buffs
        int critNum = TokenManager.Instance.FriendFinder(
            (int)TokenManager.aoeType.PRECISION, Row, Col,
            bPlayerOwned, 0);
        if(critNum > 0)
        {
            // Precise mirrors whether any precision neighbour is present at the moment of the
            // call.
            Precise = true;
        }else
        {
        	Precise = false;		
        }
        // each unit gives 5% critical hit
        total += (short)(5 * critNum);

        return total;
    }

    // bool param for max movement option (false returns the moves left)
    public short getMovement(bool bMax = true)
    {
        // only do this conditional if we're taking away movement / doing a movement action
        // don't want to keep incrementing our movement every time we get new movement
        if (!bMax)
        {
            // check neighbors for Liven
            int moveBuff = TokenManager.Instance.FriendFinder(
                (int)TokenManager.aoeType.LIVEN_UP, Row, Col,
                bPlayerOwned, 0);

            // must refer to boolean here, b/c for other values these conditions don't need to be called twice
            if (!bLivened && moveBuff > 0)
            {
                // The liven boost is added to MovesLeft once per turn, guarded by bLivened.
                // Repeated move checks do not stack it. Example: 2 liven neighbours add 2 moves
                // the first time only.
                sLivenBoost = (short)moveBuff;
                MovesLeft += sLivenBoost;
                bLivened = true;
                Livened = true;
                LivelyMusic.particleSystem.Play();
            }else if(moveBuff == 0)
            {
                // Losing every liven neighbour clears the Livened display flag. bLivened stays
                // set, so the boost is not granted again this turn.
                Livened = false;
            }

            // With bMax false the result is the remaining moves, not a recomputed maximum.
            return MovesLeft;
        }

        // rest is for getting max movement
        short total = (short)(sMovSpeed + sMovMod - sMovDebuff);

        // lively move buffs
        int movePlus = TokenManager.Instance.FriendFinder(
            (int)TokenManager.aoeType.LIVEN_UP, Row, Col,
            bPlayerOwned, 0);
        // For maximum movement each liven neighbour adds 1, not 5 as with attack and accuracy.
        // Example: speed 4, mod 1, debuff 0 and 2 neighbours gives 7.
        total += (short)(movePlus);

        return total;
    }

    // total armor
    public short getArmor()
    {
        // Armor has no neighbour bonus. startOfTurn's armor loss compares this total against zero.
        return (short)(sArmor + sArmorMod - sArmorDebuff);
    }

    public short getRange()
    {
        // The range modifier is changed by bow equip and unequip, including the eagle-eye point.
        return (short)(sRange + sRangeMod - sRangeDebuff);
    }

    /// <summary>
    /// Equipping ends any pending send or receive, since the transfer is now complete. Then the
    /// item's own generic bonuses are added before the slot-specific card bonuses.
    /// </summary>
    public void passEquipment(Equipment item, int nType)
    {
        Receiving = false;
        Sending = false;
        SendingType = -1;
        // tally up attributes
        sAttackMod += item.AttackBonus;
        sArmorMod += item.ArmorBonus;
        sHPMod += item.HealthBonus;
        sAccuracyMod += item.AccuracyBonus;

        // Armor pieces form a set that only counts pieces already worn. With one other piece worn
        // you get +2 armor, and with both you also get +2 attack. Building the full set adds up to
        // +4 armor and +2 attack.
        if (nType == (int)Equipment.equipType.HELMET)
        {
            if (Chestpiece != null && Boots != null)
            {
                sAttackMod += 2;
            }
            if (Chestpiece != null || Boots != null)
            {
                sArmorMod += 2;
            }
            Ups.particleSystem.Play();
            // Helmet armor and accuracy come from the equipped card, on top of the item's own
            // bonuses added above.
            sArmorMod += item.EquippedCard.sArmorBonus;
            if (item.EquippedCard.sAccuracyBonus > 0)
            {
                sAccuracyMod += item.EquippedCard.sAccuracyBonus;
            }
            Headpiece = new Equipment();
            Headpiece = item;
        }
        else if (nType == (int)Equipment.equipType.CHEST)
        {
            if (Headpiece != null && Boots != null)
            {
                sAttackMod += 2;
            }
            if (Headpiece != null || Boots != null)
            {
                sArmorMod += 2;
            }
            Ups.particleSystem.Play();
            sArmorMod += item.EquippedCard.sArmorBonus;
            Chestpiece = new Equipment();
            Chestpiece = item;
        }
        else if (nType == (int)Equipment.equipType.FEET)
        {
            if (Chestpiece != null && Headpiece != null)
            {
                sAttackMod += 2;
            }
            if (Chestpiece != null || Headpiece != null)
            {
                sArmorMod += 2;
            }
            Ups.particleSystem.Play();
            sArmorMod += item.EquippedCard.sArmorBonus;
            // The boots' opponent accuracy debuff is added to this token's own debuff field. Their
            // movement bonus is only applied when that debuff is positive, and removeEquipment
            // follows the same rule.
            if (item.EquippedCard.sAccuracyDeBuffOnOpponents > 0)
            {
                sAccuracyDebuff += item.EquippedCard.sAccuracyDeBuffOnOpponents;
                sMovMod += item.EquippedCard.sMovementBonus;
            }
            Boots = new Equipment();
            Boots = item;
        }
        else if (nType == (int)Equipment.equipType.SHIELD)
        {
            Ups.particleSystem.Play();
            sArmorMod += item.EquippedCard.sArmorBonus;

            // short sword / sabre
            if (Weapon1 != null && Weapon1.EquippedCard.sSnSATKBonus > 0)
            {
                sAttackMod += Weapon1.EquippedCard.sSnSATKBonus;
            }

            // replace second weapon with shield
            if (DualWield && Weapon2 != null)
            {
                // Equipping a shield while dual wielding unequips the second weapon with bPassed
                // false, which sends it to the owner's discard pile.
                removeEquipment(Weapon2, (int)Equipment.equipType.WEAPON2, false);
            }

            Shield = new Equipment();
            Shield = item;
        }
        else if (nType == (int)Equipment.equipType.WEAPON1)
        {
            Ups.particleSystem.Play();
            sAttackMod += item.EquippedCard.sAttackBonus;
            sArmorMod += item.EquippedCard.sArmorBonus;
            sAccuracyMod += item.EquippedCard.sAccuracyBonus;

            // check for short swords / sabres to give extra attack bonus
            if (Shield != null && item.EquippedCard.sSnSATKBonus > 0)
            {
                sAttackMod += item.EquippedCard.sSnSATKBonus;
            }

            // check for class bonuses
            if (item.EquippedCard.bKnightBonusAttack || item.EquippedCard.bRogueBonusAttack || item.EquippedCard.bEngineerBonusAttack || item.EquippedCard.bCommonerBonusAttack || item.EquippedCard.bComaniBonusAttack
                || item.EquippedCard.bLancerBonusAttack || item.EquippedCard.bHomunculusBonusAttack || item.EquippedCard.bWitchBonusAttack || item.EquippedCard.bTankWeapon)
            {
                // Each matching class flag adds sClassAttackBonus on its own. A card matching
                // several of the base card's classes stacks the bonus.
                if (item.EquippedCard.bComaniBonusAttack && BaseCard.bComani)
                {
                    sAttackMod += item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bCommonerBonusAttack && BaseCard.bCommoner)
                {
                    sAttackMod += item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bEngineerBonusAttack && BaseCard.bEngineer)
                {
                    sAttackMod += item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bHomunculusBonusAttack && BaseCard.bHomunculus)
                {
                    sAttackMod += item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bKnightBonusAttack && BaseCard.bKnight)
                {
                    sAttackMod += item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bLancerBonusAttack && BaseCard.bLancer)
                {
                    sAttackMod += item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bRogueBonusAttack && BaseCard.bRogue)
                {
                    sAttackMod += item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bTankWeapon && BaseCard.bTank)
                {
                    sAttackMod += item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bWitchBonusAttack && BaseCard.bWitch)
                {
                    sAttackMod += item.EquippedCard.sClassAttackBonus;
                }
            }

            //ability, can throw bombs in air

            //if explosive
            if (item.EquippedCard.csWeaponSubType.Equals("Explosive"))
            {
                //flying bonus
                if (BaseCard.bFlying || BaseCard.bHomunculus || BaseCard.bComani)
                {
                    // GB is set only for flying, homunculus or comani bases holding an explosive
                    // primary weapon. Removing that weapon clears it.
                    GB = true;
                }
            }

            //if a range weapon
            if (item.EquippedCard.csWeaponSubType.Equals("Range") &&
                Bow == true)//and it's a bow
            {
                //get range
                sRangeMod += item.EquippedCard.sRangeBonus;
                if (BaseCard.bEagleEye)	//ability
                {
                    sRangeMod += 1;
                }
                // Range changes what the grid can highlight, so the squares are refreshed right
                // away.
                GridManager.Instance.refreshSquares();

            }
            Weapon1 = new Equipment();
            Weapon1 = item;
        }
        else if (nType == (int)Equipment.equipType.WEAPON2)
        {
            Ups.particleSystem.Play();
            // The second weapon uses the same class bonus rules as the primary, except that no
            // tank weapon bonus is applied here or on removal.
            sAttackMod += item.EquippedCard.sAttackBonus;
            sArmorMod += item.EquippedCard.sArmorBonus;
            sAccuracyMod += item.EquippedCard.sAccuracyBonus;

            // check for class bonuses
            if (item.EquippedCard.bKnightBonusAttack || item.EquippedCard.bRogueBonusAttack || item.EquippedCard.bEngineerBonusAttack || item.EquippedCard.bCommonerBonusAttack || item.EquippedCard.bComaniBonusAttack
               || item.EquippedCard.bLancerBonusAttack || item.EquippedCard.bHomunculusBonusAttack || item.EquippedCard.bWitchBonusAttack)
            {
                if (item.EquippedCard.bComaniBonusAttack && BaseCard.bComani)
                {
                    sAttackMod += item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bCommonerBonusAttack && BaseCard.bCommoner)
                {
                    sAttackMod += item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bEngineerBonusAttack && BaseCard.bEngineer)
                {
                    sAttackMod += item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bHomunculusBonusAttack && BaseCard.bHomunculus)
                {
                    sAttackMod += item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bKnightBonusAttack && BaseCard.bKnight)
                {
                    sAttackMod += item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bLancerBonusAttack && BaseCard.bLancer)
                {
                    sAttackMod += item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bRogueBonusAttack && BaseCard.bRogue)
                {
                    sAttackMod += item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bWitchBonusAttack && BaseCard.bWitch)
                {
                    sAttackMod += item.EquippedCard.sClassAttackBonus;
                }
            }

            Weapon2 = new Equipment();
            Weapon2 = item;
        }

        // if a cursor is being displayed, destroy it, this can prevent glitches
        GameObject cursor = GameObject.Find("TargetCursor");
        // Any target cursor left on screen is destroyed and the pending ability token is cleared,
        // so a stale target cannot be used with the changed stats.
        if (cursor)
        {
            DestroyImmediate(cursor);
            TokenManager.Instance.goAbilityToken = null;

        }
        // Abilities are recounted last, after the new item sits in its slot.
        countAbilities();
    }

    /// <summary>
    /// bPassed true means the item is moving to another token. It is then neither discarded nor
    /// allowed to strip hallow boosts from allies.
    /// </summary>
    public void removeEquipment(Equipment item, int nType, bool bPassed = false)
    {
        // tally up attributes
        sAttackMod -= item.AttackBonus;
        sArmorMod -= item.ArmorBonus;

        sHPMod -= item.HealthBonus;
        // Removing health bonuses lowers max HP, so current HP is clamped down to the new maximum.
        if (sCurrHP > getMaxHP())
        {
            sCurrHP = getMaxHP();
        }
        sAccuracyMod -= item.AccuracyBonus;

        if (!bPassed)
        {
            // check to see if it got discarded after an equip too
            if (bPlayerOwned)
            {
                // The discard pile is chosen by owner: 1 for the player, 2 for the enemy.
                DeckManager.Instance.AddDiscard(item.EquippedCard, 1);
            }
            else
            {
                DeckManager.Instance.AddDiscard(item.EquippedCard, 2);
            }
        }
        countAbilities();

        // The set bonus is taken back using the same checks as when equipping, based on the other
        // two slots. Example: removing a helmet while chest and boots are worn takes away 2 attack
        // and 2 armor. That leaves the +2 armor a two-piece set gives.
        if (nType == (int)Equipment.equipType.HELMET)
        {
            if (Chestpiece != null && Boots != null)
            {
                sAttackMod -= 2;
            }
            if (Chestpiece != null || Boots != null)
            {
                sArmorMod -= 2;
            }
            sArmorMod -= item.EquippedCard.sArmorBonus;
            if (item.EquippedCard.sAccuracyBonus > 0)
            {
                sAccuracyMod -= item.EquippedCard.sAccuracyBonus;
            }
            Headpiece = null;
        }
        else if (nType == (int)Equipment.equipType.CHEST)
        {
            if (Headpiece != null && Boots != null)
            {
                sAttackMod -= 2;
            }
            if (Headpiece != null || Boots != null)
            {
                sArmorMod -= 2;
            }
            sArmorMod -= item.EquippedCard.sArmorBonus;
            Chestpiece = null;
        }
        else if (nType == (int)Equipment.equipType.FEET)
        {
            if (Headpiece != null && Chestpiece != null)
            {
                sAttackMod -= 2;
            }
            if (Headpiece != null || Chestpiece != null)
            {
                sArmorMod -= 2;
            }
            sArmorMod -= item.EquippedCard.sArmorBonus;
            if (item.EquippedCard.sAccuracyDeBuffOnOpponents > 0)
            {
                sAccuracyDebuff -= item.EquippedCard.sAccuracyDeBuffOnOpponents;
                sMovMod -= item.EquippedCard.sMovementBonus;
            }
            Boots = null;
        }
        else if (nType == (int)Equipment.equipType.SHIELD)
        {
            sArmorMod -= item.EquippedCard.sArmorBonus;

			// if we're removing hallow, remove boosts from hallow too
			if (!bPassed && item.EquippedCard.sCardNumber == 75)
			{
				// Unequipping this shield card takes back the boost from every hallowed token on
				// the owner's side. It removes stats, moves and both max and current HP, clamps
				// HP, plays negative rays and clears Hallowed.
				if (bPlayerOwned)
				{
					foreach (Token token in TokenManager.Instance.PlayerTokens)
					{
						if(token.Hallowed)
						{
							token.sAttackMod -= item.EquippedCard.sAttackBonus;
							token.sAccuracyMod -= item.EquippedCard.sAccuracyBonus;
							token.sMovMod -= item.EquippedCard.sMovementBonus;
                            token.MovesLeft -= item.EquippedCard.sMovementBonus;
							token.sMaxHP -= item.EquippedCard.sHealthPoints;
                            token.sCurrHP -= item.EquippedCard.sHealthPoints;
                            if (token.sCurrHP > token.getMaxHP())
                            {
                                token.sCurrHP = token.getMaxHP();
                            }
							token.HealthChanged();
							token.NegativeRays.particleSystem.Play();
							token.Hallowed = false;
						}
					}
				}else
				{
					foreach (Token token in TokenManager.Instance.EnemyTokens)
					{
						if(token.Hallowed)
						{
							token.sAttackMod -= item.EquippedCard.sAttackBonus;
							token.sAccuracyMod -= item.EquippedCard.sAccuracyBonus;
							token.sMovMod -= item.EquippedCard.sMovementBonus;
							token.MovesLeft -= item.EquippedCard.sMovementBonus;
							token.sMaxHP -= item.EquippedCard.sHealthPoints;
							token.sCurrHP -= item.EquippedCard.sHealthPoints;
                            if (token.sCurrHP > token.getMaxHP())
                            {
                                token.sCurrHP = token.getMaxHP();
                            }
							token.HealthChanged();
							token.NegativeRays.particleSystem.Play();
							token.Hallowed = false;
						}
					}
				}
				// After hallow boosts are removed, movement may have shrunk, so the grid
				// highlights are refreshed.
				GridManager.Instance.refreshSquares();
			}


            // short sword / sabre
            if (Weapon1 != null)
            {
                if (Weapon1.EquippedCard.csName.Equals("Short Sword") || 
                    Weapon1.EquippedCard.csName.Equals("Broad Sword"))
                {
                    // The sword-and-shield bonus is taken back when the primary weapon's card name
                    // is Short Sword or Broad Sword.
                    sAttackMod -= Weapon1.EquippedCard.sSnSATKBonus;
                }
            }
            Shield = null;
        }
        else if (nType == (int)Equipment.equipType.WEAPON1)
        {
            sAttackMod -= item.EquippedCard.sAttackBonus;
            sArmorMod -= item.EquippedCard.sArmorBonus;
            sAccuracyMod -= item.EquippedCard.sAccuracyBonus;

            if (Shield != null)
            {
                // When a shield is still worn, the sword-and-shield bonus is taken back for the
                // same two named cards before the weapon slot is cleared.
                if (Weapon1.EquippedCard.csName.Equals("Short Sword") ||
                    (Weapon1.EquippedCard.csName.Equals("Broad Sword")))
                {
                    sAttackMod -= Weapon1.EquippedCard.sSnSATKBonus;
                }
            }

            // check for class bonuses
            if (item.EquippedCard.bKnightBonusAttack || item.EquippedCard.bRogueBonusAttack || item.EquippedCard.bEngineerBonusAttack || item.EquippedCard.bCommonerBonusAttack || item.EquippedCard.bComaniBonusAttack
                || item.EquippedCard.bLancerBonusAttack || item.EquippedCard.bHomunculusBonusAttack || item.EquippedCard.bWitchBonusAttack || item.EquippedCard.bTankWeapon)
            {
                if (item.EquippedCard.bComaniBonusAttack && BaseCard.bComani)
                {
                    sAttackMod -= item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bCommonerBonusAttack && BaseCard.bCommoner)
                {
                    sAttackMod -= item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bEngineerBonusAttack && BaseCard.bEngineer)
                {
                    sAttackMod -= item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bHomunculusBonusAttack && BaseCard.bHomunculus)
                {
                    sAttackMod -= item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bKnightBonusAttack && BaseCard.bKnight)
                {
                    sAttackMod -= item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bLancerBonusAttack && BaseCard.bLancer)
                {
                    sAttackMod -= item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bRogueBonusAttack && BaseCard.bRogue)
                {
                    sAttackMod -= item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bTankWeapon && BaseCard.bTank)
                {
                    sAttackMod -= Weapon1.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bWitchBonusAttack && BaseCard.bWitch)
                {
                    sAttackMod -= item.EquippedCard.sClassAttackBonus;
                }
            }

            // if a range weapon
            if (item.EquippedCard.csWeaponSubType.Equals("Range") &&
                Bow == true)//and it's a bow
            {
                //get range
                sRangeMod -= item.EquippedCard.sRangeBonus;
                // The eagle-eye point is removed together with the bow's range bonus, mirroring
                // passEquipment.
                if (BaseCard.bEagleEye)
                {
                    sRangeMod -= 1;
                }
            }

            // ability - can throw bombs in air
            //if explosive
            if (item.EquippedCard.csWeaponSubType.Equals("Explosive"))
            {
                //flying bonus
                if (BaseCard.bFlying || BaseCard.bHomunculus || BaseCard.bComani)
                {
                    GB = false;
                }
            }

            // The slot is cleared only after all checks that read Weapon1 above.
            Weapon1 = null;
        }
        else if (nType == (int)Equipment.equipType.WEAPON2)
        {
            sAttackMod -= item.EquippedCard.sAttackBonus;
            sArmorMod -= item.EquippedCard.sArmorBonus;
            sAccuracyMod -= item.EquippedCard.sAccuracyBonus;

            // check for class bonuses
            if (item.EquippedCard.bKnightBonusAttack || item.EquippedCard.bRogueBonusAttack || item.EquippedCard.bEngineerBonusAttack || item.EquippedCard.bCommonerBonusAttack || item.EquippedCard.bComaniBonusAttack
               || item.EquippedCard.bLancerBonusAttack || item.EquippedCard.bHomunculusBonusAttack || item.EquippedCard.bWitchBonusAttack)
            {
                if (item.EquippedCard.bComaniBonusAttack && BaseCard.bComani)
                {
                    sAttackMod -= item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bCommonerBonusAttack && BaseCard.bCommoner)
                {
                    sAttackMod -= item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bEngineerBonusAttack && BaseCard.bEngineer)
                {
                    sAttackMod -= item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bHomunculusBonusAttack && BaseCard.bHomunculus)
                {
                    sAttackMod -= item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bKnightBonusAttack && BaseCard.bKnight)
                {
                    sAttackMod -= item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bLancerBonusAttack && BaseCard.bLancer)
                {
                    sAttackMod -= item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bRogueBonusAttack && BaseCard.bRogue)
                {
                    sAttackMod -= item.EquippedCard.sClassAttackBonus;
                }
                if (item.EquippedCard.bWitchBonusAttack && BaseCard.bWitch)
                {
                    sAttackMod -= item.EquippedCard.sClassAttackBonus;
                }
            }

            // Clearing the second weapon slot does not change GB or range, since passEquipment
            // sets neither for a second weapon.
            Weapon2 = null;
        }
    }
    #endregion
}
