/*
 * Starting 10 seconds after Start and then every 10 seconds, this unloads unused assets and runs a
 * full garbage collection.
 */
using UnityEngine;

public sealed class GameGCCollect : MonoBehaviour
{
    private const float GC_COLLECT_TIME = 10f;
    private const float GC_COLLECT_RATE = 10f;

    private const string GC_COLLECT = "GCCollect";

    void Start()
    {
        // Any schedule already registered on this behaviour is cancelled before the new one is
        // added.
        CancelInvoke(GC_COLLECT);
        InvokeRepeating(GC_COLLECT, GC_COLLECT_TIME, GC_COLLECT_RATE);
    }

    void GCCollect()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
