/*
 * Sets a fixed baseline on an SSH client, one value per listed property, with only the socket
 * timeout coming from the caller. It blanks Address, Username and Password, so it has to run
 * before those are filled in, as SSHTerminal.Connect does right after creating the client.
 */
using SBSimpleSSH;
using SBUtils;
using SBSSHCommon;

namespace NetworkManagement.Terminal
{
    public static class Extensions
    {
        public static void SetDefaults(this SBSimpleSSH.TElSimpleSSHClient client, int connectionTimeout)
        {
            // (0 + 0x1) + 0x2 works out to 3.
            client.Versions = (short)(((short)0 + 0x1) + 0x2);
            client.AuthenticationTypes = client.AuthenticationTypes & ~0x2;
            client.Address = "";
            client.AuthAttempts = 0x1;
            client.AuthenticationTypes = 0x14;
            client.AutoAdjustCiphers = true;
            client.CertAuthMode = default(SBSSHClient.TSBSSHCertAuthMode);
            client.ClientHostname = "";
            client.ClientUsername = "";
            client.Command = "";
            client.CompressionLevel = 0x6;
            client.CryptoProviderManager = null;
            // 0x1f4000 is 2,048,000, and the minimum window set below, 0x800, is 2,048.
            client.DefaultWindowSize = 0x1f4000;
            client.ForceCompression = false;
            client.GSSDelegateCredentials = false;
            client.GSSHostName = null;
            client.GSSMechanism = null;
            client.IncomingSpeedLimit = 0x0;
            client.KeyStorage = null;
            client.LocalAddress = null;
            client.LocalPort = 0x0;
            client.MinWindowSize = 0x800;
            client.OutgoingSpeedLimit = 0x0;
            client.Password = "";
            // 0x16 is decimal 22; a caller may overwrite it after this call.
            client.Port = 0x16;
            client.RequestPasswordChange = false;
            client.RequestTerminal = true;
            // SSHTerminal passes its Timeout here, which its constructor sets to 3000 * 60 =
            // 180,000.
            client.SocketTimeout = connectionTimeout;
            // The SOCKS and web-tunnel fields are cleared to null or zero while UseSocks and
            // UseWebTunneling are set to false further down.
            client.SocksAuthentication = 0x0;
            client.SocksPassword = null;
            client.SocksPort = 0x0;
            client.SocksResolveAddress = false;
            client.SocksServer = null;
            client.SocksUseIPv6 = false;
            client.SocksUserCode = null;
            client.SocksVersion = 0x0;
            client.SoftwareName = "EldoS.SSHBlackbox.9";
            client.SSHAuthOrder = default(SBSSHCommon.TSBSSHAuthOrder);
            client.Subsystem = null;
            client.Tag = null;
            client.TerminalInfo = null;
            client.TrustedKeys = null;
            client.UseInternalSocket = true;
            client.UseIPv6 = false;
            client.Username = "";
            client.UseSocks = false;
            client.UseUTF8 = false;
            client.UseWebTunneling = false;
            client.WebTunnelAddress = null;
            client.WebTunnelAuthentication = 0x0;
            client.WebTunnelPassword = null;
            client.WebTunnelPort = 0x0;
            client.WebTunnelUserId = null;
        }
    }
}
