/*
 * Level-select button: it shows hard-mode progress on Start, and when selected it stores the level
 * in InputManager and opens a Journal prefab with that level's text.
 */
using UnityEngine;


public class LevelButton : MonoBehaviour {
	
	public string Level;
	public int LevelNum;
	public GameObject part;

	void Start () {
		// On hard difficulty only, undefeated levels play their particle effect and defeated ones
		// are dimmed to 30% grey. The tutorial is excluded.
		if(PlayerManager.Instance.HardDifficulty && !Level.Equals("Tutorial")){
			if(!PlayerManager.Instance.LevelDefeatedHard[LevelNum]){
				part.particleSystem.Play();
			}else{
				GetComponent<tk2dSprite>().color = new Color(.3f,.3f,.3f);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void objectSelected(){
		// Selection needs LevelNum no higher than LevelsUnlocked, plus either the tutorial level
		// or a completed tutorial. Otherwise the click does nothing.
		if(LevelNum <= PlayerManager.Instance.LevelsUnlocked){
		if(Level.Equals("Tutorial")||
		   PlayerManager.Instance.TutorialComplete){
			AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click3")
			as AudioClip,new Vector3(1,1,1),PlayerManager.Instance.SFXVolume/10);
			
			InputManager.Instance.LevelName = Level;
			InputManager.Instance.LevelNum = LevelNum;
			
			GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Journal"));
			if(Level.Equals("Tutorial")){
				go.GetComponent<JournalEntry>().UpdateTitle("1-0");
			}else{
				go.GetComponent<JournalEntry>().UpdateTitle(Level);
			}
			go.GetComponent<JournalEntry>().UpdateEntry(PlayerManager.Instance.GetCurrentLevel(false,Level).JournalEntry);
		}}
	}
}
