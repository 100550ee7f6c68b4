/*
 * Renders one card onto tk2d sprites and text meshes and reacts when the card is selected, acting
 * differently in each scene. One Init overload reads a token already on the grid and shows its
 * live stats, marking any that differ from the base card. The other copies a Card and fills in
 * art, level rivets, rarity colour and the text for its type (Character, Equipment or Skill).
 * Awake caches the art sprite, which both Init overloads use, and Init sets card, which
 * resetColors, UpdateLevelCard and objectSelected read. objectSelected gates tutorial steps,
 * records weapon choices, tracks the previous and current card for leveling or melding, or toggles
 * the in-game hand selection.
 */
using UnityEngine;

public class HandCard : MonoBehaviour
{

    /// <summary>
    /// Bonus icon groups for equipment (attack, armor, second armor slot, accuracy) are switched on
    /// only when the matching bonus is nonzero; the two arrow objects show diagonal movement and
    /// diagonal attack on characters.
    /// </summary>
    public GameObject TATK;
    public GameObject TARM;
    public GameObject TARM2;
    public GameObject TACC;
    public GameObject TDiagArrows;
    public GameObject TRangeDiagArrows;

    public GameObject artObj;
    public GameObject CheckMark;
    public GameObject CloseBtn;

    /// <summary>
    /// Position in the hand; used to name the object "Card"+Index, to check tutorial steps and to
    /// tell the hand which card was picked.
    /// </summary>
    public int Index;

    /// <summary>
    /// Cached in Awake from artObj; calling Init before Awake would leave it null.
    /// </summary>
    tk2dSprite sprArt;
    public tk2dSprite RarityCogLevel;
    public tk2dSprite RarityCog;
    public tk2dSprite Lvl2;
    /// <summary>
    /// Rivet sprites that show the mutation level; Init sets them to "brass rivet" according to
    /// sMutationNumber.
    /// </summary>
    public tk2dSprite Lvl3;
    public tk2dSprite Lvl4;

    public tk2dTextMesh txtCount;
    public tk2dTextMesh txtTitle;
    public tk2dTextMesh txtAdv;
    public tk2dTextMesh txtSubType1;
    public tk2dTextMesh txtSubType2;
    public tk2dTextMesh txtStats;
    public tk2dTextMesh txtStatus;
    public tk2dTextMesh txtSkills;

    public tk2dTextMesh txtAttk;
    public tk2dTextMesh txtHP;
    public tk2dTextMesh txtMaxHP;
    public tk2dTextMesh txtMov;
    public tk2dTextMesh txtArm;
    public tk2dTextMesh txtAcc;
    public tk2dTextMesh txtRange;
    public tk2dTextMesh txtFlavor;
    public tk2dTextMesh txtComments;
    public tk2dTextMesh txtID;

    //for equip/skills
    public tk2dTextMesh txtATK;
    public tk2dTextMesh txtARM;
    public tk2dTextMesh txtARM2;
    public tk2dTextMesh txtACC;

    /// <summary>
    /// Art collections chosen by the card's csArtCollection value in the Card overload of Init.
    /// </summary>
    public tk2dSpriteCollectionData CA1;
    public tk2dSpriteCollectionData CA2;
    /// <summary>
    /// Set by both Init overloads; the Card overload stores a copy, the Token overload stores the
    /// token's BaseCard itself.
    /// </summary>
    public CardCreator.Card card;

    void Awake()
    {
        sprArt = artObj.GetComponent<tk2dSprite>();
    }

