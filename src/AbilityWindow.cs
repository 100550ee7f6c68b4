/*
 * Builds the ability list for the current token when the window starts. Each ability the token or
 * its base card allows gets a new slot from the AbilitySlot prefab, stacked downward, labelled and
 * linked back to this window. The window then acts as shared state for its slots: they record the
 * last and current picks in prevSlot and currSlot, and they write into txtDescription when
 * selected. The list is built only in Start, so it reflects the token's flags at that moment.
 */
using UnityEngine;

public class AbilityWindow : MonoBehaviour
{
	/// <summary>
	/// Slot picked before the current one. It is null until the first pick, which is how
	/// AbilitySlot knows there is nothing to deselect.
	/// </summary>
	public AbilitySlot prevSlot;
	/// <summary>
	/// Slot most recently picked; AbilitySlot resets its color before replacing it.
	/// </summary>
	public AbilitySlot currSlot;
	/// <summary>
	/// Text mesh each slot writes its ability's rules into.
	/// </summary>
	public tk2dTextMesh txtDescription;
	
	// Use this for initialization
	void Start () {
		// Count of slots made so far, used to place the next slot 4 units below the last one.
		int i=0;
		Token myToken = TokenManager.Instance.GetCurrToken();
		if (myToken.GB)
		{
			GameObject goSlot = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
			// Offsets from the prefab's own position, so with i = 2 the third slot lands 8 units
			// under the first.
			goSlot.transform.position = new Vector3(goSlot.transform.position.x, goSlot.transform.position.y - (4*i), goSlot.transform.position.z);
			// Parenting comes after positioning, so the offset is applied in world space, and
			// Unity keeps that world position when the parent is set.
			goSlot.transform.parent = this.gameObject.transform;
			// The label doubles as the key AbilitySlot's description switch looks up, so it must
			// match a case there exactly.
			goSlot.GetComponent<AbilitySlot>().updateText("*Bomb Assault*");
			// Without this link the slot's selection handler has no window to read or update.
			goSlot.GetComponent<AbilitySlot>().Window = this;
			i++;
		}
		// Bomb Assault above is listed whatever the count, but every other ability needs
		// AbilityCount above zero. A token with a count of zero and no GB flag therefore gets an
		// empty window.
		if(myToken.AbilityCount > 0)
		{
			if(myToken.Pierce)
			{
				GameObject goSlot = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				goSlot.transform.position = new Vector3(goSlot.transform.position.x, goSlot.transform.position.y - (4*i), goSlot.transform.position.z);
				goSlot.transform.parent = this.gameObject.transform;
				goSlot.GetComponent<AbilitySlot>().updateText("*Pierce*");
				goSlot.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			if(myToken.Pressure)
			{
				GameObject goSlot = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				goSlot.transform.position = new Vector3(goSlot.transform.position.x, goSlot.transform.position.y - (4*i), goSlot.transform.position.z);
				goSlot.transform.parent = this.gameObject.transform;
				goSlot.GetComponent<AbilitySlot>().updateText("*Pressure*");
				goSlot.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			if(myToken.FrontFlip)
			{
				GameObject goSlot = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				goSlot.transform.position = new Vector3(goSlot.transform.position.x, goSlot.transform.position.y - (4*i), goSlot.transform.position.z);
				goSlot.transform.parent = this.gameObject.transform;
				goSlot.GetComponent<AbilitySlot>().updateText("*Front Flip*");
				goSlot.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			if(myToken.Fortify)
			{
				GameObject goSlot = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				goSlot.transform.position = new Vector3(goSlot.transform.position.x, goSlot.transform.position.y - (4*i), goSlot.transform.position.z);
				goSlot.transform.parent = this.gameObject.transform;
				goSlot.GetComponent<AbilitySlot>().updateText("*Fortify*");
				goSlot.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			// From here some flags are read from the token's BaseCard and others from the token
			// itself. The order of these checks is the order the slots appear from top to bottom.
			if (myToken.BaseCard.bHack)
			{
				GameObject goSlot = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				goSlot.transform.position = new Vector3(goSlot.transform.position.x, goSlot.transform.position.y - (4*i), goSlot.transform.position.z);
				goSlot.transform.parent = this.gameObject.transform;
				goSlot.GetComponent<AbilitySlot>().updateText("*Hack*");
				goSlot.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			if (myToken.BaseCard.bPass)
			{
				GameObject goSlot = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				goSlot.transform.position = new Vector3(goSlot.transform.position.x, goSlot.transform.position.y - (4*i), goSlot.transform.position.z);
				goSlot.transform.parent = this.gameObject.transform;
				goSlot.GetComponent<AbilitySlot>().updateText("*Pass*");
				goSlot.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			if (myToken.BaseCard.bLivenUp)
			{
				GameObject goSlot = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				goSlot.transform.position = new Vector3(goSlot.transform.position.x, goSlot.transform.position.y - (4*i), goSlot.transform.position.z);
				goSlot.transform.parent = this.gameObject.transform;
				goSlot.GetComponent<AbilitySlot>().updateText("*Liven Up*");
				goSlot.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			if (myToken.SweepAttack)
			{
				GameObject goSlot = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				goSlot.transform.position = new Vector3(goSlot.transform.position.x, goSlot.transform.position.y - (4*i), goSlot.transform.position.z);
				goSlot.transform.parent = this.gameObject.transform;
				goSlot.GetComponent<AbilitySlot>().updateText("*Sweep Attack*");
				goSlot.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			if (myToken.Heal)
			{
				GameObject goSlot = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				goSlot.transform.position = new Vector3(goSlot.transform.position.x, goSlot.transform.position.y - (4*i), goSlot.transform.position.z);
				goSlot.transform.parent = this.gameObject.transform;
				goSlot.GetComponent<AbilitySlot>().updateText("*Heal*");
				goSlot.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			if (myToken.BaseCard.bCognition)
			{
				GameObject goSlot = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				goSlot.transform.position = new Vector3(goSlot.transform.position.x, goSlot.transform.position.y - (4*i), goSlot.transform.position.z);
				goSlot.transform.parent = this.gameObject.transform;
				goSlot.GetComponent<AbilitySlot>().updateText("*Cognition*");
				goSlot.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			if (myToken.BaseCard.bKiss)
			{
				GameObject goSlot = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				goSlot.transform.position = new Vector3(goSlot.transform.position.x, goSlot.transform.position.y - (4*i), goSlot.transform.position.z);
				goSlot.transform.parent = this.gameObject.transform;
				goSlot.GetComponent<AbilitySlot>().updateText("*Kiss*");
				goSlot.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
