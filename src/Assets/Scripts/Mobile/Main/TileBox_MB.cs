/*
 * Drag-and-drop cell for a tile. It forwards drag start, enter, leave and drop upward as TileBox_
 * messages, and only starts a drag when it holds Data.
 */
using UnityEngine;


using ZGC.Data.Main;
using ZGC.Business.Core.Helper;


/// <summary>
/// 格子物体背景
/// </summary>
public class TileBox_MB : MonoBehaviour
{
	public GameObject SR_BG;
	public GameObject SR_BR_1;
	public GameObject SR_BR_2;

	public GameObject TileContain;

	void BeginDrag()
	{
		if (this.GetProp("Data") != null)
		{
			// Panel dragging is switched off while an item is dragged and back on in EndDrag, so
			// the list does not scroll under it.
			if (this.GetComponent<UIDragPanelContents>() != null)
			{
				base.GetComponent<UIDragPanelContents>().enabled = false;
			}
			this.Send("TileBox_Drag", GSSendType.Up);
		}
	}

	void EndDrag()
	{
		if (this.GetComponent<UIDragPanelContents>() != null)
		{
			base.GetComponent<UIDragPanelContents>().enabled = true;
		}
	}

	void DragEnter(GameObject go)
	{
		this.Send("TileBox_DragEnter", GSSendType.Up, go);
	}

	void DragLeave(GameObject go)
	{
		this.Send("TileBox_DragLeave", GSSendType.Up, go);
	}

	void Drop()
	{
		this.Send("TileBox_Drop", GSSendType.Up);
	}
}
