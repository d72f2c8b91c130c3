// Stand-in for the SecureBlackbox SSH client (SBSimpleSSH.TElSimpleSSHClient and the types around it),
// written from NetworkManagement's calls (Terminal/SSHTerminal.cs, Terminal/Extensions.cs): an SSH
// shell with a terminal, password and keyboard-interactive logins, handed on to SSH.NET.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Renci.SshNet;
using Renci.SshNet.Common;
using SBSSHKeyStorage;
using SBStringList;

namespace SBUtils
{
    public static class __Global
    {
        /// <summary>SSH.NET needs no licence key.</summary>
        public static void SetLicenseKey(string key) { }
    }
}

namespace SBStringList
{
    public class TElStringList : List<string> { }
}

namespace SBSSHKeyStorage
{
    /// <summary>The server's host key, offered to OnKeyValidate.</summary>
    public class TElSSHKey { }
}

namespace SBSSHCommon
{
    public enum TSBSSHAuthOrder { }
}

namespace SBSSHClient
{
    public enum TSBSSHCertAuthMode { }
}

namespace SBSimpleSSH
{
    public delegate void TSSHAuthenticationFailedEvent(object sender, int authenticationType);
    public delegate void TSSHKeyValidateEvent(object sender, TElSSHKey serverKey, ref bool validate);
    public delegate void TSSHAuthenticationKeyboardEvent(object sender, TElStringList prompts, bool[] echo, TElStringList responses);
    public delegate void TSSHNotifyEvent(object sender);
    public delegate void TSSHErrorEvent(object sender, int errorCode);

    public class TElSimpleSSHClient
    {
        // Bits of AuthenticationTypes that SSH.NET is asked to try.
        const int AuthPassword = 0x4, AuthKeyboard = 0x10;

        SshClient ssh;
        ShellStream shell;

        public string Address, Username, Password;
        public int Port = 22, AuthenticationTypes = AuthPassword | AuthKeyboard, SocketTimeout;
        public bool RequestTerminal = true;

        // Settings the callers write that SSH.NET has no use for.
        public short Versions;
        public int AuthAttempts, CompressionLevel, DefaultWindowSize, IncomingSpeedLimit, LocalPort, MinWindowSize,
            OutgoingSpeedLimit, SocksAuthentication, SocksPort, SocksVersion, WebTunnelAuthentication, WebTunnelPort;
        public bool AutoAdjustCiphers, ForceCompression, GSSDelegateCredentials, RequestPasswordChange, SocksResolveAddress,
            SocksUseIPv6, UseInternalSocket, UseIPv6, UseSocks, UseUTF8, UseWebTunneling;
        public string ClientHostname, ClientUsername, Command, GSSHostName, LocalAddress, SocksPassword, SocksServer,
            SocksUserCode, SoftwareName, Subsystem, WebTunnelAddress, WebTunnelPassword, WebTunnelUserId;
        public object CryptoProviderManager, GSSMechanism, KeyStorage, TrustedKeys, Tag, TerminalInfo;
        public SBSSHClient.TSBSSHCertAuthMode CertAuthMode;
        public SBSSHCommon.TSBSSHAuthOrder SSHAuthOrder;

        public event TSSHAuthenticationFailedEvent OnAuthenticationFailed;
        public event TSSHKeyValidateEvent OnKeyValidate;
        public event TSSHAuthenticationKeyboardEvent OnAuthenticationKeyboard;
        public event TSSHNotifyEvent OnCloseConnection;
        public event TSSHNotifyEvent OnAuthenticationSuccess;
        public event TSSHErrorEvent OnError;

        public bool Active { get { return ssh != null && ssh.IsConnected; } }

        /// <summary>
        /// Connects, authenticates and opens a shell. A refused or timed out connection raises OnError with
        /// its Winsock code and then throws with that code in the message; a rejected login raises
        /// OnAuthenticationFailed and then throws.
        /// </summary>
        public void Open()
        {
            var methods = new List<AuthenticationMethod>();
            if ((AuthenticationTypes & AuthPassword) != 0)
                methods.Add(new PasswordAuthenticationMethod(Username, Password));
            if ((AuthenticationTypes & AuthKeyboard) != 0)
            {
                var keyboard = new KeyboardInteractiveAuthenticationMethod(Username);
                keyboard.AuthenticationPrompt += Keyboard_AuthenticationPrompt;
                methods.Add(keyboard);
            }

            var info = new ConnectionInfo(Address, Port, Username, methods.ToArray());
            if (SocketTimeout > 0)
                info.Timeout = TimeSpan.FromMilliseconds(SocketTimeout);
            // SSH.NET reads ECDSA host keys with ECDsaCng, which Mono lacks: the server's RSA or Ed25519 key is taken.
            foreach (var name in info.HostKeyAlgorithms.Keys.Where(x => x.StartsWith("ecdsa")).ToList())
                info.HostKeyAlgorithms.Remove(name);

            ssh = new SshClient(info);
            ssh.HostKeyReceived += (s, e) =>
            {
                bool validate = false;
                OnKeyValidate?.Invoke(this, new TElSSHKey(), ref validate);
                e.CanTrust = validate;
            };
            try
            {
                ssh.Connect();
            }
            catch (SshAuthenticationException)
            {
                OnAuthenticationFailed?.Invoke(this, AuthenticationTypes);
                throw;
            }
            catch (SocketException ex)
            {
                throw ConnectError(ex.ErrorCode, ex);
            }
            catch (SshOperationTimeoutException ex)
            {
                throw ConnectError((int)SocketError.TimedOut, ex);
            }
            OnAuthenticationSuccess?.Invoke(this);

            // SSHTerminal always asks for a terminal (RequestTerminal): a vt100 of 80 x 24.
            shell = ssh.CreateShellStream("vt100", 80, 24, 0, 0, 4096);
        }

        public void Close()
        {
            shell?.Dispose();
            ssh.Dispose();
            ssh = null;
            OnCloseConnection?.Invoke(this);
        }

        public void SendData(byte[] data)
        {
            SendData(data, data.Length);
        }

        public void SendData(byte[] data, int size)
        {
            shell.Write(data, 0, size);
            shell.Flush();
        }

        /// <summary>Waits up to timeout ms for output of the shell; false when none came.</summary>
        public bool CanReceive(int timeout)
        {
            for (var waited = Stopwatch.StartNew(); !shell.DataAvailable && Active && waited.ElapsedMilliseconds < timeout;)
                Thread.Sleep(10);
            return shell.DataAvailable;
        }

        /// <summary>Reads at most size bytes of output into buffer, and sets size to the count read.</summary>
        public void ReceiveData(ref byte[] buffer, ref int size, ref byte[] stderrBuffer, ref int stderrSize)
        {
            size = shell.Read(buffer, 0, size);
            // A terminal session carries stderr in its one stream.
            stderrSize = 0;
        }

        Exception ConnectError(int code, Exception ex)
        {
            OnError?.Invoke(this, code);
            return new Exception(string.Format("Socket error {0}: {1}", code, ex.Message), ex);
        }

        void Keyboard_AuthenticationPrompt(object sender, AuthenticationPromptEventArgs e)
        {
            var prompts = new TElStringList();
            prompts.AddRange(e.Prompts.Select(x => x.Request));
            var responses = new TElStringList();
            OnAuthenticationKeyboard?.Invoke(this, prompts, e.Prompts.Select(x => x.IsEchoed).ToArray(), responses);
            foreach (var answer in e.Prompts.Zip(responses, (prompt, response) => new { prompt, response }))
                answer.prompt.Response = answer.response;
        }
    }
}
