using UnityEngine;
using System.Collections;

public class AutoDestruct : MonoBehaviour
{
	public float Seconds;
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine ("TMinus");
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	/// <summary>
	/// Destroys the object Seconds after Start; zero still waits until the next frame.
	/// </summary>
	System.Collections.IEnumerator TMinus()
	{
		yield return new WaitForSeconds(Seconds);
		Destroy(this.gameObject);
	}
}
