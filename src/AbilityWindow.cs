using UnityEngine;

/// <summary>
/// Builds one AbilitySlot per ability the current token has and keeps track of which slot is
/// selected.
/// </summary>
public class AbilityWindow : MonoBehaviour
{
	/// <summary>
	/// Both are null until the first slot is clicked; AbilitySlot relies on prevSlot being null to
	/// detect that first click.
	/// </summary>
	public AbilitySlot prevSlot;
	public AbilitySlot currSlot;
	public tk2dTextMesh txtDescription;
	
	// Use this for initialization
	void Start () {
		// Row counter: each added slot sits 4 units below the previous one, so with Bomb Assault
		// and Pierce both present, Pierce lands at the prefab's y minus 4.
		int i=0;
		Token myToken = TokenManager.Instance.GetCurrToken();
		// Bomb Assault is listed whatever AbilityCount is, and always first when present.
		if (myToken.GB)
		{
			GameObject temp = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
			temp.transform.position = new Vector3(temp.transform.position.x, temp.transform.position.y - (4*i), temp.transform.position.z);
			temp.transform.parent = this.gameObject.transform;
			temp.GetComponent<AbilitySlot>().updateText("*Bomb Assault*");
			temp.GetComponent<AbilitySlot>().Window = this;
			i++;
		}
		// All other abilities appear only when AbilityCount is above zero; the order of the checks
		// below is the on-screen order.
		if(myToken.AbilityCount > 0)
		{
			if(myToken.Pierce)
			{
				GameObject temp = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				temp.transform.position = new Vector3(temp.transform.position.x, temp.transform.position.y - (4*i), temp.transform.position.z);
				temp.transform.parent = this.gameObject.transform;
				temp.GetComponent<AbilitySlot>().updateText("*Pierce*");
				temp.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			if(myToken.Pressure)
			{
				GameObject temp = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				temp.transform.position = new Vector3(temp.transform.position.x, temp.transform.position.y - (4*i), temp.transform.position.z);
				temp.transform.parent = this.gameObject.transform;
				temp.GetComponent<AbilitySlot>().updateText("*Pressure*");
				temp.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			if(myToken.FrontFlip)
			{
				GameObject temp = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				temp.transform.position = new Vector3(temp.transform.position.x, temp.transform.position.y - (4*i), temp.transform.position.z);
				temp.transform.parent = this.gameObject.transform;
				temp.GetComponent<AbilitySlot>().updateText("*Front Flip*");
				temp.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			if(myToken.Fortify)
			{
				GameObject temp = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				temp.transform.position = new Vector3(temp.transform.position.x, temp.transform.position.y - (4*i), temp.transform.position.z);
				temp.transform.parent = this.gameObject.transform;
				temp.GetComponent<AbilitySlot>().updateText("*Fortify*");
				temp.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			// These flags come from the token's BaseCard rather than the token itself.
			if (myToken.BaseCard.bHack)
			{
				GameObject temp = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				temp.transform.position = new Vector3(temp.transform.position.x, temp.transform.position.y - (4*i), temp.transform.position.z);
				temp.transform.parent = this.gameObject.transform;
				temp.GetComponent<AbilitySlot>().updateText("*Hack*");
				temp.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			if (myToken.BaseCard.bPass)
			{
				GameObject temp = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				temp.transform.position = new Vector3(temp.transform.position.x, temp.transform.position.y - (4*i), temp.transform.position.z);
				temp.transform.parent = this.gameObject.transform;
				temp.GetComponent<AbilitySlot>().updateText("*Pass*");
				temp.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			if (myToken.BaseCard.bLivenUp)
			{
				GameObject temp = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				temp.transform.position = new Vector3(temp.transform.position.x, temp.transform.position.y - (4*i), temp.transform.position.z);
				temp.transform.parent = this.gameObject.transform;
				temp.GetComponent<AbilitySlot>().updateText("*Liven Up*");
				temp.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			if (myToken.SweepAttack)
			{
				GameObject temp = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				temp.transform.position = new Vector3(temp.transform.position.x, temp.transform.position.y - (4*i), temp.transform.position.z);
				temp.transform.parent = this.gameObject.transform;
				temp.GetComponent<AbilitySlot>().updateText("*Sweep Attack*");
				temp.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			if (myToken.Heal)
			{
				GameObject temp = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				temp.transform.position = new Vector3(temp.transform.position.x, temp.transform.position.y - (4*i), temp.transform.position.z);
				temp.transform.parent = this.gameObject.transform;
				temp.GetComponent<AbilitySlot>().updateText("*Heal*");
				temp.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			if (myToken.BaseCard.bCognition)
			{
				GameObject temp = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				temp.transform.position = new Vector3(temp.transform.position.x, temp.transform.position.y - (4*i), temp.transform.position.z);
				temp.transform.parent = this.gameObject.transform;
				temp.GetComponent<AbilitySlot>().updateText("*Cognition*");
				temp.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
			if (myToken.BaseCard.bKiss)
			{
				GameObject temp = (GameObject) Instantiate (Resources.Load("Prefabs/AbilitySlot"));
				temp.transform.position = new Vector3(temp.transform.position.x, temp.transform.position.y - (4*i), temp.transform.position.z);
				temp.transform.parent = this.gameObject.transform;
				temp.GetComponent<AbilitySlot>().updateText("*Kiss*");
				temp.GetComponent<AbilitySlot>().Window = this;
				i++;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
