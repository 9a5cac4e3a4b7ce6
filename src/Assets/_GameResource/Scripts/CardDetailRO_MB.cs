/*
 * Shows a read-only large card that grows out of a target transform. On creation the card is
 * placed at the target at scale zero, and Start snaps it to its parent's origin at full scale.
 * Close_Click runs the optional CloseMethod, tweens the card back to the target and down to zero
 * over 0.25 s, then removes the popup. When CloseMethod is set, every child collider of the card
 * is disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 脚本缩写：CardDetailRO_MB
/// </summary>
public class CardDetailRO_MB : MonoBehaviour
{
    GamePRFCreator _CardLargeCreator;

    void Awake()
    {
        _CardLargeCreator = this.GetCrtr("CardDetailROCardLarge");
    }

    void Start()
    {
        _CardLargeCreator.Get().transform.localPosition = Vector3.zero;
        _CardLargeCreator.Get().transform.localScale = GameSetting.AnimVect_1;
    }

    void OnCardDetailROCardLargeCreate(GameObject go)
    {
        // Only x and y come from the target; the card keeps its own z, so its depth is unchanged.
        go.transform.position = new Vector3(this.GetTargetPos().x, this.GetTargetPos().y, go.transform.position.z);
        go.transform.localScale = GameSetting.AnimVect_0;
        go.SetProp("Data", this.GetProp("Data"));

        var CloseMethod = this.GetProp<Action>("CloseMethod");
        if (CloseMethod != null)
        {
            foreach (var Collider in go.GetComponentsInChildren<BoxCollider>())
                Collider.enabled = false;
        }
    }

    IEnumerator Close_Click()
    {
        var CloseMethod = this.GetProp<Action>("CloseMethod");
        if (CloseMethod != null)
            CloseMethod();
        _CardLargeCreator.Get().MoveTo("x", this.GetTargetPos().x, "y", this.GetTargetPos().y, "islocal", false, "time", 0.25f);
        _CardLargeCreator.Get().ScaleTo("scale", GameSetting.AnimVect_0, "time", 0.25f);
        yield return new WaitForSeconds(0.25f);
        this.GetCrtr("CardDetailRO").RemoveAll();
    }

    Vector3 GetTargetPos()
    {
        var Obj = this.GetProp<Transform>("TargetTransform");
        // Without a TargetTransform, the card opens from and closes to the world origin.
        if (Obj == null)
            return Vector3.zero;
        var Vector = Camera.main.WorldToViewportPoint(Camera.main.ViewportToWorldPoint(Obj.position));
        return new Vector3(Vector.x, Vector.y);
    }
}
