/*
 * Forwards each Billing purchase completion to a store button: type 2 goes to NextEp, any other
 * type to RemainingEps.
 */
using UnityEngine;

public class StoreKitEventListener : MonoBehaviour {

	public BoosterBtn PremBooster;
	public BoosterBtn ProBooster;
	public StoreBtn NextEp, RemainingEps;

	void Awake() {
		Billing.Purchased += Purchased;
	}

	void OnDestroy() {
		Billing.Purchased -= Purchased;
	}

	void Purchased( int nType ) {
		( nType == 2 ? NextEp : RemainingEps ).UnlockEpisode();
	}
}
