/*
 * Resolves combat between tokens: it plays a hit sound, works out and applies damage, and removes
 * tokens that have died. DetermineAttackResult computes the hit and calls damageHP on the target.
 * CheckForDeath is a separate call that acts only once the target's sCurrHP is at or below zero.
 * On death it can trigger reincarnation draws and an unstable blast on neighbouring squares, then
 * sends cards to the discard pile, undoes aura and engineer bonuses on the dead token's side, and
 * asks GridManager to refresh the board and check for a winner. AttackedOrDefended records what a
 * token did this turn, and Fervor lets it attack twice before it counts as done.
 */
using UnityEngine;

public partial class Token : MonoBehaviour
{
    /// <summary>
    /// Applies one hit from this token to target. nBowReduction is subtracted from attack, and a
    /// nonzero SplashDamage replaces the computed value. bFlip skips armor mitigation. The hit
    /// sound is chosen from Weapon1 first, and a token with no Weapon1 uses the sword sound.
    /// </summary>
    void DetermineAttackResult(Token target, int nBowReduction, int SplashDamage = 0, bool bFlip = false)
    { 
        // short matches the type damageHP is given below, so every computed value is cast down to
        // it.
        short sDamage = 0;

        // A weapon whose subtype matches none of the listed strings plays no hit sound at all.
        // bTankWeapon is checked before the subtype, so it wins even when a subtype is also set.
        if (Weapon1 != null)
        {
            if (Weapon1.EquippedCard.bTankWeapon)
            {
                // SFXVolume is divided by 10 to get the clip volume passed to PlayClipAtPoint.
                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Buster Bar Hit") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
            }
            else if (Weapon1.EquippedCard.csWeaponSubType.Equals("Blade"))
            {
                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Sword_Hit") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
            }
            else if (Weapon1.EquippedCard.csWeaponSubType.Equals("Range"))
            {
                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Arrow_Hit") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
            }
            else if (Weapon1.EquippedCard.csWeaponSubType.Equals("Pole") || Weapon1.EquippedCard.csWeaponSubType.Equals("Longarm"))
            {
                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Lance_Hit") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
            }
            else if (Weapon1.EquippedCard.csWeaponSubType.Equals("Weapon"))
            {
                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Sword_Hit") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
            }
            else if (Weapon1.EquippedCard.csWeaponSubType.Equals("Explosive"))
            {
                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Bomb Explode") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
            }
        }
        else
            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Sword_Hit") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);

        // A target that is not defending takes the full formula: attack minus bow reduction minus
        // the target's armor.
        if (!target.IsDefending)                                                    //Defender takes the hit
        {
            // bFlip is tested before SplashDamage, so a flipped attack ignores any splash value.
            // For example, attack 7 and reduction 1 gives 6 however much armor the target has.
            if (bFlip)
            {
                sDamage = (short)(getAttack() - nBowReduction);
            }
            else if (SplashDamage == 0)
                sDamage = (short)(getAttack() - nBowReduction - calculateDamageMitigation(target.getArmor(), getAttack()));
            else
                sDamage = (short)SplashDamage;
            
            // Armor larger than attack would otherwise heal the target through damageHP, so
            // negative results are clamped to zero.
            if (sDamage < 0)
                sDamage = 0;

            target.damageHP(sDamage);

            // The floating damage text is placed at the target's x and y with z = -5, and it shows
            // "NO DAMAGE!" when the clamped value is zero.
            GameObject DamageDealt = (GameObject)Instantiate(Resources.Load("Prefabs/Txt DamageDealt"));
            DamageDealt.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, -5f);
            DamageDealt.GetComponent<TxtUpdate>().changeAttackColor();

            if (sDamage != 0)
                DamageDealt.GetComponent<TxtUpdate>().updateText("-" + sDamage);
            else
                DamageDealt.GetComponent<TxtUpdate>().updateText("NO DAMAGE!");
        }

        else if (target.IsDefending)                                                //Defender takes half
        {
            short nDamage = 0;
            if (SplashDamage == 0)
            {
                nDamage = (short)(this.getAttack() / 2);
            }
            else
                nDamage = (short)SplashDamage;

            // getAttack could be negative after modifiers, so the halved value is clamped to zero.
            if (nDamage < 0)
                nDamage = 0;
            target.damageHP(nDamage);

            GameObject DamageDealt = (GameObject)Instantiate(Resources.Load("Prefabs/Txt DamageDealt"));
            DamageDealt.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, -5f);
            DamageDealt.GetComponent<TxtUpdate>().changeAttackColor();

