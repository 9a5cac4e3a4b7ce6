/*
 * Plays a sprite-sheet effect from effect settings and destroys itself once the animation stops.
 * With a Target, it loops while flying to the target over 0.25 s, then ends or switches to a
 * second, non-looping effect named by Key2.
 */
using UnityEngine;

public class BattleEffect_MB : MonoBehaviour {
    
    public UISpriteAnimation Sprite;
    
    void Awake() {
    }

    void Start() {
        string key = this.GetProp<string>("Key1");
        SEffect effect = GameSetting.GetEffectSetting(key);
      
        this.Sprite.GetComponent<UISprite>().atlas = GameResource.GetPrefab<UIAtlas>(effect.AtlasPath); ;
        this.Sprite.namePrefix = effect.NamePrefix;
        this.Sprite.framesPerSecond = this.GetProp<int>("Framerate");
        
        if (this.GetProp<GameObject>("Target") != null) {
            this.Sprite.loop = true;
            Transform targetTrans = this.GetProp<GameObject>("Target").transform;
            // Atan2 takes x first, so the angle is measured from the +y axis. A target straight to
            // the right gives 90, so z = 90. A target straight up gives 0, so z = 180.
            float angle = Mathf.Atan2(targetTrans.localPosition.x - transform.localPosition.x,
                targetTrans.localPosition.y - transform.localPosition.y) * 180f / Mathf.PI;
            this.RotateTo(new { z = Mathf.Abs(angle - 180f), time = 0f });
            this.MoveTo(new {position = targetTrans.localPosition, time = 0.25f, oncomplete = "MoveComplete" });
        } else {
            this.Sprite.loop = false;
        }
    }

    void Update() {
        // Looping keeps the sprite playing during the flight. A non-looping sprite ends and is
        // destroyed here.
        if (!this.Sprite.isPlaying) {
            this.Destroy();
        }
    }

    void MoveComplete() {
        string key = this.GetProp<string>("Key2");
        if (string.IsNullOrEmpty(key)) {
            this.Destroy();
            return;
        }
        this.RotateTo(new { z = 0f, time = 0f });
        this.Sprite.loop = false;

        SEffect effect = GameSetting.GetEffectSetting(key);
        this.Sprite.GetComponent<UISprite>().atlas = GameResource.GetPrefab<UIAtlas>(effect.AtlasPath); ;
        this.Sprite.namePrefix = effect.NamePrefix;
    }
}
