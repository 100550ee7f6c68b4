/*
 * Handles a click on a shown card. With DestroyCard set, it closes the view; CardType -1 removes
 * the parent card. Otherwise it stores its slot code in ItemCardType and rebuilds the item stack.
 */
using UnityEngine;

public class InfoCard : MonoBehaviour {

    public bool DestroyCard;
    public int CardType;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void objectSelected()
	{
		if(DestroyCard)
		{
            if (CardType == -1)
            {
                Destroy(transform.parent.gameObject);
            }
            else
            {
                DeckManager.Instance.DestroyInfoCards();
            }
		}
		else
		{
            InputManager.Instance.ItemCardType = CardType;
            InfoBtn.CreateInfoCard(true);
		}
	}
}
