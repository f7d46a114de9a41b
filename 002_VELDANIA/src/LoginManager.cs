using UnityEngine;

/// <summary>
/// The login popup. A screen that needs a logged-in player opens loginPanel and leaves its name
/// in isTryOpen (ProfileManager: "profiles"), the screen to go on to once logged in.
/// </summary>
public class LoginManager : MonoBehaviour
{
    public static LoginManager instance;
    public GameObject loginPanel;
    [HideInInspector]
    public string isTryOpen;

    private void Awake()
    {
        instance = this;
    }
}
