/*
 * Shows one ability label in a list and, when picked, marks it as the chosen slot and writes that
 * ability's rules into the parent window's description. Selection state lives on the shared
 * AbilityWindow: the slot picked before is turned back to white through colorSelected(true), this
 * slot is tinted, and the window's currSlot is pointed here. The label set through updateText is
 * also the key the description switch matches on, so the two strings must stay identical.
 */
using UnityEngine;

public class AbilitySlot : MonoBehaviour
{
	public AbilityWindow Window;
	public tk2dTextMesh txtOutput;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// On the first pick prevSlot is still null, so nothing is deselected. From then on currSlot
	/// holds the last pick, and that slot is reset to white before this one takes its place.
	/// </summary>
	void objectSelected()
	{
		if(Window.prevSlot == null)
		{
			Window.prevSlot = this;
		}
		else
		{
			//BG selected color = r:204(.8) g:153(.6) b: 76(.3)
			Window.currSlot.colorSelected(true);
			Window.prevSlot = Window.currSlot;
		}
		
		// Volume is the player's SFX setting divided by 10, so a setting of 7 plays at 0.7.
		AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click3") as AudioClip, Vector3.one, (PlayerManager.Instance.SFXVolume / 10.0f));

		colorSelected();
		Window.currSlot = this;
		
		// A label not in this list leaves the description showing whatever it held before.
		switch(txtOutput.text)
		{
		case "*Fortify*":
			Window.txtDescription.text = "Cost: 2 Movement\nGain 3 Armor for one turn.";
			break;
		case "*Hack*":
			Window.txtDescription.text = "Cost: Free\nRandomly modify an equipped item with one of 4 different buffs:\n+3 Attack, +2 Armor,  +5 Max HP (Heals 5), or +10 Accuracy. Can be used once per turn.";
			// At tutorial steps 14 and 34 the tutorial arrow is moved to a fixed spot and turned
			// 90 degrees.
			if (InputManager.Instance.TutorialNum == 14 || InputManager.Instance.TutorialNum == 34)
			{
				InputManager.Instance.TutArrow.transform.position = new Vector3(29.4f, 7.1f, -20.1f);
				InputManager.Instance.TutArrow.transform.rotation = Quaternion.identity;
				InputManager.Instance.TutArrow.transform.Rotate(0, 0, 90);
			}
			break;
		case "*Pass*":
			Window.txtDescription.text = "Cost: Free\nMove an item to a unit in range or take an item from a unit in range." +
				"The item being passed must be able to be equipped by the unit.";
			if (InputManager.Instance.TutorialNum == 17)
			{
				InputManager.Instance.TutArrow.transform.position = new Vector3(29.4f, 7.1f, -20.1f);
				InputManager.Instance.TutArrow.transform.rotation = Quaternion.identity;
				InputManager.Instance.TutArrow.transform.Rotate(0, 0, 90);
			}
			break;
		case "*Pierce*":
			Window.txtDescription.text = "Cost: 2 Movement\nAttack an enemy unit and the enemy behind the targeted unit.";
			break;
		case "*Pressure*":
			Window.txtDescription.text = "Cost: 2 Movement\nSacrifice your ability to move, attack, or defend this turn." +
				"Your next attack will be a guaranteed hit for 1.5x damage.";
			break;
		case "*Liven Up*":
			Window.txtDescription.text = "Cost: 2 Movement\nGives friendly units adjacent to you a movement bonus of 1.";
			break;
		case "*Cognition*":
			Window.txtDescription.text = "Cost: 3 Movement\nTake control of an enemy unit for one turn.";
			break;
		case "*Kiss*":
			Window.txtDescription.text = "Cost: 3 Movement\nSeduce an enemy unit, preventing it from moving, attacking, or defending next turn.";
			break;
		case "*Heal*":
			Window.txtDescription.text = "Cost: 2 Movement\nHeal a unit in range for a 1/4 of it`s max health." +
				"\nAlso removes negative status effects from target unit.";
			break;
		case "*Front Flip*":
			Window.txtDescription.text = "Cost: 2 Movement\nAttack an enemy by leaping over and into an empty space directly behind them, " +
				"ignoring the enemy unit`s armor. There must be an empty space to leap into.";
			break;
		case "*Sweep Attack*":
			Window.txtDescription.text = "Cost: 2 Movement\nAttack an enemy and the enemy units to it`s sides. This attack can hit up to three enemies.";
			break;
		case "*Bomb Assault*":
			Window.txtDescription.text = "Cost: 2 Movement\nAttack an enemy with a bomb. The bomb will explode and damage all adjacent enemies.";
			break;
		}
	}
	
	public void updateText(string szText)
	{
		txtOutput.text = szText;
		// Commit pushes the pending text change to the rendered tk2d mesh.
		txtOutput.Commit();
	}
	
	/// <summary>
	/// The default call tints the label the selected color (0.8, 0.6, 0.3), and passing true resets
	/// it to white.
	/// </summary>
	public void colorSelected(bool bDeselect = false)
	{
		if(bDeselect)
		{
			txtOutput.color = Color.white;
		}
		else
		{
			txtOutput.color = new Color(.8f,.6f,.3f);
		}
		txtOutput.Commit();
	}
}
