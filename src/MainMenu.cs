/*
 * Routes each text change in the username and password fields as a message to the InputManager
 * singleton's game object.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
    
    public tk2dUITextInput Username;
    public tk2dUITextInput Password;

    private void Start() {
        this.Username.SendMessageTarget = InputManager.Instance.gameObject;
        // The handler is looked up by this name at runtime, so renaming it on the receiver breaks
        // the link.
        this.Username.SendMessageOnTextChangeMethodName = "SetUsername";

        this.Password.SendMessageTarget = InputManager.Instance.gameObject;
        this.Password.SendMessageOnTextChangeMethodName = "SetPassword";
    }

    private void Update() {
    }
}