    /// <summary>
    /// A layout without txtAttk gets only its title filled; with it, character stats come from the
    /// token's current values rather than the card's base ones.
    /// </summary>
    public void Init(Token token)
    { //this is a one off for the grid only
        card = token.BaseCard;
        txtTitle.text = card.csName;
        // SetSprite returns false when the name isn't in the collection, so the card falls back to
        // the "ComingSoon" art.
        if (!sprArt.SetSprite(card.csName))
        {
            sprArt.SetSprite(sprArt.GetSpriteIdByName("ComingSoon"));
        }
        if (txtAttk != null)
        {
            string advStr = string.Empty;
            // For non-character cards the stat meshes are still committed, but with whatever text
            // they already had.
            if (card.csType.Equals("Character"))
            {
                if (card.bAdvanced) advStr += "Adv ";
                if (card.bAdept) advStr += "Adp ";
                if (card.bBow) advStr += "Bow ";
                if (!advStr.Equals(string.Empty))
                {
                    txtAdv.text = advStr;
                    txtAdv.Commit();
                }
                txtSubType1.text = card.csCharSubType1;
                txtSubType2.text = card.csCharSubType2;
                txtAttk.text = token.getAttack().ToString();
                // Gradient 4 marks a stat that differs from the base card; e.g. base attack 5 with
                // a buffed token attack of 7 switches txtAttk to that gradient.
                if (card.sAttackForce != token.getAttack()) txtAttk.textureGradient = 4;
                txtHP.text = token.sCurrHP.ToString();
                txtMaxHP.text = token.getMaxHP().ToString();
                if (card.sHealth != token.getMaxHP()) txtMaxHP.textureGradient = 4;
                txtMov.text = token.getMovement(true).ToString();
                if (card.sMovementRange != token.getMovement(true)) txtMov.textureGradient = 4;
                txtArm.text = token.getArmor().ToString();
                if (card.sArmor != token.getArmor()) txtArm.textureGradient = 4;
                txtAcc.text = token.getAccuracy().ToString();
                if (card.sAccuracy != token.getAccuracy()) txtAcc.textureGradient = 4;
                txtRange.text = token.getRange().ToString();
                if (card.sAttackRange != token.getRange()) txtRange.textureGradient = 4;
                // advStr is reused; if no ability flag adds anything the string stays at its
                // prefix and txtSkills is left untouched.
                advStr = "Abilities: ";
                if (card.bHack) advStr += "Hack ";
                if (card.bPass) advStr += "Pass ";
                if (card.bSpringLoad) advStr += "Spring Load ";
                if (card.bReIncardnation) advStr += " Re-incardnation";
                if (card.bAttackAnyDirection) advStr += "\nIs able to attack diagonally.";
                if (card.csCharSubType1.Equals("Beast")) advStr += "\nCollars only.";
                if (!advStr.Equals("Abilities: "))
                {
                    txtSkills.text = advStr;
                    txtSkills.Commit();
                }
            }
            txtSubType1.Commit();
            txtSubType2.Commit();
            txtAttk.Commit();
            txtHP.Commit();
            txtMaxHP.Commit();
            txtMov.Commit();
            txtArm.Commit();
            txtAcc.Commit();
            txtRange.Commit();
        }
        txtTitle.Commit();
    }
    /// <summary>
    /// bDW set to true skips renaming the object; every other step runs the same.
    /// </summary>
    public void Init(CardCreator.Card currCard, bool bDW = false)
    {
        card = new CardCreator.Card(currCard);
        if (!bDW)
        {
            // Renames the parent when there is one, otherwise the card itself; Index 2 gives
            // "Card2".
            if (this.gameObject.transform.parent)
                this.gameObject.transform.parent.name = "Card" + Index;
            else
                this.gameObject.name = "Card" + Index;
        }
        txtTitle.text = card.csName;
        // An art collection other than these two leaves the art sprite as it was.
        if (card.csArtCollection.Equals("CardArt1"))
        {
            if (!sprArt.SetSprite(CA1, card.csName))
            {
                sprArt.SetSprite(sprArt.GetSpriteIdByName("ComingSoon"));
            }
        }
        else if (card.csArtCollection.Equals("CardArt2"))
        {
            if (!sprArt.SetSprite(CA2, card.csName))
            {
                sprArt.SetSprite(CA1, "ComingSoon");
            }
        }
        // Characters show one rivet for mutation 1–2, two for 3–5 and three for 6 or more; 0 or
        // below shows none.
        if (card.csType.Equals("Character"))
        {
            if (card.sMutationNumber > 0 && card.sMutationNumber < 3)
            {
                Lvl2.SetSprite("brass rivet");
            }
            else if (card.sMutationNumber > 2 && card.sMutationNumber < 6)
            {
                Lvl2.SetSprite("brass rivet");
                Lvl3.SetSprite("brass rivet");
            }
            else if (card.sMutationNumber > 5)
            {
                Lvl2.SetSprite("brass rivet");
                Lvl3.SetSprite("brass rivet");
                Lvl4.SetSprite("brass rivet");
            }
        }
        else //skill or equipment
        {
            // Skills and equipment match exact mutation numbers 1, 2 and 3; any other value sets
            // no rivets.
            if (card.sMutationNumber == 1)
            {
                Lvl2.SetSprite("brass rivet");
            }
            else if (card.sMutationNumber == 2)
            {
                Lvl2.SetSprite("brass rivet");
                Lvl3.SetSprite("brass rivet");
            }
            else if (card.sMutationNumber == 3)
            {
                Lvl2.SetSprite("brass rivet");
                Lvl3.SetSprite("brass rivet");
                Lvl4.SetSprite("brass rivet");
            }
        }
        // Only the full card layout has txtFlavor, so the ID, rarity and type text are filled only
        // there.
        if (txtFlavor != null)
        {
            // Shows card number and mutation joined by a dash, e.g. 12 and 3 give "12-3".
            txtID.text = card.sCardNumber + "-" + card.sMutationNumber;
            txtID.Commit();
            // A rarity string outside these five leaves the cog's colour unchanged; the UnCommon
            // colour is an RGB triple divided by 255 into Unity's 0–1 range.
            if (card.csRarity.Equals("Common"))
            {
                RarityCog.color = Color.black;
            }
            else if (card.csRarity.Equals("UnCommon"))
            {
                RarityCog.color = new Color(171f / 255, 98f / 255, 33f / 255);
            }
            else if (card.csRarity.Equals("Rare"))
            {
                RarityCog.color = Color.yellow;
            }
            else if (card.csRarity.Equals("Fabled"))
            {
                RarityCog.color = Color.white;
            }
            else if (card.csRarity.Equals("Legendary"))
            {
                RarityCog.color = Color.blue;
            }
            string advStr = string.Empty;
            if (card.csType.Equals("Character"))
            {
                if (card.bAdvanced) advStr += "Adv ";
                if (card.bAdept) advStr += "Adp ";
                if (card.bBow) advStr += "Bow ";
                if (card.bDualWield) advStr += "Dual Wield ";
                if (!advStr.Equals(string.Empty))
                {
                    txtAdv.text = advStr;
                    txtAdv.Commit();
                }
                txtSubType1.text = string.Empty;
                txtSubType2.text = string.Empty;
                // The two skilled-unit subtypes are left blank on the card; any other first
                // subtype is shown.
                if (!card.csCharSubType1.Equals("Light Skilled Unit") && !card.csCharSubType1.Equals("Dark Skilled Unit"))
                {
                    txtSubType1.text = card.csCharSubType1;
                }
                txtSubType2.text = card.csCharSubType2;
                txtAttk.text = card.sAttackForce.ToString();
                txtHP.text = card.sHealth.ToString();
                if (card.csMovementType.Equals("Diagonal"))
                {
                    TDiagArrows.SetActive(true);
                }
                else
                {
                    TDiagArrows.SetActive(false);
                }
                txtMov.text = card.sMovementRange.ToString();
                txtArm.text = card.sArmor.ToString();
                txtAcc.text = card.sAccuracy.ToString() + "%";
                txtRange.text = card.sAttackRange.ToString();
                if (card.bAttackAnyDirection)
                {
                    TRangeDiagArrows.SetActive(true);
                }
                else
                {
                    TRangeDiagArrows.SetActive(false);
                }
                // Abilities are joined with '~' and then rejoined with commas; "Pierce~Hack~"
                // splits into "Pierce", "Hack" and a trailing empty entry, which the loop skips,
                // giving "Pierce, Hack".
                advStr = string.Empty;
                if (card.bPierce) advStr += "Pierce~";
                if (card.bPressure) advStr += "Pressure~";
                if (card.bFrontFlip) advStr += "Front Flip~";
                if (card.bVigilance) advStr += "Vigilance~";
                if (card.bFortify) advStr += "Fortify~";
                if (card.bHack) advStr += "Hack~";
                if (card.bPass) advStr += "Pass~";
                if (card.bFervor) advStr += "Fervor~";
                if (card.bEagleEye) advStr += "Eagle Eye~";
                if (card.bLivenUp) advStr += "Liven Up~";
                if (card.bPrecision) advStr += "Precision~";
                if (card.bSweepAttack) advStr += "Sweep Attack~";
                if (card.bThrow) advStr += "Throw~";
                if (card.bHeal) advStr += "Heal~";
                if (card.bCognition) advStr += "Cog-nition~";
                if (card.bKiss) advStr += "Kiss~";
                if (card.bMarionette) advStr += "Marionette~";
                if (card.bSpringLoad) advStr += "Spring Load~";
                if (card.bReinforce) advStr += "Reinforce~";
                if (card.bReIncardnation) advStr += "Re-incardnation~";
                if (card.csCharSubType1.Equals("Beast") || card.csCharSubType2.Equals("Beast")) advStr += "Collars Only~";
                if (!advStr.Equals(string.Empty))
                {
                    string[] ss = advStr.Split('~');
                    advStr = string.Empty;
                    for (int i = 0; i < ss.Length - 1; i++)
                    {
                        if (i != ss.Length - 2)
                            advStr += ss[i] + ", ";
                        else
                            advStr += ss[i];
                    }
                    // This assignment replaces any text the flavor mesh already held; everything
                    // after it appends.
                    txtFlavor.text = advStr + "\n\n";
                }
                // A single space in csAdditionalText means there is no additional text, so only
                // the flavor text follows.
                if (!card.csAdditionalText.Equals(" "))
                    txtFlavor.text += card.csAdditionalText + "\n\n" + card.csFlavorText;
                else
                    txtFlavor.text += card.csFlavorText;
                txtFlavor.Commit();
                txtAttk.Commit();
                txtHP.Commit();
                txtMaxHP.Commit();
                txtMov.Commit();
                txtArm.Commit();
                txtAcc.Commit();
                txtRange.Commit();
            }
            else if (card.csType.Equals("Equipment"))
            {
                advStr = string.Empty;
                // This card number gets fixed subtypes, an armor icon and a hard-coded effect
                // description instead of the bonus icons below.
                if (card.sCardNumber == 75)
                { //Resupply Pack
                    if (!card.csEquipmentSubType.Equals(" "))
                    {
                        txtSubType1.text = card.csEquipmentSubType;
                    }
                    if (!card.csWeaponSubType.Equals(" "))
                    {
                        txtSubType2.text = card.csWeaponSubType;
                    }
                    txtAdv.text = string.Empty;
                    txtAdv.Commit();
                    TARM.SetActive(true);
                    txtARM.text = card.sArmorBonus.ToString();
                    txtFlavor.text = "Increase all friendly units attack by 4, movement by 1, accuracy by 10%," +
                        " health by 15 and heals everyone fully.\n\n";
                }
                else
                {
                    if (!card.csEquipmentSubType.Equals(" "))
                    {
                        txtSubType1.text = card.csEquipmentSubType;
                    }
                    if (!card.csWeaponSubType.Equals(" "))
                    {
                        txtSubType2.text = card.csWeaponSubType;
                    }
                    if (card.bAdeptWeapon)
                    {
                        txtAdv.text = "Adp";
                    }
                    else if (card.bAdvancedArmor)
                    {
                        txtAdv.text = "Adv";
                    }
                    else
                    {
                        txtAdv.text = string.Empty;
                    }
                    txtAdv.Commit();
                    // With only an armor bonus the first armor slot is used; when an attack bonus
                    // is also present the armor value moves to TARM2 so TATK can show beside it,
                    // e.g. armor 2 and attack 3 show "2" and "3".
                    if (card.sArmorBonus != 0)
                    { //equipment all we ever show is the stat bonus, it is effectively a flat calcualtion on the sArmor and sAttack variable
                        TARM.SetActive(true);
                        txtARM.text = card.sArmorBonus.ToString();
                    }
                    if (card.sAttackBonus != 0)
                    {
                        if (card.sArmorBonus != 0)
                        {
                            TARM.SetActive(false);
                            TARM2.SetActive(true);
                            txtARM2.text = card.sArmorBonus.ToString();
                            txtFlavor.text = "\n";
                        }
                        TATK.SetActive(true);
                        txtATK.text = card.sAttackBonus.ToString();
                    }
                    if (card.sAccuracyBonus != 0)
                    {
                        TACC.SetActive(true);
                        txtACC.text = card.sAccuracyBonus.ToString() + "%";
                    }
                    // These two assignments replace the flavor text instead of appending, and the
                    // ability list below replaces it again when non-empty, so only the last
                    // assignment that runs remains.
                    if (card.sAccuracyDeBuffOnOpponents > 0)
                    {
                        txtFlavor.text = "Increase movement by " + card.sMovementBonus + ". Decreases accuracy by " + card.sAccuracyDeBuffOnOpponents + "%.\n\n";
                    }
                    if (card.sRandomAttackDefenseBonus > 0)
                    {
                        txtFlavor.text = "+" + card.sRandomAttackDefenseBonus + " randomly to Attack or Armor. ";
                    }
                    if (card.bPierce) advStr += "Pierce~";
                    if (card.bPressure) advStr += "Pressure~";
                    if (card.bFrontFlip) advStr += "Front Flip~";
                    if (card.bFortify) advStr += "Fortify~";
                    if (card.bFervor) advStr += "Fervor~";
                    if (card.bVigilance) advStr += "Vigilance~";
                    if (card.bDrawCardWhenPlayed) advStr += "Card Draw~";
                    if (!advStr.Equals(string.Empty))
                    {
                        string[] ss = advStr.Split('~');
                        advStr = string.Empty;
                        for (int i = 0; i < ss.Length - 1; i++)
                        {
                            if (i != ss.Length - 2)
                                advStr += ss[i] + ", ";
                            else
                                advStr += ss[i];
                        }
                        txtFlavor.text = advStr + "\n\n";
                    }
                }
                // Appending here keeps whatever effect or ability text was set above.
                if (!card.csAdditionalText.Equals(" "))
                    txtFlavor.text += card.csAdditionalText + "\n\n" + card.csFlavorText;
                else
                    txtFlavor.text += card.csFlavorText;
                txtFlavor.Commit();
            }
            else if (card.csType.Equals("Skill"))
            {
                // Skill text appends to whatever the flavor mesh already held, one sentence per
                // effect.
                txtSubType1.text = "Skill";
                // The single-stat sentences exclude each other through their zero checks; attack
                // 3, accuracy 10 and movement 1 produce only the combined sentence, since each
                // single sentence is blocked by another nonzero bonus.
                if (card.sMovementUp != 0 && card.sSkillAttackBonus == 0)
                {
                    txtFlavor.text += "Increases target unit`s movement by " + card.sMovementUp + ". ";
                }
                if (card.sSkillAttackBonus != 0 && card.sSkillAccuracyBonus == 0)
                {
                    txtFlavor.text += "Increases target unit`s attack by " + card.sSkillAttackBonus + ". ";
                }
                if (card.sSkillAccuracyBonus != 0 && card.sSkillAttackBonus == 0)
                {
                    txtFlavor.text += "Increases target unit`s accuracy by " + card.sSkillAccuracyBonus + ". ";
                }
                if (card.sSkillAttackBonus != 0 && card.sMovementUp != 0 && card.sSkillAccuracyBonus != 0)
                {
                    txtFlavor.text += "Increases target unit's attack by " + card.sSkillAttackBonus + ", accuracy by " 
                        + card.sSkillAccuracyBonus + ", and movement by " + card.sMovementUp + ". ";
                }
                if (card.sMovementDown != 0)
                {
                    txtFlavor.text += "Decreases target unit`s movement by " + card.sMovementDown + ". ";
                }
                if (card.sReduceAttack != 0)
                {
                    txtFlavor.text += "Decreases target unit`s attack by " + card.sReduceAttack + ". ";
                }
                if (card.sReduceAccuracy != 0)
                {
                    txtFlavor.text += "Decreases target unit`s accuracy by " + card.sReduceAccuracy + ". ";
                }
                if (card.sArmorDown > 0)
                {
                    txtFlavor.text += "Decreases target unit`s armor by " + card.sArmorDown + " every turn until it reaches 0.\n\n";
                }
                if (card.sReduceHealth > 0 && card.bReIncardnation)
                {
                    txtFlavor.text += "Deals initial damage of " + card.sReduceHealth + " and upon target unit`s death\nall adjacent units are dealt " + card.sReduceHealth + " more damage.";
                }
                else if (card.sReduceHealth > 0)
                {
                    txtFlavor.text += "Deals " + card.sReduceHealth + " damage to target unit. ";
                }
                // Heal fractions are matched exactly at 1/2, 3/4 and 4/5, plus any value between
                // 0.5 and 0.67 for the 67% text; other values add no sentence.
                if (card.dHealthRecover != 0)
                {
                    if (card.dHealthRecover == (double)1 / (double)2)
                    {
                        txtFlavor.text += "Heals target unit for 50% of its maximum health. ";
                    }
                    else if (card.dHealthRecover > (double)1 / (double)2 && card.dHealthRecover < 0.67)
                    {
                        txtFlavor.text += "Heals target unit for 67% of its maximum health. ";
                    }
                    else if (card.dHealthRecover == (double)3 / (double)4)
                    {
                        txtFlavor.text += "Heals target unit for 75% of its maximum health. ";
                    }
                    else if (card.dHealthRecover == (double)4 / (double)5)
                    {
                        txtFlavor.text += "Heals target unit for 80% of its maximum health. ";
                    }
                }
                // Pick-up chances must equal one of these four values exactly; any other nonzero
                // chance adds no sentence.
                if (card.dChanceToPickUpCards != 0)
                {
                    if (card.dChanceToPickUpCards == (double)1 / (double)4)
                    {
                        txtFlavor.text += "25% chance to apply Scavenged status effect to target unit. Affected unit will drop a card upon death.";
                    }
                    else if (card.dChanceToPickUpCards == 0.42)
                    {
                        txtFlavor.text += "42% chance to apply Scavenged status effect to target unit. Affected unit will drop a card upon death.";
                    }
                    else if (card.dChanceToPickUpCards == 0.59)
                    {
                        txtFlavor.text += "59% chance to apply Scavenged status effect to target unit. Affected unit will drop a card upon death.";
                    }
                    else if (card.dChanceToPickUpCards == (double)3 / (double)4)
                    {
                        txtFlavor.text += "75% chance to apply Scavenged status effect to target unit. Affected unit will drop a card upon death.";
                    }
                }
                // One turn is worded in the singular; zero or negative durations add nothing.
                if (card.sDurationOfEffect == 1)
                {
                    txtFlavor.text += " Lasts 1 turn. ";
                }
                else if (card.sDurationOfEffect > 1)
                {
                    txtFlavor.text += " Lasts " + card.sDurationOfEffect + " turns. ";
                }
                // Unlike the other types, a card without additional text still gets a blank line
                // before its flavor text.
                if (!card.csAdditionalText.Equals(" "))
                    txtFlavor.text += card.csAdditionalText + "\n\n" + card.csFlavorText;
                else
                    txtFlavor.text += "\n\n" + card.csFlavorText;
                txtFlavor.Commit();
            }
            // Committed for every card type in the full layout, including characters, whose
            // subtype text was set above.
            txtSubType1.Commit();
        }
        txtTitle.Commit();
    }

