/*
 * Ticks the check mark of the weapon card picked by InputManager's DWWeaponChoice each frame;
 * values other than 1 or 2 leave both marks unchanged.
 */
using UnityEngine;

public class DW_Screen : MonoBehaviour
{
    public HandCard Weapon1;
    public HandCard Weapon2;

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (InputManager.Instance.DWWeaponChoice == 1)
        {
            Weapon1.CheckMark.SetActive(true);
            Weapon2.CheckMark.SetActive(false);
        }
        else if (InputManager.Instance.DWWeaponChoice == 2)
        {
            Weapon1.CheckMark.SetActive(false);
            Weapon2.CheckMark.SetActive(true);
        }
	}
}
