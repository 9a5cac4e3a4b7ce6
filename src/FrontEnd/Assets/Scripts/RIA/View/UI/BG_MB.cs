/*
 * Shows the outer version number, prefixed with "V ", on wake.
 */
using UnityEngine;

public class BG_MB : MonoBehaviour {

    public UISprite BG2;
    public UILabel Version;

    void Awake() {
        this.Version.text = string.Format("V {0}", GameData.OUTER_VERSION);
    }
}
