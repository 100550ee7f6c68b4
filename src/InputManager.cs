/*
 * Keeps one persistent InputManager that sends mouse clicks to whatever object the camera ray
 * hits, opens the home or settings box on Escape, and drives three scripted tutorials. Update
 * starts the card-leveling and card-creation tutorials the first time their scene loads. After
 * that, each NextSmithLine or NextMeldLine call shows the next line of text and moves one shared
 * arrow, and NextLine and NextLineWait do the same for the battle tutorial on the grid scene.
 * SelectCard and ValidStage work as a pair on the card-leveling screen. SelectCard fills the slot
 * chosen by CardSelectStage and raises that slot's flag; ValidStage consumes the flag and, for the
 * level slot, sets the rarity each material slot asks for.
 */
using UnityEngine;
using System.Collections;

public class InputManager : MonoBehaviour
{
	public const int PRODUCT_NUM = 11;
		
	/// <summary>
	/// Arrow pointed at the control the current tutorial step wants clicked. The leveling and
	/// creation tutorials replace it with a new Arrow prefab when they start, and NextLine,
	/// NextSmithLine and NextMeldLine reposition it.
	/// </summary>
	public GameObject TutArrow;
	/// <summary>
	/// SelectCard turns off the check mark on PrevCard and turns on the one on CurrCard, so both
	/// must be assigned before any card is selected.
	/// </summary>
	public HandCard PrevCard, CurrCard;
	/// <summary>
	/// CardSelectStage picks the slot that SelectCard fills and ValidStage checks: 0 is the level
	/// slot, and 1 to 4 are MaterialSlot1 to MaterialSlot4. TutorialNum, TutorialSmithNum and
	/// TutorialMeldNum count the lines already shown, and each one is also the next index into its
	/// line array.
	/// </summary>
	public int GridType, TutorialNum, TutorialSmithNum, TutorialMeldNum, ItemCardType, GameType, CardSelectStage, DWWeaponChoice;
	public CardCreator.Card DWWeapon;
	/// <summary>
	/// One flag per slot. SelectCard sets the flag for the slot it filled, and ValidStage clears it
	/// when it reports that stage as valid. bPVP changes which conditions make Update ignore input
	/// on the grid scene.
	/// </summary>
	public bool bSetLvlCard, bSetMat1Card, bSetMat2Card, bSetMat3Card, bSetMat4Card, bPVP, bEndedTurn;
	
	public FriendListObject FriendSlot;
	public MatchObject MatchSlot;
	public Match CurrMatch;
	
