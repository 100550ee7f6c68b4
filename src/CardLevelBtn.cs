/*
 * Runs one button of a card leveling and melding screen. Slot instances hold a Card: clicking one
 * returns any held card, moves Window on screen and fills it for the slot's Stage, and once Window
 * is back at x = -50, Update withdraws one library copy, records which of decks 1-4 held it and
 * builds its visual. Confirm instances find the slots by name. Type 0 levels and Type 1 melds;
 * each checks library size, gold and filled slots, spends Cost, consumes the slot cards through
 * Combine, adds the result to the library and saves. Type 2 previews level results, and
 * ReleaseCard undoes a withdrawal.
 */
using UnityEngine;
using System.Collections;

public class CardLevelBtn : MonoBehaviour
{
    //Set in Editor
    public bool ConfirmButton;
    /// <summary>
    /// Selection window a slot fills with choices; objectSelected moves it to x = 16.5, and Update
    /// builds the chosen card's visual only when it sits at exactly x = -50.
    /// </summary>
    public GameObject Window;
    /// <summary>
    /// A slot enables this object's collider when clicked; a Type 2 confirm hides it while
    /// LevelSlot holds a card and shows it when the slot is empty.
    /// </summary>
    public GameObject Confirm;
    /// <summary>
    /// Only the LevelSlot instance's Steam is used, by the level action, which plays its particle
    /// system.
    /// </summary>
    public GameObject Steam;
    public GameObject Plates;
    /// <summary>
    /// Slot position; it is copied into InputManager.CardSelectStage on click, picks where Update
    /// places the visual and decides whether Combine clears the deck flags (only Stage 0 keeps
    /// them).
    /// </summary>
    public int Stage;
    /// <summary>
    /// On a confirm button, 0 levels, 1 creates and 2 previews; on a slot, 0 places the visual on
    /// the y = 20 row and allows the max-level message, while any other value uses the y = 20.9
    /// row.
    /// </summary>
    public int Type;
    /// <summary>
    /// Gold that a Type 0 or Type 1 confirm takes from TotalGold; the action is refused when
    /// TotalGold is below it.
    /// </summary>
    public int Cost;
    /// <summary>
    /// Stays 0 until SetRarity runs; a nonzero value is passed to PopulateCardScrollArea in place
    /// of -1.
    /// </summary>
    private int RarityType;

    /// <summary>
    /// Card held by this slot; Card non-null with goCard null is the state that makes Update
    /// withdraw a library copy and build the visual.
    /// </summary>
    public CardCreator.Card Card;
    public tk2dSprite Cog;
    public tk2dSpriteAnimator Lever;
    public tk2dTextMesh Coins;

    /// <summary>
    /// Visual built by Update for Card; SetRarity and objectSelected test it to know a library copy
    /// was withdrawn and must be released.
    /// </summary>
    private GameObject goCard;
    /// <summary>
    /// Which of decks 1-4 held the card when Update withdrew it; ReleaseCard adds the card back to
    /// each flagged deck and then clears all four.
    /// </summary>
    private bool bDeck1;
    private bool bDeck2;
    private bool bDeck3;
    private bool bDeck4;
    /// <summary>
    /// Set on LevelSlot right after a level; the next withdrawal in Update skips the deck probe
    /// once and clears it, so the flags kept from the consumed card carry over to the leveled card.
    /// </summary>
    private bool bLeveled;

    /// <summary>
    /// Only Type 0 and Type 1 confirm buttons show the gold total at start; slots and Type 2 leave
    /// Coins alone.
    /// </summary>
    void Start()
    {
        if (ConfirmButton)
        {
            if (Type == 0 || Type == 1)
            {
                Coins.text = PlayerManager.Instance.TotalGold.ToString();
                Coins.Commit();
            }
        }
    }

    //Getting rid of the LibraryCard that is associated with the actual card we are 'stage'ing
    //and returning true, which helps for lining up the visual button that gets clicked
    //in to the logic. False returned from this function typically means this button is the one
    //that was just clicked
    public bool Combine()
    {
        // Unlike ReleaseCard, the copy withdrawn in Update is not given back to the library, so
        // the held card is consumed; goCard is destroyed but its reference is not cleared.
        if (Card != null)
        {
            Destroy(goCard);
            Card = null;
            // A consumed material takes its deck flags with it; the level slot keeps them for
            // the leveled card that takes its place.
            if (Stage != 0)
                bDeck1 = bDeck2 = bDeck3 = bDeck4 = false;

            return true;
        }

        return false;
    }

