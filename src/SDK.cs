/*
 * Bridges game code to ad calls in the Android host activity. ShowAD and ShowADVideo refresh the
 * activity reference, then pass the ad type's name to the activity as a Java method name. On the
 * macOS editor, a video request instead reports success at once through ADCallBackCS. Reward and
 * no-reward handlers live in two UnityEvents on one shared component; GetInstence creates that
 * component on demand, and ADCallBackCS fires the handlers and then clears them.
 */
using UnityEngine;
using UnityEngine.Events;

public class SDK : MonoBehaviour
{
    public static AndroidJavaObject currActivity;
    public static bool IsPause;
    public UnityEvent GetReward;//获取到奖励执行的事件
    public UnityEvent NoReward; //未获取奖励执行的事件

    static AndroidJavaClass unityClass = null;
    public static SDK sdk;

    /// <summary>
    /// 声明一个方法让其他对象触发调用广告的方法
    /// </summary>
    public static SDK GetInstence()
    {
        // Awake runs inside AddComponent and already assigns sdk; the new component then gets
        // empty events, and the Android activity is looked up.
        if (sdk==null)
        {
            GameObject go = new GameObject();
            go.name = "SDK";
            sdk = go.AddComponent<SDK>();
            sdk.GetReward = new UnityEvent();
            sdk.NoReward = new UnityEvent();
            GetSdk();
        }

        return sdk;
    }


    private void Awake()
    {
        sdk = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        sdk = this;
    }

    /// <summary>
    /// 初始化unity环境
    /// </summary>
    public static void GetSdk()
    {
        // Only Android does any work here; on other platforms unityClass and currActivity are left
        // as they are, and a failed Java lookup is logged rather than thrown.
        switch (Application.platform)//判断目前unity是运行在什么硬件平台上
        {
            case RuntimePlatform.OSXEditor:
                break;

            case RuntimePlatform.OSXPlayer:
                break;

            case RuntimePlatform.IPhonePlayer:
                break;

            case RuntimePlatform.Android:
                try
                {
                    unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    currActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
                }
                catch (System.Exception ex)
                {
                    Debug.Log(ex);
                }
                break;
        }
    }

    /// <summary>
    /// unity调用java代码
    /// </summary>
    static void JavaCall(string name)
    {
        switch (Application.platform)//判断目前unity是运行在什么硬件平台上
        {

            case RuntimePlatform.OSXEditor:
                // In the macOS editor only the video ad is simulated, and always as a completed
                // view with "1".
                if (name== ADType.AD_Video.ToString())
                {
                    GetInstence().ADCallBackCS("1");
                }
              
                break;

            case RuntimePlatform.OSXPlayer:
                break;

            case RuntimePlatform.IPhonePlayer:
              
                break;

            case RuntimePlatform.Android:
                try
                {
                    // The enum name becomes the Java method name, so renaming an ADType member
                    // changes which activity method is called.
                    currActivity.Call(name);//调用安卓的代码方法
                }
                catch (System.Exception ex)
                {
                    Debug.Log(ex);
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 播放广告
    /// </summary>
    /// <param name="ad"></param>
    public static void ShowAD(ADType ad)
    {
        Debug.Log("广告名称：  " + ad);
        GetSdk();
        JavaCall(ad.ToString());//启动安卓app 打开广告
    }


    /// <summary>
    /// 播放奖励广告
    /// </summary>
    /// <param name="RewardAction">获取到奖励方法</param>
    /// <param name="NoRewardAction">没有获取到奖励方法</param>
    public void ShowADVideo(UnityAction RewardAction, UnityAction NoRewardAction)
    {
        Debug.Log("广告名称：  视频");
        GetSdk();
        try
        {
            // A new request drops the handlers of one whose callback has not arrived, so a callback
            // runs one set.
            GetReward.RemoveAllListeners();
            NoReward.RemoveAllListeners();
            GetReward.AddListener(RewardAction);
            NoReward.AddListener(NoRewardAction);
        }
        catch (System.Exception e)
        {

            Debug.Log(e.Message);
        }

        JavaCall(ADType.AD_Video.ToString());//启动安卓app 打开广告
    }

    /// <summary>
    /// 广告回调方法 
    /// </summary>
    /// <param name="json"></param>
    public void ADCallBackCS(string json)
    {
        // "1" runs the reward handlers and "0" the no-reward handlers; any other string runs
        // neither.
        if (json.Equals("1"))
        {
            GetReward.Invoke();
        }
        else if (json.Equals("0"))
        { //未观看完
            NoReward.Invoke();
        }


        // Both events are emptied after every callback, whatever its value, so each registered
        // pair fires at most once.
        NoReward.RemoveAllListeners();//清空事件
        GetReward.RemoveAllListeners();
       
    }
}