	/// <summary>
	/// Found by name when a tutorial starts. Update tests TutBoxSmith and TutBoxMeld with Unity's
	/// null check, and an object destroyed by a scene unload counts as null there.
	/// </summary>
	private GameObject TutBoxSmith, TutBoxMeld, TutNextBtn;
	/// <summary>
	/// Set in Awake; a later Awake on another InputManager replaces it.
	/// </summary>
	private static InputManager instance;
	private bool wait = false;
	/// <summary>
	/// Battle tutorial text, 36 lines, read by NextLine and NextLineWait at index TutorialNum.
	/// </summary>
	private string[] TutorialLines = {"Welcome to your first battle. The goal is to defeat the enemy unit on the field.",
		"Select Sir Patric, your commander, by clicking his card.", "Now click the flashing spawn point on the battlefield.", 
		"Great, he`s on the battlefield. Click on him again to see his movement and attack range.",
		"Click on the blue squares to move. Move him down one square.", "Now select the Sow card from your hand and place her on the spawn point.",
		"Select the Sow and move her two spaces to the right. If you had chose the wrong square, you could use the undo button to try again.",
		"Now select Sir Gawain`s card from your hand and put him on the spawn point.", "Select him on the board and move him to the right of Patric.",
		"End your turn by clicking the indicated button. The enemy will take its turn and seek your commander.", 
		"Select the Hunting Bow from your hand by clicking on it.", "Clicking Patric while the cursor is flashing will equip the bow.",
		"Now that Patric has a bow, use his special ability to hack it. Click the flashing ability button.",
		"Now select the flashing weapon icon on your character sheet.", "Voila! The bow now does more damage; but, Patric is not best " +
			" with a bow, so select Gawain.", "Click the ability button and select Pass.",
		"Select Patric, his square is now flashing yellow to indicate he can pass an item to Gawain.",
		"Now select the bow that is on Patric`s character sheet in order to pass it to Sir Gawain.", 
		"Sir Gawain now has the hacked Hunting Bow. Inspect his card by clicking the magnifying glass.",
		"He has the Bow attribute. This makes him eligible for the range bonus on the bow. Click to close.",
		"Now select the Sow and move her down one space. Select the Gwyllgi that is in attack range.",
		"Press the flashing attack button to attack the Gwyllgi.", "She missed! With a base accuracy of 80%, that can happen. Now select Sir Gawain.",
		"Take note that his attack range is now 2 squares in front of him. Select the enemy.",
		"Attack. Don`t worry, Gawain will fire over the Sow.", "Good shot! Since attacking prevents a unit from moving until next turn, end your turn.",
		"The Sow has taken some damage. Use the Glastonberry Well card to heal her by selecting the card.",
		"Now Select the Sow to use the skill card on her and bring her back to full health. Notice that the Well card is now in the discard pile to the left.",
		"Now that she`s healed, move her up one space out of the line of fire.",
		"Notice how the enemy is still in red because the Sow can attack on a diagonal. Attack the Gwyllgi.",
		"Now we`ll protect Gawain by putting him in defense mode. Select him.",
		"Press the flashing Defend button. This will halve all incoming damage. This can only be used if you haven`t moved or attacked with that character.",
		"Equip Patric with the Pitchfork and Jerkin cards in your hand.", "Notice how his attack and armor went up. Hack the pitchfork and then click on the square.",
		"Select the Gwyllgi to set up the killing blow. Defeating the enemy will win the battle.", "Right click to attack and finish the enemy off."};
	/// <summary>
	/// Card-leveling tutorial text, 27 lines. NextSmithLine marks the tutorial complete after
	/// showing the last one.
	/// </summary>
	private string[] TutorialSmithing = {"Welcome to the card leveling section. Here you can level a target card and enhance its effects.",
		"First you will select a card to level. Click the empty space that says Select a card to level.",
		"Now select the Sir Patric card from your library.", "Hit confirm. Now your Sir Patric card is selected to be leveled.",
		"In order to level a card, you need to select 3 material cards.", "Notice that the 3 material card slots have black rarity cogs below them.",
		"That indicates the rarity of card you need to use to level your currently selected card.", "They will change depending on the rarity and current level of the card you have selected.",
		"Click on the Preview button. Your new card will be one of the two shown here.", "Click on this first open space here to the right of the target card.",
		"Now, we will select another Sir Patric. Don`t worry, we have given you 3 extra for this tutorial.", "Now hit confirm. This will select your first material card.",
		"Go ahead and select another Sir Patric card.", "Now hit confirm to select your second material card.",
		"Now we just need one more Sir Patric. Select the third material slot.", "Select the last Sir Patric card. Keep in mind that this works because he is a common card.",
		"Hit confirm and select your final material card.", "Excellent, we now have the materials gathered and are ready to level your first card.",
		"Click the Level button. This will cost 5 coins.", "Congratulations, you have leveled your first card!", 
		"The process is the same for any card. Most characters gain a new ability at level 4.", "Results vary for character cards since either their attack or health will go up with each successive leveling.",
		"Cards can be leveled 3 times. Each time the materials needed to level will increase in rarity.",
		"If your card was in your deck to begin with, the new one will automatically be in your deck.", 
		"Otherwise, make sure to add your new card to your deck.", "You can do that by tapping the deck editor button on the main screen.",
		"Have fun, and enjoy your new card."};
	/// <summary>
	/// Card-creation tutorial text, 20 lines. NextMeldLine marks the tutorial complete after
	/// showing the last one.
	/// </summary>
	private string[] TutorialMelding = {"Welcome to the card creation section. Here you can create 4 cards into a new card.",
		"Practically any card can be created, but you must know the combination of cards required to create a card.",
		"For example: We will put a fighting club in each of the open material slots.", "Click the first spot here on the left.",
		"Now select a fighting club card.", "Hit confirm.", "We have our first material card ready to go, so select the next open material slot.",
		"Select another fighting club card.", "Hit confirm.", "Second material down. Select the third material slot.",
		"Grab a third fighting club.", "Confirm the selection.", "One more to go. Select the fourth and final material slot.",
		"Choose the final fighting club card.", "Confirm your selection.", "Now we are ready to create a new card by" +
			"combining the old cards.", "Click the Create button. This will cost 5 coins if it succeeds.", 
		"Perfect! You made a Farmer character card.", "Every card has a different combination of cards required to make it.",
		"Feel free to experiment and try out different combinations to see what other cards you can get!"};

	/// <summary>
	/// Awake defaults this to "1-1". On the grid scene the value "Tutorial" stops Escape from
	/// opening the home box.
	/// </summary>
	public string LevelName { get; set; }
	public int LevelNum { get; set; }
	
	/// <summary>
	/// Returns the object last registered in Awake, or null before any Awake has run.
	/// </summary>
	public static InputManager Instance {
		get {
			return instance;
		}
	}
	
	/// <summary>
	/// Registers the singleton and sets the starting values for the level name, grid type, battle
	/// tutorial counter and current match.
	/// </summary>
	void Awake ()
	{
		instance = this;
		// Keeping this object across scene loads is what lets the tutorial counters, slot flags
		// and match survive the scene changes that Update detects by scene name.
		DontDestroyOnLoad(gameObject);
		LevelName = "1-1";
		GridType = 1;
		TutorialNum = 0;
		CurrMatch = new Match("Test", false, false);
	}
	
