/*
 * Keeps a chat input's text and its optional leading label in step with the Text and Label
 * properties. When a label is shown, the input text is moved to just right of it and its wrap
 * width is narrowed so the two together stay within 520 units.
 */
using System;
using UnityEngine;

public class ChatInput_MB : MonoBehaviour
{
    private const int LineWidth = 520; //世界里面的正常文本宽度
    public UISprite BG;
    public UILabel InputContent;
    public UILabel InputLabel;

    private void OnTextChange()
    {
        this.GetComponent<UIInput>().text = this.GetProp<string>("Text");
    }

    private void OnLabelChange()
    {
        InputLabel.text = this.GetProp<string>("Label");
        bool hasLabel = !string.IsNullOrEmpty(InputLabel.text);
        InputLabel.SetActive(hasLabel);
        if (hasLabel)
        {
            // The collider is as wide as the label and 2.5 units tall, centred half its width to
            // the right of the label origin.
            InputLabel.GetComponent<BoxCollider>().size = new Vector3(InputLabel.relativeSize.x, 2.5f);
            InputLabel.GetComponent<BoxCollider>().center = new Vector3(InputLabel.relativeSize.x / 2, 0);
            // The input starts where the label ends: label width times scale, plus label x. For
            // example, a label at x 10 rendering 90 wide puts the input at 100 with lineWidth 420.
            InputContent.transform.localPosition = new Vector3(InputLabel.relativeSize.x * InputLabel.transform.localScale.x + InputLabel.transform.localPosition.x, InputContent.transform.localPosition.y);
            InputContent.lineWidth = LineWidth - Convert.ToInt32(InputContent.transform.localPosition.x);
        }
        else
        {
            InputContent.transform.localPosition = new Vector3(10, 0);
            InputContent.lineWidth = LineWidth;
        }
    }

    private void InputLabel_Click()
    {
        // Clears the Label property, which is the empty case that OnLabelChange treats as having
        // no label.
        this.SetProp("Label", string.Empty);
    }
}
