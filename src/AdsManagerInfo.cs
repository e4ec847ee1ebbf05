/*
 * Bridges the game to a native Android ad layer and reads remote switches from a server. On Awake
 * the object persists across scenes and starts a coroutine that posts to the server and copies the
 * returned status flags into Const. When ads are enabled it also registers an ExActivityListener
 * with the current activity and sends INIT. Outgoing commands are string dictionaries serialized
 * to JSON and passed to the activity's receiveUnityMessage; replies come back through the listener
 * into ReceiveJavaMessage, which runs the one pending callback stored by the last request.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;
using System;

//广告管理
public class AdsManagerInfo : MonoBehaviour
{
    /// <summary>
    /// 是否有广告
    /// </summary>
    bool hasAd = true;
    /// <summary>
    /// 实例
    /// </summary>
    static AdsManagerInfo managerInfo;

    /// <summary>
    /// Set in Awake to the instance that woke last; ExActivityListener reaches the manager only
    /// through it, so a reply arriving before Awake would find it null.
    /// </summary>
    public static AdsManagerInfo Instance { get; set; }

    private AndroidJavaClass jc;
    /// <summary>
    /// The current Android activity that every outgoing message is called on; it is only set when
    /// hasAd is true.
    /// </summary>
    private AndroidJavaObject jo;

    string command;
    string receiveInfo;
    bool ishit;

    /// <summary>
    /// Holds one pending callback at a time: each request method replaces it, and
    /// ReceiveVideoReward runs it once and then clears it.
    /// </summary>
    private event Action onRewardedSuccessful;


    /// <summary>
    /// Guards INIT so it is sent at most once; sendID also sets it, which stops any later INIT.
    /// </summary>
    bool hasInit;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        // Started before the hasAd check, so the remote flags are fetched even when ads are
        // disabled.
        StartCoroutine("RequestServer");

        if (!hasAd)
            return;
        jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // The listener is registered before INIT is sent so native replies have a route back into
        // Unity.
        jo.Call("setListener", new ExActivityListener());

        // If this call sends INIT, the checkInit at the end of RequestServer returns early, so the
        // exit flag sent is whatever Const.forceToExit holds at Awake time.
        checkInit();
    }

    public IEnumerator RequestServer()
    {
        WWWForm form = new WWWForm();
        form.AddField("gameid", 1027);
        form.AddField("platid", 1117);
        form.AddField("versionnumber", 1100);
        WWW www = new WWW("https://game.lorvano.com/s/SwitchingState.aspx", form);
        yield return www;
        // Const flags change only on a successful request; on error they keep their current
        // values, and checkInit still runs afterwards.
        if (string.IsNullOrEmpty(www.error))
        {
            string strsend = www.text;
            Debug.Log("===================" + strsend);

            // The body is first deserialized as a JSON string whose text is itself JSON, then
            // parsed by LitJson; a body that is a plain JSON object would make the string cast
            // throw.
            JsonData item = JsonMapper.ToObject((string)JsonConvert.DeserializeObject(strsend));
            // status arrives as a string, so it is cast and converted; only a value of 1 turns ads
            // on and lets the entries under data be read.
            if (item.ContainsKey("status") && Convert.ToInt32((string)item["status"]) == 1)
            {
                Const.adShow = true;
                if (item.ContainsKey("data"))
                {
                    // data is serialized again and reparsed into standalone JsonData; each key is
                    // optional, and a missing key leaves its Const flag untouched.
                    JsonData cell = JsonMapper.ToObject(item["data"].ToJson());
                    if (cell.ContainsKey("1002"))
                    {
                        Const.permanent_banner = Convert.ToInt32((string)cell["1002"]["status"]) == 1;
                    }

                    if (cell.ContainsKey("1011"))
                    {
                        if (Convert.ToInt32((string)cell["1011"]["status"]) == 1)
                        {
                            Const.forceToExit = true;
                        }
                        else
                        {
                            Const.forceToExit = false;
                        }
                    }

                    if (cell.ContainsKey("1014"))
                    {
                        if (Convert.ToInt32((string)cell["1014"]["status"]) == 1)
                        {
                            Const.autoVedio = true;
                        }
                        else
                        {
                            Const.autoVedio = false;
                        }
                    }
                }
            }
        }
        else
        {
            Debug.Log(www.error);
        }
        checkInit();
    }

    /// <summary>
    /// The exit field carries Const.forceToExit to the native side as the text "1" or "0".
    /// </summary>
    void checkInit()
    {
        Debug.Log("==================================checkInit " + hasInit.ToString());
        if (hasInit)
            return;
        hasInit = true;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("cmd", INIT_CMD.INIT.ToString());
        dic.Add("exit", Const.forceToExit ? "1" : "0");
        sendToNative(dic);
    }

    /// <summary>
    /// Sends SENDID and marks initialisation done, so any later checkInit does nothing.
    /// </summary>
    public void sendID()
    {
        print("调用sendID");
        hasInit = true;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("cmd", INIT_CMD.SENDID.ToString());
        sendToNative(dic);
    }


    private void OnEnable()
    {
    }


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Unity reports the Android back key as Escape, so pressing back quits the app.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// 播放视屏
    /// </summary>
    /// <param name="onSuccessful">OnSuccessful.成功回调</param>
    public void PlayAdsVideo(System.Action onSuccessful)
    {
        // Overwrites any callback still pending from an earlier request; only the most recent one
        // can run.
        onRewardedSuccessful = onSuccessful;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("cmd", ADS_PLAY_CMD.PLAY_VIDEO.ToString());
        sendToNative(dic);
    }
    public void AddInsertScreenAds(System.Action onSuccessful)
    {
        onRewardedSuccessful = onSuccessful;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("cmd", ADS_PLAY_CMD.ADD_INSERTSCREEN.ToString());
        sendToNative(dic);
    }

    public void ShowBanner(System.Action onSuccessful)
    {
        // Banner commands also replace the pending callback, but ReceiveJavaMessage runs it only
        // on a video or interstitial success reply.
        onRewardedSuccessful = onSuccessful;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("cmd", ADS_PLAY_CMD.SHOWBAMNNER.ToString());
        sendToNative(dic);
    }

    public void HideBanner(System.Action onSuccessful)
    {
        onRewardedSuccessful = onSuccessful;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("cmd", ADS_PLAY_CMD.HIDEBAMNNER.ToString());
        sendToNative(dic);
    }

    /// <summary>
    /// 发送消息
    /// </summary>
    /// <param name="dic"></param>
    private void sendToNative(Dictionary<string, string> dic)
    {
        // With ads enabled the command goes to native as JSON. Without them only PLAY_VIDEO is
        // answered, with a fake success reply, so the reward callback runs before PlayAdsVideo
        // returns; every other command is dropped.
        if (hasAd)
        {
            string ss = JsonConvert.SerializeObject(dic);
            Debug.Log("==================================sendToNative " + ss);
            jo.Call("receiveUnityMessage", ss);
        }
        else
        {
            string cmd;
            if (dic.TryGetValue("cmd", out cmd))
            {
                if (cmd == ADS_PLAY_CMD.PLAY_VIDEO.ToString())
                {
                    Dictionary<string, string> redic = new Dictionary<string, string>();
                    redic.Add("cmd", ADS_PLAY_CMD.PLAY_ADS_SUCCESS.ToString());
                    redic.Add(Const.FLAG, Const.FLAG_TRUE);
                    ReceiveJavaMessage(JsonConvert.SerializeObject(redic));
                }
            }
        }
    }

    /// <summary>
    /// Clearing after the call means a duplicate success reply does not grant the reward twice.
    /// </summary>
    private void ReceiveVideoReward()
    {
        if (onRewardedSuccessful != null)
        {
            onRewardedSuccessful();
        }
        onRewardedSuccessful = null;
    }

    /// <summary>
    /// 返回调用
    /// </summary>
    /// <param name="mes"></param>
    public void ReceiveJavaMessage(string mes)
    {
        //解析
        Dictionary<string, string> itemDic = JsonConvert.DeserializeObject<Dictionary<string, string>>(mes);
        // DeserializeObject gives null for input such as empty text; that case is logged and
        // ignored.
        if (itemDic == null)
        {
            Debug.Log("======================ReceiveJavaMessage erro " + mes);
            return;
        }
        string cmd;
        if (itemDic.TryGetValue("cmd", out cmd))
        {
            // cmd must be numeric text; otherwise int.Parse throws FormatException and the
            // dictionary is left uncleared.
            int cmdid = int.Parse(cmd);
            string flag;
            switch (cmdid)
            {
                case ADS_PLAY_CMD.PLAY_ADS_SUCCESS:
                    {
                        // flag stays null when the key is missing, which fails the comparison, so
                        // no reward runs.
                        itemDic.TryGetValue(Const.FLAG, out flag);
                        if (flag == Const.FLAG_TRUE)
                        {
                            ReceiveVideoReward();
                        }
                    }
                    break;
                case ADS_PLAY_CMD.INSERTSCREEN_SUCCESS:
                    {
                        itemDic.TryGetValue(Const.FLAG, out flag);
                        if (flag == Const.FLAG_TRUE)
                        {
                            ReceiveVideoReward();
                        }
                    }
                    break;
            }
        }
        itemDic.Clear();
    }
}

//监控广告状态信息
public class ExActivityListener : AndroidJavaProxy
{
    /// <summary>
    /// Binds to a Java interface by name; the native side calls sendToUnity with a JSON reply,
    /// which is passed on unchanged.
    /// </summary>
    public ExActivityListener() : base("com.quaterel.hpswz.ExActivityListener") { }
    public void sendToUnity(string ss)
    {
        Debug.Log("==============" + ss);
        AdsManagerInfo.Instance.ReceiveJavaMessage(ss);
    }
}
