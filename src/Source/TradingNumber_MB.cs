/// <summary>
/// TradingNumber_MB 由产生器自动产生，请加入人工逻辑。
/// 组件介绍：数量输入框
/// </summary>
using UnityEngine;
using System;

/// <summary>
/// An integer quantity picker stores its value in "Value", bounded by the "Min" and "Max"
/// properties. Up and Down buttons step the value by one, and releasing the slider sets it
/// proportionally. Each OnValueChange pass updates the slider, the "Value/Max" text and the
/// buttons' Enabled states, then sends NumberValueChange upward. Setting Min resets Value to Min.
/// </summary>
public class TradingNumber_MB : MonoBehaviour
{
	public UISlider Slider;
	public UILabel Text;

    GamePRFCreator _ButtonCreator;
	 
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
				go.transform.localPosition = new Vector3(220f, 0f);
				go.GetComponent<GSUIClick>().MethodName = "Up_Click";
				go.GetComponent<GSUIClick>().DoNotUseClickControl = true;
				break;
			case "Down":
				go.SetProp("Text", "<");
                go.transform.localPosition = new Vector3(-40f, 0f);
				go.GetComponent<GSUIClick>().MethodName = "Down_Click";
				go.GetComponent<GSUIClick>().DoNotUseClickControl = true;
				break;
			default:
				break;
		}
		go.SetProp("Size", new Vector3(80f, 60f));
        // Refreshes the display as each button is created so that its Enabled state matches the
        // current value.
        GSSenderExtend.Send(this, "OnValueChange");
	}

	void NumberSlider_Press(bool isDown)
	{
		if (isDown)
		{
			return;
		}
		// The value is applied only on release. For example, a slider fraction of 0.5 with a Max
		// of 7 gives 3.5, which Convert.ToInt32 rounds to 4.
		this.SetProp("Value", Convert.ToInt32(Slider.sliderValue * this.GetProp<int>("Max")));
    }

	void OnMinChange()
	{
        this.SetProp("Value", this.GetProp<int>("Min"));
	}

	void Up_Click()
	{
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
        // When Min, Max and Value are all 0, the picker has not been configured yet, so nothing is
        // drawn.
        if (this.GetProp<int>("Min") == 0 && this.GetProp<int>("Max") == 0 && this.GetProp<int>("Value") == 0)
        {
            return;
        }
        // A value below Min is replaced by Min, and this pass stops without updating the slider or
        // the text.
        if (this.GetProp<int>("Value") < this.GetProp<int>("Min"))
		{
            this.SetProp("Value", this.GetProp<int>("Min"));
            return;
		}
        // The division is done in float, so a Value of 3 with a Max of 6 puts the slider at 0.5.
        Slider.sliderValue = Convert.ToSingle(this.GetProp<int>("Value")) / this.GetProp<int>("Max");
        Text.text = string.Format("{0}/{1}", this.GetProp("Value"), this.GetProp("Max"));            
        if (_ButtonCreator.Get("Up") != null)
		{
            _ButtonCreator.Get("Up").SetProp("Enabled", this.GetProp<int>("Value") < this.GetProp<int>("Max"));
        }
		if (_ButtonCreator.Get("Down") != null)
		{
			_ButtonCreator.Get("Down").SetProp("Enabled", this.GetProp<int>("Value") > this.GetProp<int>("Min"));
		}
        // TradingItemDetail_MB defines NumberValueChange and uses this Value to recompute its
        // price label.
        GSSenderExtend.Send(this, "NumberValueChange", GSSendType.Up);
    }	
}
