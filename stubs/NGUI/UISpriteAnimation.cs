// Stand-in for NGUI 2's UISpriteAnimation: plays a simulated FrameCount frames at framesPerSecond on the frame clock;
// a looping animation plays on, a non-looping one stops (isPlaying turns false). No sprites change.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    /// <summary>Frames in one simulated run (the atlas frames are not known here).</summary>
    public const int FrameCount = 8;

    public int framesPerSecond = 30;
    public string namePrefix = "";
    public bool loop = true;

    private bool _Playing = true;
    private float _Time;

    public bool isPlaying
    {
        get { return _Playing; }
    }

    private void Update()
    {
        if (!_Playing || framesPerSecond <= 0)
        {
            return;
        }
        _Time += Time.deltaTime;
        if (_Time * framesPerSecond >= FrameCount)
        {
            _Time = 0f;
            _Playing = loop;
        }
    }
}
