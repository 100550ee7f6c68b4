/*
 * A next/previous arrow pair that slides the store through four panels: boosters, decks, remaining
 * episodes, next episode. Only the next button's state counts the steps. The previous button reads
 * and lowers that counter through Other, so Other must point at the opposite button. The two shade
 * objects are switched on at either end of the sequence.
 */
using UnityEngine;

public class StorePanelBtn : MonoBehaviour {

	public bool Prev;
	
	public StorePanelBtn Other;
	
	// Gameobjects for indicating which panel is active or clickable
	public GameObject NextShade;
	public GameObject PrevShade;

	public GameObject BoosterPanel;
	public GameObject DeckPanel;
	public GameObject NextEpisodePanel;
	public GameObject RemainingEpisodePanel;
	
	// To help move between the two panels
	private int state;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void objectSelected()
	{
		AudioSource.PlayClipAtPoint( Resources.Load("Audio/Sound Effects/Click3") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume / 10f);
		
		if( !Prev )	// Move animations for next panel
		{
			if ( state == 0 )
			{
				BoosterPanel.animation.Play("PanelSwipeC-L");
				DeckPanel.animation.Play("PanelSwipeR-C");
				
				// Both episode panels are reset to (60, 2, 0) on the first step, before either one
				// is animated in.
				NextEpisodePanel.transform.position = new Vector3(60f,2f,0);
				RemainingEpisodePanel.transform.position = new Vector3(60f,2f,0);
				
				NextShade.SetActive(false);
				
				Other.state = 0;
				PrevShade.SetActive(false);
				
				++state;
			}
			else if ( state == 1  )
			{	DeckPanel.animation.Play("PanelSwipeC-L");
				RemainingEpisodePanel.animation.Play("PanelSwipeR-C");
				
				// Send NextEp away
				NextEpisodePanel.transform.position = new Vector3(60f,2f,0);
				PrevShade.SetActive(false);
				
				++state;
			}
			else if( state == 2 )
			{
				RemainingEpisodePanel.animation.Play("PanelSwipeC-L");
				NextEpisodePanel.animation.Play("PanelSwipeR-C");
				
				NextShade.SetActive(true);
				PrevShade.SetActive(false);
				
				// State is now 3, so further next clicks do nothing until the previous button
				// lowers the counter.
				++state;
			}
		}
		else	// Move animations for previous panel
		{
			// Steps back one panel by reading and decrementing the next button's counter. Example:
			// at state 3 the next-episode panel slides out and the counter drops to 2. At state 0
			// nothing moves.
			if( Other.state == 1 )
			{
				BoosterPanel.animation.Play("PanelSwipeL-C");
				DeckPanel.animation.Play("PanelSwipeC-R");
				
				PrevShade.SetActive(true);
				
				Other.state = 0;
				NextShade.SetActive(false);
			}
			else if( Other.state == 2 )
			{
				DeckPanel.animation.Play("PanelSwipeL-C");
				RemainingEpisodePanel.animation.Play("PanelSwipeC-R");
				
				--Other.state;
				NextShade.SetActive(false);
			}
			else if( Other.state == 3 )
			{
				RemainingEpisodePanel.animation.Play("PanelSwipeL-C");
				NextEpisodePanel.animation.Play("PanelSwipeC-R");
				
				--Other.state;
				NextShade.SetActive(false);
			}
		}
	}
}
