/*
 * Shows one match entry and makes it the current selection when picked. updateText fills in the
 * name and, once a match is accepted, hides Add and Subtract and shows whose turn it is.
 * objectSelected highlights this entry, dims the one InputManager held before, and sets
 * InputManager's current match.
 */
using UnityEngine;

public class MatchObject : MonoBehaviour {

    public GameObject Add;
    public GameObject Subtract;
	
    public tk2dTextMesh Name;
    public tk2dTextMesh AddMsg;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void updateText(string szName, bool bMyTurn, bool bAccepted = false)
    {
        Name.text = szName;
        Name.Commit();

        // For a match that is not accepted, Add, Subtract and AddMsg are left as they were.
        if (bAccepted)
        {
            Add.SetActive(false);
            Subtract.SetActive(false);
            if (bMyTurn)
                AddMsg.text = "              Your Turn";
            else
                AddMsg.text = "              Their Turn";
            AddMsg.Commit();
        }
    }

    void objectSelected()    
    {
        AudioSource.PlayClipAtPoint(Resources.Load("Audio/Sound Effects/Click3") as AudioClip, Vector3.one,
                                    (PlayerManager.Instance.SFXVolume / 10f));

        if (InputManager.Instance.MatchSlot == null)
        {
            InputManager.Instance.MatchSlot = this;
            Name.color = new Color(.9f, .8f, .2f);
        }
        else
        {
            InputManager.Instance.MatchSlot.Name.color = new Color(.8f, .6f, .2f);
            InputManager.Instance.MatchSlot = this;
            Name.color = new Color(.9f, .8f, .2f);
        }

        // Lookup is by the displayed name text, so the first Match with that name is used; if none
        // matches, CurrMatch keeps its previous value.
        foreach (Match match in PlayerManager.Instance.arMatches)
        {
            if (match.Name.Equals(Name.text))
            {
                InputManager.Instance.CurrMatch = match;
                break;
            }
        }
    }  
}
