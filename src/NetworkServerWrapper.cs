using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace AIWar
{
    /// <summary>
    /// The host's side of the network: clients connect by TCP on GameSettings.NetworkPort, LAN discovery asks by UDP
    /// broadcast on the same port. Messages are "type|data". The host's own player is no connection: messages meant
    /// for it (SendToSelf) go straight to GameForm.ClientReceivingData, so a game with no other machine runs the same way.
    /// </summary>
    public class NetworkServerWrapper
    {
        public static NetworkServerWrapper Instance = new NetworkServerWrapper();

        public bool IsServerRunning;
        public bool LogGlobalMessagesInsteadOfSending;
        public StringBuilder GlobalMessageLog = new StringBuilder();

        TcpListener listener;
        UdpClient discovery;
        // Index in this list = connection index; a closed connection leaves a null so the others keep theirs
        List<NetworkConnection> connections = new List<NetworkConnection>();
        // Players who may come back (a loaded game, or a running game they dropped out of), by name
        Dictionary<string, int> knownPlayers = new Dictionary<string, int>();

        public void StartServer()
        {
            ShutDown(false);
            knownPlayers.Clear();
            try
            {
                int port = GameForm.Instance.GameSettings.NetworkPort;
                listener = new TcpListener(IPAddress.Any, port);
                listener.Start();
                discovery = new UdpClient(port);
                IsServerRunning = true;
            }
            catch (SocketException e)
            {
                GameForm.Instance.DebugText = "ERROR! " + e.Message;
                ShutDown(false);
            }
        }

        public void ShutDown(bool Wait)
        {
            IsServerRunning = false;
            if (listener != null)
            {
                listener.Stop();
                listener = null;
            }
            if (discovery != null)
            {
                discovery.Close();
                discovery = null;
            }
            foreach (NetworkConnection c in connections)
            {
                if (c != null)
                {
                    c.Close(Wait);
                }
            }
            connections.Clear();
        }

        /// <summary>
        /// Polled every frame: takes new connections (asking them who they are), answers discovery, and hands what the
        /// clients sent to GameForm.ServerReceivingData on the game thread.
        /// </summary>
        public void CheckServer()
        {
            if (!IsServerRunning)
            {
                return;
            }
            while (listener != null && listener.Pending())
            {
                NetworkConnection connection = new NetworkConnection(listener.AcceptTcpClient());
                connections.Add(connection);
                connection.Send((int)NetworkMessageType.C_LobbyPlayerNameCheck + "|", 1);
            }
            try
            {
                while (discovery != null && discovery.Available > 0)
                {
                    IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    string request = Encoding.UTF8.GetString(discovery.Receive(ref from));
                    if (request.StartsWith(NetworkClientWrapper.DISCOVERY_TAG))
                    {
                        byte[] answer = Encoding.UTF8.GetBytes(NetworkClientWrapper.DISCOVERY_TAG + GameForm.Instance.GetDiscoveryStatus(request.Substring(NetworkClientWrapper.DISCOVERY_TAG.Length)));
                        discovery.Send(answer, answer.Length, from);
                    }
                }
            }
            catch (SocketException)
            {
                // An asker that has gone away (Windows reports it on the next receive): the others are still answered
            }
            for (int i = 0; i < connections.Count; i++)
            {
                NetworkConnection c = connections[i];
                if (c == null)
                {
                    continue;
                }
                bool isClosed = c.IsClosed;
                string message;
                while (connections.Count > i && connections[i] == c && c.TryReceive(out message))
                {
                    if (c.PlayerNumber < 0 && message.StartsWith((int)NetworkMessageType.S_LobbyPlayerConnecting + "|"))
                    {
                        string name = message.Split('|')[1];
                        if (knownPlayers.ContainsKey(name))
                        {
                            c.PlayerNumber = knownPlayers[name];
                        }
                    }
                    GameForm.Instance.ServerReceivingData(i, c.PlayerNumber, message);
                }
                if (isClosed && connections.Count > i && connections[i] == c)
                {
                    connections[i] = null;
                    c.Close(false);
                    if (c.PlayerNumber >= 0 && !GameForm.Instance.ServerHasDisconnectedClient(c.PlayerNumber, i))
                    {
                        // The game goes on without the player: the same name reconnecting takes the same place
                        knownPlayers[GameForm.Instance.GetPlayerName(c.PlayerNumber)] = c.PlayerNumber;
                    }
                }
            }
        }

        public void SendGlobalMessage(bool SendToSelf, NetworkMessageType Type, string Data)
        {
            SendGlobalMessage(SendToSelf, Type, Data, 1);
        }

        /// <summary>
        /// To every client, and to the host's own player if SendToSelf. While saving (LogGlobalMessagesInsteadOfSending)
        /// each message becomes a line of GlobalMessageLog instead. Chunks: the message goes in that many pieces.
        /// </summary>
        public void SendGlobalMessage(bool SendToSelf, NetworkMessageType Type, string Data, int Chunks)
        {
            string message = (int)Type + "|" + Data;
            if (LogGlobalMessagesInsteadOfSending)
            {
                GlobalMessageLog.Append("\n").Append(message);
                return;
            }
            foreach (NetworkConnection c in connections)
            {
                if (c != null)
                {
                    c.Send(message, Chunks);
                }
            }
            if (SendToSelf)
            {
                GameForm.Instance.ClientReceivingData(message);
            }
        }

        public void SendPerPlayerMessage(bool SendToSelf, NetworkMessageType Type, string Data, int PlayerNumber)
        {
            SendPerPlayerMessage(SendToSelf, Type, Data, PlayerNumber, 1);
        }

        public void SendPerPlayerMessage(bool SendToSelf, NetworkMessageType Type, string Data, int PlayerNumber, int Chunks)
        {
            string message = (int)Type + "|" + Data;
            if (PlayerNumber == GameForm.Instance.LocalPlayerNumber)
            {
                if (SendToSelf)
                {
                    GameForm.Instance.ClientReceivingData(message);
                }
                return;
            }
            foreach (NetworkConnection c in connections)
            {
                if (c != null && c.PlayerNumber == PlayerNumber)
                {
                    c.Send(message, Chunks);
                }
            }
        }

        /// <summary>
        /// To one connection, before it has a player (joining). Giving it a player number (C_LobbyPlayerNumberAssigned,
        /// C_ReconnectPlayer: "number|name...") ties the connection to that player. Connection -1 is this server itself:
        /// S_RememberPlayerConnection "number|name" (a loaded game) keeps that player's place for whoever joins by that name.
        /// </summary>
        public void SendPerConnectionIndexMessage(bool SendToSelf, NetworkMessageType Type, string Data, int ConnectionIndex)
        {
            string[] parts = Data.Split('|');
            if (ConnectionIndex < 0)
            {
                if (Type == NetworkMessageType.S_RememberPlayerConnection)
                {
                    knownPlayers[parts[1]] = Convert.ToInt32(parts[0]);
                }
                return;
            }
            if (ConnectionIndex >= connections.Count || connections[ConnectionIndex] == null)
            {
                return;
            }
            if (Type == NetworkMessageType.C_LobbyPlayerNumberAssigned || Type == NetworkMessageType.C_ReconnectPlayer)
            {
                connections[ConnectionIndex].PlayerNumber = Convert.ToInt32(parts[0]);
            }
            connections[ConnectionIndex].Send((int)Type + "|" + Data, 1);
        }
    }
}
