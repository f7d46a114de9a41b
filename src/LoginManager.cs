using System.Collections;
using Assets.Scripts.Database.Model;
using UnityEngine;
using VELDANIA.Api.LeaderBoard;
using VELDANIA.Constant.PhotonAPI;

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

    /// <summary>
    /// The guest login: a new player id, with a built-in avatar that the player may change.
    /// </summary>
    public void QuickLogin()
    {
        AudioManager.instance.ClickEffect();
        Login(ApiManager.randomID(), ConstantValue.LOGIN_BY_QUICK, string.Empty);
    }

    /// <summary>
    /// Asks Google's sign-in for the player; a sign-in that does not succeed leaves the panel open.
    /// </summary>
    public void GoogleLogin()
    {
        AudioManager.instance.ClickEffect();
        Google.Impl.NativeFuture future = new Google.Impl.NativeFuture(Google.Impl.GoogleSignInImpl.GoogleSignIn_SignIn());
        Google.SignInHelperObject.Instance.StartCoroutine(WaitGoogleSignIn(future));
    }

    IEnumerator WaitGoogleSignIn(Google.Impl.NativeFuture future)
    {
        while (future.Pending)
            yield return null;
        Google.GoogleSignInUser user = future.Result;
        Debug.Log("Google sign-in: " + future.Status);
        if (future.Status == Google.GoogleSignInStatusCode.Success && user != null)
        {
            PlayerPrefs.SetString(DeviceModel.KEY_DEVICE_DISPLAY_NAME, user.DisplayName);
            Login(user.UserId, ConstantValue.LOGIN_BY_GOOGLE, user.ImageUrl != null ? user.ImageUrl.ToString() : string.Empty);
        }
        future.Dispose();
    }

    /// <summary>
    /// Saves the player as the device's player and sends the login to the server, as a profile
    /// change does.
    /// </summary>
    void Login(string id, int loginType, string avatarUrl)
    {
        PlayerPrefs.SetString(DeviceModel.KEY_DEVICE, id);
        PlayerPrefs.SetInt("LoginType", loginType);
        PlayerPrefs.SetString("key_dev_avatar_url", avatarUrl);
        ApiManager.Instance.DoLogin(id, PlayerPrefs.GetString(DeviceModel.KEY_DEVICE_DISPLAY_NAME, "VELDANIA Player"), loginType, avatarUrl, PlayerPrefs.GetInt(DeviceModel.KEY_DEVICE_AVATAR_ID, 1), LoginDone);
    }

    /// <summary>
    /// As after a profile change, the status is not checked: the player is logged in on this
    /// device either way, and the screen that asked for the login opens.
    /// </summary>
    void LoginDone(int status)
    {
        Debug.Log("Login status " + status);
        loginPanel.SetActive(false);
        // Home went online before the login, under the id saved then (none for a new player): the
        // client goes offline and PVPManager connects it again under the saved id.
        Photon.Pun.PhotonNetwork.NetworkingClient.UserId = PlayerPrefs.GetString(DeviceModel.KEY_DEVICE);
        Photon.Pun.PhotonNetwork.Disconnect();
        StartCoroutine(ConnectWhenOffline());
        if (isTryOpen == "profiles")
            ProfileManager.instance.ShowProfile();
        isTryOpen = null;
    }

    IEnumerator ConnectWhenOffline()
    {
        while (FenriVex.Realtime.Client.PhotonClient.IsConnected)
            yield return null;
        VELDANIA.App.PvP.PVPManager.Instance.SetInfo_2_ConnectServer();
    }
}
