using UnityEngine;

public class Deck : MonoBehaviour
{
    // 1 = Player1, 2 = Player2
    public int Player;

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    void objectSelected()
    {
    }
}
