// Stand-in for the game's Main, Login and Game servers (not rebuilt: no game rules).
// Listens on 127.0.0.1 on the ports its answers file names; for each command received it logs the command and its data,
// then sends the messages that the answers file lists for that command. Wire format: one UTF-8 JSON line per message,
// {"Command":"<value>","Data":"<text>"}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Server
    {
        private readonly JObject _Ports;
        private readonly JObject _Answers;
        private readonly List<TcpListener> _Listeners = new List<TcpListener>();
        private readonly List<Client> _Clients = new List<Client>();
        private readonly List<string> _Received = new List<string>();

        /// <summary>
        /// answersJson: { "Ports": {"Main":17233,...}, "Answers": { "<Command>": [ {"Command":..,"Data":..,"Delay":seconds}, ... ] } }
        /// </summary>
        public Server(string answersJson)
        {
            JObject root = JObject.Parse(answersJson);
            _Ports = (JObject)root["Ports"];
            _Answers = (JObject)root["Answers"] ?? new JObject();
        }

        /// <summary>Log lines "<port> <Command> <Data>", one per message received (a copy).</summary>
        public List<string> Received
        {
            get
            {
                lock (_Received)
                {
                    return new List<string>(_Received);
                }
            }
        }

        public void Start()
        {
            foreach (JProperty port in _Ports.Properties())
            {
                TcpListener listener = new TcpListener(IPAddress.Loopback, (int)port.Value);
                listener.Start();
                _Listeners.Add(listener);
                new Thread(() => Accept(listener)) { IsBackground = true }.Start();
            }
        }

        public void Stop()
        {
            foreach (TcpListener listener in _Listeners)
            {
                listener.Stop();
            }
            _Listeners.Clear();
            foreach (Client client in Clients())
            {
                client.Tcp.Close();
            }
        }

        private List<Client> Clients()
        {
            lock (_Clients)
            {
                return new List<Client>(_Clients);
            }
        }

        private void Accept(TcpListener listener)
        {
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            try
            {
                while (true)
                {
                    Client client = new Client(listener.AcceptTcpClient());
                    lock (_Clients)
                    {
                        _Clients.Add(client);
                    }
                    new Thread(() => Read(client, port)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // listener stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Read(Client client, int port)
        {
            try
            {
                StreamReader reader = new StreamReader(client.Tcp.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0)
                    {
                        Answer(client, port, JObject.Parse(line));
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (JsonReaderException e)
            {
                Console.WriteLine(port + " not a message: " + e.Message);
            }
            finally
            {
                lock (_Clients)
                {
                    _Clients.Remove(client);
                }
                client.Tcp.Close();
            }
        }

        private void Answer(Client client, int port, JObject message)
        {
            string command = (string)message["Command"];
            string log = string.Format("{0} {1} {2}", port, command, (string)message["Data"]);
            lock (_Received)
            {
                _Received.Add(log);
            }
            Console.WriteLine(log);

            JArray answers = command == null ? null : _Answers[command] as JArray;
            if (answers == null)
            {
                return;
            }
            foreach (JObject answer in answers)
            {
                string answerCommand = (string)answer["Command"];
                string data = DataText(answer["Data"]);
                double delay = answer["Delay"] == null ? 0 : (double)answer["Delay"];
                if (delay > 0)
                {
                    Task.Delay(TimeSpan.FromSeconds(delay)).ContinueWith(t => client.Write(answerCommand, data));
                }
                else
                {
                    client.Write(answerCommand, data);
                }
            }
        }

        // a JSON object/array is sent as its compact text, a string as it is, null as ""
        private static string DataText(JToken data)
        {
            if (data == null || data.Type == JTokenType.Null)
            {
                return "";
            }
            if (data.Type == JTokenType.String)
            {
                return (string)data;
            }
            return data.ToString(Formatting.None);
        }

        private class Client
        {
            public readonly TcpClient Tcp;
            private readonly StreamWriter _Writer;

            public Client(TcpClient tcp)
            {
                Tcp = tcp;
                _Writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            }

            public void Write(string command, string data)
            {
                string line = JsonConvert.SerializeObject(new JObject { { "Command", command }, { "Data", data } });
                lock (_Writer)
                {
                    try
                    {
                        _Writer.WriteLine(line);
                    }
                    catch (IOException)
                    {
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
            }
        }
    }
}
