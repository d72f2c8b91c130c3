/*
 * Runs a TFTPServer over a temporary root folder and plays the client by hand, building and
 * reading raw packets with the standard TFTP opcodes: 1 read request, 2 write request, 3 data, 4
 * acknowledgement, 5 error. Get and Put step through the lock-step exchange of 512-byte blocks,
 * which ends on a data packet shorter than a full one. With these the tests check large files,
 * repeated and abandoned transfers, and the error replies and log lines for bad requests. Each
 * test gets its own server, client socket and folder, all torn down in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Log = NetworkManagement.Log;
using NetworkManagement.Services;
using Xunit;

namespace Ghost.Tests.NetworkManagement
{
    // The server listens on its fixed port 69 (needs root); the client talks to it over 127.0.0.1.
    public class TFTPServerTests : IDisposable
    {
        /// <summary>
        /// A unique folder per test instance keeps one test's files out of another's.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "tftp-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// LogOccured may fire on the server's threads, so the list is locked both when it is added
        /// to and when it is read.
        /// </summary>
        private readonly List<Log> logs = new List<Log>();
        private readonly TFTPServer server;
        /// <summary>
        /// Bound to a system-chosen loopback port. After Connect it sends to port 69 and, as a
        /// connected UDP socket, receives datagrams only from there, so every reply must come from
        /// the listening port.
        /// </summary>
        private readonly UdpClient client = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));

        public TFTPServerTests()
        {
            Directory.CreateDirectory(root);
            server = new TFTPServer(root);
            server.LogOccured += log => { lock (logs) logs.Add(log); };
            server.Start();
            // Five seconds lets a missing reply end in a SocketException instead of a hang.
            client.Client.ReceiveTimeout = 5000;
            client.Connect(IPAddress.Loopback, 69);
        }

        public void Dispose()
        {
            client.Close();
            server.Stop();
            Directory.Delete(root, true);
        }

        /// <summary>
        /// A request packet is a two-byte opcode, then the file name and the mode, each ended by a
        /// zero byte.
        /// </summary>
        private void Send(int opcode, string file, string mode)
        {
            var packet = new byte[] { 0, (byte)opcode }.Concat(Encoding.ASCII.GetBytes(file + "\0" + mode + "\0")).ToArray();
            client.Send(packet, packet.Length);
        }

        /// <summary>
        /// A data or ack packet is the opcode, a big-endian block number, then count bytes of
        /// payload; an ack passes count 0.
        /// </summary>
        private void Send(int opcode, ushort block, byte[] data, int offset, int count)
        {
            var packet = new byte[4 + count];
            packet[1] = (byte)opcode;
            packet[2] = (byte)(block >> 8);
            packet[3] = (byte)block;
            Array.Copy(data, offset, packet, 4, count);
            client.Send(packet, packet.Length);
        }

        private byte[] Receive(int opcode)
        {
            IPEndPoint from = null;
            var packet = client.Receive(ref from);
            // Opcodes are two bytes, big-endian, so opcode 3 arrives as 0, 3.
            Assert.Equal(opcode, packet[0] * 256 + packet[1]);
            return packet;
        }

        private byte[] Receive(int opcode, ushort block)
        {
            var packet = Receive(opcode);
            // Block numbers are read as unsigned, so values above 32767 compare correctly.
            Assert.Equal(block, (ushort)(packet[2] * 256 + packet[3]));
            return packet;
        }

        private byte[] Get(string file)
        {
            Send(1, file, "octet");
            var content = new MemoryStream();
            // The ushort block counts on past 32767. 17 MiB is 34816 full blocks followed by an
            // empty block 34817.
            for (ushort block = 1; ; block++)
            {
                var packet = Receive(3, block);
                content.Write(packet, 4, packet.Length - 4);
                Send(4, block, packet, 0, 0);
                // 516 is four header bytes plus 512; a shorter packet, even one with no data, ends
                // the file.
                if (packet.Length < 516)
                    return content.ToArray();
            }
        }

        private void Put(string file, byte[] data)
        {
            Send(2, file, "octet");
            // The server accepts a write request with an ack for block 0 before any data is sent.
            Receive(4, 0);
            for (ushort block = 1; ; block++)
            {
                // Example: 102500 bytes give 200 full blocks and a block 201 of 100 bytes. A
                // length that divides evenly by 512 ends with an empty block.
                var count = Math.Min(512, data.Length - (block - 1) * 512);
                Send(3, block, data, (block - 1) * 512, count);
                Receive(4, block);
                if (count < 512)
                    return;
            }
        }

        private string Error(int opcode, string file, string mode)
        {
            Send(opcode, file, mode);
            var packet = Receive(5);
            // packet[3] is the low byte of the error code. The message runs from offset 4 up to,
            // but not including, its closing zero byte.
            return packet[3] + ":" + Encoding.ASCII.GetString(packet, 4, packet.Length - 5);
        }

        [Fact]
        public void TFTPServer_ServesAndReceivesFilesOver16MiB()
        {
            // 17 MiB needs block numbers beyond the signed 16-bit range.
            var image = new byte[17 * 1024 * 1024];
            new Random(1).NextBytes(image);
            File.WriteAllBytes(Path.Combine(root, "c2900.bin"), image);
            var served = Get("c2900.bin");
            Assert.Equal(image.Length, served.Length);
            Assert.True(image.SequenceEqual(served));

            var config = new byte[100 * 1024 + 100];
            new Random(2).NextBytes(config);
            // The existing file is twice as long as the upload, so the comparison shows the upload
            // replaces it rather than overwriting only its start.
            File.WriteAllText(Path.Combine(root, "router.cfg"), new string('x', 200 * 1024));
            Put("router.cfg", config);
            Assert.True(config.SequenceEqual(File.ReadAllBytes(Path.Combine(root, "router.cfg"))));
        }

        [Fact]
        public void TFTPServer_KeepsTransfersWholeAfterLostPackets()
        {
            // Block 100 is sent again after the server wrote its first 100 blocks, as when its ack is lost.
            var config = new byte[150 * 512 + 10];
            new Random(3).NextBytes(config);
            Send(2, "switch.cfg", "octet");
            Receive(4, 0);
            // 76810 bytes make 150 full blocks and a last block 151 of 10 bytes.
            for (ushort block = 1; block <= 151; block++)
            {
                Send(3, block, config, (block - 1) * 512, Math.Min(512, config.Length - (block - 1) * 512));
                Receive(4, block);
                if (block == 100)
                {
                    // The duplicate must be acked again without being written twice, or the file
                    // comparison below fails.
                    Send(3, block, config, (block - 1) * 512, 512);
                    Receive(4, block);
                }
            }
            Assert.True(config.SequenceEqual(File.ReadAllBytes(Path.Combine(root, "switch.cfg"))));

            // The client drops a read after its first block, then asks for another file.
            File.WriteAllBytes(Path.Combine(root, "old.bin"), new byte[2000]);
            // Block 1 is never acked, so the next read request from this client must take over. A
            // leftover block of zeros arriving instead would break the Get that follows.
            Send(1, "old.bin", "octet");
            Receive(3, 1);
            Assert.True(config.SequenceEqual(Get("switch.cfg")));
        }

        [Fact]
        public void TFTPServer_AnswersBadRequestsWithErrors()
        {
            // Data with no session gets no reply, only a log line, so the next Receive must be the
            // error for missing.bin.
            Send(3, 1, new byte[0], 0, 0);
            // Error code 1 means the file was not found; the other refusals use code 0 with a
            // message.
            Assert.Equal("1:File not found.", Error(1, "missing.bin", "octet"));
            Assert.Equal("0:The requested file is outside the root folder.", Error(1, "../outside.bin", "octet"));
            Assert.Equal("0:Invalid data transfer mode.", Error(1, "c2900.bin", "binary"));
            lock (logs)
            {
                Assert.All(logs, log => Assert.Equal("ERROR", log.logLevel));
                Assert.Equal(new[]
                {
                    "NetworkManagement.Services.TFTPServer Listener: Data recieved for client 127.0.0.1 with an unestablished session.",
                    "NetworkManagement.Services.TFTPServer SendError: File not found.",
                    "NetworkManagement.Services.TFTPServer SendError: The requested file is outside the root folder.",
                    "NetworkManagement.Services.TFTPServer SendError: Invalid data transfer mode."
                }, logs.Select(log => log.logMessage));
            }
        }
    }
}