	/// <summary>
	/// Shows the creation-tutorial line at TutorialMeldNum and then advances the counter. Each
	/// branch below therefore tests how many lines are now on screen, not the index of the line
	/// just shown.
	/// </summary>
	public void NextMeldLine()
	{
		// Reads index TutorialMeldNum before the increment. Index 20 is past the end of the 20
		// lines, so calls must stop once the tutorial is marked complete.
		TutBoxMeld.GetComponent<TxtUpdate>().updateText(TutorialMelding[TutorialMeldNum]);
		TutorialMeldNum += 1;
		// Every step starts with the arrow hidden and Next shown. A branch below reverses this
		// only for steps that wait for the player to click a control, so those steps advance by
		// the player's action instead of the Next button.
		TutArrow.SetActive(false);
		TutNextBtn.SetActive(true);
		if (TutorialMeldNum == 4)
		{
			// Example: the fourth call shows index 3, "Click the first spot here on the left.",
			// raises the count to 4, and places the arrow with no rotation.
			TutArrow.SetActive(true);
			TutNextBtn.SetActive(false);
			TutArrow.transform.position = new Vector3(18.86f, 23.7f, -25.1f);
			TutArrow.transform.rotation = Quaternion.identity;
		}
		else if (TutorialMeldNum == 5 || TutorialMeldNum == 8 || TutorialMeldNum == 11 || TutorialMeldNum == 14)
		{
			// Counts 5, 8, 11 and 14 follow each line asking for a fighting club card, so all four
			// share one arrow position.
			TutArrow.SetActive(true);
			TutNextBtn.SetActive(false);
			TutArrow.transform.position = new Vector3(22.7f, 27.2f, -25.1f);
			TutArrow.transform.rotation = Quaternion.identity;
		}
		else if (TutorialMeldNum == 6 || TutorialMeldNum == 9 || TutorialMeldNum == 12 || TutorialMeldNum == 15)
		{
			// Counts 6, 9, 12 and 15 follow each confirm line. The rotation is reset to identity
			// before the 90-degree turn about z, so turns never stack from one step to the next.
			TutArrow.SetActive(true);
			TutNextBtn.SetActive(false);
			TutArrow.transform.position = new Vector3(29.96f, 7.24f, -25.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 90);
		}
		else if (TutorialMeldNum == 7)
		{
			// Count 7 follows the line asking for the second material slot. The 10 and 13 cases
			// below do the same for the third and fourth slots, keeping the 180-degree turn and
			// using larger x positions.
			TutArrow.SetActive(true);
			TutNextBtn.SetActive(false);
			TutArrow.transform.position = new Vector3(22.6f, 23.7f, -25.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0,0,180);
		}
		else if (TutorialMeldNum == 10)
		{
			TutArrow.SetActive(true);
			TutNextBtn.SetActive(false);
			TutArrow.transform.position = new Vector3(37.1f, 23.7f, -25.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0,0,180);
		}
		else if (TutorialMeldNum == 13)
		{
			TutArrow.SetActive(true);
			TutNextBtn.SetActive(false);
			TutArrow.transform.position = new Vector3(50.5f, 23.7f, -25.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0,0,180);
		}
		else if (TutorialMeldNum == 17)
		{
			// Counts 17 and 18 each point the arrow, turned 180 degrees, at another control near
			// the end of the tutorial.
			TutArrow.SetActive(true);
			TutNextBtn.SetActive(false);
			TutArrow.transform.position = new Vector3(29.7f, 9.5f, -25.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0,0,180);
		}
		else if (TutorialMeldNum == 18)
		{
			TutArrow.SetActive(true);
			TutNextBtn.SetActive(false);
			TutArrow.transform.position = new Vector3(28.52f, 4.2f, -25.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 180);
		}
		else if (TutorialMeldNum == 20)
		{
			// After the 20th line both tutorial flags switch, so the start test in Update never
			// runs this tutorial again.
			PlayerManager.Instance.MeldComplete = true;
			PlayerManager.Instance.MeldTutorial = false;
		}
	}
	
