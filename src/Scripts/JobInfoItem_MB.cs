/*
 * Holds the prefab-assigned sprite, labels and sliders of a job info entry, and reads the "Data"
 * property as a DJob when OnDataChange runs.
 */
using System;
using UnityEngine;
using ZGC.Common.GVar;
using ZGC.Data.Main;
using ZGC.Data.Base;
using ZGC.Business.Core.Helper;

//职业介绍
public class JobInfoItem_MB : MonoBehaviour{

    public UISprite Job;
    public UILabel Name;
    public UILabel Type;
    public UILabel Counter;
    
    public UISlider AttackPB;
    public UISlider DefensePB;
    public UISlider WitPB;
    public UISlider SpeedPB;
    public UILabel Description;

    void OnDataChange() {
        
        var Data = this.GetProp<DJob>("Data");

    }

}
