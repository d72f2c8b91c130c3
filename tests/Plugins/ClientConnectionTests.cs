/*
 * Runs the FTP ClientConnection handler on a loopback listener, with the test class itself acting
 * as the IFTPServer that checks users, rewrites path tags and collects log lines. The
 * constructor's accept thread hands each incoming socket to a new ClientConnection on the thread
 * pool. Tests then talk to it either through FtpWebRequest for whole transfers or through Dialogue
 * for raw control commands, comparing the three-digit reply codes. Files live under a fresh
 * temporary folder whose ftp_root is the user's home. Dispose stops the listener, disposes the
 * connections and deletes the folder.
 */
using FTPServerOpen;
using NetworkManagement.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Ghost.Tests.Plugins
{
    // FTP's connection handler on 127.0.0.1, with this class as the server it reports to.
    public class FtpClientConnectionTests : IFTPServer, IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ftptest_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Port 0 lets the system pick a free port, which Port reads back once the listener has
        /// started.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly List<ClientConnection> connections = new List<ClientConnection>();
        private readonly List<string> log = new List<string>();

        public FtpClientConnectionTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, "ftp_root", "dev1"));
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    // Calling Stop on the listener makes AcceptTcpClient throw a SocketException,
                    // which ends this loop quietly.
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        ClientConnection connection = new ClientConnection(client, this);
                        // Kept so Dispose can close connections still open after a test.
                        lock (connections) connections.Add(connection);
                        ThreadPool.QueueUserWorkItem(connection.HandleClient, client);
                    }
                }
                catch (SocketException) { }
            }) { IsBackground = true }.Start();
        }

        private int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        void IFTPServer.Log(Exception ex) { lock (log) log.Add("ERROR " + ex.Message); }
        void IFTPServer.Log(LogEntry entry) { lock (log) log.Add(entry.ToString()); }
        void IFTPServer.Log(string message) { lock (log) log.Add(message); }

        /// <summary>
        /// Only loopback clients get {hostpath} replaced, by their own folder dev1/.
        /// </summary>
        public string ReplacePathTags(string path, string clientIP)
        {
            return clientIP == "127.0.0.1" ? path.Replace("{hostpath}", "dev1/") : path;
        }

        /// <summary>
        /// Only dev with secret is accepted. The message is the reply the handler sends, and null
        /// user info means refused.
        /// </summary>
        public FTPUserInfo AuthenticateUser(string user, string password, string clientIP, out string message)
        {
            bool valid = user == "dev" && password == "secret";
            message = valid ? "230 User logged in" : "530 Not logged in";
            return valid ? new FTPUserInfo { Name = user, HomeDirectory = Path.Combine(dir, "ftp_root") } : null;
        }

        private FtpWebRequest Request(string path, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create("ftp://127.0.0.1:" + Port + "/" + path);
            request.Method = method;
            request.Credentials = new NetworkCredential("dev", "secret");
            // With KeepAlive off, each request opens and closes its own control connection.
            request.KeepAlive = false;
            return request;
        }

        private string[] Dialogue(params string[] commands)
        {
            using (TcpClient client = new TcpClient("127.0.0.1", Port))
            {
                StreamReader reader = new StreamReader(client.GetStream());
                StreamWriter writer = new StreamWriter(client.GetStream()) { NewLine = "\r\n", AutoFlush = true };
                // The first line is the greeting sent on connect. After that, each command is
                // expected to answer with exactly one line.
                List<string> replies = new List<string> { reader.ReadLine() };
                foreach (string command in commands)
                {
                    writer.WriteLine(command);
                    replies.Add(reader.ReadLine());
                }
                // Keeps only the reply codes.
                return replies.Select(r => r.Substring(0, 3)).ToArray();
            }
        }

        [Fact]
        public void DeviceUploadsImageToItsFolderAndReadsItBack()
        {
            byte[] image = new byte[200000];
            new Random(1).NextBytes(image);
            // For this client the tag in the path resolves to dev1/, so the file lands in dev1.
            FtpWebRequest upload = Request("{hostpath}image.bin", WebRequestMethods.Ftp.UploadFile);
            using (Stream s = upload.GetRequestStream())
            {
                s.Write(image, 0, image.Length);
            }
            using (FtpWebResponse response = (FtpWebResponse)upload.GetResponse())
            {
                Assert.Equal(FtpStatusCode.ClosingData, response.StatusCode);
            }
            // All 200000 random bytes must arrive whole.
            Assert.Equal(image, File.ReadAllBytes(Path.Combine(dir, "ftp_root", "dev1", "image.bin")));

            MemoryStream copy = new MemoryStream();
            using (WebResponse response = Request("dev1/image.bin", WebRequestMethods.Ftp.DownloadFile).GetResponse())
            {
                response.GetResponseStream().CopyTo(copy);
            }
            Assert.Equal(image, copy.ToArray());
            // The log line records the path as the client sent it, tag included, with reply 226
            // and the byte count.
            lock (log) Assert.Contains(log, l => l.Contains(" dev STOR {hostpath}image.bin 226 0 200000"));
        }

        [Fact]
        public void RefusedLoginAllowsNothingButLoginAndQuit()
        {
            // Before a good login, every command except USER and QUIT gets 530, including those
            // sent after the refused PASS.
            Assert.Equal(new[] { "220", "530", "331", "530", "530", "530", "221" },
                Dialogue("PWD", "USER dev", "PASS wrong", "PWD", "STOR x.bin", "QUIT"));
            // The password is masked in the log.
            lock (log) Assert.Contains(log, l => l.Contains(" dev PASS *** 530 "));
        }

        [Fact]
        public void PathsOutsideTheRootAreRefused()
        {
            File.WriteAllText(Path.Combine(dir, "outside.txt"), "secret");
            File.WriteAllText(Path.Combine(dir, "ftp_root", "inside.txt"), "data");
            // SIZE on an existing file inside the root gives 213. Relative or rooted climbs above
            // the root give 550, STOR above it gives 553, and RETR from dev1 two levels up is
            // still outside, so 550. These refusals come without any data connection having been
            // opened.
            Assert.Equal(new[] { "220", "331", "230", "213", "550", "550", "550", "553", "250", "550", "257" },
                Dialogue("USER dev", "PASS secret", "SIZE inside.txt", "SIZE ../outside.txt", "SIZE /../outside.txt", "CWD ../..", "STOR ../evil.bin", "CWD dev1", "RETR ../../outside.txt", "PWD"));
            // The refused STOR created no file beside the root.
            Assert.False(File.Exists(Path.Combine(dir, "evil.bin")));
        }

        public void Dispose()
        {
            listener.Stop();
            lock (connections) connections.ForEach(c => c.Dispose());
            Directory.Delete(dir, true);
        }
    }
}
