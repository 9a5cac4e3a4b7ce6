using System;
using UnityEngine;

/// <summary>
/// 与 Android 设备 SDK 的桥接。离开 Android 时没有设备：平台为游戏自己的 "Gameseed"，
/// 登录数据为空，付款不做任何事（未付款），离开对话框视为确认。
/// </summary>
public class GameAndroidSdk
{
    public static readonly GameAndroidSdk Instance = new GameAndroidSdk();

    private const string QUIT = "退出游戏";

    public void CallAndroidSdk(string method, params object[] args)
    {
        Debug.Log("Android SDK absent: " + method + " " + string.Join(",", args));
    }

    public void CallAndroidSdk(Action callback, string method, params object[] args)
    {
        CallAndroidSdk(method, args);
        // The callback runs at once, so a dialog counts as confirmed.
        callback();
    }

    public T CallAndroidSdk<T>(string method, params object[] args)
    {
        switch (method)
        {
            case "GetPlatformData":
                return (T)(object)GameData.PLATFORM;
            case "GetQuitData":
                return (T)(object)QUIT;
            default:
                // Any other query gets default(T), e.g. null for string.
                return default(T);
        }
    }
}
