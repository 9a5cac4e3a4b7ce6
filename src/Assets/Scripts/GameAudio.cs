/*
 * Keeps the music and sound switches and the last requested music key, and only writes a Debug.Log
 * line. PlayMusic records the key even while music is off, so turning music back on replays it.
 */
using UnityEngine;

/// <summary>
/// 游戏音效：保存音乐与音效的开关与正在播放的曲目（本机没有声音设备，不发声）
/// </summary>
public class GameAudio
{
    public static readonly GameAudio Instance = new GameAudio();

    private bool _AllowPlayMusic = true;
    private string _Music;

    /// <summary>
    /// An auto-property, so sound starts off while music starts on.
    /// </summary>
    public bool AllowPlaySound { get; set; }

    public bool AllowPlayMusic
    {
        get { return _AllowPlayMusic; }
        set
        {
            _AllowPlayMusic = value;
            if (value && _Music != null)
            {
                PlayMusic(_Music);
            }
        }
    }

    public void PlayMusic(string key)
    {
        _Music = key;
        if (_AllowPlayMusic)
        {
            Debug.Log("Music: " + key);
        }
    }

    public void PlaySound(string key)
    {
        if (AllowPlaySound)
        {
            Debug.Log("Sound: " + key);
        }
    }
}
