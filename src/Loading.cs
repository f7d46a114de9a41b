using VELDANIA;
using VELDANIA.Api.LeaderBoard;
using VELDANIA.Common.Utils;
using FenriVex.Realtime.Client;
using static FenriVex.Realtime.Client.PhotonClient;
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour, IPvPCallbacks, IPvPFriends
{
    AsyncOperation _asyn;

    public Transform loadingBar;
    public Transform loadingGameobject;
    public static string TargetSceneName = string.Empty;
    public List<Sprite> tips_sprite;
    public SpriteRenderer loading_sprite;
    public Text txt_tips;
    bool is_OtherLoadingDone = false;

    public Transform tr_myInfo, tr_oppinfo;

    Text my_loading_process_txt, other_loading_process_txt;
    const int maxPercentFakeLoading = 90;
    const float timeFakeLoading = 3;

    public GameObject toastUI;

    PlayerInfoUI myinfo;
    PlayerInfoUI oppinfo;
    public Transform tr_canvas;

    private void Awake()
    {
        if(StaticVariable.playmode == PlayMode.PVP_MODE)
        {
            PhotonClientApi.AddCallbackTarget(this);
            my_loading_process_txt = tr_myInfo.GetChild(3).GetComponent<Text>();
            other_loading_process_txt = tr_oppinfo.GetChild(3).GetComponent<Text>();
            SetUIPlayerInfo(tr_myInfo, VELDANIAPlayer.PlayerData);
            SetUIPlayerInfo(tr_oppinfo, VELDANIAPlayer.Opponent);
            StartCoroutine(coroutineFakeLoading());
            PhotonClientApi.SendInfoArena();
        } 
        if (StaticVariable.playmode == PlayMode.ARENA)
        {
            PhotonClientApi.AddCallbackTarget(this);
            GetUIData();
            StartCoroutine(coroutineFakeLoading());
            SetUIinfoArena();
            SetInfoPlayerArena(myinfo, VELDANIAPlayer.PlayerData);
            SetInfoPlayerArena(oppinfo, VELDANIAPlayer.Opponent);
            PhotonClientApi.SendInfoArena();
        }
    }

    private void SetUIinfoArena()
    {
        infoUIArena.img_arena.sprite = VELDANIA.UIHome.ArenaManager.spriteArena;
        infoUIArena.img_level.sprite = VELDANIA.UIHome.ArenaManager.spriteLevelArena;
        infoUIArena.txt_arena.SetString(DataXMl.GladiatorData.GetData().arenas[VELDANIAPlayer.PlayerData.Battle.arena_index].name);
        infoUIArena.txt_level.SetString($"ROUND {VELDANIAPlayer.PlayerData.Battle.arena_level + 1}");
    }
    private void SetInfoPlayerArena(PlayerInfoUI playerui, VELDANIAPlayer playerdata)
    {
        if (!string.IsNullOrEmpty(playerdata.AvatarUrl))
            ApiManager.Instance.GetSpriteFromURL(playerdata.AvatarUrl, (result) =>
            {
                playerui.img_avatar.sprite = result;
            });
        else
            playerui.img_avatar.sprite = SpriteVELDANIAManager.instance.spriteAvatar[playerdata.AvatarId];

        playerui.txt_name.SetString(playerdata.Nick);
        playerui.img_mainship.sprite = SpriteVELDANIAManager.instance.spriteMainShip[playerdata.MainShip];
        playerui.img_tinyship.sprite = SpriteVELDANIAManager.instance.spriteTinyShip[playerdata.TinyShip];
        playerui.img_item.sprite = SpriteVELDANIAManager.instance.spriteSupportItem[playerdata.Battle.arena_supportitem];
    }
    InfoUIArena infoUIArena;
    public class InfoUIArena
    {
        public Image img_arena;
        public Image img_level;
        public Text txt_arena;
        public Text txt_level;
    }
    private void GetUIData()
    {
        infoUIArena = new InfoUIArena();
        myinfo = new PlayerInfoUI();
        oppinfo = new PlayerInfoUI();

        Transform tr_InfoArena = TransformUtils.GetTransformRecursive(tr_canvas, "arenaInfo");
        Transform tr_Myinf = TransformUtils.GetTransformRecursive(tr_canvas, "myInfo");
        Transform tr_Oppinf = TransformUtils.GetTransformRecursive(tr_canvas, "oppInfo");
        infoUIArena.txt_arena  = TransformUtils.GetTransformRecursive(tr_InfoArena, "txt_arena").GetComponent<Text>();
        infoUIArena.txt_level  = TransformUtils.GetTransformRecursive(tr_InfoArena, "txt_level").GetComponent<Text>();
        infoUIArena.img_arena  = TransformUtils.GetTransformRecursive(tr_InfoArena, "img_arena").GetComponent<Image>();
        infoUIArena.img_level  = TransformUtils.GetTransformRecursive(tr_InfoArena, "img_level").GetComponent<Image>();
        myinfo.txt_name        = TransformUtils.GetTransformRecursive(tr_Myinf, "txt_name").GetComponent<Text>();
        myinfo.img_avatar      = TransformUtils.GetTransformRecursive(tr_Myinf, "img_avatar").GetComponent<Image>();
        myinfo.img_mainship    = TransformUtils.GetTransformRecursive(tr_Myinf, "img_mainship").GetComponent<Image>();
        myinfo.img_tinyship    = TransformUtils.GetTransformRecursive(tr_Myinf, "img_tinyship").GetComponent<Image>();
        myinfo.img_item        = TransformUtils.GetTransformRecursive(tr_Myinf, "img_item").GetComponent<Image>();
        myinfo.txt_loading     = TransformUtils.GetTransformRecursive(tr_Myinf, "txt_loading").GetComponent<Text>();
        oppinfo.txt_name       = TransformUtils.GetTransformRecursive(tr_Oppinf, "txt_name").GetComponent<Text>();
        oppinfo.img_avatar     = TransformUtils.GetTransformRecursive(tr_Oppinf, "img_avatar").GetComponent<Image>();
        oppinfo.img_mainship   = TransformUtils.GetTransformRecursive(tr_Oppinf, "img_mainship").GetComponent<Image>();
        oppinfo.img_tinyship   = TransformUtils.GetTransformRecursive(tr_Oppinf, "img_tinyship").GetComponent<Image>();
        oppinfo.img_item       = TransformUtils.GetTransformRecursive(tr_Oppinf, "img_item").GetComponent<Image>();
        oppinfo.txt_loading    = TransformUtils.GetTransformRecursive(tr_Oppinf, "txt_loading").GetComponent<Text>();

        my_loading_process_txt = myinfo.txt_loading;
        other_loading_process_txt = oppinfo.txt_loading;
    }
    private void OnDestroy()
    {
    }
    IEnumerator BackToHome()
    {
        Text txtToastNotify = null;
        txtToastNotify.SetText(LocalizeUtils.Instance.GetLocalizedValue("pvp_title_opponent_has_left"), toastUI.transform, "txtToastNotify");
        toastUI.SetActive(true);
        PhotonClientApi.LeaveGameOnGameServer();
        yield return new WaitForSeconds(2);
        PhotonClientApi.RemoveCallbackTarget(this);
        VELDANIAPlayer.Reset(VELDANIAPlayer.PlayerData);
        VELDANIAPlayer.Reset(VELDANIAPlayer.Opponent);
        StaticVariable.playmode = PlayMode.CAMPAIGN_NORMAL;
        StaticFuntion.LoadSceneName("Home");
    }
    IEnumerator coroutineFakeLoading()
    {
        int maxSegment = 10;
        int segmentLength = maxPercentFakeLoading / maxSegment;
        float delaySendData = timeFakeLoading / maxSegment;
        int[] fakeValue = new int[maxSegment];
        for (int i = 0; i < fakeValue.Length; i++)
        {
            fakeValue[i] = Random.Range(segmentLength * i, segmentLength * (i + 1));
            PhotonClientApi.SendBattleLoadingInfo(fakeValue[i]);
            my_loading_process_txt.SetString($"{fakeValue[i]}%");

            yield return new WaitForSeconds(delaySendData);
        }
        int lastValue = Random.Range(fakeValue[fakeValue.Length - 1], 100);
        PhotonClientApi.SendBattleLoadingInfo(lastValue);
        my_loading_process_txt.SetString($"{lastValue}%");
        yield return new WaitForSeconds(delaySendData);
        StartCoroutine(StartLoading());
    }
    void Start()
	{
        AudioListener.pause = false;
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02F;
	    StaticVariable.Requested_RewardVideo = false;
	    StaticVariable.Requested_Interstitial = false;
	    StaticVariable.isPause = false;

        DeSpawnDontDestroyGameobject();
        if (StaticVariable.playmode == PlayMode.PVP_MODE || StaticVariable.playmode == PlayMode.ARENA) return;
        ResizeLoadingSprites();
        if (string.IsNullOrEmpty(TargetSceneName))
        {
            txt_tips.gameObject.SetActive(false);
            this.SetFpsIOS();
            AudioManager.instance.PlaySound(AudioConfig.bgHome);
        }
        else
        {
            GetComponent<Animator>().speed = 0.5f;
            int rd = Random.Range(0, tips_sprite.Count);
            loading_sprite.sprite = tips_sprite[rd];
            switch (rd)
            {
                case 0:
                    LocalizeString.SetLocalizeStringByKey("dialog_tips_daily_gift", txt_tips, true);
                    break;
                case 1:
                    LocalizeString.SetLocalizeStringByKey("dialog_tips_online_reward", txt_tips, true);
                    break;
                case 2:
                    LocalizeString.SetLocalizeStringByKey("dialog_tips_shop", txt_tips, true);
                    break;
                case 3:
                    LocalizeString.SetLocalizeStringByKey("dialog_tips_spinner", txt_tips, true);
                    break;
                case 4:
                    LocalizeString.SetLocalizeStringByKey("dialog_tips_upgrade", txt_tips, true);
                    break;
                case 5:
                    LocalizeString.SetLocalizeStringByKey("dialog_tips_task", txt_tips, true);
                    break;
                case 6:
                    LocalizeString.SetLocalizeStringByKey("dialog_tips_item_support", txt_tips, true);
                    break;
            }
        }

    }
    void SetUIPlayerInfo(Transform containUI, VELDANIAPlayer player)
    {
        Image UI_avatar = containUI.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>();
        Text UI_id_name = containUI.GetChild(2).GetComponent<Text>();
        Image UI_mainship = containUI.GetChild(4).GetChild(0).GetComponent<Image>();
        Image UI_tinyship = containUI.GetChild(5).GetChild(0).GetComponent<Image>();
        Image UI_tinyship_item = containUI.GetChild(5).GetChild(1).GetComponent<Image>();

        if (!string.IsNullOrEmpty(player.AvatarUrl))
            ApiManager.Instance.GetSpriteFromURL(player.AvatarUrl, (result) =>
            {
                UI_avatar.sprite = result;
            });
        else
            UI_avatar.sprite = SpriteVELDANIAManager.instance.spriteAvatar[player.AvatarId];

        UI_id_name.SetString(player.Nick);
        UI_mainship.sprite = SpriteVELDANIAManager.instance.spriteMainShip[player.MainShip];
        UI_tinyship.sprite = SpriteVELDANIAManager.instance.spriteTinyShip[player.TinyShip];
        UI_tinyship_item.sprite = SpriteVELDANIAManager.instance.spriteTinyShip[player.TinyShip];
    }
    void SetFpsIOS()
    {
#if !UNITY_EDITOR
		Application.targetFrameRate = 100;
#endif
	}

    public void EventTriggerLoading()
    {
        StartCoroutine(StartLoading());
    }
    void SetDefResoluiton()
    {
        float aspect = Camera.main.aspect;
        if(PlayerPrefs.GetInt("QualityGraphic") == 0)
        {
            PlayerPrefs.SetInt("QualityGraphic",2);
        }
        switch (PlayerPrefs.GetInt("QualityGraphic"))
        {
            case 1:
                if (Screen.width > 540)
                {
                    Screen.SetResolution(540, Mathf.RoundToInt(540f / aspect), true);
                }
                else
                {
                    Screen.SetResolution(Screen.width, Screen.height, true);
                }
                break;
            case 2:
                if (Screen.width > 635.2941f)
                {
                    Screen.SetResolution(Mathf.RoundToInt(635.2941f), Mathf.RoundToInt(635.2941f / aspect), true);
                }
                else
                {
                    Screen.SetResolution(Screen.width, Screen.height, true);
                }
                break;
            case 3:
                Screen.SetResolution(1080, Mathf.RoundToInt(1080f / aspect), true);
                break;
            default:
                break;
        }
    }
    void ResizeLoadingSprites()
    {
        float width = 0;
        float height = 0;
        width = loadingGameobject.GetComponent<SpriteRenderer>().sprite.bounds.size.x / 2;
        height = loadingGameobject.GetComponent<SpriteRenderer>().sprite.bounds.size.y / 2;
        if (width / height > Camera.main.aspect)
        {
            loadingGameobject.localScale = new Vector3(Camera.main.orthographicSize / height, Camera.main.orthographicSize / height, 1);
        }
        else
        {
            loadingGameobject.localScale = new Vector3(Camera.main.orthographicSize * Camera.main.aspect / width, Camera.main.orthographicSize * Camera.main.aspect / width, 1);
        }
    }
    IEnumerator StartLoading()
    {
        bool is_waitingOther = false;
        if (!string.IsNullOrEmpty(TargetSceneName))
        {
            _asyn = SceneManager.LoadSceneAsync(TargetSceneName);
            if (StaticVariable.playmode == PlayMode.PVP_MODE || StaticVariable.playmode == PlayMode.ARENA)
            {
                Debug.Log("pvpppppppppppppp mode");
                _asyn.allowSceneActivation = false;
                while (!_asyn.isDone)
                {
                    if (_asyn.progress >= 0.9f)
                    {

                        if (!is_waitingOther)
                        {
                            is_waitingOther = true;
                            PhotonClientApi.SendBattleLoadingInfo(100);
                            Debug.Log("send battle loading");
                        }

                        if (is_OtherLoadingDone)
                        {
                            my_loading_process_txt.SetString($"{100}%");
                            other_loading_process_txt.SetString($"{100}%");
                            yield return new WaitForSeconds(0.3f);
                            PhotonClientApi.RemoveCallbackTarget(this);
                            _asyn.allowSceneActivation = true;
                        }
                        else
                        {
                            my_loading_process_txt.SetString($"{100}%");
                        }
                    }
                    yield return null;
                }
            }
        }
        else
            if (GameConfig.bOnboardingOn)
        {
            if (PlayerPrefs.GetInt("OnboardingComplete", 0) == 0)
            {
                StaticVariable.TestMainShip = -1;
                StaticVariable.TestTinyShip = -1;
                PlayerPrefs.SetInt("SelectedMainShip", 1);
                StaticVariable.playmode = PlayMode.ONBOARDING;
                _asyn = SceneManager.LoadSceneAsync("Onboarding");
            }
            else
            {
                _asyn = SceneManager.LoadSceneAsync("Home");
            }
        }
        else
        {
            _asyn = SceneManager.LoadSceneAsync("Home");
        }

        yield return null;
    }
    void DeSpawnDontDestroyGameobject()
    {
        GameObject[] taggedGameObjectsEBullet = GameObject.FindGameObjectsWithTag("bullet_enemy");
        for (int i = 0; i < taggedGameObjectsEBullet.Length; i++)
        {
            SimplePool.Despawn(taggedGameObjectsEBullet[i]);
        }
        GameObject[] taggedGameObjectsPBullet = GameObject.FindGameObjectsWithTag("bullet_player");
        for (int k = 0; k < taggedGameObjectsPBullet.Length; k++)
        {
            SimplePool.Despawn(taggedGameObjectsPBullet[k]);
        }

        GameObject[] taggedGameObjectsEnemy = GameObject.FindGameObjectsWithTag("enemy");
        for (int i = 0; i < taggedGameObjectsEnemy.Length; i++)
        {
            SimplePool.Despawn(taggedGameObjectsEnemy[i]);
        }

        GameObject[] taggedGameObjectsExplosion = GameObject.FindGameObjectsWithTag("Explosion");
        for (int i = 0; i < taggedGameObjectsExplosion.Length; i++)
        {
            SimplePool.Despawn(taggedGameObjectsExplosion[i]);
        }

        GameObject[] taggedGameObjectsCoin = GameObject.FindGameObjectsWithTag("coin");
        for (int i = 0; i < taggedGameObjectsCoin.Length; i++)
        {
            SimplePool.Despawn(taggedGameObjectsCoin[i]);
        }

        GameObject[] taggedGameObjectsHomeEffect = GameObject.FindGameObjectsWithTag("EffectHome");
        for (int i = 0; i < taggedGameObjectsHomeEffect.Length; i++)
        {
            SimplePool.Despawn(taggedGameObjectsHomeEffect[i]);
        }
    }

    public void OnBattleReplay()
    {

    }

    public void OnBattleUpdatedData()
    {
        
    }

    public void OnBattleGotInvitation()
    {
        
    }

    public void OnBattleCreatedRoomFailed(short returnCode, string message)
    {
        
    }

    public void OnBattleJoinedRoom()
    {
        
    }

    public void OnBattleLoading(int percent)
    {
        if (percent == 100) { is_OtherLoadingDone = true; Debug.Log("pvpbattle loading done " + is_OtherLoadingDone); }
        if(percent != 100)
            other_loading_process_txt.SetString($"{percent}%");
    }

    public void OnConnected()
    {
        
    }

    public void OnBattleFinished()
    {
        
    }

    public void OnWillStartBattle()
    {
        
    }

    public void OnPlayerLeftRoom()
    {
        StaticFuntion.SetGold(VELDANIAPlayer.PlayerData.Battle.golds);
        StaticFuntion.SetGem(VELDANIAPlayer.PlayerData.Battle.gems);
        StopAllCoroutines();
        StartCoroutine(BackToHome());
        return;
    }

    public void OnBattleJoinedRoomFailed()
    {
        
    }

    public void OnJoinedLobby()
    {
        
    }

    public void OnReceiveArenaInfo()
    {
        if (StaticVariable.playmode == PlayMode.ARENA)
        {
            SetInfoPlayerArena(oppinfo, VELDANIAPlayer.Opponent);
        }
        if (StaticVariable.playmode == PlayMode.PVP_MODE)
        {
            SetUIPlayerInfo(tr_oppinfo, VELDANIAPlayer.Opponent);
        }
    }

    public void OnFriendListUpdate(List<FriendInfo> friendList)
    {
        
    }

    public void OnConnectionNetwork(bool tillConnected)
    {
        if(!tillConnected)
        {
            StopAllCoroutines();
            StartCoroutine(BackToHome());
            return;
        }
    }
    public class PlayerInfoUI
    {
        public Text txt_name;
        public Image img_avatar;
        public Image img_mainship;
        public Image img_tinyship;
        public Image img_item;
        public Text txt_loading;
    }
}
