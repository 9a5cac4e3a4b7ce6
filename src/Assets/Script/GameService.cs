/*
 * Queues outgoing commands for three socket clients (main, login and game), sends them from
 * coroutines, and routes server replies and connection events to this object and to registered
 * listener components. A Post call looks the key up in GameSetting, queues it in an un-posted list
 * and starts that client's sending coroutine. That coroutine connects if needed, locks the
 * controller for each key, sends the command and moves the entry to an un-responded list.
 * FixedUpdate drains each client's received commands and events; a received command unlocks its
 * key, is passed to listeners and clears that key from every un-responded list. After a socket
 * error the client is closed and, unless the controller is locked, both coroutines restart, which
 * reconnects and resends whatever still awaits a reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameSeed.Data;
using GameSeed.Communication.Common;
using UnityEngine;
using System.Net.Sockets;
using ZGC.Data.Login;
using ZGC.Data.Main;
using ZGC.Data;

/// <summary>
/// 服务器接收命令监听器
/// </summary>
public class GameService : MonoBehaviour {
	/// <summary>
	/// Pause after each sent command, so ten queued commands take at least half a second to go out.
	/// </summary>
	private const float COMMAND_WAIT_TIME = 0.05f;//socket发送命令间隔时间
		
	/// <summary>
	/// MainServer客戶端
	/// </summary>
	public CommandSocketClient MainClient {
		get ; 
		private set ;
	}
	
	/// <summary>
	/// LoginServer客戶端
	/// </summary>
	public CommandSocketClient LoginClient {
		get ; 
		private set ;
	}
	
	/// <summary>
	/// GameServer客戶端
	/// </summary>
	public CommandSocketClient GameClient {
		get ; 
		private set ;
	}

	/// <summary>
	/// Each flag is true while the matching coroutine runs. The Begin methods check it so a second
	/// copy of the same coroutine is not started, and the End methods clear it after stopping the
	/// coroutine.
	/// </summary>
	private bool _PostingMain_UnPost = false;
	private bool _PostingMain_UnResponse = false;
	private bool _PostingLogin_UnPost = false;
	private bool _PostingLogin_UnResponse = false;
	private bool _PostingGame_UnPost = false;
	private bool _PostingGame_UnResponse = false;

	#region property

	private bool _ISSL {
		get {
			return true;
		}
	}

	/// <summary>
	/// Components that receive every dispatched command and event. This list changes only in
	/// CheckServerCommand, through the two pending lists below, so a listener that adds or removes
	/// itself while being dispatched to does not modify the list being iterated.
	/// </summary>
	private List<Component> _CMDListenerList = new List<Component>();
	private List<Component> _TempAddCMDListenerList = new List<Component>();
	private List<Component> _TempRemoveCMDListenerList = new List<Component>();

	/// <summary>
	/// For each server, the UnPost list holds commands queued but not yet sent, and the UnResponse
	/// list holds commands sent but not yet answered. Entries are matched by SCMD key, and a reply
	/// with that key removes the entry from the UnResponse lists.
	/// </summary>
	private List<CommandData> _MainUnPostList = new List<CommandData>();
	private List<CommandData> _MainUnResponseList = new List<CommandData>();
	private List<CommandData> _LoginUnPostList = new List<CommandData>();
	private List<CommandData> _LoginUnResponseList = new List<CommandData>();
	private List<CommandData> _GameUnPostList = new List<CommandData>();
	private List<CommandData> _GameUnResponseList = new List<CommandData>();

	/// <summary>
	/// Resolved through GSSingletion on every access; nothing is cached in this class.
	/// </summary>
	public static GameService Instance {
		get {
			return GSSingletion.GetSingletion<GameService>();
		}
	}
	#endregion

	#region MonoBehaviour

	/// <summary>
	/// Clears the clients' received commands for the first time 60 seconds after start, then every
	/// 60 seconds after that.
	/// </summary>
	private void Start() {
		InvokeRepeating("ClearServerCommand" , 60f , 60f);
	}

	/// <summary>
	/// Runs on the physics tick, so received commands and events are handled at the fixed timestep
	/// rate rather than once per rendered frame.
	/// </summary>
	private void FixedUpdate() {
		CheckServerCommand();
		CheckServerEvent();
	}

	#endregion

	#region API
		
	/// <summary>
	/// Takes effect at the next CheckServerCommand, not immediately.
	/// </summary>
	public void AddCMDListener(Component c) {
		_TempAddCMDListenerList.Add(c);
	}
	
	/// <summary>
	/// Also deferred. Removals are applied after additions, so a component that is added and then
	/// removed before the next tick ends up unregistered.
	/// </summary>
	public void RemoveCMDListener(Component c) {
		_TempRemoveCMDListenerList.Add(c);
	}
	
	#endregion


	#region Command

	/// <summary>
	/// Handles one received command. It maps the command value back to a setting, unlocks that key,
	/// notifies this object and every live listener by key, then drops the key from all three
	/// UnResponse lists, whichever client the reply came on.
	/// </summary>
	private void DispatchCommand(SocketCommand command) {
		SCMD scmd = GameSetting.GetCMDSettingByValue(command.Command);

		// An unknown value is logged and dropped. Nothing is unlocked or removed, so a matching
		// pending entry stays queued for resend.
		if(scmd == null) {
			Debug.LogError("SCMD could not found.{" + command + "}");
			return;
		}

		DispatchResponse(scmd.Key);
		
		this.Send(scmd.Key , GSSendType.UNITYSENDMESSAGE , command);
		
		// Destroyed Unity components compare equal to null, so they are skipped here, but they
		// stay in the list until removed.
		foreach(Component item in _CMDListenerList) {
			if(item == null) {
				continue;
			}

			item.Send(scmd.Key , GSSendType.UNITYSENDMESSAGE , command);
		}

		RemoveCommandData(_GameUnResponseList , scmd);
		RemoveCommandData(_LoginUnResponseList , scmd);
		RemoveCommandData(_MainUnResponseList , scmd);
	}

	/// <summary>
	/// Follows the same route as DispatchCommand for connection events, keyed by a fixed event
	/// name, but leaves the UnResponse lists untouched.
	/// </summary>
	private void DispatchEvent(string eventName , EventArgs eventArgs) {
		SCMD scmd = GameSetting.GetCMDSettingByValue(eventName);
		
		if(scmd == null) {
			Debug.LogError("SCMD could not found.{" + eventName + "}");
			return;
		}

		DispatchResponse(scmd.Key);

		this.Send(scmd.Key , GSSendType.UNITYSENDMESSAGE , eventArgs);
		
		foreach(Component item in _CMDListenerList) {
			if(item == null) {
				continue;
			}
			
			item.Send(scmd.Key , GSSendType.UNITYSENDMESSAGE , eventArgs);
		}
	}

	/// <summary>
	/// Locks the controller for the key being sent; DispatchResponse unlocks it when a reply with
	/// that key arrives. Empty keys are ignored.
	/// </summary>
	private void DispatchPost(string command) {
		if(!string.IsNullOrEmpty(command)) {
			GameController.Controller.Lock(command);
		}
	}

	private void DispatchResponse(string command) {
		if(!string.IsNullOrEmpty(command)) {
			GameController.Controller.UnLock(command);
		}
	}

	private void CheckServerCommand() {
		if(_TempAddCMDListenerList.Count > 0) {
			foreach(Component item in _TempAddCMDListenerList) {
				_CMDListenerList.Add(item);
			}
	
			_TempAddCMDListenerList.Clear();
		}
		
		if(_TempRemoveCMDListenerList.Count > 0) {
			foreach(Component item in _TempRemoveCMDListenerList) {
				_CMDListenerList.Remove(item);
			}
	
			_TempRemoveCMDListenerList.Clear();
		}
		
		// Clients are polled in the order main, login, game on each tick. A null client has either
		// never been connected or has been closed.
		if(MainClient != null) {
			CheckCommandList(MainClient.GetCommandList());
		}
		
		if(LoginClient != null) {
			CheckCommandList(LoginClient.GetCommandList());
		}		
		
		if(GameClient != null) {
			CheckCommandList(GameClient.GetCommandList());
		}
	}

	/// <summary>
	/// Dispatches the commands in the order the client returned them.
	/// </summary>
	private void CheckCommandList(SocketCommand[] commandList) {
		foreach(SocketCommand item in commandList) {
			DispatchCommand(item);
		}
	}
	
	/// <summary>
	/// Only these exact event types are matched, so any other event args, including subclasses, are
	/// ignored. Each client has its own prefix; for example, a connect on the login client is
	/// dispatched as LoginSClient_Connected.
	/// </summary>
	private void CheckServerEvent() {
		if(MainClient != null) {
			foreach(EventArgs item in MainClient.GetEventList()) {
				if(item == null) {
					continue;
				}
				
				if(item.GetType() == typeof(ConnectEventArgs)) {
					DispatchEvent("MainSClient_Connected" , item);
				}else if(item.GetType() == typeof(CloseEventArgs)) {
					DispatchEvent("MainSClient_Closed" , item);
				}else if(item.GetType() == typeof(SocketClientErrorEventArgs)) {
					DispatchEvent("MainSClient_Error" , item);
				}
			}
		}

		if(LoginClient != null) {
			foreach(EventArgs item in LoginClient.GetEventList()) {
				if(item == null) {
					continue;
				}
				
				if(item.GetType() == typeof(ConnectEventArgs)) {
					DispatchEvent("LoginSClient_Connected" , item);
				}else if(item.GetType() == typeof(CloseEventArgs)) {
					DispatchEvent("LoginSClient_Closed" , item);
				}else if(item.GetType() == typeof(SocketClientErrorEventArgs)) {
					DispatchEvent("LoginSClient_Error" , item);
				}
			}
		}

		if(GameClient != null) {
			foreach(EventArgs item in GameClient.GetEventList()) {
				if(item == null) {
					continue;
				}
				
				if(item.GetType() == typeof(ConnectEventArgs)) {
					DispatchEvent("GameSClient_Connected" , item);
				}else if(item.GetType() == typeof(CloseEventArgs)) {
					DispatchEvent("GameSClient_Closed" , item);
				}else if(item.GetType() == typeof(SocketClientErrorEventArgs)) {
					DispatchEvent("GameSClient_Error" , item);
				}
			}
		}
	}
	
	/// <summary>
	/// Invoked by name through InvokeRepeating in Start, so renaming this method stops the periodic
	/// clearing without a compile error.
	/// </summary>
	private void ClearServerCommand() {
		if(GameClient != null) {
			GameClient.ClearCommand();
		}
		
		if(LoginClient != null) {
			LoginClient.ClearCommand();
		}

		if(MainClient != null) {
			MainClient.ClearCommand();
		}
	}
	#endregion
	
	#region Main

	/// <summary>
	/// Setting the property to null makes the next sending coroutine build a fresh client.
	/// </summary>
	public void CloseMain() {
		if(MainClient != null) {
			MainClient.Close();
			MainClient = null;
		}
	}

	public void PostMain(string command) {
		this.PostMain(command , null);
	}

	/// <summary>
	/// A key not found in GameSetting is logged and not queued. Posting a key that is already
	/// waiting replaces its data, so posting the same key twice before it is sent sends it once,
	/// with the second data.
	/// </summary>
	public void PostMain(string command , object data) {
		SCMD scmd = GameSetting.GetCMDSettingByKey(command);

		if(scmd == null) {
			Debug.LogError("SCMD could not found.{" + command + "}");
			return;
		}
		
		AddCommandData(_MainUnPostList , scmd , data , null);

		PostMain_UnPost_Begin();
	}
	
	/// <summary>
	/// Does nothing while the coroutine already runs; PostMain_UnPost restarts itself at the end if
	/// entries arrived in the meantime.
	/// </summary>
	public void PostMain_UnPost_Begin() {
		if(!_PostingMain_UnPost && _MainUnPostList.Count > 0) {
			StartCoroutine("PostMain_UnPost");
		}
	}

	/// <summary>
	/// StopCoroutine with a name only stops coroutines started by name, which is how Begin starts
	/// this one.
	/// </summary>
	public void PostMain_UnPost_End() {
		if(_PostingMain_UnPost) {
			StopCoroutine("PostMain_UnPost");
			_PostingMain_UnPost = false;
		}
	}

	/// <summary>
	/// Sends queued main commands one by one. It connects when there is no client or the client is
	/// closed, and waits frame by frame while connecting. For each entry it then locks the key,
	/// sends the command and moves the entry to the UnResponse list without a Command object.
	/// </summary>
	private IEnumerator PostMain_UnPost() {		
		_PostingMain_UnPost = true;
		
		if(MainClient == null || MainClient.State == ClientState.CLOSED) {
			PostMain_Connect();
		}
		
		while(MainClient.State == ClientState.CONNECTING) {
			yield return new WaitForEndOfFrame();
		}

		// Iterates a snapshot, so entries queued during the waits are not sent in this pass; the
		// restart at the end picks them up.
		foreach(CommandData item in _MainUnPostList.ToArray()) {
			if(string.IsNullOrEmpty(item.SCMD.Key)) {
				RemoveCommandData(_MainUnPostList , item.SCMD);
			}else {
				DispatchPost(item.SCMD.Key);
				
				// Null data uses the bare command, string data uses the string overload, and any
				// other object uses the object overload.
				if(item.Data == null) {
					MainClient.Command(item.SCMD.Value);
				}else if(item.Data.GetType() == typeof(string)) {
					MainClient.Command(item.SCMD.Value , item.Data.ToString());
				}else {
					MainClient.Command(item.SCMD.Value , item.Data);
				}
				
				RemoveCommandData(_MainUnPostList , item.SCMD);
				AddCommandData(_MainUnResponseList , item.SCMD , item.Data , null);
				
				yield return new WaitForSeconds(COMMAND_WAIT_TIME);
			}
		}
		
		_PostingMain_UnPost = false;
		
		// Starts another pass for entries posted while this pass was running.
		if(_MainUnPostList.Count > 0) {
			PostMain_UnPost_Begin();
		}
	}

	public void PostMain_UnResponse_Begin() {
		if(!_PostingMain_UnResponse && _MainUnResponseList.Count > 0) {
			StartCoroutine("PostMain_UnResponse");
		}
	}

	public void PostMain_UnResponse_End() {
		if(_PostingMain_UnResponse) {
			_PostingMain_UnResponse = false;
			StopCoroutine("PostMain_UnResponse");
		}
	}

	/// <summary>
	/// Resends main commands that are still waiting for a reply. It first waits until the UnPost
	/// coroutine is idle, so queued sends go out before any resends.
	/// </summary>
	private IEnumerator PostMain_UnResponse() {
		_PostingMain_UnResponse = true;
		
		while(_PostingMain_UnPost) {
			yield return new WaitForEndOfFrame();
		}
		
		if(MainClient == null || MainClient.State == ClientState.CLOSED) {
			PostMain_Connect();
		}
		
		while(MainClient.State == ClientState.CONNECTING) {
			yield return new WaitForEndOfFrame();
		}

		foreach(CommandData item in _MainUnResponseList.ToArray()) {
			if(string.IsNullOrEmpty(item.SCMD.Key)) {
				RemoveCommandData(_MainUnResponseList , item.SCMD);
			}else {
				// Keys listed in SkipLockKeys are dropped rather than resent.
				if(GameController.Controller.SkipLockKeys.Contains(item.SCMD.Key)) {
					RemoveCommandData(_MainUnResponseList , item.SCMD);
					continue;
				}

				DispatchPost(item.SCMD.Key);
				
				// Entries that carry a Command object are resent with Recommand. Main entries are
				// always queued with a null Command, so they are rebuilt from the key value and
				// data instead.
				if(item.Command != null) {
					MainClient.Recommand(item.Command);
				}else if(item.Data == null) {
					MainClient.Command(item.SCMD.Value);
				}else if(item.Data.GetType() == typeof(string)) {
					MainClient.Command(item.SCMD.Value , item.Data.ToString());
				}else {
					MainClient.Command(item.SCMD.Value , item.Data);
				}
				
				yield return new WaitForSeconds(COMMAND_WAIT_TIME);
			}
		}
		
		_PostingMain_UnResponse = false;
		
		// Repeats only while entries remain and the client exists but is closed. With an open
		// client, the remaining entries are left for replies to clear.
		if(_MainUnResponseList.Count > 0 && MainClient != null && MainClient.State == ClientState.CLOSED) {
			PostMain_UnResponse_Begin();
		}
	}

	/// <summary>
	/// Creates a new main client that uses the login server's IP with port 17233 and attaches the
	/// editor-only log. It then resets HasSend on any stored Command in both main lists.
	/// </summary>
	private void PostMain_Connect() {
		MainClient = new CommandSocketClient();
		MainClient.SetConverter(ZGCMainJSONConverter.Instance);
		MainClient.Connect(GameSetting.GetLoginServerSetting().IP , 17233);
		
		if(Application.isEditor) {
			MainClient.Log = delegate(string s) {
				GameDebug(s);
			};
		}

		foreach(CommandData item in _MainUnPostList) {
			if(item.Command != null) {
				item.Command.HasSend = false;
			}
		}

		foreach(CommandData item in _MainUnResponseList) {
			if(item.Command != null) {
				item.Command.HasSend = false;
			}
		}
	}
	
	/// <summary>
	/// Error code 10035 is ignored. Any other error stops both main coroutines and closes the
	/// client, then restarts both coroutines unless the controller is locking, which reconnects and
	/// resends the queues.
	/// </summary>
	private void M_E(SocketClientErrorEventArgs e) {
		int nErrorCode = e.SocketErrorCode;

		if(nErrorCode == 10035) {
			return;
		}

		GameDebug("MainSClient Error : " + e.Message);

		PostMain_UnPost_End();
		PostMain_UnResponse_End();

		CloseMain();

		if(!GameController.Controller.Locking) {
			PostMain_UnPost_Begin();
			PostMain_UnResponse_Begin();
		}
	}
	
	private void M_CLOSE(CloseEventArgs e) {
		GameDebug("MainSClient Close");
	}
	
	private void M_C(ConnectEventArgs e) {
	}
	
	#endregion
	
	#region Login

	/// <summary>
	/// Follows the same flow as the main region, for the login server.
	/// </summary>
	public void CloseLogin() {
		if(LoginClient != null) {
			LoginClient.Close();
			LoginClient = null;
		}
	}

	public void PostLogin(string command) {
		this.PostLogin(command , null);
	}

	/// <summary>
	/// Uses the same queueing rules as PostMain.
	/// </summary>
	public void PostLogin(string command , object data) {
		SCMD scmd = GameSetting.GetCMDSettingByKey(command);

		if(scmd == null) {
			Debug.LogError("SCMD could not found.{" + command + "}");
			return;
		}
		
		AddCommandData(_LoginUnPostList , scmd , data , null);
		
		PostLogin_UnPost_Begin();
	}

	public void PostLogin_UnPost_Begin() {
		if(!_PostingLogin_UnPost && _LoginUnPostList.Count > 0) {
			StartCoroutine("PostLogin_UnPost");
		}
	}

	public void PostLogin_UnPost_End() {
		if(_PostingLogin_UnPost) {
			StopCoroutine("PostLogin_UnPost");
			_PostingLogin_UnPost = false;
		}
	}

	/// <summary>
	/// Works the same way as PostMain_UnPost, for the login client.
	/// </summary>
	private IEnumerator PostLogin_UnPost() {		
		_PostingLogin_UnPost = true;
		
		if(LoginClient == null || LoginClient.State == ClientState.CLOSED) {
			PostLogin_Connect();
		}
		
		while(LoginClient.State == ClientState.CONNECTING) {
			yield return new WaitForEndOfFrame();
		}
		
		foreach(CommandData item in _LoginUnPostList.ToArray()) {
			if(string.IsNullOrEmpty(item.SCMD.Key)) {
				RemoveCommandData(_LoginUnPostList , item.SCMD);
			}else {
				DispatchPost(item.SCMD.Key);
				
				if(item.Data == null) {
					LoginClient.Command(item.SCMD.Value);
				}else if(item.Data.GetType() == typeof(string)) {
					LoginClient.Command(item.SCMD.Value , item.Data.ToString());
				}else {
					LoginClient.Command(item.SCMD.Value , item.Data);
				}
				
				
				RemoveCommandData(_LoginUnPostList , item.SCMD);
				AddCommandData(_LoginUnResponseList , item.SCMD , item.Data , null);
				
				yield return new WaitForSeconds(COMMAND_WAIT_TIME);
			}
		}
		
		_PostingLogin_UnPost = false;
		
		if(_LoginUnPostList.Count > 0) {
			PostLogin_UnPost_Begin();
		}
	}

	public void PostLogin_UnResponse_Begin() {
		if(!_PostingLogin_UnResponse && _LoginUnResponseList.Count > 0) {
			StartCoroutine("PostLogin_UnResponse");
		}
	}

	public void PostLogin_UnResponse_End() {
		if(_PostingLogin_UnResponse) {
			_PostingLogin_UnResponse = false;
			StopCoroutine("PostLogin_UnResponse");
		}
	}

	/// <summary>
	/// Works the same way as PostMain_UnResponse, for the login client.
	/// </summary>
	private IEnumerator PostLogin_UnResponse() {
		_PostingLogin_UnResponse = true;
		
		while(_PostingLogin_UnPost) {
			yield return new WaitForEndOfFrame();
		}
		
		if(LoginClient == null || LoginClient.State == ClientState.CLOSED) {
			PostLogin_Connect();
		}
		
		while(LoginClient.State == ClientState.CONNECTING) {
			yield return new WaitForEndOfFrame();
		}

		foreach(CommandData item in _LoginUnResponseList.ToArray()) {
			if(string.IsNullOrEmpty(item.SCMD.Key)) {
				RemoveCommandData(_LoginUnResponseList , item.SCMD);
			}else {
				if(GameController.Controller.SkipLockKeys.Contains(item.SCMD.Key)) {
					RemoveCommandData(_LoginUnResponseList , item.SCMD);
					continue;
				}

				DispatchPost(item.SCMD.Key);
				
				if(item.Command != null) {
					LoginClient.Recommand(item.Command);
				}else if(item.Data == null) {
					LoginClient.Command(item.SCMD.Value);
				}else if(item.Data.GetType() == typeof(string)) {
					LoginClient.Command(item.SCMD.Value , item.Data.ToString());
				}else {
					LoginClient.Command(item.SCMD.Value , item.Data);
				}
				
				yield return new WaitForSeconds(COMMAND_WAIT_TIME);
			}	
		}
		
		_PostingLogin_UnResponse = false;
		
		if(_LoginUnResponseList.Count > 0 && LoginClient != null && LoginClient.State == ClientState.CLOSED) {
			PostLogin_UnResponse_Begin();
		}
	}

	/// <summary>
	/// Takes both IP and Port from the login server setting and uses ZGCLoginJSONConverter.
	/// </summary>
	private void PostLogin_Connect() {
		LoginClient = new CommandSocketClient();
		LoginClient.SetConverter(ZGCLoginJSONConverter.Instance);
		LoginClient.Connect(GameSetting.GetLoginServerSetting().IP , GameSetting.GetLoginServerSetting().Port);
		
		if(Application.isEditor) {
			LoginClient.Log = delegate(string s) {
				GameDebug(s);
			};
		}

		foreach(CommandData item in _LoginUnPostList) {
			if(item.Command != null) {
				item.Command.HasSend = false;
			}
		}

		foreach(CommandData item in _LoginUnResponseList) {
			if(item.Command != null) {
				item.Command.HasSend = false;
			}
		}
	}

	/// <summary>
	/// Recovers the same way as M_E, for the login client.
	/// </summary>
	private void L_E(SocketClientErrorEventArgs e) {
		int nErrorCode = e.SocketErrorCode;

		if(nErrorCode == 10035) {
			return;
		}

		GameDebug("LoginSClient Error : " + e.Message);

		PostLogin_UnPost_End();
		PostLogin_UnResponse_End();
		
		CloseLogin();
		
		if(!GameController.Controller.Locking) {
			PostLogin_UnPost_Begin();
			PostLogin_UnResponse_Begin();
		}

	}
	
	private void L_CLOSE(CloseEventArgs e) {
		GameDebug("LoginSClient Close");
	}
	
	private void L_C(ConnectEventArgs e) {
	}
	
	#endregion
	
	#region Game
	
	public void CloseGame() {
		if(GameClient != null) {
			GameClient.Close();
			GameClient = null;
		}
	}

	public void PostGame(string command) {
		this.PostGame(command , null);
	}
	
	/// <summary>
	/// Uses the same queueing rules as PostMain, for the game server.
	/// </summary>
	public void PostGame(string command , object data) {
		SCMD scmd = GameSetting.GetCMDSettingByKey(command);
		
		if(scmd == null) {
			Debug.LogError("SCMD could not found.{" + command + "}");
			return;
		}
		
		AddCommandData(_GameUnPostList , scmd , data , null);
		
		PostGame_UnPost_Begin();
	}

	public void PostGame_UnPost_Begin() {
		if(!_PostingGame_UnPost && _GameUnPostList.Count > 0) {
			StartCoroutine("PostGame_UnPost");
		}
	}

	public void PostGame_UnPost_End() {
		if(_PostingGame_UnPost) {
			StopCoroutine("PostGame_UnPost");

			_PostingGame_UnPost = false;
		}
	}

	/// <summary>
	/// Unlike the main and login versions, this keeps the Command object returned by each send on
	/// the entry and carries it into the UnResponse list, so a later resend reuses that object
	/// through Recommand.
	/// </summary>
	private IEnumerator PostGame_UnPost() {		
		_PostingGame_UnPost = true;
		
		if(GameClient == null || GameClient.State == ClientState.CLOSED) {
			PostGame_Connect();
		}

		// When a player exists, PlayerID is set from the player's name before waiting for the
		// connection.
		if(GameData.DPlayer != null) {
			GameClient.PlayerID = GameData.DPlayer.Name;
		}

		while(GameClient.State == ClientState.CONNECTING) {
			yield return new WaitForEndOfFrame();
		}

		GameDebug("========== Begin Game UnPost ==========");

		foreach(CommandData item in _GameUnPostList.ToArray()) {
			if(string.IsNullOrEmpty(item.SCMD.Key)) {
				_GameUnPostList.Remove(item);
			}else {
				DispatchPost(item.SCMD.Key);

				if(item.Data == null) {
					item.Command = GameClient.Command(item.SCMD.Value);
				}else if(item.Data.GetType() == typeof(string)) {
					item.Command = GameClient.Command(item.SCMD.Value , item.Data.ToString());
				}else {
					item.Command = GameClient.Command(item.SCMD.Value , item.Data);
				}

				GameDebug("Game UnPost : " + item.SCMD.Key);
				GameDebug(item.Command.Key);
				
				RemoveCommandData(_GameUnPostList , item.SCMD);

				// M_L and M_R go to the front of the UnResponse list, so a resend pass handles
				// them before every other pending command; all other keys are appended.
				switch (item.SCMD.Key) {
					case "M_L":
					case "M_R":
						InsertCommandData(_GameUnResponseList , item.SCMD , item.Data  , item.Command , 0);
						break;
					default:
						AddCommandData(_GameUnResponseList , item.SCMD , item.Data , item.Command);
						break;
				}
				
				yield return new WaitForSeconds(COMMAND_WAIT_TIME);
			}
		}

		GameDebug("========== End Game UnPost ==========");

		_PostingGame_UnPost = false;
		
		if(_GameUnPostList.Count > 0) {
			PostGame_UnPost_Begin();
		}
	}

	public void PostGame_UnResponse_Begin() {
		if(!_PostingGame_UnResponse && _GameUnResponseList.Count > 0) {
			StartCoroutine("PostGame_UnResponse");
		}
	}

	public void PostGame_UnResponse_End() {
		if(_PostingGame_UnResponse) {
			_PostingGame_UnResponse = false;
			StopCoroutine("PostGame_UnResponse");
		}
	}

	/// <summary>
	/// Resends game commands that are awaiting replies. After a reconnect it also starts the UnPost
	/// coroutine, so the M_L or M_R entry queued by PostGame_Connect goes out first; it then waits
	/// for both the connection and that pass before resending.
	/// </summary>
	private IEnumerator PostGame_UnResponse() {
		_PostingGame_UnResponse = true;
		
		while(_PostingGame_UnPost) {
			yield return new WaitForEndOfFrame();
		}
		
		if(GameClient == null || GameClient.State == ClientState.CLOSED) {
			PostGame_Connect();
			PostGame_UnPost_Begin();
		}

		if(GameData.DPlayer != null) {
			GameClient.PlayerID = GameData.DPlayer.Name;
		}

		while(GameClient.State == ClientState.CONNECTING || _PostingGame_UnPost) {
			yield return new WaitForEndOfFrame();
		}

		GameDebug("========== Begin Game UnResponse ==========");
		
		foreach(CommandData item in _GameUnResponseList.ToArray()) {
			if(string.IsNullOrEmpty(item.SCMD.Key)) {
				RemoveCommandData(_GameUnResponseList , item.SCMD);
			}else {
				// Keys listed in SkipLockKeys are dropped rather than resent.
				if(GameController.Controller.SkipLockKeys.Contains(item.SCMD.Key)) {
					RemoveCommandData(_GameUnResponseList , item.SCMD);
					continue;
				}

				DispatchPost(item.SCMD.Key);
				
				if(item.Command != null) {
					GameClient.Recommand(item.Command);

					GameDebug("Game UnResponse Recommand: " + item.SCMD.Key);
					GameDebug(item.Command.Key);
				}else {
					// No Command is stored yet, so one is built here and kept on the entry for a
					// later Recommand.
					if(item.Data == null) {
						item.Command = GameClient.Command(item.SCMD.Value);
					}else if(item.Data.GetType() == typeof(string)) {
						item.Command = GameClient.Command(item.SCMD.Value , item.Data.ToString());
					}else {
						item.Command = GameClient.Command(item.SCMD.Value , item.Data);
					}

					GameDebug("Game UnResponse Command: " + item.SCMD.Key);
					GameDebug(item.Command.Key);
				}
				
				yield return new WaitForSeconds(COMMAND_WAIT_TIME);
			}	
		}

		GameDebug("========== End Game UnResponse ==========");
		
		_PostingGame_UnResponse = false;
		
		if(_GameUnResponseList.Count > 0 && GameClient != null && GameClient.State == ClientState.CLOSED) {
			PostGame_UnResponse_Begin();
		}
	}

	/// <summary>
	/// Connects to GameData.DServer and puts M_L, or M_R once IsLoginedGame is set, at the front of
	/// the UnPost queue, carrying GameData.DLogin, ahead of any queued command. It also resets
	/// HasSend on stored Commands in both game lists.
	/// </summary>
	private void PostGame_Connect() {
		GameClient = new CommandSocketClient();
		GameClient.SetConverter(ZGCJSONConverter.Instance);
		GameClient.Connect(GameData.DServer.IP , GameData.DServer.Port);
		
		if(Application.isEditor) {
			GameClient.Log = delegate(string s) {
				GameDebug(s);
			};
		}

		if(!GameData.IsLoginedGame) {
			SCMD scmd = GameSetting.GetCMDSettingByKey("M_L");

			InsertCommandData(_GameUnPostList , scmd , GameData.DLogin , null , 0);
		}else {
			SCMD scmd = GameSetting.GetCMDSettingByKey("M_R");
			
			InsertCommandData(_GameUnPostList , scmd , GameData.DLogin , null , 0);
		}

		foreach(CommandData item in _GameUnPostList) {
			if(item.Command != null) {
				item.Command.HasSend = false;
			}
		}

		foreach(CommandData item in _GameUnResponseList) {
			if(item.Command != null) {
				item.Command.HasSend = false;
			}
		}
	}

	/// <summary>
	/// Recovers the same way as M_E, for the game client; the reconnect that follows queues M_L or
	/// M_R first.
	/// </summary>
	private void G_E(SocketClientErrorEventArgs e) {
		int nErrorCode = e.SocketErrorCode;

		if(nErrorCode == 10035) {
			return;
		}

		GameDebug("GameSClient Error : " + e.Message);

		PostGame_UnPost_End();
		PostGame_UnResponse_End();

		CloseGame();

		if(!GameController.Controller.Locking) {
			PostGame_UnPost_Begin();
			PostGame_UnResponse_Begin();
		}
	}
	
	private void G_CLOSE(CloseEventArgs e) {
		GameDebug("GameSClient Close");
	}
	
	private void G_C(ConnectEventArgs e) {
	}

	/// <summary>
	/// Marks the game as logged in, so later game connections queue M_R instead of M_L.
	/// </summary>
	private void M_CP(SocketCommand command) {
		GameData.IsLoginedGame = true;
	}

	#endregion
	
	#region Utility

	/// <summary>
	/// Keeps at most one entry per key in a list. An existing entry gets the new data and command
	/// in place and keeps its position; otherwise a new entry is appended.
	/// </summary>
	private void AddCommandData(List<CommandData> commandDataList , SCMD scmd , object data , Command command) {
		CommandData commandData = commandDataList.Find(delegate(CommandData item) {
			return item.SCMD.Key == scmd.Key;
		});

		if(commandData != null) {
			commandData.Data = data;
			commandData.Command = command;
		}else {
			CommandData newCommandData = new CommandData();
			newCommandData.SCMD = scmd;
			newCommandData.Data = data;
			newCommandData.Command = command;

			commandDataList.Add(newCommandData);
		}
	}

	/// <summary>
	/// Works like AddCommandData but inserts new entries at the given index. An existing entry is
	/// updated where it is and is not moved to that index.
	/// </summary>
	private void InsertCommandData(List<CommandData> commandDataList , SCMD scmd , object data , Command command , int index) {
		CommandData commandData = commandDataList.Find(delegate(CommandData item) {
			return item.SCMD.Key == scmd.Key;
		});
		
		if(commandData != null) {
			commandData.Data = data;
			commandData.Command = command;
		}else {
			CommandData newCommandData = new CommandData();
			newCommandData.SCMD = scmd;
			newCommandData.Data = data;
			newCommandData.Command = command;
			
			commandDataList.Insert(index , newCommandData);
		}
	}
	
	/// <summary>
	/// Removes the first entry with the key, which is the only one, since the add methods keep one
	/// entry per key. A missing key does nothing.
	/// </summary>
	private void RemoveCommandData(List<CommandData> commandDataList , SCMD scmd) {
		CommandData commandData = commandDataList.Find(delegate(CommandData item) {
			return item.SCMD.Key == scmd.Key;
		});
		
		if(commandData != null) {
			commandDataList.Remove(commandData);
		}
	}
	
	/// <summary>
	/// Prefixes the message with the local time as hours, minutes, seconds and four fractional
	/// digits.
	/// </summary>
	public static void GameDebug(object message) {
		Debug.Log(string.Format("{0} - {1}" , DateTime.Now.ToString("HH:mm:ss.ffff") , message));
	}

	#endregion

	/// <summary>
	/// One queued command: the setting with its key and value, the payload to send, and the Command
	/// object returned by a send when it is kept for resending.
	/// </summary>
	private class CommandData 
	{
		public SCMD SCMD
		{
			get;
			set;
		}
		public object Data
		{
			get;
			set;
		}
		public Command Command
		{
			get;
			set;
		}
	}
}
