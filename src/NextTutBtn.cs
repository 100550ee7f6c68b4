using UnityEngine;

public class NextTutBtn : MonoBehaviour {

    // To determine if we are playing a smith or playing a meld
    public bool bMeld;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    // Event handler for button click
    void objectSelected()
    {
        if (!bMeld)
        {
            // Line 27 is treated as the last smith tutorial line; pressing again removes the whole
            // tutorial panel, two levels above this button.
            if (InputManager.Instance.TutorialSmithNum == 27)
            {
                DestroyObject(transform.parent.transform.parent.gameObject);
                return;
            }

            // SFXVolume is on a 0-10 scale, so 7 gives 0.7.
            audio.volume = PlayerManager.Instance.SFXVolume / 10f;
            audio.Play();
            InputManager.Instance.NextSmithLine();
        }
        else
        {
            // Line 20 ends the meld tutorial the same way.
            if (InputManager.Instance.TutorialMeldNum == 20)
            {
                DestroyObject(transform.parent.transform.parent.gameObject);
                return;
            }

            audio.volume = PlayerManager.Instance.SFXVolume / 10f;
            audio.Play();
            InputManager.Instance.NextMeldLine();
        }
    }
}
