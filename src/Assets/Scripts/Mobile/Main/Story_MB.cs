/*
 * Plays a queue of story lines, where each DStory shows a portrait and types its dialog out
 * character by character. Next dequeues the next story from the Queue under Data, or removes the
 * Story container when the queue is empty. If an animation is still running, Next finishes it at
 * once instead. A changed portrait is crossfaded by fading Sprite1 out over Sprite2, which already
 * shows the new image.
 */
using UnityEngine;
using System.Collections;

using ZGC.Data.Base;

/// <summary>
/// 故事界面
/// </summary>
public class Story_MB : MonoBehaviour
{
	public UISprite Sprite1;
	public UISprite Sprite2;
	public UILabel Text;

	private bool _Animating;
	private bool _IsFirst = true;

	private void Start()
	{
		this.Next();

		// Entrance: slide Sprite1 to x 315 and fade it in over 0.25 s.
		Sprite1.MoveTo("x", 315f, "time", 0.25f, "easetype", "easeOutBack");
		this.ValueTo("from", 0f, "to", 1f, "time", 0.25f, "onupdate", "Sprite1AlphaUpdate");
	}

	private void Sprite1AlphaUpdate(float value)
	{
		Sprite1.alpha = value;
	}

	private void Sprite1AlphaComplete()
	{
		Sprite1.spriteName = Sprite2.spriteName;
		Sprite1.alpha = 1;

		GSExtends.SetActive(this.Sprite2, false);
	}

	private void TextValueUpdate(int value)
	{
		// Shows the first value characters; for example, value 4 on a 10-character dialog shows 4
		// characters.
		Text.text = this.GetProp<DStory>("DStory").Dialog.Substring(0, value);
	}

	private void TextValueComplete()
	{
		Text.text = this.GetProp<DStory>("DStory").Dialog;
		this._Animating = false;
	}

	private void OnDStoryChange()
	{
		var dStory = this.GetProp<DStory>("DStory");
		// For the first story, or when the portrait is unchanged, both sprites are set directly
		// without a fade.
		if (Sprite1.spriteName != dStory.HeadImageID.ToString() && !this._IsFirst)
		{
			GSExtends.SetActive(this.Sprite2, true);
			Sprite2.spriteName = dStory.HeadImageID.ToString();

			this.ValueTo("from", 1f, "to", 0f, "time", 0.5f, "onupdate", "Sprite1AlphaUpdate", "oncomplete", "Sprite1AlphaComplete", "name", "StorySprite");
		}
		else
		{
			Sprite1.spriteName = Sprite2.spriteName = dStory.HeadImageID.ToString();
		}

		this._Animating = true;

		this.ValueTo("from", 0, "to", dStory.Dialog.Length, "time", GameSetting.GetStoryDialogAnimTime(dStory.Dialog), "onupdate", "TextValueUpdate", "oncomplete", "TextValueComplete", "name", "StoryText");
	}

	private void Next()
	{
		// A click during animation only completes the text and portrait, and the next click
		// advances. Completing the portrait when no fade ran does nothing visible, because both
		// sprites already share one name.
		if (this._Animating)
		{
			iTween.StopByName(this.gameObject, "StoryText");

			this.TextValueComplete();

			iTween.StopByName(this.gameObject, "StorySprite");

			this.Sprite1AlphaComplete();

			return;
		}

		var queueDStory = this.GetProp<System.Collections.Generic.Queue<DStory>>("Data");
		if (queueDStory.Count > 0)
		{
			this.SetProp("DStory", queueDStory.Dequeue());
		}
		else
		{
			this.GetCrtr("Story").RemoveAll();
		}

		_IsFirst = false;
	}

	private void Story_Click()
	{
		this.Next();
	}
}
