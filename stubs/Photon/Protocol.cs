// Stand-in for the Photon wire protocol (ExitGames' binary protocol over UDP, with the
// LoadBalancing master/game-server split): a small protocol of our own over one TCP connection,
// shared by the client stand-in (stubs/Photon) and the loopback relay (stubs/PhotonRelay, which
// compiles this same file). Each message is an int32 length and a body: a kind (operation,
// operation response, event), a code, for a response its return code and message, and a
// Dictionary<byte, object> of parameters. Values are tagged so they come back as the same types:
// byte, bool, short, int, long, float, double, string, ExitGames Hashtable, Dictionary<K,V> and
// arrays (typed or object[]); enums travel as their underlying number.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace PhotonStandIn
{
    /// <summary>One decoded message.</summary>
    internal sealed class WireMessage
    {
        public byte Kind;
        public byte Code;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

        public object Get(byte key)
        {
            object value;
            return Parameters.TryGetValue(key, out value) ? value : null;
        }
    }

    /// <summary>Codes of the relay protocol (numbers as in Photon's LoadBalancing where it has one).</summary>
    internal static class Wire
    {
        public const byte KindOperation = 1, KindResponse = 2, KindEvent = 3;

        // Operations (client to relay).
        public const byte OpAuthenticate = 230, OpJoinLobby = 229, OpCreateGame = 227, OpJoinGame = 226,
            OpJoinRandomGame = 225, OpFindFriends = 222, OpLeave = 254, OpRaiseEvent = 253, OpSetProperties = 252,
            OpBroadcast = 191, OpPing = 249;

        // Events (relay to client).
        public const byte EvJoin = 255, EvLeave = 254, EvPropertiesChanged = 253, EvGameList = 230, EvBroadcast = 192;

        // Return codes.
        public const short Ok = 0, InvalidOperation = -2, GameIdAlreadyExists = 32766, GameFull = 32765,
            GameClosed = 32764, GameDoesNotExist = 32758, NoRandomMatchFound = 32760, NotInRoom = 32757;

        // Parameters.
        public const byte PRoomName = 255, PActorNr = 254, PTargetActorNr = 253, PPlayers = 252, PProperties = 251,
            PLobbyProps = 250, PPlayerProperties = 249, PGameProperties = 248, PReceiverGroup = 246, PData = 245,
            PCode = 244, PPublishUserId = 239, PExpectedUsers = 238, PIsVisible = 237, PIsOpen = 236,
            PMaxPlayers = 235, PPlayerCount = 234, PUserId = 225, PGameList = 222, PMasterClientId = 203,
            PNickName = 202, PFriendIds = 1, PFriendsOnline = 1, PFriendRooms = 2;

        public const int MaxFrame = 16 * 1024 * 1024;

        // Value tags; the first ten double as element/key/value type codes of arrays and dictionaries
        // (0 = object).
        const byte TNull = 0, TByte = 1, TBool = 2, TShort = 3, TInt = 4, TLong = 5, TFloat = 6, TDouble = 7,
            TString = 8, THashtable = 9, TDictionary = 10, TArray = 11;

        public static byte[] Encode(WireMessage m)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms, Encoding.UTF8);
            w.Write(0); // length, patched below
            w.Write(m.Kind);
            w.Write(m.Code);
            if (m.Kind == KindResponse)
            {
                w.Write(m.ReturnCode);
                WriteValue(w, m.DebugMessage);
            }
            Dictionary<byte, object> p = m.Parameters ?? new Dictionary<byte, object>();
            w.Write(p.Count);
            foreach (KeyValuePair<byte, object> kv in p)
            {
                w.Write(kv.Key);
                WriteValue(w, kv.Value);
            }
            w.Flush();
            byte[] data = ms.ToArray();
            BitConverter.GetBytes(data.Length - 4).CopyTo(data, 0);
            return data;
        }

        /// <summary>Reads one message; null at the end of the stream.</summary>
        public static WireMessage Read(Stream stream)
        {
            byte[] head = new byte[4];
            if (!ReadFully(stream, head, 4)) return null;
            int length = BitConverter.ToInt32(head, 0);
            if (length < 2 || length > MaxFrame) throw new InvalidDataException("bad frame length " + length);
            byte[] body = new byte[length];
            if (!ReadFully(stream, body, length)) return null;
            BinaryReader r = new BinaryReader(new MemoryStream(body), Encoding.UTF8);
            WireMessage m = new WireMessage();
            m.Kind = r.ReadByte();
            m.Code = r.ReadByte();
            if (m.Kind == KindResponse)
            {
                m.ReturnCode = r.ReadInt16();
                m.DebugMessage = ReadValue(r) as string;
            }
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                byte key = r.ReadByte();
                m.Parameters[key] = ReadValue(r);
            }
            return m;
        }

        static bool ReadFully(Stream stream, byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        static byte TypeCode(Type t)
        {
            if (t == typeof(object)) return TNull;
            if (t == typeof(byte)) return TByte;
            if (t == typeof(bool)) return TBool;
            if (t == typeof(short)) return TShort;
            if (t == typeof(int)) return TInt;
            if (t == typeof(long)) return TLong;
            if (t == typeof(float)) return TFloat;
            if (t == typeof(double)) return TDouble;
            if (t == typeof(string)) return TString;
            if (t == typeof(Hashtable)) return THashtable;
            throw new NotSupportedException("Photon stand-in cannot serialize element type " + t);
        }

        static Type TypeOf(byte code)
        {
            switch (code)
            {
                case TNull: return typeof(object);
                case TByte: return typeof(byte);
                case TBool: return typeof(bool);
                case TShort: return typeof(short);
                case TInt: return typeof(int);
                case TLong: return typeof(long);
                case TFloat: return typeof(float);
                case TDouble: return typeof(double);
                case TString: return typeof(string);
                case THashtable: return typeof(Hashtable);
            }
            throw new InvalidDataException("bad type code " + code);
        }

        static void WriteValue(BinaryWriter w, object v)
        {
            if (v == null) { w.Write(TNull); return; }
            if (v is Enum) v = Convert.ChangeType(v, Enum.GetUnderlyingType(v.GetType()));
            if (v is byte) { w.Write(TByte); w.Write((byte)v); return; }
            if (v is bool) { w.Write(TBool); w.Write((bool)v); return; }
            if (v is short) { w.Write(TShort); w.Write((short)v); return; }
            if (v is int) { w.Write(TInt); w.Write((int)v); return; }
            if (v is long) { w.Write(TLong); w.Write((long)v); return; }
            if (v is float) { w.Write(TFloat); w.Write((float)v); return; }
            if (v is double) { w.Write(TDouble); w.Write((double)v); return; }
            string s = v as string;
            if (s != null) { w.Write(TString); w.Write(s); return; }
            Hashtable h = v as Hashtable;
            if (h != null)
            {
                w.Write(THashtable);
                w.Write(h.Count);
                foreach (KeyValuePair<object, object> kv in h)
                {
                    WriteValue(w, kv.Key);
                    WriteValue(w, kv.Value);
                }
                return;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                Type[] args = type.GetGenericArguments();
                IDictionary d = (IDictionary)v;
                w.Write(TDictionary);
                w.Write(TypeCode(args[0]));
                w.Write(TypeCode(args[1]));
                w.Write(d.Count);
                foreach (DictionaryEntry e in d)
                {
                    WriteValue(w, e.Key);
                    WriteValue(w, e.Value);
                }
                return;
            }
            Array a = v as Array;
            if (a != null && a.Rank == 1)
            {
                w.Write(TArray);
                w.Write(TypeCode(type.GetElementType()));
                w.Write(a.Length);
                foreach (object e in a) WriteValue(w, e);
                return;
            }
            // Any other type, such as Unity's Vector3 or Quaternion, ends here, so Encode throws
            // and PhotonPeer.Send logs the error and returns false. Photon's own protocol carries
            // such values as custom types, and PUN registers Vector2, Vector3, Quaternion and
            // Player that way.
            throw new NotSupportedException("Photon stand-in cannot serialize type " + type);
        }

        static object ReadValue(BinaryReader r)
        {
            byte tag = r.ReadByte();
            switch (tag)
            {
                case TNull: return null;
                case TByte: return r.ReadByte();
                case TBool: return r.ReadBoolean();
                case TShort: return r.ReadInt16();
                case TInt: return r.ReadInt32();
                case TLong: return r.ReadInt64();
                case TFloat: return r.ReadSingle();
                case TDouble: return r.ReadDouble();
                case TString: return r.ReadString();
                case THashtable:
                {
                    int n = r.ReadInt32();
                    Hashtable h = new Hashtable();
                    for (int i = 0; i < n; i++)
                    {
                        object key = ReadValue(r);
                        h[key] = ReadValue(r);
                    }
                    return h;
                }
                case TDictionary:
                {
                    Type kt = TypeOf(r.ReadByte());
                    Type vt = TypeOf(r.ReadByte());
                    int n = r.ReadInt32();
                    IDictionary d = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(kt, vt));
                    for (int i = 0; i < n; i++)
                    {
                        object key = ReadValue(r);
                        d[key] = ReadValue(r);
                    }
                    return d;
                }
                case TArray:
                {
                    Type et = TypeOf(r.ReadByte());
                    int n = r.ReadInt32();
                    Array a = Array.CreateInstance(et, n);
                    for (int i = 0; i < n; i++) a.SetValue(ReadValue(r), i);
                    return a;
                }
            }
            throw new InvalidDataException("bad value tag " + tag);
        }

        /// <summary>A copy of a Hashtable (top level), so a sender's later edits don't reach a copy kept elsewhere.</summary>
        public static Hashtable Copy(Hashtable h)
        {
            Hashtable c = new Hashtable();
            if (h != null) foreach (KeyValuePair<object, object> kv in h) c[kv.Key] = kv.Value;
            return c;
        }

        /// <summary>Photon's property merge: a null value removes the key.</summary>
        public static void Merge(Hashtable target, Hashtable changes)
        {
            if (changes == null) return;
            foreach (KeyValuePair<object, object> kv in changes)
            {
                if (kv.Value == null) target.Remove(kv.Key);
                else target[kv.Key] = kv.Value;
            }
        }

        /// <summary>host:port from VELDANIA_PHOTON, else 127.0.0.1:5055.</summary>
        public static void RelayAddress(out string host, out int port)
        {
            host = "127.0.0.1";
            port = 5055;
            string setting = Environment.GetEnvironmentVariable("VELDANIA_PHOTON");
            if (string.IsNullOrEmpty(setting)) return;
            int colon = setting.LastIndexOf(':');
            int parsed;
            if (colon >= 0 && int.TryParse(setting.Substring(colon + 1), out parsed))
            {
                port = parsed;
                if (colon > 0) host = setting.Substring(0, colon);
            }
            else if (int.TryParse(setting, out parsed))
            {
                port = parsed;
            }
            else
            {
                host = setting;
            }
        }
    }
}
