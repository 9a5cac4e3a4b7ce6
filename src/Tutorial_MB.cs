using System.Collections.Generic;
using UnityEngine;
using ZGC.Data.Main;

/// <summary>
/// 教学界面：Data 为教学步骤队列，每次 Next 显示下一步的遮罩、高亮与提示，队列结束时移除自己
/// </summary>
public class Tutorial_MB : MonoBehaviour
{
    public UILabel Text;

    private GamePRFCreator _OverlayCreator;
    private GamePRFCreator _HightLightCreator;

    private void Awake()
    {
        _OverlayCreator = this.GetCrtr("TutorialOverlay");
        _HightLightCreator = this.GetCrtr("TutorialHightLight");
    }

    private void OnDataChange()
    {
        // Assigning a queue shows its first step at once. An empty queue removes the tutorial
        // straight away.
        this.Next();
    }

    private void OnSTutorialChange()
    {
        var sTutorial = this.GetProp<STutorial>("STutorial");

        Text.text = sTutorial.Text;

        // 每一步重新生成遮罩与高亮
        _OverlayCreator.RemoveAll();
        _OverlayCreator.Add("Data", sTutorial.Overlay);

        _HightLightCreator.RemoveAll();
        _HightLightCreator.Add("Data", sTutorial.HightLight);
    }

    private void Next()
    {
        var queueSTutorial = this.GetProp<Queue<STutorial>>("Data");
        if (queueSTutorial.Count > 0)
        {
            // Dequeue consumes the step from the queue held in Data, so each Next call advances by
            // one step.
            this.SetProp("STutorial", queueSTutorial.Dequeue());
        }
        else
        {
            this.GetCrtr("Tutorial").RemoveAll();
        }
    }
}
