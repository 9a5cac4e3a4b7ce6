using System;
using UnityEngine;

/// <summary>
/// 與 Android 裝置 SDK 的橋接。離開 Android 時沒有裝置：平台為遊戲自己的 "Gameseed"，
/// 登入資料為空，付款不做任何事（未付款），離開對話框視為確認。
/// </summary>
public class GameAndroidSdk
{
    public static readonly GameAndroidSdk Instance = new GameAndroidSdk();

    private const string PLATFORM = "Gameseed";
    private const string QUIT = "退出游戏";

    public void CallAndroidSdk(string method, params object[] args)
    {
        Debug.Log("Android SDK absent: " + method + " " + string.Join(",", args));
    }

    public void CallAndroidSdk(Action callback, string method, params object[] args)
    {
        CallAndroidSdk(method, args);
        callback();
    }

    public T CallAndroidSdk<T>(string method, params object[] args)
    {
        switch (method)
        {
            case "GetPlatformData":
                return (T)(object)PLATFORM;
            case "GetQuitData":
                return (T)(object)QUIT;
            default:
                return default(T);
        }
    }
}
