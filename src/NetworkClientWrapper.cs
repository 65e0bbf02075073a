using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace AIWar
{
    /// <summary>
    /// A joining player's side of the network: one TCP connection to the host on GameSettings.NetworkPort, and LAN
    /// discovery (UDP broadcast) while the join window asks for it. On the host there is no connection: what its own
    /// player sends goes straight to GameForm.ServerReceivingData.
    /// </summary>
    public class NetworkClientWrapper
    {
        public const string DISCOVERY_TAG = "AIWar|";
        public static NetworkClientWrapper Instance = new NetworkClientWrapper();

        public bool IsClientRunning;
        public bool IsDiscovering;
        public int ExpectedMessageLength;
        public string ExpectedMessageText = "";

        TcpClient connecting;
        IAsyncResult connectResult;
        NetworkConnection connection;
        UdpClient discovery;
        DateTime lastDiscoveryRequest = DateTime.MinValue;
        int shownProgress = -1;

        /// <summary>
        /// Connects to the host at Address (a name or an IP address); the host then asks who we are (C_LobbyPlayerNameCheck).
        /// </summary>
        public void StartClient(string Address)
        {
            ShutDown(false);
            try
            {
                connecting = new TcpClient();
                connectResult = connecting.BeginConnect(Address, GameForm.Instance.GameSettings.NetworkPort, null, null);
            }
            catch (Exception e)
            {
                ShutDown(false);
                GameForm.Instance.ClientDisconnectedFromServer(e.Message);
            }
        }

        public void ShutDown(bool Wait)
        {
            IsClientRunning = false;
            if (connecting != null)
            {
                connecting.Close();
                connecting = null;
                connectResult = null;
            }
            if (connection != null)
            {
                connection.Close(Wait);
                connection = null;
            }
        }

        public void SendMessageToServer(object Type, string Data)
        {
            string message = Convert.ToInt32(Type) + "|" + Data;
            if (connection != null)
            {
                connection.Send(message, 1);
            }
            else if (GameForm.Instance.IsGameHost)
            {
                GameForm.Instance.ServerReceivingData(-1, GameForm.Instance.LocalPlayerNumber, message);
            }
        }

        /// <summary>
        /// Polled every frame: finishes connecting, hands what the host sent to GameForm.ClientReceivingData on the game
        /// thread, shows how much of a big sync has come, and reports a lost connection.
        /// </summary>
        public void CheckClient()
        {
            if (connectResult != null && connectResult.IsCompleted)
            {
                TcpClient client = connecting;
                IAsyncResult result = connectResult;
                connecting = null;
                connectResult = null;
                try
                {
                    client.EndConnect(result);
                    connection = new NetworkConnection(client);
                    IsClientRunning = true;
                }
                catch (Exception e)
                {
                    client.Close();
                    GameForm.Instance.ClientDisconnectedFromServer(e.Message);
                    return;
                }
            }
            NetworkConnection c = connection;
            if (c == null)
            {
                return;
            }
            bool isClosed = c.IsClosed;
            string message;
            while (connection == c && c.TryReceive(out message))
            {
                GameForm.Instance.ClientReceivingData(message);
            }
            int progress = ExpectedMessageLength > 0 && c.PartialLength > 0 ? (int)Math.Min(100, 100L * c.PartialLength / ExpectedMessageLength) : -1;
            if (progress != shownProgress)
            {
                shownProgress = progress;
                if (progress >= 0)
                {
                    AIWar.Windows.GameLoading.Instance.SetStatusAndDoEvents(ExpectedMessageText + " " + progress + "%");
                }
            }
            if (isClosed && connection == c)
            {
                ShutDown(false);
                GameForm.Instance.ClientDisconnectedFromServer(c.CloseReason);
            }
        }

        /// <summary>
        /// Polled every frame: while IsDiscovering, asks the LAN every two seconds for hosts and lists those that
        /// answer (with GameForm.GetDiscoveryStatus on the host) in the join window.
        /// </summary>
        public void DiscoveryStatusCheck()
        {
            if (!IsDiscovering)
            {
                if (discovery != null)
                {
                    discovery.Close();
                    discovery = null;
                }
                return;
            }
            try
            {
                if (discovery == null)
                {
                    discovery = new UdpClient(0);
                    discovery.EnableBroadcast = true;
                    lastDiscoveryRequest = DateTime.MinValue;
                }
                if ((DateTime.Now - lastDiscoveryRequest).TotalSeconds >= 2)
                {
                    lastDiscoveryRequest = DateTime.Now;
                    byte[] request = Encoding.UTF8.GetBytes(DISCOVERY_TAG + GameForm.Instance.GameSettings.CurrentPlayerName);
                    discovery.Send(request, request.Length, new IPEndPoint(IPAddress.Broadcast, GameForm.Instance.GameSettings.NetworkPort));
                }
                while (discovery.Available > 0)
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    string answer = Encoding.UTF8.GetString(discovery.Receive(ref from));
                    if (answer.StartsWith(DISCOVERY_TAG))
                    {
                        AIWar.Windows.FindLANGames.Instance.AddDiscoveredHost(from.Address.ToString(), answer.Substring(DISCOVERY_TAG.Length));
                    }
                }
            }
            catch (SocketException e)
            {
                // No network to broadcast on: hosts can still be joined by address
                GameForm.Instance.DebugText = "Discovery: " + e.Message;
            }
        }
    }
}
