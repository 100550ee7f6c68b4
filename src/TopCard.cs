using UnityEngine;

public class TopCard : MonoBehaviour 
{
	public int CardIndex
	{
		get;
		set;	
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	// called when the card flip animation ends
	public void EndAnimation()
	{
		// instantiate new card
		GameObject go = (GameObject) Instantiate(Resources.Load("Prefabs/Card F&B 1"));
		
		// Cards are spaced 6 units apart by hand index, so index 2 sits 12 units to the right of
		// the prefab's position.
		go.transform.position = new Vector3(go.transform.position.x + CardIndex*6, go.transform.position.y, 
		                                    go.transform.position.z);
		go.GetComponentInChildren<HandCard>().Index = CardIndex;
		// The card data comes from hand 1 at the same index, so CardIndex must be valid for that
		// hand.
		go.GetComponentInChildren<HandCard>().Init(DeckManager.Instance.getHand(1).getCard(CardIndex), false);
		
		AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Deck Card Flip3") as AudioClip, Vector3.one, PlayerManager.Instance.SFXVolume/10.0f);

		// This flip placeholder is replaced by the real card, so it removes itself after spawning
		// the card.
		Destroy(this.gameObject);
	}
}
