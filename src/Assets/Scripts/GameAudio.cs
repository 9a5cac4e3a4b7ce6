using UnityEngine;

/// <summary>
/// 遊戲音效：保存音樂與音效的開關與正在播放的曲目（本機沒有聲音裝置，不發聲）
/// </summary>
public class GameAudio
{
    public static readonly GameAudio Instance = new GameAudio();

    private bool _AllowPlayMusic = true;
    private string _Music;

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
