/*
 * Runs a line-based JSON command channel over TCP. Connect starts a background thread that
 * connects, then reads one SocketCommand per line into a queue, while game-thread calls queue
 * outgoing Commands that Flush writes once the state is CONNECTED. The lists, the writer and the
 * client are touched only under _Lock, so both threads can call Flush and Shut. Shut runs at most
 * once and is the only path back to CLOSED. After it, events already queued are still handed out
 * by GetEventList, but Flush sends nothing more.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GameSeed.Data;
using Newtonsoft.Json;

namespace GameSeed.Communication.Common
{
    /// <summary>
    /// 基于 TCP 的命令客户端。收发格式相同：每条消息一行 UTF-8 JSON，{"Command":"..","Data":".."}。
    /// Connect 立即返回（CONNECTING）；后台线程负责连接（成功为 CONNECTED，失败为 CLOSED 并发出错误事件），
    /// 并把读到的内容排队。游戏线程取走其中的命令与事件（GetCommandList、GetEventList）。
    /// </summary>
    public class CommandSocketClient
    {
        /// <summary>
        /// C# lock is reentrant, which matters because Flush can call Shut while already holding
        /// this lock.
        /// </summary>
        private readonly object _Lock = new object();
        private readonly List<Command> _CommandList = new List<Command>();
        private readonly List<SocketCommand> _ReceivedList = new List<SocketCommand>();
        private readonly List<EventArgs> _EventList = new List<EventArgs>();
        private volatile ClientState _State = ClientState.CLOSED;
        /// <summary>
        /// Set once by Shut and never cleared. Run checks it after each blocking step, so a Close
        /// during connecting stops the thread from installing a writer.
        /// </summary>
        private bool _Closed;
        private JSONConverter _Converter;
        private TcpClient _Client;
        private StreamWriter _Writer;

        #region property

        public ClientState State
        {
            get { return _State; }
        }

        public string PlayerID { get; set; }

        public Action<string> Log { get; set; }

        #endregion

        #region API

        public void SetConverter(JSONConverter converter)
        {
            _Converter = converter;
        }

        public void Connect(string host, int port)
        {
            // Set before the thread starts, so a caller sees CONNECTING at once. Run moves it to
            // CONNECTED only after the TCP connect succeeds.
            _State = ClientState.CONNECTING;
            Thread thread = new Thread(() => Run(host, port));
            thread.IsBackground = true;
            thread.Start();
        }

        public Command Command(string command)
        {
            return Command(command, string.Empty);
        }

        /// <summary>发送命令，数据原样发出；未连接时等待（CONNECTING）或一直不发出。</summary>
        public Command Command(string command, string data)
        {
            Command c = new Command(command, data ?? string.Empty);
            lock (_Lock)
            {
                _CommandList.Add(c);
                // Flush returns at once unless CONNECTED, so a command queued while connecting is
                // written by the Flush inside Run right after the connection opens.
                Flush();
            }
            return c;
        }

        /// <summary>发送命令，数据由转换器序列化。</summary>
        public Command Command(string command, object data)
        {
            // A null object sends empty data without using the converter. Any other value needs
            // SetConverter called first, since _Converter starts null.
            return Command(command, data == null ? string.Empty : _Converter.ConvertFrom(data));
        }

        /// <summary>再次发送命令，除非已在本次连接上写出（HasSend）。</summary>
        public void Recommand(Command command)
        {
            lock (_Lock)
            {
                if (!_CommandList.Contains(command))
                {
                    _CommandList.Add(command);
                }
                Flush();
            }
        }

        /// <summary>丢弃已发送的命令。</summary>
        public void ClearCommand()
        {
            lock (_Lock)
            {
                _CommandList.RemoveAll(c => c.HasSend);
            }
        }

        public SocketCommand[] GetCommandList()
        {
            lock (_Lock)
            {
                // Copy and clear happen inside one lock, so each received command is returned by
                // exactly one call.
                SocketCommand[] list = _ReceivedList.ToArray();
                _ReceivedList.Clear();
                return list;
            }
        }

        public EventArgs[] GetEventList()
        {
            lock (_Lock)
            {
                EventArgs[] list = _EventList.ToArray();
                _EventList.Clear();
                return list;
            }
        }

        public void Close()
        {
            Shut(null);
        }

        #endregion

        #region Connection

        // 后台线程：先连接，再每行读一条命令，直到连接结束
        private void Run(string host, int port)
        {
            TcpClient client = new TcpClient();
            lock (_Lock)
            {
                if (_Closed)
                {
                    return;
                }
                _Client = client;
            }
            try
            {
                client.Connect(host, port);
                lock (_Lock)
                {
                    // Checked again because Close may have run while Connect blocked. Without this
                    // check, a closed client would still switch to CONNECTED.
                    if (_Closed)
                    {
                        return;
                    }
                    _Writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
                    _Writer.NewLine = "\n";
                    _Writer.AutoFlush = true;
                    _State = ClientState.CONNECTED;
                    _EventList.Add(new ConnectEventArgs());
                    WriteLog("Connected " + host + ":" + port);
                    Flush();
                }
                StreamReader reader = new StreamReader(client.GetStream(), new UTF8Encoding(false));
                string line;
                // ReadLine returns null when the peer ends the stream, which leads to a normal
                // Shut with no error event.
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0)
                    {
                        continue;
                    }
                    WriteLog("Receive " + line);
                    // Parsing happens outside the lock. A malformed line throws into the catch
                    // below and closes the connection with error code 0, since it is not a
                    // SocketException.
                    SocketCommand command = JsonConvert.DeserializeObject<SocketCommand>(line);
                    lock (_Lock)
                    {
                        _ReceivedList.Add(command);
                    }
                }
                Shut(null);
            }
            catch (Exception e)
            {
                Shut(e);
            }
        }

        // 写出尚未发送的命令（在 _Lock 内调用）
        private void Flush()
        {
            if (_State != ClientState.CONNECTED)
            {
                return;
            }
            try
            {
                foreach (Command c in _CommandList)
                {
                    // HasSend marks a command as written, so repeated Flush calls send each
                    // command once. The list keeps it until ClearCommand.
                    if (!c.HasSend)
                    {
                        string line = JsonConvert.SerializeObject(new SocketCommand { Command = c.Name, Data = c.Data });
                        _Writer.WriteLine(line);
                        c.HasSend = true;
                        WriteLog("Send " + PlayerID + " " + line);
                    }
                }
            }
            catch (IOException e)
            {
                Shut(e);
            }
        }

        // 只关闭一次：置为 CLOSED，再发出错误事件（如有）与关闭事件
        private void Shut(Exception error)
        {
            lock (_Lock)
            {
                // The reader thread and the game thread may both reach Shut. _Closed turns the
                // second call into a no-op, so CloseEventArgs is queued once.
                if (_Closed)
                {
                    return;
                }
                _Closed = true;
                _State = ClientState.CLOSED;
                if (error != null)
                {
                    // The error code comes from a SocketException found directly or as the
                    // InnerException, for example inside an IOException from a read or write.
                    // Every other failure reports 0.
                    SocketException se = error as SocketException ?? error.InnerException as SocketException;
                    _EventList.Add(new SocketClientErrorEventArgs(se != null ? (int)se.SocketErrorCode : 0, error.Message));
                    WriteLog("Error " + error.Message);
                }
                _EventList.Add(new CloseEventArgs());
                if (_Client != null)
                {
                    _Client.Close();
                }
            }
        }

        private void WriteLog(string message)
        {
            Action<string> log = Log;
            if (log != null)
            {
                log(message);
            }
        }

        #endregion
    }
}
