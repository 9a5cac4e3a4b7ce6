/*
 * Integer picker made of a slider, a value label and Up and Down buttons, all driven by the Min,
 * Max and Value properties. Releasing the slider, clicking a button or changing Min sets Value.
 * OnValueChange then lifts Value to at least Min, sets the slider to Value / Max and shows
 * "Value/Max". It enables each button only while that button can still step, then sends
 * NumberValueChange to the owner.
 */
using System;
using UnityEngine;
using ZGC.Data.Main;

public class Number_MB : MonoBehaviour
{
    public UISlider Slider;
    public UILabel Text;
    private GamePRFCreator _ButtonCreator;

    void Awake()
    {
        _ButtonCreator = this.GetCrtr("NumberButton");
    }

    void OnNumberButtonCreate(GameObject go)
    {
        switch (go.name)
        {
            case "Up":
                go.SetProp("Text", ">");
                go.transform.localPosition = new Vector3(440, 0);
                go.GetComponent<GSUIClick>().MethodName = "Up_Click";
                go.GetComponent<GSUIClick>().DoNotUseClickControl = true;
                break;
            case "Down":
                go.SetProp("Text", "<");
                go.transform.localPosition = new Vector3(-40, 0);
                go.GetComponent<GSUIClick>().MethodName = "Down_Click";
                go.GetComponent<GSUIClick>().DoNotUseClickControl = true;
                break;
            default:
                break;
        }
        go.SetProp("Size", new Vector3(80, 60));
        // Refreshes after each button is made, because OnValueChange skips buttons that don't
        // exist yet and would otherwise leave their Enabled state unset.
        this.Send("OnValueChange");
    }

    void NumberSlider_Press(bool isDown)
    {
        if (isDown == true)
        {
            return;
        }
        // Acts only on release. Convert.ToInt32 rounds half to even, so a slider at 0.5 with Max 5
        // gives 2, and a result under Min is lifted to Min by OnValueChange.
        this.SetProp("Value", Convert.ToInt32(Slider.sliderValue * this.GetProp<int>("Max")));
    }

    void OnMinChange()
    {
        this.SetProp("Value", this.GetProp<int>("Min"));
    }

    void Up_Click()
    {
        // Up stops at Max and Down stops at Min, so clicks can't step past either bound.
        if (this.GetProp<int>("Value") == this.GetProp<int>("Max"))
        {
            return;
        }
        this.SetProp("Value", this.GetProp<int>("Value") + 1);
    }

    void Down_Click()
    {
        if (this.GetProp<int>("Value") == this.GetProp<int>("Min"))
        {
            return;
        }
        this.SetProp("Value", this.GetProp<int>("Value") - 1);
    }

    void OnValueChange()
    {
        if (this.GetProp("Value") == null)
        {
            return;
        }
        // When Min, Max and Value are all zero the range is not set yet, so nothing is drawn.
        if (this.GetProp<int>("Min") == 0 && this.GetProp<int>("Max") == 0 && this.GetProp<int>("Value") == 0)
        {
            return;
        }
        // A value below Min is replaced by Min, and this call returns without touching the slider
        // or the label.
        if (this.GetProp<int>("Value") < this.GetProp<int>("Min"))
        {
            this.SetProp("Value", this.GetProp<int>("Min"));
            return;
        }
        // This is float division, so Value 3 with Max 5 puts the slider at 0.6 and the label at
        // "3/5".
        this.Slider.sliderValue = Convert.ToSingle(this.GetProp<int>("Value")) / this.GetProp<int>("Max");
        this.Text.text = string.Format("{0}/{1}", this.GetProp("Value"), this.GetProp("Max"));

        if (this._ButtonCreator.Get("Up") != null)
        {
            this._ButtonCreator.Get("Up").SetProp("Enabled", this.GetProp<int>("Value") < this.GetProp<int>("Max"));
        }
        if (this._ButtonCreator.Get("Down") != null)
        {
            this._ButtonCreator.Get("Down").SetProp("Enabled", this.GetProp<int>("Value") > this.GetProp<int>("Min"));
        }
        this.Send("NumberValueChange", GSSendType.Smart);
    }
}
