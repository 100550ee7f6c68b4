/*
 * Animates and displays one board token: a coroutine plays an attack lunge in one of eight
 * directions, or a jump-and-flip strike that lands on a target, and the rest of the file handles
 * the per-frame select cursor, the health ratio, target selection and the equipment summary. State
 * is shared through singletons: TokenManager holds the current, target and ability tokens,
 * DeckManager holds the selected card, and GridManager tracks occupied squares and the winner
 * check. selectTarget stores this token as the current token's FrontFlipTarget, and the flip
 * branch of Translate later strikes that stored token. ItemsEquipped collects slot flags and
 * checkHack results and hands them to TokenManager.ItemCrystals for display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using CardCreator;

public partial class Token : MonoBehaviour
{
    /// <summary>
    /// Type picks the motion: 0–3 are right, left, up and down lunges of 2 units, 4–7 are diagonal
    /// lunges of 1 unit per axis (up-right, down-right, down-left, up-left), and 8 is the flip
    /// strike. Any other value moves nothing and only toggles the collider. BowReduc is used only
    /// by the flip branch, which passes it to DetermineAttackResult.
    /// </summary>
    IEnumerator Translate(int Type, Vector3 targetPos, int BowReduc = 0)
    {
        float prevX = transform.position.x;
        float prevY = transform.position.y;
        // The collider stays off for the whole animation and is turned back on only at the end; if
        // the coroutine is stopped or its object destroyed first, that line never runs.
        collider.enabled = false;
        if (Type == 0)
        {
            // Attack Right
            while (transform.position.x < prevX + 2f)
            {
                transform.Translate(0.25f, 0, 0);
                yield return new WaitForSeconds(0.0001f);
            }

            // The hit particle and the slash are both placed on targetPos, not on the token, so
            // they appear on the defender even though the lunge stops 2 units out.
            GameObject part = (GameObject)Instantiate(Resources.Load("Prefabs/Particle Hit AutoDestro"));
            part.transform.position = targetPos;
            part = (GameObject)Instantiate(Resources.Load("Prefabs/SwordSlash"));
            part.transform.position = targetPos;

            // Back to normal position
            while (transform.position.x > prevX)
            {
                transform.Translate(-0.25f, 0, 0);
                yield return new WaitForSeconds(0.0001f);
            }
        }
        else if (Type == 1)
        {
            // Attack Left
            while (transform.position.x > prevX - 2f)
            {
                transform.Translate(-0.25f, 0, 0);
                yield return new WaitForSeconds(0.0001f);
            }

            GameObject part = (GameObject)Instantiate(Resources.Load("Prefabs/Particle Hit AutoDestro"));
            part.transform.position = targetPos;
            part = (GameObject)Instantiate(Resources.Load("Prefabs/SwordSlash"));
            part.transform.position = targetPos;
            // Each branch turns the slash toward its lunge: 0 degrees for right, 180 for left, 90
            // for up, 270 for down, and 45, 315, 225 and 135 for the diagonals.
            part.transform.Rotate(0, 0, 180);

            // Back to normal position
            while (transform.position.x < prevX)
            {
                transform.Translate(0.25f, 0, 0);
                yield return new WaitForSeconds(0.0001f);
            }
        }
        else if (Type == 2)
        {
            // Attack up
            while (transform.position.y < prevY + 2f)
            {
                transform.Translate(0, 0.25f, 0);
                yield return new WaitForSeconds(0.0001f);
            }

            GameObject part = (GameObject)Instantiate(Resources.Load("Prefabs/Particle Hit AutoDestro"));
            part.transform.position = targetPos;
            part = (GameObject)Instantiate(Resources.Load("Prefabs/SwordSlash"));
            part.transform.position = targetPos;
            part.transform.Rotate(0, 0, 90);

            // Back to normal position
            while (transform.position.y > prevY)
            {
                transform.Translate(0, -0.25f, 0);
                yield return new WaitForSeconds(0.0001f);
            }
        }
        else if (Type == 3)
        {
            // Attack down
            while (transform.position.y > prevY - 2f)
            {
                transform.Translate(0, -0.25f, 0);
                yield return new WaitForSeconds(0.0001f);
            }

            GameObject part = (GameObject)Instantiate(Resources.Load("Prefabs/Particle Hit AutoDestro"));
            part.transform.position = targetPos;
            part = (GameObject)Instantiate(Resources.Load("Prefabs/SwordSlash"));
            part.transform.position = targetPos;
            part.transform.Rotate(0, 0, 270);

            // Back to normal position
            while (transform.position.y < prevY)
            {
                transform.Translate(0, 0.25f, 0);
                yield return new WaitForSeconds(0.0001f);
            }
        }
        else if (Type == 4)
        {
            // Attack up right
            while (transform.position.y < prevY + 1 && transform.position.x < prevX + 1)
            {
                transform.Translate(0.25f, 0.25f, 0);
                yield return new WaitForSeconds(0.0001f);
            }

            GameObject part = (GameObject)Instantiate(Resources.Load("Prefabs/Particle Hit AutoDestro"));
            part.transform.position = targetPos;
            part = (GameObject)Instantiate(Resources.Load("Prefabs/SwordSlash"));
            part.transform.position = targetPos;
            part.transform.Rotate(0, 0, 45);

            // Back to normal position
            while (transform.position.y > prevY && transform.position.x > prevX)
            {
                transform.Translate(-0.25f, -0.25f, 0);
                yield return new WaitForSeconds(0.0001f);
            }
        }
        else if (Type == 5)
        {
            // Attack down right
            while (transform.position.y > prevY - 1 && transform.position.x < prevX + 1)
            {
                transform.Translate(0.25f, -0.25f, 0);
                yield return new WaitForSeconds(0.0001f);
            }

            GameObject part = (GameObject)Instantiate(Resources.Load("Prefabs/Particle Hit AutoDestro"));
            part.transform.position = targetPos;
            part = (GameObject)Instantiate(Resources.Load("Prefabs/SwordSlash"));
            part.transform.position = targetPos;
            part.transform.Rotate(0, 0, 315);

            // Back to normal position
            while (transform.position.y < prevY && transform.position.x > prevX)
            {
                transform.Translate(-0.25f, 0.25f, 0);
                yield return new WaitForSeconds(0.0001f);
            }
        }
        else if (Type == 6)
        {
            // Attack down left
            while (transform.position.y > prevY - 1 && transform.position.x > prevX - 1)
            {
                transform.Translate(-0.25f, -0.25f, 0);
                yield return new WaitForSeconds(0.0001f);
            }

            GameObject part = (GameObject)Instantiate(Resources.Load("Prefabs/Particle Hit AutoDestro"));
            part.transform.position = targetPos;
            part = (GameObject)Instantiate(Resources.Load("Prefabs/SwordSlash"));
            part.transform.position = targetPos;
            part.transform.Rotate(0, 0, 225);

            // Back to normal position
            while (transform.position.y < prevY && transform.position.x < prevX)
            {
                transform.Translate(0.25f, 0.25f, 0);
                yield return new WaitForSeconds(0.0001f);
            }
        }
        else if (Type == 7)
        {
            // Attack up left
            while (transform.position.y < prevY + 1 && transform.position.x > prevX - 1)
            {
                transform.Translate(-0.25f, 0.25f, 0);
                yield return new WaitForSeconds(0.0001f);
            }

            GameObject part = (GameObject)Instantiate(Resources.Load("Prefabs/Particle Hit AutoDestro"));
            part.transform.position = targetPos;
            part = (GameObject)Instantiate(Resources.Load("Prefabs/SwordSlash"));
            part.transform.position = targetPos;
            part.transform.Rotate(0, 0, 135);

            // Back to normal position
            while (transform.position.y > prevY && transform.position.x < prevX)
            {
                transform.Translate(0.25f, -0.25f, 0);
                yield return new WaitForSeconds(0.0001f);
            }
        }
        else if(Type == 8)
        {
            // Front Flipperino activated
            AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Front Flip") as AudioClip, Vector3.one,
                PlayerManager.Instance.SFXVolume / 10f);
            // Fly Up
            while (transform.position.y < prevY + 2f)
            {
                transform.Translate(0, 0.25f, 0);
                yield return new WaitForSeconds(0.0001f);
            }

            // transform.rotation.z is a quaternion component and stays between -1 and 1, so it
            // never equals 360 and the loop always ends through the counter. That is 59 turns of
            // -15 degrees (885 degrees in all), after which the rotation snaps to identity so the
            // later world-axis movement lines up.
            int SpinCount = 0;
            // Flippin' Time
            while (transform.rotation.z != 360)
            {
                SpinCount++;
                if (SpinCount == 60)
                {
                    transform.rotation = Quaternion.identity;
                    break;
                }
                transform.Rotate(0f, 0f, -15f);
                yield return new WaitForSeconds(0.0001f);
            }
            // The direction on each axis is fixed once, from the position after the jump. When an
            // axis already matches the target, its flag stays false, and the "greater than" test
            // in the loop then reports nothing left to do on that axis.
            bool bMoveYUp = false, bMoveXUp = false;
            // See if we need to move left or right
            if (transform.position.x < targetPos.x)
                bMoveXUp = true;
            else if (transform.position.x > targetPos.x)
                bMoveXUp = false;
            // See if we need to move up or down
            if (transform.position.y < targetPos.y)
                bMoveYUp = true;
            else if (transform.position.y > targetPos.y)
                bMoveYUp = false;
            // Each pass steps 0.75 units on every axis that has not yet reached or passed the
            // target, moving diagonally while both are open. The last step can overshoot by up to
            // 0.75, which the snap to targetPos after the loop corrects.
            while (true)
            {
                bool bMoveX = false, bMoveY = false;
                // Determine if we should keep moving
                if (bMoveXUp)
                {
                    if (transform.position.x < targetPos.x)
                        bMoveX = true;
                }
                else
                {
                    if (transform.position.x > targetPos.x)
                        bMoveX = true;
                }
                if (bMoveYUp)
                {
                    if (transform.position.y < targetPos.y)
                        bMoveY = true;
                }
                else
                {
                    if (transform.position.y > targetPos.y)
                        bMoveY = true;
                }
                // Determine which direction to move
                if (bMoveX && bMoveY)
                {
                    if (bMoveXUp && bMoveYUp)
                    {
                        transform.Translate(0.75f, 0.75f, 0);
                    }
                    else if (bMoveXUp && !bMoveYUp)
                    {
                        transform.Translate(0.75f, -0.75f, 0);
                    }
                    else if (!bMoveXUp && !bMoveYUp)
                    {
                        transform.Translate(-0.75f, -0.75f, 0);
                    }
                    else if (!bMoveXUp && bMoveYUp)
                    {
                        transform.Translate(-0.75f, 0.75f, 0);
                    }
                }
                else if (bMoveX)
                {
                    if (bMoveXUp)
                    {
                        transform.Translate(0.75f, 0, 0);
                    }
                    else
                    {
                        transform.Translate(-0.75f, 0, 0);
                    }
                }
                else if (bMoveY)
                {
                    if (bMoveYUp)
                    {
                        transform.Translate(0f, 0.75f, 0);
                    }
                    else
                    {
                        transform.Translate(0f, -0.75f, 0);
                    }
                }
                else if (!bMoveX && !bMoveY)
                    break;
                yield return new WaitForSeconds(0.0001f);
            }

            // Smack down!
            GameObject part = (GameObject)Instantiate(Resources.Load("Prefabs/Particle Hit AutoDestro"));
            // The strike uses FrontFlipTarget, which selectTarget stores on the current token,
            // rather than targetPos. The token then snaps exactly to targetPos at depth -5, and
            // the winner check runs only after the attack result has been applied.
            part.transform.position = FrontFlipTarget.transform.position;
            DetermineAttackResult(FrontFlipTarget, BowReduc, 0, true);
            transform.position = new Vector3(targetPos.x, targetPos.y, -5f);

            GridManager.Instance.checkForWinner();
        }

        // Re-enable collider
        collider.enabled = true;
    }

    /// <summary>
    /// OriginRow equal to -1 marks a token that has not run Update yet. The first frame records its
    /// starting row, column and world position and marks that grid square as occupied.
    /// </summary>
    void Update()
    {
        // Set rows and cols initially
        if (OriginRow == -1)
        {
            OriginRow = Row;
            OriginCol = Col;
            vOrigin = transform.position;
            GridManager.Instance.OccupySquare(Row, Col, true);
        }

        // Every token runs this block each frame, but the outcome depends only on global state, so
        // all tokens drive the single "SelectCursor" object to the same look. The cursor animates
        // only when the card in selection slot 1 is Equipment, a current token exists that is past
        // its first turn, and the card's canEquip accepts that token. In every other case its
        // animation is stopped and it is tinted cyan.
        if (DeckManager.Instance.getSelectedCard(1) != null)
        {
            if (DeckManager.Instance.getSelectedCard(1).csType.Equals("Equipment"))
            {
                GameObject selectCursor = GameObject.Find("SelectCursor");
                if (selectCursor)
                {
                    bool bCheck = false;
                    if (TokenManager.Instance.goCurrToken)
                    {
                        if (!TokenManager.Instance.GetCurrToken().bFirstTurn)
                        {
                            bCheck = DeckManager.Instance.getSelectedCard(1).canEquip(TokenManager.Instance.GetCurrToken());
                        }
                    }
            
                    if (bCheck)
                    {
                        selectCursor.GetComponent<tk2dAnimationAdapter>().enabled = true;
                        selectCursor.animation.Play();
                    }
                    else
                    {
                        selectCursor.GetComponent<tk2dAnimationAdapter>().enabled = false;
                        selectCursor.GetComponent<tk2dSprite>().color = Color.cyan;
                        selectCursor.animation.Stop();
                    }
                }
            }
            else
            {
                GameObject selectCursor = GameObject.Find("SelectCursor");
                if (selectCursor)
                {
                    selectCursor.GetComponent<tk2dAnimationAdapter>().enabled = false;
                    selectCursor.GetComponent<tk2dSprite>().color = Color.cyan;
                    selectCursor.animation.Stop();
                }
            }
        }
        else
        {
            GameObject selectCursor = GameObject.Find("SelectCursor");
            if (selectCursor)
            {
                selectCursor.GetComponent<tk2dAnimationAdapter>().enabled = false;
                selectCursor.GetComponent<tk2dSprite>().color = Color.cyan;
                selectCursor.animation.Stop();
            }
        }
    }

    /// <summary>
    /// The bar gets current HP divided by max HP, so 30 of 40 gives 0.75. The division is in
    /// floats, so a max of zero yields infinity or NaN rather than an exception.
    /// </summary>
    public void HealthChanged()
    {
        float currValue = sCurrHP;
        float maxValue = getMaxHP();

        healthBar.UpdateHealthBar(currValue/maxValue);
    }

    public float HealthRatio()
    {
        float currValue = sCurrHP;
        float maxValue = getMaxHP();

        return currValue/maxValue;
    }

    /// <summary>
    /// The call works as a toggle. Selecting the token that is already the target, or passing
    /// bRemove, clears both the target and the ability token. Any other call makes this token the
    /// target. In both cases the old target cursor is destroyed first, so at most one exists after
    /// this method runs.
    /// </summary>
    public void selectTarget(bool bRemove = false)
    {
        clearPassTokenSettings();

        // Turn off target cursor
        GameObject targetCursor = GameObject.Find("TargetCursor");
        if (targetCursor)
        {
            Destroy(targetCursor);
        }

        // If target this token's target unselect
        // Or remove selection
        if (TokenManager.Instance.goTargetToken == transform.gameObject || bRemove)
        {
            TokenManager.Instance.goTargetToken = null;
            TokenManager.Instance.goAbilityToken = null;
        }
        else
        {
            // We are using an ability, reset back to selecting an ability
            if (DeckManager.Instance.getSelectedCard(1) != null)
            {
                // A card still selected in slot 1 is dropped back through useSkill(false) before
                // the new target is set.
                useSkill(false);
            }

            TokenManager.Instance.goTargetToken = transform.gameObject;

            if (TokenManager.Instance.GetCurrToken() != null)
            {
                // This stored token is the one the flip branch of Translate strikes when it lands.
                TokenManager.Instance.GetCurrToken().FrontFlipTarget = this;
            }

            // Print Target Stats
            TokenManager.Instance.PrintStats(2, null);

            // Print Target Crystals
            ItemsEquipped(false, true, 2);

            // The clone is renamed so that the next call's lookup of "TargetCursor" finds it and
            // destroys it.
            targetCursor = (GameObject)Instantiate(Resources.Load("Prefabs/SelectCursor"));
            targetCursor.name = "TargetCursor";
            targetCursor.transform.position = transform.position;
        }
    }

    /// <summary>
    /// Counts the equipped slots, out of the six checked here, whose item has bHacked false. Empty
    /// slots are skipped, so the result runs from 0 to 6.
    /// </summary>
    public int ItemsNotHacked()
    {
        int iCount = 0;

        if (Headpiece != null && !Headpiece.bHacked)
            iCount++;

        if (Chestpiece != null && !Chestpiece.bHacked)
            iCount++;

        if (Boots != null && !Boots.bHacked)
            iCount++;

        if (Weapon1 != null && !Weapon1.bHacked)
            iCount++;

        if (Weapon2 != null && !Weapon2.bHacked)
            iCount++;

        if (Shield != null && !Shield.bHacked)
            iCount++;

        return iCount;
    }

    /// <summary>
    /// With bChecking true, this only reports whether any slot is filled and prints nothing.
    /// Otherwise it prints stats and crystals, either for the current token in panel 0 (passing
    /// null) or, when bDiffToken is set, for this token in panel type. Crystal values stay -1 for
    /// empty slots.
    /// </summary>
    public bool ItemsEquipped(bool bChecking = false, bool bDiffToken = false, int type = 0)
    {
        bool bHead = false;
        bool bChest = false;
        bool bBoots = false;
        bool bWeapon1 = false;
        bool bWeapon2 = false;
        bool bShield = false;

        int iWeaponType = 0;

        int Head = -1;
        int Chest = -1;
        int Boot = -1;
        int Weapon1Crystal = -1;
        int Weapon2Crystal = -1;
        int ShieldCrystal = -1;

        if (Headpiece != null)
        {
            bHead = true;
            Head = Headpiece.checkHack();
        }
        else
        {
            bHead = false;
        }

        if (Chestpiece != null)
        {
            bChest = true;
            Chest = Chestpiece.checkHack();
        }
        else
        {
            bChest = false;
        }

        if (Boots != null)
        {
            bBoots = true;
            Boot = Boots.checkHack();
        }
        else
        {
            bBoots = false;
        }

        if (Weapon1 != null)
        {
            // The weapon type comes from Weapon1 alone: 1 for Range, 2 for Explosive, 0 for any
            // other subtype. It stays 0 when no Weapon1 is equipped.
            if(Weapon1.EquippedCard.csWeaponSubType.Equals("Range"))
            {
                iWeaponType = 1;
            }
            else if (Weapon1.EquippedCard.csWeaponSubType.Equals("Explosive"))
            {
                iWeaponType = 2;
            }
            else
            {
                iWeaponType = 0;
            }
            bWeapon1 = true;
            Weapon1Crystal = Weapon1.checkHack();
        }
        else
        {
            bWeapon1 = false;
        }

        // The shield takes precedence over the off-hand weapon. When both Shield and Weapon2 are
        // present, only the shield is reported and bWeapon2 stays false.
        if (Weapon2 != null || Shield != null)
        {
            if (Shield != null)
            {
                bShield = true;
                ShieldCrystal = Shield.checkHack();
            }
            else
            {
                bShield = false;
                bWeapon2 = true;
                Weapon2Crystal = Weapon2.checkHack();
            }
        }
        else
        {
            bWeapon2 = false;
        }

        if (!bChecking)
        {
            if (!bDiffToken)
            {
                TokenManager.Instance.PrintStats(0, null);

                StartCoroutine(TokenManager.Instance.ItemCrystals(iWeaponType, bShield, ShieldCrystal,
                    bHead, Head, bChest, Chest, bBoots, Boot, bWeapon1, Weapon1Crystal,
                    bWeapon2, Weapon2Crystal, DualWield, BaseCard.bBeast, bCanFly, null));
            }
            else
            {
                TokenManager.Instance.PrintStats(type, null);

                StartCoroutine(TokenManager.Instance.ItemCrystals(iWeaponType, bShield, ShieldCrystal,
                    bHead, Head, bChest, Chest, bBoots, Boot, bWeapon1, Weapon1Crystal,
                    bWeapon2, Weapon2Crystal, DualWield, BaseCard.bBeast, bCanFly, this));
            }
        }

        // True when any one slot is filled, so a token holding both a shield and Weapon2 returns
        // true through the shield flag alone.
        if (bHead || bChest || bBoots || bShield || bWeapon1 || bWeapon2)
            return true;
        else
            return false;
    }
}
