// Stand-in for Photon's transport library (ExitGames.Client.Photon, Photon3Unity3D.dll): the
// Hashtable used for properties and event payloads, EventData, OperationResponse, SendOptions and
// PhotonPeer.SendOperation. The peer talks to the loopback relay (stubs/PhotonRelay) over one TCP
// connection with the protocol in Protocol.cs; a background thread reads, and the
// LoadBalancingClient hands what it reads to the game's main thread. Sending is thread-safe.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PhotonStandIn;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's Hashtable: a Dictionary whose indexer gives null for a missing key.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set { base[key] = value; }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("{");
            foreach (KeyValuePair<object, object> kv in this)
            {
                if (sb.Length > 1) sb.Append(", ");
                sb.Append('(').Append(kv.Key == null ? "null" : kv.Key.GetType().Name).Append(')').Append(kv.Key)
                  .Append('=').Append('(').Append(kv.Value == null ? "null" : kv.Value.GetType().Name).Append(')').Append(kv.Value);
            }
            return sb.Append('}').ToString();
        }
    }

    /// <summary>An event from the server: its code and its parameters (content under 245, sender under 254).</summary>
    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

        public override string ToString()
        {
            return "Event " + Code;
        }
    }

    /// <summary>The server's answer to an operation.</summary>
    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        internal string DebugMessage;
        internal Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

        public override string ToString()
        {
            return "OperationResponse " + OperationCode + ": ReturnCode: " + ReturnCode;
        }
    }

    /// <summary>How a message is sent. The relay is a reliable stream, so every message arrives in order.</summary>
    public struct SendOptions
    {
        public bool Reliability { get; set; }
    }

    /// <summary>The connection to the server (here: the loopback relay).</summary>
    public class PhotonPeer
    {
        /// <summary>One TCP connection; a later Connect makes a new one, and what an old one reads is dropped.</summary>
        internal sealed class Link
        {
            internal TcpClient Tcp;
            internal NetworkStream Stream;
            internal int Attempt;
            internal volatile bool Closed;
            internal readonly object WriteLock = new object();
        }

        volatile Link m_Link;

        /// <summary>Called on the reader thread for each message read.</summary>
        internal Action<Link, WireMessage> MessageReceived;

        /// <summary>Called on the reader thread once, when the connection drops (not when closed on purpose).</summary>
        internal Action<Link, Exception> LinkLost;

        internal PhotonPeer() { }

        internal Link CurrentLink { get { return m_Link; } }

        /// <summary>Connects (blocking) and starts the reader thread.</summary>
        internal Link Open(string host, int port, int attempt)
        {
            TcpClient tcp = new TcpClient();
            tcp.NoDelay = true;
            try
            {
                tcp.Connect(host, port);
            }
            catch
            {
                tcp.Close();
                throw;
            }
            Link link = new Link { Tcp = tcp, Stream = tcp.GetStream(), Attempt = attempt };
            Link old = m_Link;
            m_Link = link;
            if (old != null) CloseLink(old);
            Thread reader = new Thread(() => ReadLoop(link));
            reader.IsBackground = true;
            reader.Name = "Photon stand-in reader";
            reader.Start();
            return link;
        }

        void ReadLoop(Link link)
        {
            Exception error = null;
            try
            {
                while (!link.Closed)
                {
                    WireMessage m = Wire.Read(link.Stream);
                    if (m == null) break;
                    if (link.Closed) return;
                    Action<Link, WireMessage> handler = MessageReceived;
                    if (handler != null) handler(link, m);
                }
            }
            catch (Exception e)
            {
                error = e;
            }
            if (link.Closed) return;
            CloseLink(link);
            Action<Link, Exception> lost = LinkLost;
            if (lost != null) lost(link, error);
        }

        static void CloseLink(Link link)
        {
            link.Closed = true;
            try { link.Tcp.Close(); } catch (Exception) { }
        }

        /// <summary>Closes the current connection on purpose (no LinkLost).</summary>
        internal void Close()
        {
            Link link = m_Link;
            m_Link = null;
            if (link != null) CloseLink(link);
        }

        internal bool Send(WireMessage message)
        {
            Link link = m_Link;
            if (link == null || link.Closed) return false;
            byte[] data;
            try
            {
                data = Wire.Encode(message);
            }
            catch (Exception e)
            {
                Debug.LogError("Photon: cannot send message " + message.Code + ": " + e.Message);
                return false;
            }
            try
            {
                lock (link.WriteLock) link.Stream.Write(data, 0, data.Length);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Sends an operation to the server; its answer comes as an OperationResponse.</summary>
        public virtual bool SendOperation(byte operationCode, Dictionary<byte, object> operationParameters, SendOptions sendOptions)
        {
            WireMessage m = new WireMessage { Kind = Wire.KindOperation, Code = operationCode };
            if (operationParameters != null)
                foreach (KeyValuePair<byte, object> kv in operationParameters) m.Parameters[kv.Key] = kv.Value;
            return Send(m);
        }
    }
}
