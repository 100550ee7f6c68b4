/*
 * Holds scene references to two booster buttons and two store buttons.
 */
using UnityEngine;

public class AmazonIAPEventListener : MonoBehaviour {
	
	public BoosterBtn PremBooster;
	public BoosterBtn ProBooster;
	
	public StoreBtn NextEp;
	public StoreBtn RemainingEps;
}
