using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AIWar
{
    /// <summary>
    /// One TCP connection between the host and a client. A message ("type|data", UTF-8) goes as one or more frames:
    /// the byte count, whether more frames of the same message follow, and the bytes. A background thread reads them
    /// into a queue, which the game thread empties (NetworkServerWrapper.CheckServer, NetworkClientWrapper.CheckClient).
    /// </summary>
    public class NetworkConnection
    {
        public int PlayerNumber = -1;
        public volatile bool IsClosed;
        public string CloseReason = "";
        /// <summary>Bytes received so far of a message that is still coming in several frames.</summary>
        public volatile int PartialLength;

        TcpClient client;
        NetworkStream stream;
        BinaryWriter writer;
        Thread reader;
        Queue<string> received = new Queue<string>();

        public NetworkConnection(TcpClient Client)
        {
            client = Client;
            client.NoDelay = true;
            stream = client.GetStream();
            writer = new BinaryWriter(stream);
            reader = new Thread(Read);
            reader.IsBackground = true;
            reader.Start();
        }

        public void Send(string Message, int Chunks)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(Message);
            int size = Math.Max(1, (bytes.Length + Math.Max(1, Chunks) - 1) / Math.Max(1, Chunks));
            try
            {
                lock (writer)
                {
                    for (int offset = 0; offset == 0 || offset < bytes.Length; offset += size)
                    {
                        int count = Math.Min(size, bytes.Length - offset);
                        writer.Write(count);
                        writer.Write(offset + count < bytes.Length);
                        writer.Write(bytes, offset, count);
                    }
                    writer.Flush();
                }
            }
            catch (Exception e)
            {
                // The reading thread sees the broken connection too and reports it
                CloseReason = e.Message;
            }
        }

        public bool TryReceive(out string Message)
        {
            lock (received)
            {
                Message = received.Count > 0 ? received.Dequeue() : null;
            }
            return Message != null;
        }

        void Read()
        {
            try
            {
                BinaryReader input = new BinaryReader(stream);
                MemoryStream message = new MemoryStream();
                while (true)
                {
                    int count = input.ReadInt32();
                    bool more = input.ReadBoolean();
                    byte[] bytes = input.ReadBytes(count);
                    if (bytes.Length < count)
                    {
                        throw new EndOfStreamException();
                    }
                    message.Write(bytes, 0, bytes.Length);
                    PartialLength = more ? (int)message.Length : 0;
                    if (!more)
                    {
                        lock (received)
                        {
                            received.Enqueue(Encoding.UTF8.GetString(message.ToArray()));
                        }
                        message.SetLength(0);
                    }
                }
            }
            catch (Exception e)
            {
                CloseReason = e.Message;
            }
            IsClosed = true;
        }

        public void Close(bool Wait)
        {
            try
            {
                // Ends the reading thread's receive; closing alone may leave it blocked there on Mono
                client.Client.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
                // Already broken or closed: its reading thread has ended
            }
            if (Wait)
            {
                reader.Join(1000);
            }
            client.Close();
        }
    }
}
