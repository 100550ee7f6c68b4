/*
 * Shows a floating text label that, while bTranslate is set, rises and fades on each fixed step;
 * the other methods recolor it or replace its text.
 */
using UnityEngine;

public class TxtUpdate : MonoBehaviour 
{
	public bool bTranslate;
	public tk2dAnimationAdapter adapter;
	// Use this for initialization
	void Awake () 
	{
	}
	
	// Update is called once per frame
	void FixedUpdate () 
	{
		if(bTranslate)
		{
			transform.Translate(0,0.15f,0);
			// Starting from alpha 1, the text is fully transparent after 100 fixed steps.
			adapter.textColor.a -= 0.01f;
		}
	}
	
	public void changeHealColor()
	{
		adapter.textColor = Color.green;
	}
	
	public void changeArmorColor()
	{
		adapter.textColor = new Color(0,1,1);
	}
	
	public void changeAttackColor()
	{
		adapter.textColor = new Color(1,0.5f,0.2f,1);
	}
	
	public void updateText(string txt)
	{
		tk2dTextMesh text = this.gameObject.GetComponent<tk2dTextMesh>();

		if(text == null)
		{
			text = this.gameObject.GetComponentInChildren<tk2dTextMesh>();
		}
		
		text.text = txt;
		text.Commit();
	}
}
