/*
 * Acts as a multipurpose button whose objectSelected branches on the integer Type set on the
 * component. Each branch plays this object's click sound and then loads a scene, opens a prefab
 * window, closes or moves Window, or hands the choice to one of the manager singletons. Several
 * branches check preconditions first, and on failure show a message box and return. Leaving the
 * Win Screen fades the menu song back in, and starting a mission picks its music from the level
 * number. Types 22 to 29, beyond the list above, are labelled where they are handled.
 */
using UnityEngine;

//-1 initial color screen
// 0 main menu
// 1 level select
// 2 deck editor
// 3  start mission
// 4 start mission from comm select
// 5 select grid
// 6 ability selected
// 7 close window
// 8 draw card from window
// 9 close search window
// 10 close filter window
// 11 cogsmith
// 12 dw equip
// 13 card leveling
// 14 card meld
// 15 store items
// 16 close window without draw
// 17 icon glossary
// 18 return to game grid
// 19 settings
// 20 login
// 21 register
public class StartButton : MonoBehaviour 
{
    /// <summary>
    /// Window is the panel that branches 6 to 10, 12, 16 and 21 read, move or destroy.
    /// </summary>
    public GameObject Window;
    public int Type;
    /// <summary>
    /// For Type 5, MapType becomes InputManager's GridType. In the tutorial, a Type 7 button with
    /// MapType -1 stops its close before anything is destroyed.
    /// </summary>
    public int MapType;
    private string Username;

