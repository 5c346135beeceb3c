/*
 * Performs one C-ECHO round trip on the BackgroundWorker's thread. OnDoWork connects within the
 * timeout, sends an A-ASSOCIATE-RQ and checks the A-ASSOCIATE-AC. It then sends the echo command
 * in a P-DATA-TF, checks the returned status, and ends with A-RELEASE-RQ and A-RELEASE-RP. Send
 * frames each PDU body with its 6-byte header; Receive reads one PDU and raises on rejects, aborts
 * and unexpected types. Any exception from OnDoWork reaches RunWorkerCompleted as its Error.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net.Sockets;
using System.Text;
using RalraTra.Dicom.Dcmtk;

namespace RalraTra.Dicom.Pacs
{
    /// <summary>
    /// The Verification service user: opens an association with the peer (PS3.8 upper layer),
    /// sends a C-ECHO request (PS3.7 9.3.5) and releases the association. No answer within
    /// Timeout seconds ends in a <see cref="TimeoutException"/>; a rejection, an abort or a
    /// failure status in a <see cref="DicomPacsException"/>.
    /// </summary>
    public class VerificationScu : BackgroundWorker, IVerificationScu
    {
        /// <summary>
        /// Sent to the peer in the maximum length user item (0x51); Receive itself reads a PDU of
        /// any length from its header.
        /// </summary>
        private const int MaxPduLength = 16384;

        public string CallingAETitle { get; set; }
        public string RemoteAETitle { get; set; }
        public string Peer { get; set; }
        public int Port { get; set; }
        public double Timeout { get; set; }

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            // Seconds to milliseconds, at least 1: a Timeout of 2.5 gives 2500, and 0 or a
            // negative value gives 1.
            int timeout = (int)Math.Max(1, Timeout * 1000);
            using (var client = new TcpClient())
            {
                var connecting = client.BeginConnect(Peer, Port, null, null);
                // Connecting is bounded here because the timeouts set below apply only to reads
                // and writes; EndConnect raises a refused or failed connection.
                if (!connecting.AsyncWaitHandle.WaitOne(timeout))
                    throw new TimeoutException(string.Format("No connection to {0}:{1}", Peer, Port));
                client.EndConnect(connecting);
                client.ReceiveTimeout = timeout;
                client.SendTimeout = timeout;
                var stream = client.GetStream();
                try
                {
                    Send(stream, 0x01, AssociateRequest());
                    var answer = Receive(stream, 0x02);
                    if (!PresentationContextAccepted(answer))
                        throw new DicomPacsException(RemoteAETitle + " does not accept the Verification service");
                    // The command goes out in a P-DATA-TF (type 4), and the reply must be one too;
                    // its body is read as a single PDV.
                    Send(stream, 0x04, EchoRequest());
                    var response = Receive(stream, 0x04);
                    // PDV: length (4), context id (1), control header (1), then the command set.
                    var command = new byte[response.Length - 6];
                    Buffer.BlockCopy(response, 6, command, 0, command.Length);
                    // Status (0000,0900) is a little-endian US where 0 is success; a missing
                    // element or value also counts as failure.
                    var status = DicomFile.ReadDataSet(command, false).Find(0x00000900);
                    if (status == null || status.Bytes == null || BitConverter.ToUInt16(status.Bytes, 0) != 0)
                        throw new DicomPacsException("C-ECHO failed with status " + (status == null ? "(none)" : status.GetString(Encoding.ASCII)));
                    // A-RELEASE-RQ (type 5) carries 4 reserved zero bytes, and waiting for
                    // A-RELEASE-RP (type 6) ends the association before the socket closes.
                    Send(stream, 0x05, new byte[4]);
                    Receive(stream, 0x06);
                }
                catch (IOException ex) when (IsTimeout(ex.InnerException as SocketException))
                {
                    // Only IOExceptions caused by socket timeouts arrive here; other IO errors
                    // pass through unchanged.
                    throw new TimeoutException(string.Format("No answer from {0} at {1}:{2}", RemoteAETitle, Peer, Port), ex);
                }
            }
        }

        /// <summary>
        /// A receive timeout shows as TimedOut, or under Mono as WouldBlock.
        /// </summary>
        private static bool IsTimeout(SocketException ex)
        {
            return ex != null && (ex.SocketErrorCode == SocketError.TimedOut || ex.SocketErrorCode == SocketError.WouldBlock);
        }

        private byte[] AssociateRequest()
        {
            var body = new MemoryStream();
            var w = new BinaryWriter(body);
            w.Write(BigEndian(1));                 // protocol version
            w.Write(new byte[2]);
            w.Write(AETitle(RemoteAETitle));
            w.Write(AETitle(CallingAETitle));
            // 32 reserved bytes end the fixed part, which is 2+2+16+16+32 = 68 bytes long;
            // PresentationContextAccepted starts its item scan at that offset.
            w.Write(new byte[32]);
            WriteItem(w, 0x10, Encoding.ASCII.GetBytes(CStdUids.ApplicationContext));
            var context = new MemoryStream();
            context.Write(new byte[] { 1, 0, 0, 0 }, 0, 4);   // presentation context id 1
            // The abstract syntax (0x30) and the single transfer syntax offered (0x40) are
            // sub-items of presentation context item 0x20.
            WriteItem(new BinaryWriter(context), 0x30, Encoding.ASCII.GetBytes(CStdUids.VerificationSopClass));
            WriteItem(new BinaryWriter(context), 0x40, Encoding.ASCII.GetBytes(CStdUids.ImplicitVRLittleEndian));
            WriteItem(w, 0x20, context.ToArray());
            var user = new MemoryStream();
            var maxLength = BitConverter.GetBytes(MaxPduLength);
            // BitConverter gives host order, and reversing it yields big-endian on a little-endian
            // host: 16384 becomes 00 00 40 00.
            Array.Reverse(maxLength);
            WriteItem(new BinaryWriter(user), 0x51, maxLength);
            WriteItem(new BinaryWriter(user), 0x52, Encoding.ASCII.GetBytes(CStdUids.ImplementationClassUid));
            WriteItem(new BinaryWriter(user), 0x55, Encoding.ASCII.GetBytes(CStdUids.ImplementationVersionName));
            WriteItem(w, 0x50, user.ToArray());
            return body.ToArray();
        }

        /// <summary>
        /// The result field of the answer's presentation context item (0x21): 0 is acceptance.
        /// </summary>
        private static bool PresentationContextAccepted(byte[] answer)
        {
            // Each item is skipped by 4 plus its big-endian 2-byte length, so an item at 68 with
            // length 21 moves the scan to 93. In item 0x21, the result byte sits at offset 6,
            // after the context id and a reserved byte. Only the first 0x21 item is checked,
            // because only one context was proposed.
            for (int pos = 68; pos + 4 <= answer.Length; pos += 4 + (answer[pos + 2] << 8 | answer[pos + 3]))
                if (answer[pos] == 0x21)
                    return pos + 6 < answer.Length && answer[pos + 6] == 0;
            return false;
        }

        private static byte[] EchoRequest()
        {
            var command = new DicomItem();
            command[0x00000002] = new DicomElement(0x00000002, "UI") { Text = CStdUids.VerificationSopClass };
            command[0x00000100] = new DicomElement(0x00000100, "US") { Bytes = BitConverter.GetBytes((ushort)0x0030) };   // C-ECHO-RQ
            command[0x00000110] = new DicomElement(0x00000110, "US") { Bytes = BitConverter.GetBytes((ushort)1) };        // message id
            command[0x00000800] = new DicomElement(0x00000800, "US") { Bytes = BitConverter.GetBytes((ushort)0x0101) };   // no data set
            var elements = new MemoryStream();
            DicomFile.WriteItem(new BinaryWriter(elements), command, false, Encoding.ASCII);
            var withLength = new DicomItem();
            // Group length (0000,0000) must come first and counts the bytes of the other elements,
            // so those are encoded first and appended after it.
            withLength[0x00000000] = new DicomElement(0x00000000, "UL") { Bytes = BitConverter.GetBytes((uint)elements.Length) };
            var set = new MemoryStream();
            DicomFile.WriteItem(new BinaryWriter(set), withLength, false, Encoding.ASCII);
            elements.WriteTo(set);
            var pdv = new MemoryStream();
            var w = new BinaryWriter(pdv);
            // The PDV length also counts the context id and control header bytes: a 90-byte
            // command set gives 92, written big-endian.
            var length = BitConverter.GetBytes((uint)set.Length + 2);
            Array.Reverse(length);
            w.Write(length);
            w.Write((byte)1);      // presentation context id
            w.Write((byte)3);      // command, last fragment
            set.WriteTo(pdv);
            return pdv.ToArray();
        }

        private static void Send(NetworkStream stream, byte type, byte[] body)
        {
            var length = BitConverter.GetBytes((uint)body.Length);
            Array.Reverse(length);
            var pdu = new byte[6 + body.Length];
            pdu[0] = type;
            // Header layout: type, a reserved zero byte, then the body length as 4 big-endian
            // bytes; a 100-byte body gives 00 00 00 64.
            Buffer.BlockCopy(length, 0, pdu, 2, 4);
            Buffer.BlockCopy(body, 0, pdu, 6, body.Length);
            stream.Write(pdu, 0, pdu.Length);
        }

        /// <summary>
        /// Reads one PDU and returns its body, or raises the error that a reject or abort means.
        /// </summary>
        private byte[] Receive(NetworkStream stream, byte expected)
        {
            var header = ReadExactly(stream, 6);
            // The body is read before the type is checked, so a reject's result, source and reason
            // bytes (body offsets 1 to 3) are available.
            var body = ReadExactly(stream, header[2] << 24 | header[3] << 16 | header[4] << 8 | header[5]);
            if (header[0] == 0x03)
                throw new DicomPacsException(string.Format("{0} rejected the association (result {1}, source {2}, reason {3})", RemoteAETitle, body[1], body[2], body[3]));
            if (header[0] == 0x07)
                throw new DicomPacsException(RemoteAETitle + " aborted the association");
            if (header[0] != expected)
                throw new DicomPacsException(string.Format("Unexpected PDU type {0} from {1}", header[0], RemoteAETitle));
            return body;
        }

        private static byte[] ReadExactly(NetworkStream stream, int count)
        {
            var bytes = new byte[count];
            // NetworkStream.Read may return fewer bytes than asked, so this loops; a result of 0
            // means the peer closed the stream.
            for (int read = 0, n; read < count; read += n)
                if ((n = stream.Read(bytes, read, count - read)) == 0)
                    throw new DicomPacsException("The peer closed the connection");
            return bytes;
        }

        private static void WriteItem(BinaryWriter writer, byte type, byte[] value)
        {
            writer.Write(type);
            writer.Write((byte)0);
            writer.Write(BigEndian((ushort)value.Length));
            writer.Write(value);
        }

        private static byte[] BigEndian(ushort value)
        {
            return new[] { (byte)(value >> 8), (byte)value };
        }

        private static byte[] AETitle(string title)
        {
            // Pads with spaces and cuts to exactly 16 characters: "PACS" gains 12 spaces, a null
            // title becomes 16 spaces, and a longer title loses its tail.
            return Encoding.ASCII.GetBytes((title ?? string.Empty).PadRight(16).Substring(0, 16));
        }
    }
}
