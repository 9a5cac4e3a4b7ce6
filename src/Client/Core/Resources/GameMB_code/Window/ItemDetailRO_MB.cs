/*
 * Read-only item detail: one large item display starts at the source transform, is placed at the
 * center at full scale, and on Close_Click shrinks back toward the source over 0.25 s before the
 * "ItemDetailRO" creator's objects are removed. The creator is fetched once in Awake and reused by
 * Start, the create callback and Close_Click.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Require PRF_ : ItemDetailRO
/// </summary>
public class ItemDetailRO_MB : MonoBehaviour
{
    //Prefabs
    GamePRFCreator _ItemLargeCreator;

    #region Awake
    void Awake()
    {
        _ItemLargeCreator = this.GetCrtr("ItemDetailROItemLarge");
    }
    #endregion
    #region Start
    void Start()
    {
        _ItemLargeCreator.Get().transform.localPosition = Vector3.zero;
        _ItemLargeCreator.Get().transform.localScale = GameSetting.AnimVect_1;     
    }
    #endregion

    #region OnXXCreate
    void OnItemDetailROItemLargeCreate(GameObject go)
    {
        // Starts at the source position with zero scale; only x and y come from GetTargetPos, and
        // the item keeps its own z.
        go.transform.position = new Vector3(GetTargetPos().x, GetTargetPos().y, go.transform.position.z);
        go.transform.localScale = GameSetting.AnimVect_0;
        go.SetProp("Data", this.GetProp("Data"));

        System.Action closeMethod = this.GetProp<System.Action>("CloseMethod");
        if (closeMethod != null)
        {
            // When a CloseMethod is supplied, every BoxCollider in the item is disabled so it
            // takes no clicks.
            foreach (BoxCollider bxc in go.GetComponentsInChildren<BoxCollider>())
            {
                bxc.enabled = false;
            }
        }
    }
    #endregion
    #region
    IEnumerator Close_Click()
    {
        System.Action closeMethod = this.GetProp<System.Action>("CloseMethod");
        if (closeMethod != null)
        {
            // The callback runs before the closing animation, not after removal.
            closeMethod();
        }

        GSTweenExtends.MoveTo(_ItemLargeCreator.Get(), "x", GetTargetPos().x, "y", GetTargetPos().y, "islocal", false, "time", 0.25f);
        GSTweenExtends.ScaleTo(_ItemLargeCreator.Get(), "scale", GameSetting.AnimVect_0, "time", 0.25f);
        yield return new WaitForSeconds(0.25f);

        this.GetCrtr("ItemDetailRO").RemoveAll();
    }
    #endregion

    #region Private Methods
    Vector3 GetTargetPos()
    {
        Transform target = this.GetProp<Transform>("TargetTransform");
        if(target == null)
            return Vector3.zero;

        var pos = Camera.main.WorldToViewportPoint(Camera.main.ViewportToWorldPoint(target.position));

        return new Vector3(pos.x, pos.y);
    }
    #endregion
}