    void Awake()
    {
        // Type -1 leaves its scene as soon as the button wakes, loading the splash screen without
        // any click.
        if (Type == -1)
        {
            Application.LoadLevel("SplashScreen");
        }

        // A settings button on the game grid during the tutorial removes its parent object, so
        // settings are not offered there.
        if (Type == 19)
        {
            if (InputManager.Instance.LevelName.Equals("Tutorial"))
            {
                if (Application.loadedLevelName.Equals("GameGrid"))
                {
                    DestroyObject(transform.parent.gameObject);
                }
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
	 
	}

	void objectSelected()
    {
        // Volume is set before every branch, so an SFXVolume of 5 gives 0.5 for whichever sound
        // plays.
        audio.volume = PlayerManager.Instance.SFXVolume / 10.0f;

        if (Type == 0)
        {
            audio.Play();
            Application.LoadLevel("MainMenu");
        }
        else if (Type == 1)
        {
            audio.Play();

            // Leaving the Win Screen fades the menu song in on Source2 through SwitchSongs(4); the
            // same check recurs for Types 2, 11 and 15.
            if (Application.loadedLevelName.Equals("Win Screen"))
            {
                SoundManager.Instance.SwitchSongs(4);
            }

            Application.LoadLevel("LevelSelect");
        }

        if (Type == 2)
        {
            audio.Play();

            // Each press takes 0.05 off the button's x and y scale before the scene changes.
            transform.localScale = new Vector3(transform.localScale.x - 0.05f, transform.localScale.y - 0.05f, transform.localScale.z);

            if (Application.loadedLevelName.Equals("Win Screen"))
            {
                SoundManager.Instance.SwitchSongs(4);
            }

            Application.LoadLevel("DeckEditor");
        }
        else if (Type == 3)
        {
            // A mission needs exactly 20 cards in the deck; 19 or 21 both show the message and
            // stop.
            if (LibraryManager.Instance.CardsInDeck() == 20)
            {
                audio.Play();

                if (InputManager.Instance.LevelName.Equals("Tutorial"))
                {
                    //Do not show leveling text.
                    Instantiate(Resources.Load("Prefabs/Comm Select Tutorial"));
                }
                else
                {
                    Instantiate(Resources.Load("Prefabs/Comm Select"));
                }
            }
            else
            {
                GameObject msgBox = (GameObject)Instantiate(Resources.Load("Prefabs/MediumMsgBoxLevel"));
                msgBox.GetComponent<MessageBox>().SetMessage("You cannot start a mission without having 20 cards in your deck. Please go add more cards to your deck.");
                return;
            }
        }
        else if (Type == 4)
        {
            // Starting from the commander window requires a selected slot. A Knight or Witch is
            // refused while the deck holds two or more copies, since such a commander may have
            // only one copy. Other cards pass with any count.
            if (LibraryManager.Instance.SelectedSlot != null)
            {
                if (LibraryManager.Instance.SelectedSlot.CopiesInDeck > 1)
                {
                    if (LibraryManager.Instance.SelectedSlot.libCard.BaseCard.bWitch ||
                        LibraryManager.Instance.SelectedSlot.libCard.BaseCard.bKnight)
                    {
                        GameObject msgBox = (GameObject)Instantiate(Resources.Load("Prefabs/LongMsgBox_ComDup"));
                        msgBox.GetComponent<MessageBox>().SetMessage("Choosing a Knight or Witch as a commander means you can only have one copy of that card in your deck. Please remove any other copies of this card from your deck.");
                        return;
                    }
                }

                audio.Play();

                LibraryManager.Instance.SetCommander();

                // The mission song follows LevelNum ranges: 0 to 6 and 21 to 27 call
                // SwitchSongs(0), 7 to 13 call 5, 14 to 20 call 6, 28 to 34 call 8, and 35 to 42
                // call 7. The ranges do not overlap, so at most one switch runs. For example,
                // LevelNum 30 fades song 8 in on Source2, while a number outside every range keeps
                // the current music.
                if ((InputManager.Instance.LevelNum >= 0 && InputManager.Instance.LevelNum < 7) ||
                    (InputManager.Instance.LevelNum >= 21 && InputManager.Instance.LevelNum < 28))
                {
                    SoundManager.Instance.SwitchSongs(0);
                }

                if (InputManager.Instance.LevelNum >= 7 && InputManager.Instance.LevelNum < 14)
                {
                    SoundManager.Instance.SwitchSongs(5);
                }

                if (InputManager.Instance.LevelNum >= 28 && InputManager.Instance.LevelNum < 35)
                {
                    SoundManager.Instance.SwitchSongs(8);
                }
                
                if (InputManager.Instance.LevelNum >= 14 && InputManager.Instance.LevelNum < 21)
                {
                    SoundManager.Instance.SwitchSongs(6);
                }

                if (InputManager.Instance.LevelNum >= 35 && InputManager.Instance.LevelNum < 43)
                {
                    SoundManager.Instance.SwitchSongs(7);
                }

                Application.LoadLevel("GameGrid");
            }
            else
            {
                GameObject msgBox = (GameObject)Instantiate(Resources.Load("Prefabs/MsgBoxCommMissing"));
                msgBox.GetComponent<MessageBox>().SetMessage("You must choose a character to be your commander.");
                msgBox.transform.Translate(0, 0, -2);
                return;
            }
        }
        else if (Type == 5) //Mission select type.
        {
            audio.Play();

            // The map choice is stored before GameGrid loads, so it is already set in the new
            // scene.
            InputManager.Instance.GridType = MapType;
            Application.LoadLevel("GameGrid");
        }
        else if (Type == 6) //Ability Type
        {
            // Without a chosen slot the press does nothing, not even a sound. Otherwise the slot's
            // displayed text is passed to the current token as the ability name.
            if (Window.GetComponent<AbilityWindow>().currSlot != null)
            {
                audio.Play();

                transform.localScale = new Vector3(transform.localScale.x - 0.05f, transform.localScale.y - 0.05f, transform.localScale.z);

                string AbilityString = Window.GetComponent<AbilityWindow>().currSlot.txtOutput.text;

                TokenManager.Instance.GetCurrToken().selectAbility(AbilityString);

                // Rotation is reset to identity before Rotate, so the tutorial arrow ends at an
                // absolute 90 or 270 degrees rather than adding to its previous angle.
                if (InputManager.Instance.TutorialNum == 14 || InputManager.Instance.TutorialNum == 34)
                {
                    InputManager.Instance.TutArrow.transform.position = new Vector3(58.15f, 19.2f, -20.1f);
                    InputManager.Instance.TutArrow.transform.rotation = Quaternion.identity;
                    InputManager.Instance.TutArrow.transform.Rotate(0, 0, 90);
                }
                else if (InputManager.Instance.TutorialNum == 17)
                {
                    InputManager.Instance.TutArrow.transform.position = new Vector3(21.58f, 16.9f, -20.1f);
                    InputManager.Instance.TutArrow.transform.rotation = Quaternion.identity;
                    InputManager.Instance.TutArrow.transform.Rotate(0, 0, 270);
                }

                DestroyImmediate(Window);
            }

            //Leave ability window
        }
        else if (Type == 7) //Close general static window.
        {
            // Smith and meld tutorial lines advance before the tutorial check below, so they move
            // on even when the close itself is then skipped.
            if (PlayerManager.Instance.SmithTutorial)
            {
                InputManager.Instance.NextSmithLine();
            }

            if (PlayerManager.Instance.MeldTutorial)
            {
                InputManager.Instance.NextMeldLine();
            }

            if (InputManager.Instance.LevelName.Equals("Tutorial") && MapType == -1)
            {
                //Tutorial The info window should be clossed in tut manager for this.
                return; 
            }

            audio.Play();

            // The fake background and the commander window's stat sheet are looked up by name on
            // every press, and whichever one is missing is skipped.
            GameObject fakeBG = GameObject.Find("WoodBGFake");
            if (fakeBG) 
            {
                Destroy(fakeBG);
            }

            GameObject CommSelect = GameObject.Find("Comm Select(Clone)");
            if (CommSelect)
            {
                CommSelect.GetComponent<DeckCommWindow>().StatSheet.transform.parent.animation.Play("StatSlideOut");
            }

            transform.localScale = new Vector3(transform.localScale.x - 0.05f, transform.localScale.y - 0.05f, transform.localScale.z);

            DestroyImmediate(Window);
        }
        else if (Type == 8) //Draw buttton, when taking a turn.
        {
            // This only runs with a hand card selected. removeCard is called on hand 1, a card is
            // drawn into hand 1 and the turn pause is lifted. Type 16 does the same except for the
            // draw and the unpause.
            if (DeckManager.Instance.SelectedHandCard1 != null)
            {
                audio.Play();

                DeckManager.Instance.RaiseORLowerCards(false);
                DeckManager.Instance.getHand(1).removeCard();
                GridManager.Instance.FlashAllySquare(0, 0, true);

                DeckManager.Instance.drawCard(1);
                DestroyImmediate(Window);

                TokenManager.Instance.Paused = false;
            }
        }
        else if (Type == 9) //Close window from search
        {
            // Closing the search window is ignored unless InputManager.ValidStage allows it. The
            // window is then moved aside to x -50 rather than destroyed, and its card list is
            // cleared.
            if (InputManager.Instance.ValidStage())
            {
                if (PlayerManager.Instance.SmithTutorial)
                {
                    InputManager.Instance.NextSmithLine();
                }

                if (PlayerManager.Instance.MeldTutorial)
                {
                    InputManager.Instance.NextMeldLine();
                }

                audio.Play();

                Window.transform.position = new Vector3(-50, Window.transform.position.y, Window.transform.position.z);

                LibraryManager.Instance.ClearCardScrollArea(Window);
            }
        }
        else if (Type == 10) //Close window from filter
        {
            // The filter window cannot be closed at all during the smith or meld tutorial.
            // Otherwise it moves to x -49 and its card list is cleared.
            if (PlayerManager.Instance.SmithTutorial || PlayerManager.Instance.MeldTutorial)
                return;

            audio.Play();

            Window.transform.position = new Vector3(-49, Window.transform.position.y, Window.transform.position.z);
            LibraryManager.Instance.ClearCardScrollArea(Window);
        }
        else if (Type == 11) //Cogsmith
        {
          audio.Play();

          // Cogsmith stays locked until the tutorial is complete; the click sound has already
          // played before the refusal.
          if(!PlayerManager.Instance.TutorialComplete)
          {
            GameObject msgBox = (GameObject)Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
            msgBox.GetComponent<MessageBox>().SetMessage("You must complete the tutorial before accessing card leveling and card creating.");
            msgBox.transform.Translate(0, 0, -2);
            return;
          }

          if(Application.loadedLevelName.Equals("Win Screen"))
          {
            SoundManager.Instance.SwitchSongs(4);
          }

          Application.LoadLevel("Cogsmith");
        }
        else if (Type == 12)//Dual wield equip.
        {
            // A DWWeaponChoice of 0 means no weapon was picked, so nothing happens. It is reset to
            // 0 after equipping, so the next window starts without a choice.
            if (InputManager.Instance.DWWeaponChoice != 0)
            {
                audio.Play();

                TokenManager.Instance.GetCurrToken().DualWieldEquip(InputManager.Instance.DWWeaponChoice, InputManager.Instance.DWWeapon);
                InputManager.Instance.DWWeaponChoice = 0;

                DestroyImmediate(Window);
            }
        }
        else if (Type == 13)//Card Leveling
        {
            audio.Play();

            Application.LoadLevel("Card Leveling");
        }
        else if (Type == 14)
        {
            audio.Play();

            Application.LoadLevel("CardMeld");
        }
        else if (Type == 15) //Store items
        {
            audio.Play();

            if (Application.loadedLevelName.Equals("Win Screen"))
            {
                SoundManager.Instance.SwitchSongs(4);
            }

            Application.LoadLevel("Store");
        }
        else if (Type == 16) //Closing without a draw
        {
            if (DeckManager.Instance.SelectedHandCard1 != null)
            {
                audio.Play();

                DeckManager.Instance.RaiseORLowerCards(false);
                DeckManager.Instance.getHand(1).removeCard();
                GridManager.Instance.FlashAllySquare(0, 0, true);

                DestroyImmediate(Window);
            }
        }
        else if (Type == 17)
        {
            audio.Play();

            Instantiate(Resources.Load("Prefabs/IconGlossary"));
        }
        else if (Type == 18)
        {
            audio.Play();

            Application.LoadLevel("GameGrid");
        }
        else if (Type == 19) //Settings
        {
            audio.Play();

            // The main menu uses its own settings prefab; every other scene uses the general one.
            if (Application.loadedLevelName.Equals("MainMenu"))
            {
              Instantiate(Resources.Load("Prefabs/SettingsMsgBoxMain"));
            }
            else
            {
              Instantiate(Resources.Load("Prefabs/SettingsMsgBox"));
            }
        }
        else if (Type == 20) //login
        {
            // Username and password must each be 6 to 20 characters inclusive, so a 5-character
            // username fails and a 20-character one passes. The username is checked first, so each
            // press shows at most one message, placed at z of -20.
            if (PlayerManager.Instance.Username.Length < 6 ||
                PlayerManager.Instance.Username.Length > 20)
            {
                GameObject msgBox = (GameObject)Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
                msgBox.transform.position = new Vector3(msgBox.transform.position.x,msgBox.transform.position.y,-20);
                msgBox.GetComponent<MessageBox>().SetMessage("Your username needs to be greater than five characters and less than twenty.");
                return;
            }
            else if (PlayerManager.Instance.Password.Length < 6 ||
                    PlayerManager.Instance.Password.Length > 20)                
            {
                GameObject msgBox = (GameObject)Instantiate(Resources.Load("Prefabs/MediumMsgBox"));
                msgBox.transform.position = new Vector3(msgBox.transform.position.x, msgBox.transform.position.y, -20);
                msgBox.GetComponent<MessageBox>().SetMessage("Your password needs to be greater than five characters and less than twenty.");
                return;
            }

            audio.Play();

            // Registered players log in through ClientManager's GetMessages coroutine. It runs on
            // this button's object, so it stops if that object is destroyed or deactivated.
            // Unregistered players get the registration box instead.
            if (PlayerManager.Instance.Registered == true) //Player has a username/pw, log in.
            {
                StartCoroutine(ClientManager.Instance.GetMessages(true));
            }
            else //Player is registering.
            {
                Instantiate(Resources.Load("Prefabs/RegisterMsgBox"));
            }
        }
        else if (Type == 21)
        {
            // The email must be at least 3 characters and contain an @, so a@ fails on length. The
            // PIN must be exactly 4 characters, whether or not they are digits.
            if (PlayerManager.Instance.Email.Length < 3 || !PlayerManager.Instance.Email.Contains("@")) //Check for an @.
            {
                GameObject msgBox = (GameObject)Instantiate(Resources.Load("Prefabs/3MsgBox"));
                msgBox.transform.position = new Vector3(msgBox.transform.position.x,msgBox.transform.position.y,-22);
                msgBox.GetComponent<MessageBox>().SetMessage("Your email needs to contain a @.");
                return;
            }
            else if (PlayerManager.Instance.PIN.Length != 4) //Check for a four digit pin
            {
                GameObject msgBox = (GameObject)Instantiate(Resources.Load("Prefabs/3MsgBox"));
                msgBox.transform.position = new Vector3(msgBox.transform.position.x, msgBox.transform.position.y, -22);
                msgBox.GetComponent<MessageBox>().SetMessage("Your PIN needs to be exactly four characters.");
                return;
            }

            audio.Play();

            // Destroy removes Window only at the end of the frame, after the connecting screen has
            // been created.
            ClientManager.Instance.LoginClient();

            Instantiate(Resources.Load("Prefabs/ConnectingScreen"));
            Destroy(Window);
        }
        else if (Type == 22) //Exit
        {
            // The profile is saved before quitting, and no click sound plays for this button.
            PlayerManager.Instance.SaveProfile();
            Application.Quit();
        }
        else if (Type == 23) //Glossary
        {
            audio.Play();

            Instantiate(Resources.Load("Prefabs/Glossary-Terms"));
        }
        else if (Type == 24) //Credits
        {
            audio.Play();

            if (Application.loadedLevelName.Equals("GameGrid"))
            {
                // From the game grid, SwitchSongs(3) fades the menu song back in on Source1; from
                // any other scene the current music continues.
                SoundManager.Instance.SwitchSongs(3);
            }

            Application.LoadLevel("Credits");
        }
        else if(Type == 25) //to win screen
        {
            audio.Play();

            Application.LoadLevel("Win Screen");
        }
        else if (Type == 26) //return to main menu
        {
            audio.Play();

            // Returning to the menu clears the PVP flag and resets the recent lost and killed
            // counts to zero.
            InputManager.Instance.bPVP = false;
            PlayerManager.Instance.RecentLost = 0;
            PlayerManager.Instance.RecentKilled = 0;

            if (Application.loadedLevelName.Equals("GameGrid"))
            {
                SoundManager.Instance.SwitchSongs(3);
            }

            Application.LoadLevel("MainMenu");
        }
        else if (Type == 27) //quit message box
        {
            audio.Play();

            // Instantiate gives the copy a Clone suffix, so it is renamed to the name searched
            // for, which stops a second press from opening another quit box. The friend box below
            // works the same way.
            if (!GameObject.Find("QuitMsgBox"))
            {
                GameObject QuitMsgBox = (GameObject)Instantiate(Resources.Load("Prefabs/QuitMsgBox"));
                QuitMsgBox.name = "QuitMsgBox";
            }
        }
        else if (Type == 28) //add friends message box
        {
            audio.Play();

            if (!GameObject.Find("AddFriendBox"))
            {
                GameObject FriendMsgBox = (GameObject)Instantiate(Resources.Load("Prefabs/AddFriendBox"));
                FriendMsgBox.name = "AddFriendBox";
            }
        }
        else if (Type == 29) //to pvp lobby menu
        {
            audio.Play();

            Application.LoadLevel("PVPLobby");
        }
    }
}
