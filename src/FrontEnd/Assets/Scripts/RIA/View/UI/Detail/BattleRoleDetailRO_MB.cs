/*
 * A popup showing a large card above a large item, taken from the CardData and ItemData
 * properties. Start snaps it to its local origin at full scale. Close_Click moves and shrinks it
 * toward the target position over 0.25 s, then removes it.
 */
using UnityEngine;
using System.Collections;

public class BattleRoleDetailRO_MB : MonoBehaviour {

    public GameObject Main;

    void Awake() {
    }

    void Start() {
        this.Main.transform.localPosition = Vector3.zero;
        this.Main.transform.localScale = GameSetting.AnimVect_1;
    }

    void OnBattleRoleDetailROCardLargeCreate(GameObject go) {
        go.transform.localPosition = new Vector3(0f, 120f, 0f);
        go.SetProp("Data", this.GetProp<object>("CardData"));
    }

    void OnBattleRoleDetailROItemLargeCreate(GameObject go) {
        go.transform.localPosition = new Vector3(0f, -120f, 0f);
        go.SetProp("Data", this.GetProp<object>("ItemData"));
    }

    IEnumerator Close_Click() {
        this.Main.MoveTo(new {
            x = this.GetTargetPos().x, y = this.GetTargetPos().y,
            islocal = false, time = 0.25f
        });
        this.Main.ScaleTo(new {
            scale = GameSetting.AnimVect_0, time = 0.25f
        });
        
        yield return new WaitForSeconds(0.25f);

        this.GetCrtr("BattleRoleDetailRO").RemoveAll();
    }

    Vector3 GetTargetPos() {
        Transform targetTrans = this.GetProp<Transform>("TargetTransform");
        if (targetTrans == null) {
            return Vector3.zero;
        } else {
            // The target's world position goes through ViewportToWorldPoint and back through
            // WorldToViewportPoint. Only x and y are kept, and z is zero. With no TargetTransform
            // the popup closes toward the world origin.
            Vector3 viewPoint = Camera.main.WorldToViewportPoint(Camera.main.ViewportToWorldPoint(targetTrans.position));
            
            return new Vector3(viewPoint.x, viewPoint.y);
        }
    }
}
