/*
 * Runs the FTP control conversation for one accepted client. HandleClient reads command lines,
 * lets only USER, PASS and QUIT through before a login succeeds, passes each command to Execute
 * and writes one reply per command, logging each as a LogEntry through the server. LIST, NLST,
 * RETR and STOR go through Transfer, which uses either the passive listener from PASV/EPSV or the
 * endpoint from PORT/EPRT, whichever was set last. GetPath resolves client paths against the
 * user's home directory and refuses anything outside it. Dispose closes every socket and marks the
 * connection so the read failure it causes is not logged.
 */
using NetworkManagement.Services;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace FTPServerOpen
{
    /// <summary>
    /// Serves one FTP client connection for the server it was accepted by.
    /// </summary>
    public class ClientConnection : IDisposable
    {
        private TcpClient _controlClient;
        private TcpClient _dataClient;
        /// <summary>
        /// Set by PASV/EPSV and cleared by PORT/EPRT or after one accepted data connection, so at
        /// most one of it and _activeEndPoint is non-null.
        /// </summary>
        private TcpListener _passiveListener;
        private IPEndPoint _activeEndPoint;
        private IFTPServer _server;
        private StreamWriter _controlWriter;
        private string _clientIP;
        private string _username;
        private FTPUserInfo _user;
        /// <summary>
        /// Full home directory path without a trailing separator, set by a successful PASS; PWD and
        /// GetPath measure every path against it.
        /// </summary>
        private string _root;
        /// <summary>
        /// Stays _root or a folder below it, because only GetPath results are assigned to it.
        /// </summary>
        private string _currentDirectory;
        /// <summary>
        /// Only used in the text of the 150 reply; files and listings are sent as bytes in both
        /// modes.
        /// </summary>
        private string _transferType = "ASCII";
        /// <summary>
        /// Set first thing in Dispose so that HandleClient can tell a closed socket from a real
        /// failure.
        /// </summary>
        private bool _disposed;

        public ClientConnection(TcpClient client, IFTPServer server)
        {
            _controlClient = client;
            _server = server;
            // Read once; used for authentication, path tags and every log entry.
            _clientIP = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
        }

        /// <summary>
        /// Runs until the client closes the stream, sends QUIT or the socket fails, and the finally
        /// block disposes the connection in each of these cases.
        /// </summary>
        public void HandleClient(object state)
        {
            try
            {
                NetworkStream stream = _controlClient.GetStream();
                // UTF8Encoding(false) writes no byte order mark ahead of the 220 greeting.
                StreamReader reader = new StreamReader(stream, new UTF8Encoding(false));
                // AutoFlush sends each reply at once, and FTP needs CRLF line ends.
                _controlWriter = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
                Reply("220 Service ready for new user.");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Splits at the first space only, so "RETR my file.txt" gives cmd RETR and arg
                    // "my file.txt".
                    string[] command = line.Split(new[] { ' ' }, 2);
                    string cmd = command[0].ToUpperInvariant();
                    string arg = command.Length > 1 ? command[1] : "";
                    LogEntry log = new LogEntry
                    {
                        Date = DateTime.Now,
                        CIP = _clientIP,
                        CPort = ((IPEndPoint)_controlClient.Client.RemoteEndPoint).Port,
                        CSMethod = cmd,
                        CSUriStem = cmd == "PASS" ? "***" : arg
                    };
                    string response;
                    try
                    {
                        // Only PASS sets _user, so before a login "LIST" gets 530 without reaching
                        // Execute.
                        response = _user == null && cmd != "USER" && cmd != "PASS" && cmd != "QUIT" ? "530 Not logged in" : Execute(cmd, arg, log);
                    }
                    catch (Exception ex)
                    {
                        _server.Log(ex);
                        // Any exception from one command, such as a malformed PORT argument,
                        // becomes a 451 reply and the session goes on.
                        response = "451 Requested action aborted: local error in processing.";
                    }
                    Reply(response);
                    // Taken after Execute so a PASS entry shows the authenticated name; before a
                    // login it is the name given by USER.
                    log.CSUsername = _user != null ? _user.Name : _username;
                    // The first three characters are the status code, which gives "211" for the
                    // multi-line FEAT reply as well.
                    log.SCStatus = response.Substring(0, 3);
                    _server.Log(log);
                    if (cmd == "QUIT")
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Dispose called from elsewhere makes ReadLine throw; that exception is not
                // logged.
                if (!_disposed)
                {
                    _server.Log(ex);
                }
            }
            finally
            {
                Dispose();
            }
        }

        private string Execute(string cmd, string arg, LogEntry log)
        {
            string path;
            switch (cmd)
            {
                case "USER":
                    _username = arg;
                    // Clearing the user means a new USER always needs a new PASS.
                    _user = null;
                    return "331 User name okay, need password.";
                case "PASS":
                    if (_username == null)
                    {
                        return "503 Login with USER first.";
                    }
                    string message;
                    _user = _server.AuthenticateUser(_username, arg, _clientIP, out message);
                    if (_user != null)
                    {
                        _root = Path.GetFullPath(_user.HomeDirectory).TrimEnd(Path.DirectorySeparatorChar);
                        _currentDirectory = _root;
                    }
                    // The server's message is the reply whether the login worked or not.
                    return message;
                case "QUIT":
                    return "221 Service closing control connection.";
                case "NOOP":
                    return "200 OK";
                case "SYST":
                    return "215 UNIX Type: L8";
                case "FEAT":
                    return "211-Features:\r\n EPRT\r\n EPSV\r\n MDTM\r\n PASV\r\n SIZE\r\n211 End";
                case "TYPE":
                    arg = arg.ToUpperInvariant();
                    if (arg != "A" && arg != "I")
                    {
                        return "504 Command not implemented for that parameter.";
                    }
                    _transferType = arg == "A" ? "ASCII" : "BINARY";
                    return "200 Type set to " + arg + ".";
                case "MODE":
                    return arg.ToUpperInvariant() == "S" ? "200 Mode set to S." : "504 Command not implemented for that parameter.";
                case "STRU":
                    return arg.ToUpperInvariant() == "F" ? "200 Structure set to F." : "504 Command not implemented for that parameter.";
                case "PWD":
                    // With _root "C:\ftp\bob" and current "C:\ftp\bob\logs\old" the reply names
                    // "/logs/old"; at _root it names "/".
                    return string.Format("257 \"{0}\" is current directory.", "/" + _currentDirectory.Substring(_root.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/'));
                case "CDUP":
                case "CWD":
                    // GetPath returns null above _root, so CDUP at the top gives 550.
                    path = GetPath(cmd == "CDUP" ? ".." : arg);
                    if (path == null || !Directory.Exists(path))
                    {
                        return "550 Directory not found.";
                    }
                    _currentDirectory = path;
                    return "250 Directory changed.";
                case "PASV":
                case "EPSV":
                    ClosePassive();
                    _activeEndPoint = null;
                    IPAddress local = ((IPEndPoint)_controlClient.Client.LocalEndPoint).Address;
                    // Port 0 lets the system pick a free port on the address the client reached.
                    _passiveListener = new TcpListener(local, 0);
                    _passiveListener.Start();
                    int port = ((IPEndPoint)_passiveListener.LocalEndpoint).Port;
                    return cmd == "EPSV" ? string.Format("229 Entering Extended Passive Mode (|||{0}|)", port)
                        : string.Format("227 Entering Passive Mode ({0},{1},{2})", string.Join(",", local.GetAddressBytes()), port / 256, port % 256);
                case "PORT":
                    string[] p = arg.Split(',');
                    ClosePassive();
                    _activeEndPoint = new IPEndPoint(IPAddress.Parse(string.Join(".", p, 0, 4)), int.Parse(p[4]) * 256 + int.Parse(p[5]));
                    return "200 PORT command successful.";
                case "EPRT":
                    // The first character is the delimiter: "|2|::1|50123|" splits into "", "2",
                    // "::1", "50123", "", so e[2] is the address and e[3] the port.
                    string[] e = arg.Split(arg[0]);
                    ClosePassive();
                    _activeEndPoint = new IPEndPoint(IPAddress.Parse(e[2]), int.Parse(e[3]));
                    return "200 EPRT command successful.";
                case "LIST":
                case "NLST":
                    // An argument starting with "-", such as "-la", is taken as ls options and the
                    // current directory is listed.
                    path = GetPath(arg.StartsWith("-") ? "" : arg);
                    if (path == null || !Directory.Exists(path))
                    {
                        return "550 Directory not found.";
                    }
                    // The whole listing is built before the data connection opens, so its byte
                    // count is known for the log.
                    byte[] listing = Encoding.UTF8.GetBytes(string.Concat(new DirectoryInfo(path).GetFileSystemInfos().Select(f => (cmd == "NLST" ? f.Name : ListLine(f)) + "\r\n")));
                    log.SCBytes = listing.Length;
                    return Transfer(s => s.Write(listing, 0, listing.Length));
                case "SIZE":
                    path = GetPath(arg);
                    return path != null && File.Exists(path) ? "213 " + new FileInfo(path).Length : "550 File not found.";
                case "MDTM":
                    path = GetPath(arg);
                    return path != null && File.Exists(path) ? "213 " + File.GetLastWriteTimeUtc(path).ToString("yyyyMMddHHmmss") : "550 File not found.";
                case "RETR":
                    path = GetPath(arg);
                    if (path == null || !File.Exists(path))
                    {
                        return "550 File not found.";
                    }
                    log.SCBytes = new FileInfo(path).Length;
                    return Transfer(s => { using (FileStream file = File.OpenRead(path)) file.CopyTo(s); });
                case "STOR":
                    path = GetPath(arg);
                    if (path == null)
                    {
                        return "553 File name not allowed.";
                    }
                    // Creates or overwrites the file and reads until the client closes the data
                    // connection; the logged size is the file's length.
                    return Transfer(s => { using (FileStream file = File.Create(path)) { s.CopyTo(file); log.CSBytes = file.Length; } });
                default:
                    return "502 Command not implemented.";
            }
        }

        private string GetPath(string path)
        {
            path = _server.ReplacePathTags(path, _clientIP);
            // A leading "/" starts from _root, anything else from the current directory;
            // GetFullPath collapses "..", so "/../alice" under "C:\ftp\bob" becomes
            // "C:\ftp\alice".
            string fullpath = Path.GetFullPath(Path.Combine(path.StartsWith("/") ? _root : _currentDirectory, path.TrimStart('/'))).TrimEnd(Path.DirectorySeparatorChar);
            // Requiring _root itself or _root plus a separator keeps "C:\ftp\bobby" from passing
            // as inside "C:\ftp\bob".
            return fullpath.Equals(_root, StringComparison.OrdinalIgnoreCase) || fullpath.StartsWith(_root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase) ? fullpath : null;
        }

        private static string ListLine(FileSystemInfo f)
        {
            FileInfo file = f as FileInfo;
            // Lines in ls -l style with size 0 for folders; entries older than six months show the
            // year in place of the time.
            return string.Format(CultureInfo.InvariantCulture, "{0} 1 ftp ftp {1,12} {2} {3}", file == null ? "drwxr-xr-x" : "-rw-r--r--", file == null ? 0 : file.Length,
                f.LastWriteTime.ToString(f.LastWriteTime < DateTime.Now.AddMonths(-6) ? "MMM dd  yyyy" : "MMM dd HH:mm", CultureInfo.InvariantCulture), f.Name);
        }

        private string Transfer(Action<Stream> action)
        {
            if (_passiveListener == null && _activeEndPoint == null)
            {
                return "425 Use PORT or PASV first.";
            }
            // The 150 reply has to go out first, because AcceptTcpClient blocks until the client
            // connects in answer to it.
            Reply(string.Format("150 Opening {0} mode data connection.", _transferType));
            if (_passiveListener != null)
            {
                _dataClient = _passiveListener.AcceptTcpClient();
                // A passive listener serves one data connection; the next transfer needs a new
                // PASV or EPSV.
                ClosePassive();
            }
            else
            {
                _dataClient = new TcpClient(_activeEndPoint.AddressFamily);
                _dataClient.Connect(_activeEndPoint);
            }
            // The data connection is closed even if the action throws; the exception then reaches
            // HandleClient as a 451.
            using (_dataClient)
            {
                action(_dataClient.GetStream());
            }
            return "226 Transfer complete.";
        }

        private void Reply(string message)
        {
            _controlWriter.WriteLine(message);
        }

        private void ClosePassive()
        {
            // The field is cleared before Stop, so it is null even if Stop throws.
            TcpListener listener = _passiveListener;
            _passiveListener = null;
            if (listener != null)
            {
                listener.Stop();
            }
        }

        public void Dispose()
        {
            _disposed = true;
            if (_dataClient != null)
            {
                _dataClient.Close();
            }
            ClosePassive();
            _controlClient.Close();
        }
    }
}
