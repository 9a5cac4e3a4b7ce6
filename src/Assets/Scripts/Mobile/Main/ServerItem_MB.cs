/*
 * Renders one server list row from a DServer, colouring the name and state text by server state
 * with NGUI colour markup.
 */
using UnityEngine;

using ZGC.Data.Main;


/// <summary>
/// 服务器列表
/// </summary>
public class ServerItem_MB : MonoBehaviour
{
	public UISprite BG;
	public UILabel Title;

	private void OnDataChange()
	{
		DServer dServer = this.GetProp<DServer>("Data");
		// Busy and Full rows lose their collider outside the editor, so they cannot be tapped in a
		// build, and Free rows get it back. Any other state leaves the row unchanged.
		switch (dServer.State)
		{
			case DServerState.Busy:
				this.Title.text = string.Format("[ff1919]{0}({1})[-]", dServer.Name, dServer.StateText);
				if (!Application.isEditor)
				{
					this.GetComponent<BoxCollider>().enabled = false;
				}
				break;
			case DServerState.Full:
				this.Title.text = string.Format("[ffc74a]{0}({1})[-]", dServer.Name, dServer.StateText);
				if (!Application.isEditor)
				{
					this.GetComponent<BoxCollider>().enabled = false;
				}
				break;
			case DServerState.Free:
				this.Title.text = string.Format("[2bba00]{0}({1})[-]", dServer.Name, dServer.StateText);
				this.GetComponent<BoxCollider>().enabled = true;
				break;
		}
	}
}