	/// <summary>
	/// Same scheme as NextMeldLine, for the card-leveling tutorial. It shows line TutorialSmithNum,
	/// advances the count, then hides the arrow and shows Next unless the new count names a step
	/// that waits for a click.
	/// </summary>
	public void NextSmithLine()
	{
		TutBoxSmith.GetComponent<TxtUpdate>().updateText(TutorialSmithing[TutorialSmithNum]);
		TutorialSmithNum += 1;
		TutArrow.SetActive(false);
		TutNextBtn.SetActive(true);
		if (TutorialSmithNum == 2)
		{
			// Example: the second call shows index 1, which asks the player to click the empty
			// level slot, and the count becomes 2.
			TutArrow.SetActive(true);
			TutNextBtn.SetActive(false);
			TutArrow.transform.position = new Vector3(17.88f, 25.7f, -25.1f);
			TutArrow.transform.rotation = Quaternion.identity;
		}		
		else if (TutorialSmithNum == 3 || TutorialSmithNum == 11 || TutorialSmithNum == 16)
		{
			// Counts 3, 11 and 16 follow lines asking the player to pick a card from the library,
			// and they share one arrow position.
			TutArrow.SetActive(true);
			TutNextBtn.SetActive(false);
			TutArrow.transform.position = new Vector3(22.7f, 27.2f, -25.1f);
			TutArrow.transform.rotation = Quaternion.identity;
		}
		else if (TutorialSmithNum == 4 || TutorialSmithNum == 12 || TutorialSmithNum == 14 || TutorialSmithNum == 17)
		{
			// Counts 4, 12, 14 and 17 follow the confirm lines. As in the creation tutorial, the
			// rotation is reset before the 90-degree turn.
			TutArrow.SetActive(true);
			TutNextBtn.SetActive(false);
			TutArrow.transform.position = new Vector3(29.96f, 7.24f, -25.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 90);
		}
		else if (TutorialSmithNum == 9)
		{
			// Counts 9, 10, 13 and 15 each use their own arrow position; only 15 also turns the
			// arrow 180 degrees.
			TutArrow.SetActive(true);
			TutNextBtn.SetActive(false);
			TutArrow.transform.position = new Vector3(17.88f, 29.25f, -25.1f);
			TutArrow.transform.rotation = Quaternion.identity;
		}
		else if (TutorialSmithNum == 10)
		{
			TutArrow.SetActive(true);
			TutNextBtn.SetActive(false);
			TutArrow.transform.position = new Vector3(31.6f, 25f, -25.1f);
			TutArrow.transform.rotation = Quaternion.identity;
		}
		else if (TutorialSmithNum == 13)
		{
			TutArrow.SetActive(true);
			TutNextBtn.SetActive(false);
			TutArrow.transform.position = new Vector3(46.8f, 25f, -25.1f);
			TutArrow.transform.rotation = Quaternion.identity;
		}
		else if (TutorialSmithNum == 15)
		{
			TutArrow.SetActive(true);
			TutNextBtn.SetActive(false);
			TutArrow.transform.position = new Vector3(51.6f, 25f, -25.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0,0, 180);
		}
		else if (TutorialSmithNum == 19)
		{
			// Counts 19 and 20 follow the line about the Level button and the line after it.
			TutArrow.SetActive(true);
			TutNextBtn.SetActive(false);
			TutArrow.transform.position = new Vector3(18.2f, 10.6f, -25.1f);
			TutArrow.transform.rotation = Quaternion.identity;
		}
		else if (TutorialSmithNum == 20)
		{
			TutArrow.SetActive(true);
			TutNextBtn.SetActive(false);
			TutArrow.transform.position = new Vector3(28.52f, 4.2f, -25.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 180);
		}
		else if (TutorialSmithNum == 27)
		{
			// After the 27th line the flags switch, so Update does not restart this tutorial.
			PlayerManager.Instance.SmithComplete = true;
			PlayerManager.Instance.SmithTutorial = false;
		}
	}
	
	/// <summary>
	/// Coroutine version of the battle-tutorial text step, run through StartCoroutine. Only when
	/// TutorialNum is 1 does it wait five seconds first; then it shows the line and advances the
	/// counter. It never moves the arrow, so a step shown this way keeps the arrow where NextLine
	/// last put it.
	/// </summary>
	public IEnumerator NextLineWait()
	{
		
		if (TutorialNum == 1)
		{
			yield return new WaitForSeconds(5);
		}
		GridManager.Instance.TutTxt.updateText(TutorialLines[TutorialNum]);
		TutorialNum += 1;
	}
		
