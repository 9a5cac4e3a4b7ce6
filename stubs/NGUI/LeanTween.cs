// Stand-in for LeanTween: the game starts no LeanTween tween (its tweens run on iTween), so cancel has nothing to stop.
using UnityEngine;

public static class LeanTween
{
    public static void cancel(GameObject gameObject)
    {
    }
}
