/*
 * Handles an up or down arrow for background music or sound effect volume, an integer kept between
 * 0 and 10 in PlayerManager. Start shows the current value, and objectSelected changes it by one,
 * updates the label and saves the profile. Music changes are also applied to both SoundManager
 * sources as a 0 to 1 fraction.
 */
using UnityEngine;

public class VolButton : MonoBehaviour {

    public int Type;        // 0 is BGM, !0 is SFX
    public bool bDown;      // if the button is a down arrow or an up arrow

    public tk2dTextMesh BGMVol;
    public tk2dTextMesh SFXVol;

	// Use this for initialization
	void Start () 
    {
        if (Type == 0)
        {
            BGMVol.text = PlayerManager.Instance.BGMVolume.ToString();
            BGMVol.Commit();
        }
        else
        {
            SFXVol.text = PlayerManager.Instance.SFXVolume.ToString();
            SFXVol.Commit();
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void objectSelected()
    {
        // bgm music
        if (Type == 0)
        {
            // Only values from 1 to 10 are lowered, so the setting stops at 0.
            if (bDown && (PlayerManager.Instance.BGMVolume > 0 && PlayerManager.Instance.BGMVolume <= 10))
            {
                PlayerManager.Instance.BGMVolume--;
                BGMVol.text = PlayerManager.Instance.BGMVolume.ToString();
                BGMVol.Commit();

                // Dividing by 10 gives the source level, e.g. 7 becomes 0.7, and both music
                // sources get the same level.
                SoundManager.Instance.Source1.volume = PlayerManager.Instance.BGMVolume/10.0f;
                SoundManager.Instance.Source2.volume = PlayerManager.Instance.BGMVolume/10.0f;
                // Saving after each step keeps the stored profile in line with the new setting.
                PlayerManager.Instance.SaveProfile();
            }
            else if (!bDown && (PlayerManager.Instance.BGMVolume < 10 && PlayerManager.Instance.BGMVolume >= 0))
            {
                PlayerManager.Instance.BGMVolume++;
                BGMVol.text = PlayerManager.Instance.BGMVolume.ToString();
                BGMVol.Commit();

                SoundManager.Instance.Source1.volume = PlayerManager.Instance.BGMVolume/10.0f;
                SoundManager.Instance.Source2.volume = PlayerManager.Instance.BGMVolume/10.0f;
                PlayerManager.Instance.SaveProfile();

            }
        }
        // sfx
        else
        {
            // Sound effect volume is only stored here and is read when a clip plays, as in the
            // PlayClipAtPoint calls that divide it by 10.
            if (bDown && PlayerManager.Instance.SFXVolume > 0)
            {
                PlayerManager.Instance.SFXVolume--;
                SFXVol.text = PlayerManager.Instance.SFXVolume.ToString();
                SFXVol.Commit();
                PlayerManager.Instance.SaveProfile();                
            }
            else if (!bDown && PlayerManager.Instance.SFXVolume < 10)
            {
                PlayerManager.Instance.SFXVolume++;
                SFXVol.text = PlayerManager.Instance.SFXVolume.ToString();
                SFXVol.Commit();
                PlayerManager.Instance.SaveProfile();                
            }
        }
    }
}