	/// <summary>
	/// Shows battle-tutorial line TutorialNum, advances the count, and places the arrow for the new
	/// count. Unlike the other two tutorials, the arrow is never hidden and no completion flag is
	/// set. Counts without a branch, such as 4, leave the arrow where the previous step put it.
	/// </summary>
	public void NextLine()
	{
		GridManager.Instance.TutTxt.updateText(TutorialLines[TutorialNum]);
		TutorialNum += 1;
		// This first placement adds its 90-degree turn to the arrow's current rotation. Every
		// later branch sets identity first, so their turns do not build on earlier ones.
		if (TutorialNum == 2)
		{
			TutArrow.transform.position = new Vector3(17.4f, 8.4f, -20.1f);
			TutArrow.transform.Rotate(0, 0, 90);
		}
		if (TutorialNum == 3)
		{
			TutArrow.transform.position = new Vector3(21.58f, 20.34f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 270);
		}
		if (TutorialNum == 5)
		{
			TutArrow.transform.position = new Vector3(21.58f, 16.9f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 270);
		}
		if (TutorialNum == 6)
		{
			TutArrow.transform.position = new Vector3(23.50f, 8.4f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 90);
		}
		if (TutorialNum == 7)
		{
			TutArrow.transform.position = new Vector3(18.32f, 23.7f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 180);
		}
		if (TutorialNum == 8)
		{
			TutArrow.transform.position = new Vector3(17.4f, 8.4f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 90);
		}
		if (TutorialNum == 9)
		{
			TutArrow.transform.position = new Vector3(18.32f, 23.7f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 180);
		}
		if (TutorialNum == 10)
		{
			TutArrow.transform.position = new Vector3(53.3f, 7.5f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 270);
		}
		if (TutorialNum == 11)
		{
			TutArrow.transform.position = new Vector3(17.4f, 8.4f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 90);
		}
		if (TutorialNum == 12)
		{
			TutArrow.transform.position = new Vector3(21.58f, 16.9f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 270);
		}
		if (TutorialNum == 13)
		{
			TutArrow.transform.position = new Vector3(17.2f, 9.8f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			// Rotating by zero after the identity reset leaves the arrow unturned; the other
			// zero-rotation branches below behave the same way.
			TutArrow.transform.Rotate(0, 0, 0);
		}
		if (TutorialNum == 14)
		{
			TutArrow.transform.position = new Vector3(22f, 25.9f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 270);
		}
		if (TutorialNum == 15)
		{
			TutArrow.transform.position = new Vector3(25.1f, 16.9f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 270);
		}
		if (TutorialNum == 16)
		{
			TutArrow.transform.position = new Vector3(17.2f, 9.8f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 0);
		}
		if (TutorialNum == 17)
		{
			TutArrow.transform.position = new Vector3(21.7f, 25.9f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 270);
		}
		if (TutorialNum == 18)
		{
			TutArrow.transform.position = new Vector3(58.15f, 19.2f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 90);
		}
		if (TutorialNum == 19)
		{
			TutArrow.transform.position = new Vector3(25.2f, 16.8f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 270);
		}
		if (TutorialNum == 20)
		{
			TutArrow.transform.position = new Vector3(24.7f, 29.9f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 90);
		}
		if (TutorialNum == 21)
		{
			TutArrow.transform.position = new Vector3(25.2f, 24f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 180);
		}
		if (TutorialNum == 22)
		{
			TutArrow.transform.position = new Vector3(17.2f, 20.4f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 0);
		}
		if (TutorialNum == 23)
		{
			TutArrow.transform.position = new Vector3(25.2f, 16.8f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 270);
		}
		if (TutorialNum == 24)
		{
			TutArrow.transform.position = new Vector3(35.4f, 20.2f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 0);
		}
		if (TutorialNum == 25)
		{
			TutArrow.transform.position = new Vector3(17.2f, 20.4f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 0);
		}
		if (TutorialNum == 26)
		{
			TutArrow.transform.position = new Vector3(53.3f, 7.5f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 270);
		}
		if (TutorialNum == 27)
		{
			TutArrow.transform.position = new Vector3(29.4f, 8.4f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 90);
		}
		if (TutorialNum == 28)
		{
			TutArrow.transform.position = new Vector3(28.7f, 16.9f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 270);
		}
		if (TutorialNum == 29)
		{
			TutArrow.transform.position = new Vector3(25.3f, 23.8f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 180);
		}
		if (TutorialNum == 30)
		{
			TutArrow.transform.position = new Vector3(35.4f, 20.2f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 0);
		}
		if (TutorialNum == 31)
		{
			TutArrow.transform.position = new Vector3(25f, 16.9f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 270);
		}
		if (TutorialNum == 32)
		{
			TutArrow.transform.position = new Vector3(17.2f, 15.2f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 0);
		}
		if (TutorialNum == 33)
		{
			TutArrow.transform.position = new Vector3(21.7f, 16.9f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 270);
		}
		if (TutorialNum == 34)
		{
			TutArrow.transform.position = new Vector3(17.2f, 9.8f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 0);
		}
		if (TutorialNum == 35)
		{
			TutArrow.transform.position = new Vector3(35.4f, 20.2f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 0);
		}
		if (TutorialNum == 36)
		{
			TutArrow.transform.position = new Vector3(17.2f, 20.4f, -20.1f);
			TutArrow.transform.rotation = Quaternion.identity;
			TutArrow.transform.Rotate(0, 0, 0);
		}
	}
	
	/// <summary>
	/// Copies the typed name into PlayerManager and logs the field text before the copy and the
	/// stored name after it.
	/// </summary>
	public void SetUsername(tk2dUITextInput text) {
		Debug.Log("Input text is: " + text.Text);
		PlayerManager.Instance.Username = text.Text;
		Debug.Log("New name is: " + PlayerManager.Instance.Username);
	}
	
	/// <summary>
	/// This setter and the two after it store the field text exactly as typed.
	/// </summary>
	public void SetPassword(tk2dUITextInput text) {
		PlayerManager.Instance.Password = text.Text;
	}
	public void SetEmail(tk2dUITextInput text) {
		PlayerManager.Instance.Email = text.Text;
	}
	public void SetPIN(tk2dUITextInput text) {
		PlayerManager.Instance.PIN = text.Text;
	}
	
	/// <summary>
	/// Marks the chosen card in the list, puts a new Card built from it into the slot picked by
	/// CardSelectStage, and raises that slot's flag for ValidStage. A stage outside 0 to 4 only
	/// moves the check mark.
	/// </summary>
	public void SelectCard(CardCreator.Card card)
	{
		PrevCard.CheckMark.SetActive(false);
		CurrCard.CheckMark.SetActive(true);
		if (CardSelectStage == 0)
		{
			// Slots are found by object name on every call, so the scene must contain objects
			// named LevelSlot and MaterialSlot1 to MaterialSlot4, each with a CardLevelBtn.
			GameObject.Find("LevelSlot").GetComponent<CardLevelBtn>().Card = new CardCreator.Card(card);
			bSetLvlCard = true;
		}
		else if (CardSelectStage == 1)
		{
			GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().Card = new CardCreator.Card(card);
			bSetMat1Card = true;
		}
		else if (CardSelectStage == 2)
		{
			GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().Card = new CardCreator.Card(card);
			bSetMat2Card = true;
		}
		else if (CardSelectStage == 3)
		{
			GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().Card = new CardCreator.Card(card);
			bSetMat3Card = true;
		}
		else if (CardSelectStage == 4)
		{
			GameObject.Find("MaterialSlot4").GetComponent<CardLevelBtn>().Card = new CardCreator.Card(card);
			bSetMat4Card = true;
		}
	}
	/// <summary>
	/// Reports whether the current stage's slot was filled since the last check, and clears that
	/// flag, so a second call without a new SelectCard returns false. For stage 0 it also sets the
	/// rarity each of the first three material slots requires, based on the level card's type,
	/// rarity and sMutationNumber. MaterialSlot4 is never set here.
	/// </summary>
	public bool ValidStage()
	{
		if (CardSelectStage == 0 && bSetLvlCard)
		{
			bSetLvlCard = false;
			// Builds a fresh Card from the one stored in LevelSlot and only reads its fields.
			CardCreator.Card CurLvlCard = new CardCreator.Card(GameObject.Find("LevelSlot").GetComponent<CardLevelBtn>().Card);
			
			// Character cards group mutation numbers as 0, any other value below 3, and 3 to 5.
			// Other cards match exactly 0, 1 and 2. Values outside these groups, and rarity
			// strings other than the five spelled here, leave the slot rarities as they were.
			// Matching is case-sensitive, so "UnCommon" must match exactly.
			if (CurLvlCard.csType.Equals("Character"))
			{
				if (CurLvlCard.csRarity.Equals("Common"))
				{
					if (CurLvlCard.sMutationNumber == 0)
					{
						// Worked example: a Common character at mutation 1 takes the next branch
						// and asks for 0, 0 and 1. At mutation 4 it asks for 0, 1 and 1.
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(0);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(0);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(0);
					}
					else if (CurLvlCard.sMutationNumber < 3)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(0);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(0);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(1);
					}
					else if (CurLvlCard.sMutationNumber > 2 && CurLvlCard.sMutationNumber < 6)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(0);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(1);
					}
				}
				else if (CurLvlCard.csRarity.Equals("UnCommon"))
				{
					if (CurLvlCard.sMutationNumber == 0)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(0);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(0);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(1);
					}
					else if (CurLvlCard.sMutationNumber < 3)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(0);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(1);
					}
					else if (CurLvlCard.sMutationNumber > 2 && CurLvlCard.sMutationNumber < 6)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(1);
					}
				}
				else if (CurLvlCard.csRarity.Equals("Rare"))
				{
					if (CurLvlCard.sMutationNumber == 0)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(1);
					}
					else if (CurLvlCard.sMutationNumber < 3)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(2);
					}
					else if (CurLvlCard.sMutationNumber > 2 && CurLvlCard.sMutationNumber < 6)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(2);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(2);
					}
				}
				else if (CurLvlCard.csRarity.Equals("Fabled"))
				{
					if (CurLvlCard.sMutationNumber == 0)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(2);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(2);
					}
					else if (CurLvlCard.sMutationNumber < 3)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(2);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(2);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(2);
					}
					else if (CurLvlCard.sMutationNumber > 2 && CurLvlCard.sMutationNumber < 6)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(2);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(2);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(3);
					}
				}
				else if (CurLvlCard.csRarity.Equals("Legendary"))
				{
					if (CurLvlCard.sMutationNumber == 0)
					{
						// Legendary characters ask for 3, 3 and 3 at mutation 0, and for 3, 3 and
						// 4 at every other matched mutation number.
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(3);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(3);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(3);
					}
					else if (CurLvlCard.sMutationNumber < 3)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(3);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(3);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(4);
					}
					else if (CurLvlCard.sMutationNumber > 2 && CurLvlCard.sMutationNumber < 6)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(3);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(3);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(4);
					}
				}
			}
			else
			{
				// Non-character cards use the same rarity triples as characters, shifted onto
				// mutation numbers 0, 1 and 2. For example, a Rare item at mutation 2 asks for 1,
				// 2 and 2.
				if (CurLvlCard.csRarity.Equals("Common"))
				{
					if (CurLvlCard.sMutationNumber == 0)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(0);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(0);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(0);
					}
					else if (CurLvlCard.sMutationNumber == 1)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(0);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(0);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(1);
					}
					else if (CurLvlCard.sMutationNumber == 2)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(0);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(1);
					}
				}
				else if (CurLvlCard.csRarity.Equals("UnCommon"))
				{
					if (CurLvlCard.sMutationNumber == 0)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(0);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(0);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(1);
					}
					else if (CurLvlCard.sMutationNumber == 1)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(0);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(1);
					}
					else if (CurLvlCard.sMutationNumber == 2)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(1);
					}
				}
				else if (CurLvlCard.csRarity.Equals("Rare"))
				{
					if (CurLvlCard.sMutationNumber == 0)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(1);
					}
					else if (CurLvlCard.sMutationNumber == 1)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(2);
					}
					else if (CurLvlCard.sMutationNumber == 2)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(2);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(2);
					}
				}
				else if (CurLvlCard.csRarity.Equals("Fabled"))
				{
					if (CurLvlCard.sMutationNumber == 0)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(1);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(2);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(2);
					}
					else if (CurLvlCard.sMutationNumber == 1)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(2);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(2);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(2);
					}
					else if (CurLvlCard.sMutationNumber == 2)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(2);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(2);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(3);
					}
				}
				else if (CurLvlCard.csRarity.Equals("Legendary"))
				{
					if (CurLvlCard.sMutationNumber == 0)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(3);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(3);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(3);
					}
					else if (CurLvlCard.sMutationNumber == 1)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(3);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(3);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(4);
					}
					else if (CurLvlCard.sMutationNumber == 2)
					{
						GameObject.Find("MaterialSlot1").GetComponent<CardLevelBtn>().SetRarity(3);
						GameObject.Find("MaterialSlot2").GetComponent<CardLevelBtn>().SetRarity(3);
						GameObject.Find("MaterialSlot3").GetComponent<CardLevelBtn>().SetRarity(4);
					}
				}
			}
			// Returns true even when no rarity branch matched, because the level slot itself was
			// filled.
			return true;
		}
		else if (CardSelectStage == 1 && bSetMat1Card)
		{
			// Material stages need no extra setup; consuming the flag is all they do.
			bSetMat1Card = false;
			return true;
		}
		else if (CardSelectStage == 2 && bSetMat2Card)
		{
			bSetMat2Card = false;
			return true;
		}
		else if (CardSelectStage == 3 && bSetMat3Card)
		{
			bSetMat3Card = false;
			return true;
		}
		else if (CardSelectStage == 4 && bSetMat4Card)
		{
			bSetMat4Card = false;
			return true;
		}
		// Reached when the current stage's flag is not set, or when CardSelectStage is outside 0
		// to 4.
		return false;
	}
	
		/// <summary>
		/// Runs each frame in this order. It starts a tutorial if its scene has just loaded. Then,
		/// unless the grid scene is waiting on the opponent or on playback, it passes left clicks
		/// to the hit object, maps right click to the attack button, and handles Escape.
		/// </summary>
		void Update ()
	{
		// Starts the leveling tutorial once. SmithTutorial is set first so later frames fail this
		// test, and SmithComplete stops it from running again after NextSmithLine finishes it.
		if (Application.loadedLevelName.Equals("Card Leveling") && !TutBoxSmith && !PlayerManager.Instance.SmithTutorial && !PlayerManager.Instance.SmithComplete)
		{
			PlayerManager.Instance.SmithTutorial = true;
			// Four extra copies of library card (1,0) are added so the player has material cards
			// for the three slots the tutorial asks them to fill and still the 20 cards Level asks
			// for. RetrieveLibCard is not checked for null here, unlike the creation tutorial below.
			LibraryManager.Instance.RetrieveLibCard(1,0).Copies += 4;
			// The text box, Next button and arrow must all be in place before NextSmithLine runs,
			// because it writes to the box and moves the arrow.
			TutBoxSmith = GameObject.Find("TutTxt");
			GameObject.Find("TutBG").renderer.enabled = true;
			GameObject.Find("TutTxt").renderer.enabled = true; 
			GameObject.Find("TutBtn").renderer.enabled = true;
			GameObject.Find("TxtNext").renderer.enabled = true;
			TutNextBtn = GameObject.Find("NextTut");
			// Grants 5 gold, the amount the tutorial text says the Level button costs.
			PlayerManager.Instance.TotalGold += 5;
			TutArrow = (GameObject)Instantiate(Resources.Load("Prefabs/Arrow"));
			NextSmithLine();
		}
		
		if (Application.loadedLevelName.Equals("CardMeld") && !TutBoxMeld && !PlayerManager.Instance.MeldTutorial && !PlayerManager.Instance.MeldComplete)
		{
			PlayerManager.Instance.MeldTutorial = true;
			// The creation tutorial asks for four fighting club cards, one per material slot.
			// Library card (50,0) gains four copies if it exists; otherwise a LibraryCard for the
			// card found by the name Fighting Club is added with 4 copies.
			LibraryCard lCard = LibraryManager.Instance.RetrieveLibCard(50,0);
			if (lCard != null)
			{
				lCard.Copies += 4;
			}
			else
			{
				PlayerManager.Instance.arLib.Add(new LibraryCard(LibraryManager.Instance.RetrieveCard("Fighting Club"), 4));
			}
			TutBoxMeld = GameObject.Find("TutTxt");
			GameObject.Find("TutBG").renderer.enabled = true;
			GameObject.Find("TutTxt").renderer.enabled = true; 
			GameObject.Find("TutBtn").renderer.enabled = true;
			GameObject.Find("TxtNext").renderer.enabled = true;
			TutNextBtn = GameObject.Find("NextTut");
			// Grants the same 5 gold as the leveling tutorial, the amount the Create line says a
			// successful creation costs.
			PlayerManager.Instance.TotalGold += 5;
			TutArrow = (GameObject)Instantiate(Resources.Load("Prefabs/Arrow"));
			NextMeldLine();
		}
		
		// On the grid scene, input is ignored in three cases: during a non-PVP game that is not
		// paused and not on player 1's turn, while a PVP playback runs, or while an animation
		// pause is on. Because && binds tighter than ||, those are the three cases. The early
		// return also skips the Escape handling below.
		if (Application.loadedLevelName.Equals("GameGrid") && (!GridManager.Instance.bPlayer1IsCurrent && 
			!TokenManager.Instance.Paused && !bPVP || (bPVP && DeckManager.Instance.PlaybackActive || TokenManager.Instance.PausedAnim))){
			return;
		}
		if (Input.GetMouseButtonUp (0)) //if clicked.
		{
			// Left clicks on the grid are dropped while GridManager.bIsTraversing is set.
			if (Application.loadedLevelName.Equals("GameGrid") && GridManager.Instance.bIsTraversing)
			{
				return;
			}
			// Both raycasts below reuse this ray and rayHit.
			Ray mousePosToRay = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit rayHit;

			// These menu scenes first cast a ray limited to layer 8; 1 << 8 is the bit mask for
			// that one layer. On LevelSelect, a hit there ends the click. On the other listed
			// scenes both raycasts run, so the nearest object on any layer is also sent
			// objectSelected.
			if (Application.loadedLevelName.Equals ("DeckEditor") || Application.loadedLevelName.Equals ("Card Leveling") ||
				Application.loadedLevelName.Equals ("CardMeld") || Application.loadedLevelName.Equals("LevelSelect")
				|| Application.loadedLevelName.Equals("PVPLobby")) {
				int layerMask = 1 << 8;
				if (Physics.Raycast (mousePosToRay, out rayHit, Mathf.Infinity, layerMask))  // get what we hit.
				{
					rayHit.transform.SendMessage ("objectSelected", SendMessageOptions.DontRequireReceiver);	// send a message to the object we hit.
					if (Application.loadedLevelName.Equals("LevelSelect"))
					{
						return;
					}
				}
			}
			
			// On every scene not listed above, this unmasked ray is the only one cast.
			if (Physics.Raycast (mousePosToRay, out rayHit))  // get what we hit.
			{
				// send a message to the object we hit.
				rayHit.transform.SendMessage ("objectSelected", SendMessageOptions.DontRequireReceiver);
			}
		}
		// On the grid, right click is a shortcut for the attack button. It fires only when the
		// button and both the select and target cursors exist in the scene.
		if (Input.GetMouseButtonDown (1) && Application.loadedLevelName.Equals("GameGrid"))
		{
			GameObject AttackButton = GameObject.Find("AttackBtn");
			if (AttackButton && GameObject.Find("SelectCursor") && GameObject.Find ("TargetCursor"))
			{
				AttackButton.SendMessage("objectSelected");
			}
		}
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (!Application.loadedLevelName.Equals("MainMenu"))
			{
				// Escape does nothing during the leveling or creation tutorial, or in the tutorial
				// level on the grid scene. Because && binds tighter than ||, the level name is
				// tested only on the grid scene.
				if (PlayerManager.Instance.MeldTutorial || PlayerManager.Instance.SmithTutorial || Application.loadedLevelName.Equals("GameGrid") && InputManager.Instance.LevelName.Equals("Tutorial"))
				{
					return;
				}
				// Keeps only one home box open at a time.
				if (!GameObject.Find("HomeMsgBox"))
				{
					GameObject go = null;
					// LevelSelect gets its own version of the home box prefab.
					if (Application.loadedLevelName.Equals("LevelSelect"))
					{
						go = (GameObject)Instantiate(Resources.Load("Prefabs/HomeMsgBox_LS"));
					}
					else
					{
						go = (GameObject)Instantiate(Resources.Load("Prefabs/HomeMsgBox"));
					}
					// Renamed so the Find above matches it; otherwise Instantiate would add a
					// (Clone) suffix to the name.
					go.name = "HomeMsgBox";
				}
			}
			else
			{
				// The settings box keeps the default name Instantiate gives it, so the check
				// searches for the prefab name with (Clone) appended.
				if (!GameObject.Find("SettingsMsgBoxMain(Clone)"))
				{
					Instantiate(Resources.Load("Prefabs/SettingsMsgBoxMain"));
				}
			}
		}
	}
	
	/// <summary>
	/// Waits 0.001 seconds at a time and never finishes, so a coroutine started on it runs until it
	/// is stopped or its object is destroyed.
	/// </summary>
	public IEnumerator Waiting()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.001f);
		}
	}
}