    /// <summary>
    /// Acts only when the sprite is tinted, as objectSelected does with cyan, so calling it on an
    /// unselected card does nothing.
    /// </summary>
    public void resetColors()
    {
        if (!GetComponent<tk2dSprite>().color.Equals(Color.white))
        {
            if (card.csType.Equals("Skill"))
            {
                // Skills clear the ally-square flashing through GridManager; characters turn off
                // placement flashers and destroy the pending placeable token.
                GridManager.Instance.FlashAllySquare(0, 0, true);
            }
            if (card.csType.Equals("Character"))
            {
                DeckManager.Instance.TurnOffFlashers();
                Destroy(TokenManager.Instance.pPlaceableToken);
            }
            GetComponent<tk2dSprite>().color = Color.white;
            // Puts the card back at a height of 1.0, keeping its x and z.
            transform.position = new Vector3(transform.position.x, 1.0f, transform.position.z);
            CloseBtn.SetActive(false);
        }
    }// Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Shows how many copies the player owns, e.g. 3 gives "x3", and colours the level cog with the
    /// same rarity mapping Init uses.
    /// </summary>
    public void UpdateLevelCard(int copies)
    {
        txtCount.gameObject.SetActive(true); //for count showing how many cards player has
        txtCount.text = "x" + copies;
        txtCount.Commit();
        RarityCogLevel.gameObject.SetActive(true); //for the rarity colors when cards are shown in level
        if (card.csRarity.Equals("Common"))
        {
            RarityCogLevel.color = Color.black;
        }
        else if (card.csRarity.Equals("UnCommon"))
        {
            RarityCogLevel.color = new Color(171f / 255, 98f / 255, 33f / 255);
        }
        else if (card.csRarity.Equals("Rare"))
        {
            RarityCogLevel.color = Color.yellow;
        }
        else if (card.csRarity.Equals("Fabled"))
        {
            RarityCogLevel.color = Color.white;
        }
        else if (card.csRarity.Equals("Legendary"))
        {
            RarityCogLevel.color = Color.blue;
        }
    }
    /// <summary>
    /// The first matching branch decides the outcome: tutorial gating, then the dual-wield window,
    /// then the scene-specific handling.
    /// </summary>
    void objectSelected()
    {

        // Tutorial gating applies only in the GameGrid scene; it ignores clicks while a card is
        // already selected, and each listed step accepts only one hand index, except step 33,
        // which accepts any.
        if (InputManager.Instance.LevelName.Equals("Tutorial") && Application.loadedLevelName.Equals("GameGrid"))
        {
            if (DeckManager.Instance.SelectedHandCard1 != null) return;
            int nTutorialNum = InputManager.Instance.TutorialNum;
            if (nTutorialNum != 2 && nTutorialNum != 6 && nTutorialNum != 8 && nTutorialNum != 11 && nTutorialNum != 27 && nTutorialNum != 33)
                return; //if it's not a card-selection tutorial step, return
            if (nTutorialNum == 2 && Index != 0 || nTutorialNum == 6 && Index != 1 || nTutorialNum == 8 && Index != 0 ||
                nTutorialNum == 11 && Index != 0 || nTutorialNum == 27 && Index != 2)
                return; //if they don't click on the right card the do nothing
            // Steps 6, 8 and 33 reposition and rotate the arrow about z after resetting it to
            // identity, and do not advance the tutorial; the other accepted steps advance it.
            if (nTutorialNum == 6 || nTutorialNum == 8)
            {
                InputManager.Instance.TutArrow.transform.position = new Vector3(18.32f, 23.7f, -20.1f);
                InputManager.Instance.TutArrow.transform.rotation = Quaternion.identity;
                InputManager.Instance.TutArrow.transform.Rotate(0f, 0f, 180f);
            }
            else if (nTutorialNum == 33)
            {
                InputManager.Instance.TutArrow.transform.position = new Vector3(21.7f, 16.9f, -20.1f);
                InputManager.Instance.TutArrow.transform.rotation = Quaternion.identity;
                InputManager.Instance.TutArrow.transform.Rotate(0f, 0f, 270f);
            }
            if (nTutorialNum != 6 && nTutorialNum != 8 && nTutorialNum != 33)
                InputManager.Instance.NextLine(); //if they do, then move me along
        }

        // While the dual-wield window exists, an object named "Weapon1" records choice 1 and any
        // other records choice 2, and nothing else happens.
        if (GameObject.Find("DualWieldWindow"))
        {
            if (this.name.Equals("Weapon1"))
            {
                InputManager.Instance.DWWeaponChoice = 1;
            }
            else
            {
                InputManager.Instance.DWWeaponChoice = 2;
            }
            return;
        }
        if (Application.loadedLevelName.Equals("DeckEditor"))
        {
            Destroy(this.gameObject);
        }
        else if (Application.loadedLevelName.Equals("Card Leveling") || Application.loadedLevelName.Equals("CardMeld"))
        {
            // The smith tutorial accepts only steps 3, 11, 13 and 16, and only card number 1; the
            // meld check that follows can also stop the click.
            if (PlayerManager.Instance.SmithTutorial)
            {
                if (InputManager.Instance.TutorialSmithNum != 3 && InputManager.Instance.TutorialSmithNum != 11 &&
                    InputManager.Instance.TutorialSmithNum != 13 && InputManager.Instance.TutorialSmithNum != 16)
                    return; //if it's not a card-selection tutorial step, return
                if (card.sCardNumber != 1) return;
                InputManager.Instance.NextSmithLine();
            }
            if (PlayerManager.Instance.MeldTutorial)
            {
                if (InputManager.Instance.TutorialMeldNum != 5 && InputManager.Instance.TutorialMeldNum != 8 &&
                    InputManager.Instance.TutorialMeldNum != 11 && InputManager.Instance.TutorialMeldNum != 14)
                    return; //if it's not a card-selection tutorial step, return
                InputManager.Instance.NextMeldLine();
            }
            if (this.name.Equals("InfoCard Base"))
            {
                Destroy(this.gameObject);
            }
            else
            {
                // Keeps the last two selections: picking A, then B, then C leaves PrevCard and
                // CurrCard as A/A, then A/B, then B/C.
                if (InputManager.Instance.PrevCard == null)
                {
                    InputManager.Instance.PrevCard = this;
                }
                else
                {
                    InputManager.Instance.PrevCard = InputManager.Instance.CurrCard;
                }
                InputManager.Instance.CurrCard = this;
                InputManager.Instance.SelectCard(card);
            }
        }
        else
        {
            // In other scenes the click toggles the hand selection for player 1; clicking a second
            // card while one is already selected does nothing.
            if (Index == 0 && this.name.Equals("InfoCard Base"))
                return;
            if (DeckManager.Instance.SelectedHandCard1 != null)
            {
                if (DeckManager.Instance.SelectedHandCard1 == this)
                {
                    DeckManager.Instance.setSelectedCard(1, null);
                    TokenManager.Instance.EraseStats();
                    if (card.csType.Equals("Character"))
                    {
                        // The parchment call passes false for characters and true for every other
                        // card type.
                        TokenManager.Instance.Stats.UnrollParchment(false);
                    }
                    else
                    {
                        TokenManager.Instance.Stats.UnrollParchment(true);
                    }
                    AudioClip tileClickSound = Resources.Load("Audio/Sound Effects/Click3") as AudioClip;
                    AudioSource.PlayClipAtPoint(tileClickSound, Vector3.one, PlayerManager.Instance.SFXVolume / 10.0f);
                }
            }
            else
            {
                // Tinting cyan marks the selection, which resetColors later detects through the
                // non-white colour.
                DeckManager.Instance.SelectedHandCard1 = this;
                StartCoroutine(TokenManager.Instance.StatPrintout.GetComponent<StatScript>().Init(card));
                this.GetComponent<tk2dSprite>().color = Color.cyan;
                DeckManager.Instance.getHand(1).cardSelected(Index);
                AudioClip tileClickSound = Resources.Load("Audio/Sound Effects/Click3") as AudioClip;
                AudioSource.PlayClipAtPoint(tileClickSound, Vector3.one, PlayerManager.Instance.SFXVolume / 10.0f);
            }
        }
    }
}