            if (nDamage != 0)
                DamageDealt.GetComponent<TxtUpdate>().updateText("-" + nDamage);
            else
                DamageDealt.GetComponent<TxtUpdate>().updateText("NO DAMAGE!");
        }
    }

    /// <summary>
    /// Does nothing unless target's current HP has reached zero or below, so it can be called after
    /// any damage. On a death it runs the steps in order: death effects, scavenge reset,
    /// reincarnation and unstable blast, discards and side-specific cleanup, object destruction,
    /// then the board refresh and winner check.
    /// </summary>
    void CheckForDeath(Token target)
    {
        if (target.sCurrHP <= 0)                                                    //If the enemy token's health drops to 0, or lower, destroy it
	    {
            // The death particle is placed at this token's x and y, not the target's, with z = -5.
            GameObject ExplodeGO = (GameObject)Instantiate(Resources.Load("Prefabs/Particle_Death"));
            ExplodeGO.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -5f);

            ExplodeGO.particleSystem.Play();
            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Death") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);

            // A scavenged target resets the scavenge button through SendMessage and clears its
            // flag so the state does not outlive the token.
            if (target.Scavenged)
            {
                GridManager.Instance.ScavengeBtn.SendMessage("objectSelected");
                target.Scavenged = false;
            }

            if (target.BaseCard.bReIncardnation || target.sUnstableDamage > 0)
            {
                if (target.BaseCard.bReIncardnation)
                {
                    // The draw is decided by the ownership of the token running this method. A
                    // player-owned token calls drawCard(1), and an error code of -1 pauses
                    // TokenManager. Otherwise drawCard(2) runs only outside PVP.
                    if (bPlayerOwned)
                    {
                        int errorCode = DeckManager.Instance.drawCard(1);
                        if (errorCode == -1)
                            TokenManager.Instance.Paused = true;
                    }
                    else if( !InputManager.Instance.bPVP)
                        DeckManager.Instance.drawCard(2);
                }

                if (target.sUnstableDamage > 0)
                {
                    // The stored amount is copied and the field zeroed before spreading, so the
                    // blast uses it exactly once.
                    short nDamage = target.sUnstableDamage;
                    target.sUnstableDamage = 0;

                    // Unlike the death particle, the explosion is placed at the target's own
                    // position.
                    ExplodeGO = (GameObject)Instantiate(Resources.Load("Prefabs/Particle_Explosion"));
                    ExplodeGO.transform.position = target.transform.position;

                    ExplodeGO.particleSystem.Play();
                    AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Explosion02") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);

                    // Damages each of the eight squares around the target, in both the enemy and
                    // player lists, with the same amount. GetToken returns -1 for an empty square,
                    // which is skipped. Damaged neighbours are not checked for death here.
                    int nIndex = TokenManager.Instance.GetToken(false, target.Row + 1, target.Col + 1);
                    if (nIndex != -1)
                        ((Token)TokenManager.Instance.EnemyTokens[nIndex]).damageHP(nDamage);

                    nIndex = TokenManager.Instance.GetToken(false, target.Row + 1, target.Col - 1);
                    if (nIndex != -1)
                        ((Token)TokenManager.Instance.EnemyTokens[nIndex]).damageHP(nDamage);

                    nIndex = TokenManager.Instance.GetToken(false, target.Row - 1, target.Col - 1);
                    if (nIndex != -1)
                        ((Token)TokenManager.Instance.EnemyTokens[nIndex]).damageHP(nDamage);

                    nIndex = TokenManager.Instance.GetToken(false, target.Row - 1, target.Col + 1);
                    if (nIndex != -1)
                        ((Token)TokenManager.Instance.EnemyTokens[nIndex]).damageHP(nDamage);

                    nIndex = TokenManager.Instance.GetToken(false, target.Row + 1, target.Col);
                    if (nIndex != -1)
                        ((Token)TokenManager.Instance.EnemyTokens[nIndex]).damageHP(nDamage);

                    nIndex = TokenManager.Instance.GetToken(false, target.Row - 1, target.Col);
                    if (nIndex != -1)
                        ((Token)TokenManager.Instance.EnemyTokens[nIndex]).damageHP(nDamage);

                    nIndex = TokenManager.Instance.GetToken(false, target.Row, target.Col + 1);
                    if (nIndex != -1)
                        ((Token)TokenManager.Instance.EnemyTokens[nIndex]).damageHP(nDamage);

                    nIndex = TokenManager.Instance.GetToken(false, target.Row, target.Col - 1);
                    if (nIndex != -1)
                        ((Token)TokenManager.Instance.EnemyTokens[nIndex]).damageHP(nDamage);

                    //player tokens
                    nIndex = TokenManager.Instance.GetToken(true, target.Row + 1, target.Col + 1);
                    if (nIndex != -1)
                        ((Token)TokenManager.Instance.PlayerTokens[nIndex]).damageHP(nDamage);

                    nIndex = TokenManager.Instance.GetToken(true, target.Row + 1, target.Col - 1);
                    if (nIndex != -1)
                        ((Token)TokenManager.Instance.PlayerTokens[nIndex]).damageHP(nDamage);

                    nIndex = TokenManager.Instance.GetToken(true, target.Row - 1, target.Col - 1);
                    if (nIndex != -1)
                        ((Token)TokenManager.Instance.PlayerTokens[nIndex]).damageHP(nDamage);

                    nIndex = TokenManager.Instance.GetToken(true, target.Row - 1, target.Col + 1);
                    if (nIndex != -1)
                        ((Token)TokenManager.Instance.PlayerTokens[nIndex]).damageHP(nDamage);

                    nIndex = TokenManager.Instance.GetToken(true, target.Row + 1, target.Col);
                    if (nIndex != -1)
                        ((Token)TokenManager.Instance.PlayerTokens[nIndex]).damageHP(nDamage);

                    nIndex = TokenManager.Instance.GetToken(true, target.Row - 1, target.Col);
                    if (nIndex != -1)
                        ((Token)TokenManager.Instance.PlayerTokens[nIndex]).damageHP(nDamage);

                    nIndex = TokenManager.Instance.GetToken(true, target.Row, target.Col + 1);
                    if (nIndex != -1)
                        ((Token)TokenManager.Instance.PlayerTokens[nIndex]).damageHP(nDamage);

                    nIndex = TokenManager.Instance.GetToken(true, target.Row, target.Col - 1);
                    if (nIndex != -1)
                        ((Token)TokenManager.Instance.PlayerTokens[nIndex]).damageHP(nDamage);
                }
            }

            //Discards
            if (!target.bPlayerOwned || (target.Turncloak && target.bPlayerOwned))
            {
                // The base card and each filled equipment slot are fetched again from
                // LibraryManager by card and mutation number before being discarded with the
                // argument 2. These are the slots of the token running this method.
                PlayerManager.Instance.RecentKilled++;
                DeckManager.Instance.AddDiscard(LibraryManager.Instance.RetrieveCard(BaseCard.sCardNumber, BaseCard.sMutationNumber), 2);
                if (Headpiece != null)
                    DeckManager.Instance.AddDiscard(LibraryManager.Instance.RetrieveCard(Headpiece.EquippedCard.sCardNumber, Headpiece.EquippedCard.sMutationNumber), 2);
                if (Chestpiece != null)
                    DeckManager.Instance.AddDiscard(LibraryManager.Instance.RetrieveCard(Chestpiece.EquippedCard.sCardNumber, Chestpiece.EquippedCard.sMutationNumber), 2);
                if (Boots != null)
                    DeckManager.Instance.AddDiscard(LibraryManager.Instance.RetrieveCard(Boots.EquippedCard.sCardNumber, Boots.EquippedCard.sMutationNumber), 2);
                if (Weapon1 != null)
                    DeckManager.Instance.AddDiscard(LibraryManager.Instance.RetrieveCard(Weapon1.EquippedCard.sCardNumber, Weapon1.EquippedCard.sMutationNumber), 2);
                if (Weapon2 != null)
                    DeckManager.Instance.AddDiscard(LibraryManager.Instance.RetrieveCard(Weapon2.EquippedCard.sCardNumber, Weapon2.EquippedCard.sMutationNumber), 2);
                if (Shield != null)
                {
                    // Removing this shield undoes its bonuses on every Hallowed enemy token:
                    // attack, accuracy, movement, remaining moves, max HP and current HP each drop
                    // by the shield card's values. Current HP is then capped at the new max, and
                    // the flag is cleared so the bonus is not removed twice.
                    if (Shield.EquippedCard.sCardNumber == 75)
                    {
                        foreach (Token tokEnemy in TokenManager.Instance.EnemyTokens)
                        {                         
                            if (tokEnemy.Hallowed)
                            {
                                tokEnemy.sAttackMod -= Shield.EquippedCard.sAttackBonus;
                                tokEnemy.sAccuracyMod -= Shield.EquippedCard.sAccuracyBonus;
                                tokEnemy.sMovMod -= Shield.EquippedCard.sMovementBonus;
                                tokEnemy.MovesLeft -= Shield.EquippedCard.sMovementBonus;
                                tokEnemy.sMaxHP -= Shield.EquippedCard.sHealthPoints;
                                tokEnemy.sCurrHP -= Shield.EquippedCard.sHealthPoints;
                                 if(tokEnemy.sCurrHP > tokEnemy.getMaxHP())
                                    tokEnemy.sCurrHP = tokEnemy.getMaxHP();
                                tokEnemy.HealthChanged();
                                tokEnemy.NegativeRays.particleSystem.Play();
                                tokEnemy.Hallowed = false;
                            }
                        }
                        // Runs once after the loop, so squares are recalculated from the reduced
                        // movement values.
                        GridManager.Instance.refreshSquares();
                    }

                    DeckManager.Instance.AddDiscard(LibraryManager.Instance.RetrieveCard(Shield.EquippedCard.sCardNumber, Shield.EquippedCard.sMutationNumber), 2);
                }

                // The enemy creation counter and the token list both lose the dead token, and only
                // on this enemy branch.
                ReptileBrain.nCreated--;
                TokenManager.Instance.EnemyTokens.Remove(target);

                //Unassign engineers if dead
                if (target.BaseCard.bEngineer)
                {
                    // Reinforced tokens keep their +1 armor only while at least one engineer on
                    // their side is alive. Once the count reaches zero, each reinforced token
                    // loses one armor and its flag is cleared.
                    TokenManager.Instance.nEnemyEngineers--;

                    foreach (Token tokEnemy in TokenManager.Instance.EnemyTokens)
                    {
                        if (tokEnemy.BaseCard.bReinforce && TokenManager.Instance.nEnemyEngineers == 0)
                        {
                            if (tokEnemy.bReinforced)
                            {
                                tokEnemy.sArmorMod--;
                                tokEnemy.bReinforced = false;
                            }
                        }
                    }
                }
            }
            else if (target.bPlayerOwned || (target.Turncloak && !target.bPlayerOwned))
            {
                // Mirror of the enemy branch for a lost player token: RecentLost rises and the
                // cards are discarded with the argument 1.
                PlayerManager.Instance.RecentLost++;
                DeckManager.Instance.AddDiscard(LibraryManager.Instance.RetrieveCard(BaseCard.sCardNumber, BaseCard.sMutationNumber), 1);
                if (Headpiece != null)
                    DeckManager.Instance.AddDiscard(LibraryManager.Instance.RetrieveCard(Headpiece.EquippedCard.sCardNumber, Headpiece.EquippedCard.sMutationNumber), 1);
                if (Chestpiece != null)
                    DeckManager.Instance.AddDiscard(LibraryManager.Instance.RetrieveCard(Chestpiece.EquippedCard.sCardNumber, Chestpiece.EquippedCard.sMutationNumber), 1);
                if (Boots != null)
                    DeckManager.Instance.AddDiscard(LibraryManager.Instance.RetrieveCard(Boots.EquippedCard.sCardNumber, Boots.EquippedCard.sMutationNumber), 1);
                if (Weapon1 != null)
                    DeckManager.Instance.AddDiscard(LibraryManager.Instance.RetrieveCard(Weapon1.EquippedCard.sCardNumber, Weapon1.EquippedCard.sMutationNumber), 1);
                if (Weapon2 != null)
                    DeckManager.Instance.AddDiscard(LibraryManager.Instance.RetrieveCard(Weapon2.EquippedCard.sCardNumber, Weapon2.EquippedCard.sMutationNumber), 1);
                if (Shield != null)
                {
                    // The same aura removal as on the enemy branch, applied to Hallowed tokens in
                    // PlayerTokens.
                    if (Shield.EquippedCard.sCardNumber == 75)
                    {
                        foreach (Token tokPlayer in TokenManager.Instance.PlayerTokens)
                        {
                            if (tokPlayer.Hallowed)
                            {
                                tokPlayer.sAttackMod -= Shield.EquippedCard.sAttackBonus;
                                tokPlayer.sAccuracyMod -= Shield.EquippedCard.sAccuracyBonus;
                                tokPlayer.sMovMod -= Shield.EquippedCard.sMovementBonus;
                                tokPlayer.MovesLeft -= Shield.EquippedCard.sMovementBonus;
                                tokPlayer.sMaxHP -= Shield.EquippedCard.sHealthPoints;
                                tokPlayer.sCurrHP -= Shield.EquippedCard.sHealthPoints;
                                if (tokPlayer.sCurrHP > tokPlayer.getMaxHP())
                                    tokPlayer.sCurrHP = tokPlayer.getMaxHP();
                                tokPlayer.HealthChanged();
                                tokPlayer.NegativeRays.particleSystem.Play();
                                tokPlayer.Hallowed = false;
                            }
                        }
                        GridManager.Instance.refreshSquares();
                    }

                    DeckManager.Instance.AddDiscard(LibraryManager.Instance.RetrieveCard(Shield.EquippedCard.sCardNumber, Shield.EquippedCard.sMutationNumber), 1);
                }

                // ReptileBrain.nCreated is not touched for player tokens.
                TokenManager.Instance.PlayerTokens.Remove(target);

                //Unassign engineers if dead
                if (target.BaseCard.bEngineer)
                {
                    // Player engineers work like the enemy ones: reinforcement armor is removed
                    // once nPlayerEngineers reaches zero.
                    TokenManager.Instance.nPlayerEngineers--;

                    foreach (Token tokPlayer in TokenManager.Instance.PlayerTokens)
                    {
                        if (tokPlayer.BaseCard.bReinforce && TokenManager.Instance.nPlayerEngineers == 0)
                        {
                            if (tokPlayer.bReinforced)
                            {
                                tokPlayer.sArmorMod--;
                                tokPlayer.bReinforced = false;
                            }
                        }
                    }
                }

            }

            // Destroy is deferred to the end of the frame, so the target object still exists
            // during the calls below. It has already left its token list, though. The cursor uses
            // DestroyImmediate so a Find later in this frame will not return it.
            Destroy(target.gameObject);
            GameObject ReticleGO = GameObject.Find("TargetCursor");
            if (ReticleGO)
            {
                DestroyImmediate(ReticleGO);
                ReticleGO = null;
            }

            // The refresh and winner check run last, after the dead token has left its list, so
            // both see the updated board.
            GridManager.Instance.refreshSquares();
            GridManager.Instance.checkForWinner();

        }
    }

    /// <summary>
    /// Pass true after an attack and false after a defend. A token with Fervor, whether from an
    /// active ability, its base card or either weapon, must attack twice before HasAttacked is set.
    /// With one attack sAttackCount is 1 and the token can still act.
    /// </summary>
    public void AttackedOrDefended(bool bAttack)
    {
        if (bAttack)
        {
            if (IsAbilityActive((int)Ability.enAbility.FERVOR) || BaseCard.bFervor || 
                (Weapon1 != null && Weapon1.EquippedCard.bFervor) ||
                (Weapon2 != null && Weapon2.EquippedCard.bFervor)
                )
            {
                sAttackCount++;
                // An exact test on 2, so a third Fervor attack would not set the flag again. It is
                // already set by then.
                if (sAttackCount == 2)
                    HasAttacked = true;
            }
            else
                HasAttacked = true;
        }
        else
            IsDefending = true;

        // The health bar is grayed as soon as the token has finished attacking or is defending.
        if (HasAttacked == true || IsDefending)
            healthBar.GrayHealthBar();
    }

    /// <summary>
    /// Mitigation is the armor value itself, so armor 3 takes 3 off the attack-based damage in
    /// DetermineAttackResult. The result does not depend on nAttack.
    /// </summary>
    int calculateDamageMitigation(short nArmor, short nAttack)
    {
        return nArmor;
    }
}
