/*
 * Shows at most one of four stat icons through setIcon.
 */
using UnityEngine;

public class EquipIcon : MonoBehaviour
{
	public GameObject ATK;

	public GameObject ARM;

	public GameObject HP;

	public GameObject ACC;

	public GameObject PFX;

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Hides all four, then shows 1 ATK, 2 ARM, 3 HP or 4 ACC; any other value shows none, and PFX
	/// is untouched.
	/// </summary>
	public void setIcon(int nIcon = 0)
	{
		ATK.SetActive(false);
		ARM.SetActive(false);
		HP.SetActive(false);
		ACC.SetActive(false);
		if (nIcon == 1)
		{
			ATK.SetActive(true);
		}
		else if (nIcon == 2)
		{
			ARM.SetActive(true);
		}
		else if (nIcon == 3)
		{
			HP.SetActive(true);
		}
		else if (nIcon == 4)
		{
			ACC.SetActive(true);
		}
	}
}
