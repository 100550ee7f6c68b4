//The script for the square on the mission select level and square indicators

using UnityEngine;

/// <summary>
/// Holds only a grid position, set in the Inspector.
/// </summary>
public class Square : MonoBehaviour 
{
    public int Row;
    public int Col;

	// Use this for initialization
	void Start () 
    {

	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