    //This function releases the card that has been locked up for smithing.
    public void ReleaseCard()
    {
        // Matches the library entry by BaseCard equality and stops at the first match; with no
        // match nothing is returned and the deck flags stay set.
        if (Card != null)
        {
            foreach (LibraryCard card in PlayerManager.Instance.arLib)
            {
                if (card.BaseCard.Equals(Card))
                {
                    card.Copies++;

                    // AddORRemoveCurrDeck works on whichever deck CurrentDeckNum names, so each
                    // flagged deck is selected in turn and the player's deck is restored after.
                    // Example: bDeck1 and bDeck3 set with deck 2 current gives calls with 1 and 3,
                    // then CurrentDeckNum goes back to 2.
                    int currDeckBackup = PlayerManager.Instance.CurrentDeckNum;
                    if (bDeck1)
                    {
                        PlayerManager.Instance.CurrentDeckNum = 1;
                        card.AddORRemoveCurrDeck(true);
                    }
                    if (bDeck2)
                    {
                        PlayerManager.Instance.CurrentDeckNum = 2;
                        card.AddORRemoveCurrDeck(true);
                    }
                    if (bDeck3)
                    {
                        PlayerManager.Instance.CurrentDeckNum = 3;
                        card.AddORRemoveCurrDeck(true);
                    }
                    if (bDeck4)
                    {
                        PlayerManager.Instance.CurrentDeckNum = 4;
                        card.AddORRemoveCurrDeck(true);
                    }
                    PlayerManager.Instance.CurrentDeckNum = currDeckBackup;

                    // Cleared so a later release cannot add the same card to the decks again.
                    bDeck1 = bDeck2 = bDeck3 = bDeck4 = false;

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Each level rejects a held card whose rarity is below it: 1 drops Common, 2 also UnCommon, 3
    /// also Rare, 4 also Fabled, and the rejected card goes back to the library. Values outside 0-4
    /// are stored but change nothing else.
    /// </summary>
    public void SetRarity (int nRarity)
    {
        RarityType = nRarity;

        // Level 0 only recolors the cog and keeps any card.
        if (RarityType == 0)
        {
            Cog.color = Color.black;
        }
        if (RarityType == 1)
        {
            Cog.color = new Color(.6705f, .3843f, .1294f); //Goldenrod

            // ReleaseCard reads Card, so Card is cleared only after it. Example: a held UnCommon
            // card survives level 1 but is released at level 2.
            if (goCard && Card != null && Card.csRarity.Equals("Common"))
            {
                Destroy(goCard);
                ReleaseCard();
                Card = null;
            }
        }
        if (RarityType == 2)
        {
            Cog.color = Color.yellow;

            if (goCard && Card != null)
            {
                if (Card.csRarity.Equals("Common") || Card.csRarity.Equals("UnCommon"))
                {
                    Destroy(goCard);
                    ReleaseCard();
                    Card = null;
                }
            }
        }
        if (RarityType == 3)
        {
            Cog.color = Color.white;

            if (goCard && Card != null)
            {
                if (Card.csRarity.Equals("Common") || Card.csRarity.Equals("UnCommon") || Card.csRarity.Equals("Rare"))
                {
                    Destroy(goCard);
                    ReleaseCard();
                    Card = null;
                }
            }
        }
        if (RarityType == 4)
        {
            Cog.color = Color.blue;

            if (goCard && Card != null)
            {
                if (Card.csRarity.Equals("Common") || Card.csRarity.Equals("UnCommon") || Card.csRarity.Equals("Rare") || Card.csRarity.Equals("Fabled"))
                {
                    Destroy(goCard);
                    ReleaseCard();
                    Card = null;
                }
            }
        }
    }

    void Update()
    {
        // Slot path; one pass withdraws one copy, because goCard is set in the same pass and the
        // test below then fails on later frames.
        if (!ConfirmButton)
        {
            // Waits until Window has been moved back to x = -50 (objectSelected leaves it at
            // 16.5); the float comparison is exact.
            if (Window.transform.position.x == -50 && Card != null && goCard == null)
            {
                foreach (LibraryCard card in PlayerManager.Instance.arLib)
                {
                    if (card.BaseCard.Equals(Card))
                    {
                        //Temporarily holds the deck numbers so we remember if the user is leveling already deck added cards
                        if (!bLeveled)
                        {
                            // Each probe switches CurrentDeckNum to one deck and calls
                            // AddORRemoveCurrDeck(false); a result of 0 sets that deck's flag so
                            // ReleaseCard can later call AddORRemoveCurrDeck(true) for the same
                            // deck. The player's deck number is restored after deck 4.
                            int currDeck = PlayerManager.Instance.CurrentDeckNum;

                            int nResult = 1;
                            PlayerManager.Instance.CurrentDeckNum = 1;
                            nResult = card.AddORRemoveCurrDeck(false);
                            if (nResult == 0)
                                bDeck1 = true;

                            PlayerManager.Instance.CurrentDeckNum = 2;
                            nResult = card.AddORRemoveCurrDeck(false);
                            if (nResult == 0)
                                bDeck2 = true;

                            PlayerManager.Instance.CurrentDeckNum = 3;
                            nResult = card.AddORRemoveCurrDeck(false);
                            if (nResult == 0)
                                bDeck3 = true;

                            PlayerManager.Instance.CurrentDeckNum = 4;
                            nResult = card.AddORRemoveCurrDeck(false);
                            if (nResult == 0)
                                bDeck4 = true;

                            PlayerManager.Instance.CurrentDeckNum = currDeck;
                        }
                        else
                        {
                            // For a just-leveled card the probe is skipped, so the flags Combine
                            // left on this Stage 0 slot are the ones used when this card is
                            // released.
                            bLeveled = false;
                        }

                        //Release the card from the normal collection for actual use later.
                        card.Copies--;

                        break;
                    }
                }

                // Max level is a Character above mutation 5, or Equipment or Skill at mutation
                // exactly 3; objectSelected applies the same test to block leveling.
                bool maxLevel = false;

                if (Card.csType.Equals("Character"))
                {
                    if (Card.sMutationNumber > 5) { maxLevel = true; }

                    goCard = (GameObject)Instantiate(Resources.Load("Prefabs/DE_CardC"));
                }
                else if (Card.csType.Equals("Equipment"))
                {
                    if (Card.sMutationNumber == 3) { maxLevel = true; }

                    goCard = (GameObject)Instantiate(Resources.Load("Prefabs/DE_CardE"));
                    // Only the Equipment visual has its InfoCard component removed.
                    Destroy(goCard.GetComponent<InfoCard>());
                }
                else if (Card.csType.Equals("Skill"))
                {
                    if (Card.sMutationNumber == 3) { maxLevel = true; }

                    goCard = (GameObject)Instantiate(Resources.Load("Prefabs/DE_CardS"));
                }

                // The visual's collider is turned off, so the card picture itself takes no clicks.
                goCard.collider.enabled = false;
                goCard.transform.localScale = new Vector3(.71f, .56f, 1);

                // Stages 1-3 step right about 14-15 units per stage: Type 0 sits on y = 20 from x
                // = 26.2, other types on y = 20.9 from x = 13.7; Stage 0 and Stage 4 each have one
                // fixed spot.
                if (Stage == 0)
                {
                    goCard.transform.position = new Vector3(12.4f, 20, -1);
                }
                if (Stage == 1)
                {
                    if (Type == 0)
                    {
                        goCard.transform.position = new Vector3(26.2f, 20, -1);
                    }
                    else
                    {
                        goCard.transform.position = new Vector3(13.7f, 20.9f, -1);
                    }
                }
                if (Stage == 2)
                {
                    if (Type == 0)
                    {
                        goCard.transform.position = new Vector3(41.5f, 20, -1);
                    }
                    else
                    {
                        goCard.transform.position = new Vector3(27.9f, 20.9f, -1);
                    }
                }
                if (Stage == 3)
                {
                    if (Type == 0)
                    {
                        goCard.transform.position = new Vector3(57, 20, -1);
                    }
                    else
                    {
                        goCard.transform.position = new Vector3(42.7f, 20.9f, -1);
                    }
                }
                if (Stage == 4)
                {
                    goCard.transform.position = new Vector3(56, 20.9f, -1);
                }

                goCard.GetComponent<HandCard>().Init(Card, false);

                // The max-level message shows only for Type 0 slots, and the card is still placed.
                if (Type == 0 && maxLevel)
                {
                    Instantiate(Resources.Load("Prefabs/MaxLvlMsgBox"));
                }
            }
        }
        else
        {
            // Type 2 confirm: checked every frame by finding LevelSlot, so Confirm hides as soon
            // as a card is placed and reappears once the slot is empty.
            if (Type == 2)
            {
                if (GameObject.Find("LevelSlot").GetComponent<CardLevelBtn>().Card != null)
                {
                    Confirm.SetActive(false);
                }
                else
                {
                    Confirm.SetActive(true);
                }
            }
        }
    }

    // Stage: Determines the stage the player needs to put each card to meld/level
    //   Stage 0: This is the button for a card that is for smithing, but is not selected.
    //    Stage 1: This is the card in the first part of meld/level
    //    Stage 2: This is the card in the second part of meld/level
    //    Stage 3: This is the card in the third part of meld/level
    //    Stage 4: This is the resulting card displayed after meld (so long as player has card in stage 0
    void objectSelected()
    {
        //Do not screw with the buttons of minimizing
        if (GameObject.Find("InfoCard Base"))
        {
            // The new-card screens built here and in DisplayNewCard are named InfoCard Base, so
            // every click is ignored while one exists.
            return;
        }

        // With 24 or more library entries the entry count is used as is, which already passes the
        // 20-card checks; below 24 the copies are summed. Example: 8 entries of 3 copies each
        // gives 24.
        int count = PlayerManager.Instance.arLib.Count;
        if (count < 24)
        {
            count = 0;
            foreach (LibraryCard card in PlayerManager.Instance.arLib)
            {
                count += card.Copies;
            }
        }

        //  These are all for counting stage/Tutorial boolean counters...
        if (PlayerManager.Instance.SmithTutorial)
        {
            // In the smith tutorial a slot responds only at its step (2 for Stage 0, 10 for Stage
            // 1, 13 for Stage 2, 15 for Stage 3), and confirm buttons only at steps 9 and 19.
            if (!ConfirmButton && !((InputManager.Instance.TutorialSmithNum == 2 && Stage == 0) || (InputManager.Instance.TutorialSmithNum == 10 && Stage == 1) || (InputManager.Instance.TutorialSmithNum == 13 && Stage == 2) || (InputManager.Instance.TutorialSmithNum == 15 && Stage == 3)))
                return;
            if (ConfirmButton && InputManager.Instance.TutorialSmithNum != 9 && InputManager.Instance.TutorialSmithNum != 19)
                return;
        }
        
        if (PlayerManager.Instance.MeldTutorial)
        {
            // Meld tutorial rule: steps 4, 7, 10 and 13 for Stages 1-4, and confirm buttons only
            // at step 17.
            if (!ConfirmButton && !((InputManager.Instance.TutorialMeldNum == 4 && Stage == 1) || (InputManager.Instance.TutorialMeldNum == 7 && Stage == 2) || (InputManager.Instance.TutorialMeldNum == 10 && Stage == 3) || (InputManager.Instance.TutorialMeldNum == 13 && Stage == 4)))
                return;
            if (ConfirmButton && InputManager.Instance.TutorialMeldNum != 17)
                return;
        }

        // Slot click: advance the tutorial, return any held card to the library, then open the
        // selection window for this Stage.
        if (!ConfirmButton)
        {
            if (InputManager.Instance.TutorialSmithNum == 2 || InputManager.Instance.TutorialSmithNum == 10 || InputManager.Instance.TutorialSmithNum == 15)
            {
                InputManager.Instance.NextSmithLine();
            }
            if (InputManager.Instance.TutorialSmithNum == 13)
            {
                InputManager.Instance.TutArrow.SetActive(true);
                InputManager.Instance.TutArrow.transform.position = new Vector3(22.7f, 27.2f, -25.1f);
                InputManager.Instance.TutArrow.transform.rotation = Quaternion.identity;
            }
            if (InputManager.Instance.TutorialMeldNum == 4 || InputManager.Instance.TutorialMeldNum == 7 || InputManager.Instance.TutorialMeldNum == 10 || InputManager.Instance.TutorialMeldNum == 13)
            {
                InputManager.Instance.NextMeldLine();
            }
            // Releasing first means re-picking a slot never strands a withdrawn copy; Card is
            // cleared last because ReleaseCard needs it.
            if (goCard && Card != null)
            {
                Destroy(goCard);
                ReleaseCard();
                Card = null;
            }

            Confirm.collider.enabled = true;
            InputManager.Instance.CardSelectStage = Stage;
            // Only x changes; Update will not build a visual again until Window is moved back to
            // -50.
            Window.transform.position = new Vector3(16.5f, Window.transform.position.y, Window.transform.position.z);
            // The filter is 0 for Stage 0, the slot's RarityType when SetRarity gave one, and -1
            // otherwise.
            if (Stage == 0)
            {
                LibraryManager.Instance.PopulateCardScrollArea(Window, 0);
            }
            else if (RarityType != 0)
            {
                LibraryManager.Instance.PopulateCardScrollArea(Window, RarityType);
            }
            else
            {
                LibraryManager.Instance.PopulateCardScrollArea(Window, -1);
            }

        }
        else
        {
            // Level confirm. The checks run in order: library size, gold, three materials, a card
            // in LevelSlot, max level; each failure shows a message and returns before anything is
            // spent.
            if (ConfirmButton && Type == 0)
            {
                if (InputManager.Instance.TutorialSmithNum == 19)
                {
                    InputManager.Instance.NextSmithLine();
                }

                //Decks must be at least 20 cards
                if (count < 20)
                {
                    GameObject obj = (GameObject)(Instantiate(Resources.Load("Prefabs/MediumMsgBox")));
                    obj.GetComponent<MessageBox>().SetMessage("You cannot level unless you have at least " +
                        "20 cards in your library to make a deck.");
                    return;
                }
                //Leveling costs gold
                if (PlayerManager.Instance.TotalGold < Cost)
                {
                    GameObject obj = (GameObject)(Instantiate(Resources.Load("Prefabs/3MsgBox")));
                    obj.GetComponent<MessageBox>().SetMessage("You don't have enough gold.");
                    return;
                }

                //Check for three materials
                bool bHasMaterials = false;

                // Leveling needs three materials; MaterialSlot4 is neither checked nor consumed
                // here.
                if (GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().Card != null
                    && GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().Card != null
                    && GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().Card != null)
                {
                    bHasMaterials = true;
                }

                if (!bHasMaterials)
                {
                    GameObject obj = (GameObject)(Instantiate(Resources.Load("Prefabs/3MsgBox")));
                    obj.GetComponent<MessageBox>().SetMessage("Please add more cards.");
                    return;
                }

                CardLevelBtn LevelSlot = GameObject.Find("LevelSlot").GetComponent<CardLevelBtn>();

                //Check for card to level
                if (LevelSlot.Card == null)
                {
                    GameObject obj = (GameObject)(Instantiate(Resources.Load("Prefabs/3MsgBox")));
                    obj.GetComponent<MessageBox>().SetMessage("Please select a card to level.");
                    return;
                }

                //A card at its max level cannot be leveled
                if (LevelSlot.Card.csType.Equals("Character") ? LevelSlot.Card.sMutationNumber > 5 : LevelSlot.Card.sMutationNumber == 3)
                {
                    Instantiate(Resources.Load("Prefabs/MaxLvlMsgBox"));
                    return;
                }

                // Gold is taken only after every check has passed, and nothing below returns
                // early.
                PlayerManager.Instance.TotalGold -= Cost;
                Coins.text = PlayerManager.Instance.TotalGold.ToString();
                Coins.Commit();

                LevelSlot.Steam.particleSystem.Play();

                // Copied before Combine clears LevelSlot.Card, so the next mutation is worked out
                // from the old card.
                CardCreator.Card newCard = new CardCreator.Card(LevelSlot.Card);
                
                // Combine consumes the copies Update withdrew; LevelSlot keeps its deck flags for
                // the leveled card, while the material slots drop theirs.
                LevelSlot.Combine();

                GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().Combine();
                GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().Combine();
                GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().Combine();

                Lever.Play();
                Plates.animation.Play();

                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Card Level") as AudioClip, 
                    Vector3.one, PlayerManager.Instance.SFXVolume/10);

                if (newCard.csType.Equals("Character"))
                {
                    // Random.Range with int arguments excludes the maximum, so this is 0 or 1 with
                    // equal chance and picks one of two branches.
                    int nRandomVampCard = Random.Range(0, 2);

                    if (nRandomVampCard == 0)
                    {
                        // Branch 0 maps mutation 0 to 1, 1 to 3, 2 to 4, 3 to 6, 4 to 7 and 5 to
                        // 6; branch 1 maps 0 to 2, 1 to 5, 2 to 5, 3 to 8, 4 to 9 and 5 to 7. The
                        // Type 2 preview shows the same two candidates for each mutation.
                        if (newCard.sMutationNumber == 0)
                        {
                            LevelSlot.Card = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(newCard.sCardNumber, 1));
                        }
                        else if (newCard.sMutationNumber == 1)
                        {
                            LevelSlot.Card = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(newCard.sCardNumber, 3));
                        }
                        else if (newCard.sMutationNumber == 2)
                        {
                            LevelSlot.Card = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(newCard.sCardNumber, 4));
                        }
                        else if (newCard.sMutationNumber == 3)
                        {
                            LevelSlot.Card = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(newCard.sCardNumber, 6));
                        }
                        else if (newCard.sMutationNumber == 4)
                        {
                            LevelSlot.Card = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(newCard.sCardNumber, 7));
                        }
                        else if(newCard.sMutationNumber == 5)
                        {
                            LevelSlot.Card = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(newCard.sCardNumber, 6));
                        }
                    }
                    else
                    {
                        if (newCard.sMutationNumber == 0)
                        {
                            LevelSlot.Card = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(newCard.sCardNumber, 2));
                        }
                        else if (newCard.sMutationNumber == 1)
                        {
                            LevelSlot.Card = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(newCard.sCardNumber, 5));
                        }
                        else if (newCard.sMutationNumber == 2)
                        {
                            LevelSlot.Card = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(newCard.sCardNumber, 5));
                        }
                        else if (newCard.sMutationNumber == 3)
                        {
                            LevelSlot.Card = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(newCard.sCardNumber, 8));
                        }
                        else if (newCard.sMutationNumber == 4)
                        {
                            LevelSlot.Card = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(newCard.sCardNumber, 9));
                        }
                        else if (newCard.sMutationNumber == 5)
                        {
                            LevelSlot.Card = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(newCard.sCardNumber, 7));
                        }
                    }

                    // The result becomes a new library entry with one copy, or its entry gains a
                    // copy; LevelSlot.Card stays set, so LevelSlot's next Update withdrawal pulls
                    // that copy into the slot.
                    LibraryCard libCard = LibraryManager.Instance.RetrieveLibCard(LevelSlot.Card.sCardNumber, LevelSlot.Card.sMutationNumber);

                    if (null == libCard)
                    {
                        PlayerManager.Instance.arLib.Add(new LibraryCard(LevelSlot.Card, 1));
                    }
                    else
                    {
                        libCard.Copies++;
                    }

                    // The result screen appears after a 2-second wait, started just after the
                    // lever and plate animations.
                    StartCoroutine(DisplayNewCard(LevelSlot.Card));
                }
                else
                {
                    // Equipment and Skill advance to the next mutation number, e.g. mutation 1
                    // becomes 2; mutation 3 was already rejected as max.
                    LevelSlot.Card = new CardCreator.Card(LibraryManager.Instance.RetrieveCard(newCard.sCardNumber, newCard.sMutationNumber + 1));
                    LibraryCard libCard = LibraryManager.Instance.RetrieveLibCard(LevelSlot.Card.sCardNumber, LevelSlot.Card.sMutationNumber);

                    if (null == libCard)
                    {
                        PlayerManager.Instance.arLib.Add(new LibraryCard(LevelSlot.Card, 1));
                    }
                    else
                    {
                        libCard.Copies++;
                    }

                    StartCoroutine(DisplayNewCard(LevelSlot.Card));
                }

                //Reset smithing stage and allow the confirm button to work
                InputManager.Instance.CardSelectStage = 0;
                InputManager.Instance.bSetLvlCard = true;
                InputManager.Instance.ValidStage();

                //Let the cards know that they shouldn't add their counts back into the decks.
                //We don't want just leveled cards back in the decks because they should actually be in the library from
                //the strating deck...
                //Note, keeping the below line where it is. The bool gets turned off after the currcount remove check
                LevelSlot.bLeveled = true;

                // Saved after the gold, library and slot changes are all made.
                PlayerManager.Instance.SaveProfile();
            }
            //A Create/Meld Button
            else if (ConfirmButton && Type == 1)
            {
                // Create confirm. It uses the same library-size and gold checks as leveling, then
                // requires cards in all four material slots.
                if (InputManager.Instance.TutorialMeldNum == 17)
                {
                    InputManager.Instance.NextMeldLine();
                }

                //Decks must be at least 20 cards
                if (count < 20)
                {
                    GameObject obj = (GameObject)(Instantiate(Resources.Load("Prefabs/MediumMsgBox")));
                    obj.GetComponent<MessageBox>().SetMessage("You cannot create unless you have at least " +
                        "20 cards in your library to make a deck.");
                    return;
                }
                //Meld costs gold
                if (PlayerManager.Instance.TotalGold < Cost)
                {
                    GameObject obj = (GameObject)(Instantiate(Resources.Load("Prefabs/3MsgBox")));
                    obj.GetComponent<MessageBox>().SetMessage("You don't have enough gold.");
                    return;
                }

                //Check for four materials
                CardLevelBtn Mat1 = GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>();
                CardLevelBtn Mat2 = GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>();
                CardLevelBtn Mat3 = GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>();
                CardLevelBtn Mat4 = GameObject.Find("MaterialSlot4").GetComponent<CardLevelBtn>();

                bool bHasMaterials = false;
                if (Mat1.Card != null && Mat2.Card != null && Mat3.Card != null && Mat4.Card != null)
                {
                    bHasMaterials = true;
                }

                if (!bHasMaterials)
                {
                    GameObject obj = (GameObject)(Instantiate(Resources.Load("Prefabs/3MsgBox")));
                    obj.GetComponent<MessageBox>().SetMessage("Please add more cards.");
                    return;
                }

                //Create card result
                CardCreator.Card returnCard = LibraryManager.Instance.ThisIsTooEasy(Mat1.Card.csName, Mat2.Card.csName, Mat3.Card.csName, Mat4.Card.csName);

                // ThisIsTooEasy gets the four material names in slot order; a null result shows
                // the invalid message and leaves gold and materials untouched.
                if (returnCard != null)
                {
                    PlayerManager.Instance.TotalGold -= Cost;
                    Coins.text = PlayerManager.Instance.TotalGold.ToString();
                    Coins.Commit();

                    AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Card Create") as AudioClip,
                    Vector3.one, PlayerManager.Instance.SFXVolume/10);

                    // The library gains one copy of the result, as a new entry when it has none.
                    LibraryCard libCard = LibraryManager.Instance.RetrieveLibCard(returnCard.sCardNumber, returnCard.sMutationNumber);

                    if (libCard == null)
                    {
                        PlayerManager.Instance.arLib.Add(new LibraryCard(returnCard, 1));
                    }
                    else
                    {
                        libCard.Copies++;
                    }

                    GameObject goCreatedCard = null;
                    if (returnCard.csType.Equals("Character"))
                    {
                        goCreatedCard = (GameObject)Instantiate(Resources.Load("Prefabs/Screen_NewCard_C"));
                    }
                    else if (returnCard.csType.Equals("Equipment"))
                    {
                        goCreatedCard = (GameObject)Instantiate(Resources.Load("Prefabs/Screen_NewCard_E"));
                    }
                    else if (returnCard.csType.Equals("Skill"))
                    {
                        goCreatedCard = (GameObject)Instantiate(Resources.Load("Prefabs/Screen_NewCard_S"));
                    }
                    goCreatedCard.GetComponentInChildren<HandCard>().Init(returnCard, false);
                    // Named InfoCard Base so objectSelected ignores clicks while this screen
                    // exists.
                    goCreatedCard.name = "InfoCard Base";

                    // Materials are consumed only after a valid result; their withdrawn copies are
                    // not returned.
                    Mat1.Combine();
                    Mat2.Combine();
                    Mat3.Combine();
                    Mat4.Combine();

                    PlayerManager.Instance.SaveProfile();
                }
                else //Player put in bad combination
                {
                    GameObject obj = (GameObject)(Instantiate(Resources.Load("Prefabs/3MsgBox")));
                    obj.GetComponent<MessageBox>().SetMessage("Invalid card combination. Please try again.");
                }
            }
            else if (ConfirmButton && Type == 2)
            {
                // Preview confirm; at smith tutorial step 9 the arrow is placed and turned 180
                // degrees.
                if (InputManager.Instance.TutorialSmithNum == 9)
                {
                    InputManager.Instance.TutArrow.SetActive(true);
                    InputManager.Instance.TutArrow.transform.position = new Vector3(28.52f, 4.2f, -25.1f);
                    InputManager.Instance.TutArrow.transform.rotation = Quaternion.identity;
                    InputManager.Instance.TutArrow.transform.Rotate(0f, 0f, 180f);
                }
                CardLevelBtn LevelSlot = GameObject.Find("LevelSlot").GetComponent<CardLevelBtn>();
                // Without a card in LevelSlot nothing is shown or changed.
                if (LevelSlot.Card == null)
                {
                    return;
                }

                CardCreator.Card card = new CardCreator.Card(LevelSlot.Card);
                if (card.csType.Equals("Character"))
                {
                    // A Character preview lists both possible results for the current mutation,
                    // matching the two random branches of the level action.
                    GameObject preview = (GameObject)(Instantiate(Resources.Load("Prefabs/Screen_Preview_C_1-2")));
                    if (card.sMutationNumber == 0)
                    {
                        preview.GetComponent<PreviewScreen>().SetCards(LibraryManager.Instance.RetrieveCard(card.sCardNumber, 1),
                            LibraryManager.Instance.RetrieveCard(card.sCardNumber, 2));
                    }
                    else if (card.sMutationNumber == 1)
                    {
                        preview.GetComponent<PreviewScreen>().SetCards(LibraryManager.Instance.RetrieveCard(card.sCardNumber, 3),
                            LibraryManager.Instance.RetrieveCard(card.sCardNumber, 5));
                    }
                    else if (card.sMutationNumber == 2)
                    {
                        preview.GetComponent<PreviewScreen>().SetCards(LibraryManager.Instance.RetrieveCard(card.sCardNumber, 4),
                            LibraryManager.Instance.RetrieveCard(card.sCardNumber, 5));
                    }
                    else if (card.sMutationNumber == 3)
                    {
                        preview.GetComponent<PreviewScreen>().SetCards(LibraryManager.Instance.RetrieveCard(card.sCardNumber, 6),
                            LibraryManager.Instance.RetrieveCard(card.sCardNumber, 8));
                    }
                    else if (card.sMutationNumber == 4)
                    {
                        preview.GetComponent<PreviewScreen>().SetCards(LibraryManager.Instance.RetrieveCard(card.sCardNumber, 7),
                            LibraryManager.Instance.RetrieveCard(card.sCardNumber, 9));
                    }
                    else if(card.sMutationNumber == 5)
                    {
                        preview.GetComponent<PreviewScreen>().SetCards(LibraryManager.Instance.RetrieveCard(card.sCardNumber, 6),
                            LibraryManager.Instance.RetrieveCard(card.sCardNumber, 7));
                    }
                }
                else if (card.csType.Equals("Equipment"))
                {
                    // Equipment and Skill previews show a single result, the next mutation number.
                    GameObject preview = (GameObject)(Instantiate(Resources.Load("Prefabs/Screen_NewCard_E")));
                    preview.GetComponent<PreviewScreen>().ChangeText("Leveling will give you this card.");
                    preview.GetComponent<PreviewScreen>().SetCards(
                        LibraryManager.Instance.RetrieveCard(card.sCardNumber, card.sMutationNumber + 1));
                }
                else if (card.csType.Equals("Skill"))
                {
                    GameObject preview = (GameObject)(Instantiate(Resources.Load("Prefabs/Screen_NewCard_S")));
                    preview.GetComponent<PreviewScreen>().ChangeText("Leveling will give you this card.");
                    preview.GetComponent<PreviewScreen>().SetCards(
                        LibraryManager.Instance.RetrieveCard(card.sCardNumber, card.sMutationNumber + 1));
                }
            }
        }
    }

    /// <summary>
    /// Waits 2 seconds, then builds the new-card screen for the card's type and names it InfoCard
    /// Base, which makes objectSelected ignore clicks until the screen is gone.
    /// </summary>
    private IEnumerator DisplayNewCard(CardCreator.Card card)
    {
        yield return new WaitForSeconds(2.0f);

        GameObject goCreatedCard = null;
        if (card.csType.Equals("Character"))
        {
            goCreatedCard = (GameObject)Instantiate(Resources.Load("Prefabs/Screen_NewCard_C"));
        }
        else if (card.csType.Equals("Equipment"))
        {
            goCreatedCard = (GameObject)Instantiate(Resources.Load("Prefabs/Screen_NewCard_E"));
        }
        else if (card.csType.Equals("Skill"))
        {
            goCreatedCard = (GameObject)Instantiate(Resources.Load("Prefabs/Screen_NewCard_S"));
        }
        goCreatedCard.GetComponentInChildren<HandCard>().Init(card, false);
        goCreatedCard.name = "InfoCard Base";
    }
}
