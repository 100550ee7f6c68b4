/*
 * Holds references to two booster buttons and two store buttons.
 */
using UnityEngine;

public class GoogleIABEventListener : MonoBehaviour
{
	public BoosterBtn PremBooster;

	public BoosterBtn ProBooster;

	public StoreBtn NextEp;

	public StoreBtn RemainingEps;
}
