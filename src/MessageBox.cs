using UnityEngine;

/// <summary>
/// Shows one line of text; Commit is needed after setting text so the tk2d mesh is rebuilt.
/// </summary>
public class MessageBox : MonoBehaviour {

    public tk2dTextMesh Message;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void SetMessage(string text)
    {
        Message.text = text;
        Message.Commit();
    }
}
