/*
 * Sets up a login or forgot-password panel when it starts. Type 0 sends edits of the two text
 * inputs to InputManager as username and password, and shows the stored username as the
 * placeholder. Type 1 sends them as email and PIN, and shows the stored email. Any other Type
 * leaves the inputs untouched.
 */
using UnityEngine;

public class SettingsBox : MonoBehaviour 
{
    public int Type;
    public tk2dUITextInput Username;
    public tk2dUITextInput Password;
    public tk2dTextMesh Login;

	//Use this for initialization
	void Start()
	{
        if (Type == 0)
        {
            // Edits reach InputManager's object by method name, so renaming SetUsername,
            // SetPassword, SetEmail or SetPIN there breaks this link without any compile error.
            Username.SendMessageTarget = InputManager.Instance.gameObject;
            Username.SendMessageOnTextChangeMethodName = "SetUsername";

            Debug.Log(Username.SendMessageTarget);
            Debug.Log(Username.SendMessageOnTextChangeMethodName);

            Password.SendMessageTarget = InputManager.Instance.gameObject;
            Password.SendMessageOnTextChangeMethodName = "SetPassword";

            Username.emptyDisplayText = PlayerManager.Instance.Username;
            // The label text is set and then committed so that the new placeholder is applied to
            // the mesh; the Login label below is committed the same way.
            Username.emptyDisplayLabel.text = PlayerManager.Instance.Username;
            Username.emptyDisplayLabel.Commit();

            if (PlayerManager.Instance.Registered == true) //Player has a username/pw 
            {
                //register button will be login button
                Login.text = "Login";
                Login.Commit();
            }
        }

        else if (Type == 1) //when player hits forgot password
        {
            Username.SendMessageTarget = InputManager.Instance.gameObject;
            Username.SendMessageOnTextChangeMethodName = "SetEmail";

            Password.SendMessageTarget = InputManager.Instance.gameObject;
            Password.SendMessageOnTextChangeMethodName = "SetPIN";

            Username.emptyDisplayText = PlayerManager.Instance.Email;
            Username.emptyDisplayLabel.text = PlayerManager.Instance.Email;
            Username.emptyDisplayLabel.Commit();
        }
    }

	//Update is called once per frame
	void Update () 
    {
	}
}
