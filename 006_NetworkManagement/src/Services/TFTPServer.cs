using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.IO;
using CommonLib;

namespace NetworkManagement.Services
{
    /// <summary>
    /// Provides basic TFTP server capabilties enabling the serving of read/write requests.
    /// </summary>
    public class TFTPServer
    {
        private int m_ListenPort = 69;
        private UdpClient m_Server;
        private bool m_Done = false;
        private Thread m_ListenThread;
        private GetFileDelegate m_GFD;
        private Stream m_CurrentReadStream = null;
        private BinaryReader m_ReadStreamReader = null;
        private int m_CurrentBlock = 1;
        private int m_LastBlockLength;
        private LoggingLevel loggingLevel;
        private DirectoryInfo rootdir;
        private System.Collections.Generic.Dictionary<string, TFTPSession> sessions;

        /// <summary>
        /// Raised when the client has completed a read operation.
        /// </summary>
        public event System.EventHandler ReadRequestDone;

        /// <summary>
        /// Raised at each succesful packet exchange during a read operation. The buffer read can be sent to a 
        /// clients over the specific endpoint.
        /// </summary>
        public event System.EventHandler ReadBlockSent;

        /// <summary>
        /// Log handler, raised on each log event.
        /// </summary>
        public event LogEventHandler LogOccured;

        /// <summary>
        /// Represents a method that can handle log events from the <see cref="TFTPServer"/> class.
        /// </summary>
        /// <param name="log">Contains the log data.</param>
        public delegate void LogEventHandler(Log log);

        /// <summary>
        /// Represents a method to return a stream given a file name and mode.
        /// </summary>
        /// <param name="filename">Path of file to access.</param>
        /// <param name="mode">normal, netascii, or octet</param>
        /// <returns></returns>
        public delegate System.IO.Stream GetFileDelegate(string filename, string mode);

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="rootfolder">The root folder to retrieve and store files from. This cant not be changed once the service
        /// has been started.</param>
        public TFTPServer(string rootfolder)
        {
            if (System.IO.Directory.Exists(rootfolder) == false)
            {
                throw new Exception("The configured root directory does not exist.");
            }

            rootdir = new DirectoryInfo(rootfolder);
            loggingLevel = LoggingLevel.NORMAL;
            sessions = new System.Collections.Generic.Dictionary<string, TFTPSession>();
        }

        /// <summary>
        /// Gets or sets the levels of logging.
        /// </summary>
        public CommonLib.LoggingLevel LoggingLevel
        {
            get { return loggingLevel; }
            set { loggingLevel = value; }
        }
        
        // Start / Stop functionality
        public void Start()
        {
            Log("Start", "", LogLevel.DEBUG);

            m_Done = false;
            // Binds UDP port 69 on all interfaces; this fails if the port is already in use.
            m_Server = new UdpClient(m_ListenPort);
            m_ListenThread = new Thread(new ThreadStart(Listener));
            m_ListenThread.Start();
        }

        public void Stop()
        {
            Log("Stop", "", LogLevel.DEBUG);

            // m_Done is set before closing the socket. The blocked Receive then throws, the catch
            // logs it, and the loop exits on its next check.
            m_Done = true;
            try
            {
                if (m_Server != null)
                {
                m_Server.Close();
                }

                if (m_CurrentReadStream != null)
                {
                    // Just in case it threw an exception...
                    m_CurrentReadStream.Close();
                }
            }
            catch (Exception err)
            {
                Log("Stop", err.Message, LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Listens for incoming requests.
        /// </summary>
        public void Listener()
        {
            Log("Listener", "", LogLevel.DEBUG);

            // Listen until done
            while (!m_Done)
            {
                try
                {
                    // Listen for packet
                    IPEndPoint sourceEndpoint = null;
                    byte[] recvBytes = m_Server.Receive(ref sourceEndpoint);

                    // Get opcode
                    TFTPOpcodes opcode = (TFTPOpcodes)(Int16)(((Int16)recvBytes[0]) * 256 + ((Int16)recvBytes[1]));
                    
                    Log("Listener", opcode.ToString() + " from " + sourceEndpoint.ToString(),LogLevel.DEBUG);

                    // Service request and spawn handler thread
                    switch (opcode)
                    {
                        case TFTPOpcodes.TFTP_RRQ: // Read request
                            DoReadRequest(recvBytes, sourceEndpoint);

                            break;

                        case TFTPOpcodes.TFTP_ERROR: // Error occured
                            DoError(recvBytes, sourceEndpoint);
                            break;

                        case TFTPOpcodes.TFTP_ACK: // Ack occured
                            AckRecieved(recvBytes, sourceEndpoint);
                            break;

                        case TFTPOpcodes.TFTP_WRQ:
                            DoWriteRequest(recvBytes, sourceEndpoint); // write request
                            break;

                        case TFTPOpcodes.TFTP_DATA:
                            DataRecieved(recvBytes, sourceEndpoint); // data transfer
                            break;

                        default: 
                            // NOT YET SUPPORTED, DROP
                            Log("Listener", "Unsupported Opcode", LogLevel.DEBUG);
                            break;
                    }
                }
                catch (System.Exception err)
                {
                    Log("Listener", err.Message, LogLevel.ERROR);
                }
            }
        }

        /// <summary>
        /// Processes recieved data.
        /// </summary>
        /// <param name="data">Data recieved in buffer.</param>
        /// <param name="endpoint">Client endpoint that sent the data.</param>
        private void DataRecieved(byte[] data, IPEndPoint endpoint)
        {
            // client to server data recieved
            string ipaddress = endpoint.Address.ToString();
            // Sessions are keyed by client IP only, not IP and port. A client can hold one
            // transfer at a time.
            if (this.sessions.ContainsKey(ipaddress) == false)
            {
                throw new System.Exception(string.Format("Data recieved for client {0} with an unestablished session.",ipaddress));
            }

            TFTPSession session = this.sessions[ipaddress];
            bool result = session.Write(data);

            // send ack
            ushort blocknumber = (ushort)((data[2] * 256) + (data[3]));
            this.SendAck(endpoint, blocknumber);
            // The session is removed only after the final ACK has gone out. Write has already
            // flushed on the short last block, so no Close is needed here.
            if (result == true)
            {
                this.sessions.Remove(ipaddress);
            }
        }

        /// <summary>
        /// Processes an ack from a client and returns more data.
        /// </summary>
        /// <param name="data">The data recieved on the buffer.</param>
        /// <param name="endpoint">The client endpoint that sent the data.</param>
        private void AckRecieved(byte[] data, IPEndPoint endpoint)
        {
            // client ackd successfully, next block
            ushort ackblocknum = (ushort)(data[2] * 256 + data[3]);

            string ipaddress = endpoint.Address.ToString();
            if (this.sessions.ContainsKey(ipaddress) == false)
            {
                throw new System.Exception(string.Format("Data recieved for client {0} with an unestablished session.", ipaddress));
            }

            TFTPSession session = this.sessions[ipaddress];

            // EndOfFile is set once the short last block has been read. The ACK that arrives after
            // that ends the session instead of reading past the end.
            if (session.EndOfFile == true)
            {
                Log("AckRecieved", string.Format("File read complete for client {0}, closing session.", ipaddress),LogLevel.DEBUG);
                this.sessions.Remove(ipaddress);
                session.Close();
                return;
            }

            // next block
            byte[] nextdata = session.Read(ackblocknum + 1);
            SendData(endpoint, nextdata);
        }

        /// <summary>
        /// Sends an acknowledgement packet to the specified endpoint for the block number supplied.
        /// </summary>
        /// <param name="endpoint">The client endpoint to send the acknowledgement to.</param>
        /// <param name="blocknumber">The block number being ack'd.</param>
        private void SendAck(IPEndPoint endpoint, ushort blocknumber)
        {
            // build ack
            byte[] buffer = new byte[4];
            buffer[0] = 0;
            buffer[1] = 4;
            buffer[2] = (byte)(blocknumber >> 8);
            buffer[3] = (byte)(blocknumber);
            this.SendData(endpoint, buffer);
        }
        
        /// <summary>
        /// Logs and writes a message to the console.
        /// </summary>
        /// <param name="methodname">The method the log message originates from.</param>
        /// <param name="message">The text of the log message.</param>
        /// <param name="level">Level of logging.</param>
        private void Log(string methodname, string message = "", LogLevel level = LogLevel.DEBUG)
        {
            System.Console.WriteLine("{0}: {2} : {1}", methodname, message, level.ToString());

            // raise event
            if (this.LogOccured != null)
            {
                // Console output gets every level. The event fires only above DEBUG, unless
                // logging is VERBOSE.
                if (level > LogLevel.DEBUG || this.LoggingLevel == LoggingLevel.VERBOSE)
                {
                    Log log = new Log(){logID = Guid.NewGuid(), logDateTime = System.DateTime.Now, logLevel = level.ToString(), logMessage = string.Format("NetworkManagement.Services.TFTPServer {0}: {1}",methodname,message)};
                    this.LogOccured(log);
                }
            }
        }

        private void DoError(byte[] data, IPEndPoint endpoint)
        {
            Log("DoError", "", LogLevel.DEBUG);

            System.Text.Encoding enc = System.Text.Encoding.ASCII;
            char[] nulls = "\0".ToCharArray();
            int errcode = (Int16)(data[2] * 256 + data[3]);
            // An ERROR body is the code followed by a zero-terminated message. Only text up to the
            // first zero is kept.
            string[] splittest = enc.GetString(data, 4, data.Length - 4).Split(nulls, 3);
            string msg = splittest[0];

            // handle closing a client session
            string ipaddress = endpoint.Address.ToString();

            if (this.sessions.ContainsKey(ipaddress) == true)
            {
                // Closing a write session flushes the buffered blocks that run contiguously from
                // the next expected block.
                this.sessions[ipaddress].Close();
                this.sessions.Remove(ipaddress);
            }

            // log the error
            Log("DoError", "Error-" + errcode.ToString() + ":" + msg, LogLevel.WARNING);
        }

        private void DoWriteRequest(byte[] data, IPEndPoint endpoint)
        {
            // write request to the server
            Log("Read Request", "", LogLevel.DEBUG);

            System.Text.Encoding enc = System.Text.Encoding.ASCII;

            // extract data
            char[] nulls = "\0".ToCharArray();
            // The request body is "filename\0mode\0". Splitting into at most 3 parts leaves
            // anything after the mode in the third part.
            string[] splittest = enc.GetString(data, 2, data.Length - 2).Split(nulls, 3);
            string filename = splittest[0];
            TFTPTransferMode mode;

            try
            {
                // ToUpper makes mode matching case-insensitive, e.g. "octet" and "OCTET" parse
                // alike. An unknown or missing mode becomes one generic exception.
                mode = (TFTPTransferMode)(Enum.Parse(typeof(TFTPTransferMode), splittest[1].ToUpper()));
            }
            catch
            {
                throw new System.Exception("Invalid data transfer mode.");
            }

            Log("DoWriteRequest", "filename:" + filename + " mode:" + mode.ToString(), LogLevel.DEBUG);

            // attempt to create a new session
            string ipaddress = endpoint.Address.ToString();
            // A second WRQ from an IP that already has a session is refused. The exception reaches
            // the Listener catch and is logged, and no error packet is sent to the client.
            if (this.sessions.ContainsKey(ipaddress) == true)
            {
                throw new System.Exception(string.Format("Failed to open a new session from client {0} as a session is current established with this client.",ipaddress));
            }

            // create the session
            filename = this.GetPathInRoot(filename);
            TFTPSession session = new TFTPSession(endpoint, filename, TFTPOpcodes.TFTP_WRQ,mode);
            this.sessions.Add(ipaddress, session);
            // Block 0 is acknowledged to accept the write; the client answers with DATA block 1.
            SendAck(endpoint, 0);
        }

        private void DoReadRequest(byte[] data, IPEndPoint endpoint)
        {
            try
            {
                // read request from client
                Log("DoReadRequest", "", LogLevel.DEBUG);

                System.Text.Encoding enc = System.Text.Encoding.ASCII;

                // extract data
                char[] nulls = "\0".ToCharArray();
                string[] splittest = enc.GetString(data, 2, data.Length - 2).Split(nulls, 3);
                string filename = this.GetPathInRoot(splittest[0]);
                TFTPTransferMode mode;

                try
                {
                    mode = (TFTPTransferMode)(Enum.Parse(typeof(TFTPTransferMode), splittest[1].ToUpper()));
                }
                catch
                {
                    throw new System.Exception("Invalid data transfer mode.");
                }

                Log("DoReadRequest", "filename:" + filename + " mode:" + mode.ToString(), LogLevel.DEBUG);

                // attempt to create a new session
                string ipaddress = endpoint.Address.ToString();
                TFTPSession session = null;
                // A repeated RRQ for the same resolved path from the same IP reuses the open
                // session and resends block 1. A request for any other file closes and replaces
                // whatever session that IP held.
                if (this.sessions.ContainsKey(ipaddress) == true && this.sessions[ipaddress].IsReadOf(filename))
                {
                    this.Log("DoReadRequest", "Duplicate read request, attempting to resend first packet", LogLevel.DEBUG);
                    session = this.sessions[ipaddress];
                }
                else
                {
                    // session doesnt exist or is left from another transfer, create a new one
                    if (this.sessions.ContainsKey(ipaddress) == true)
                    {
                        this.sessions[ipaddress].Close();
                        this.sessions.Remove(ipaddress);
                    }
                    session = new TFTPSession(endpoint, filename, TFTPOpcodes.TFTP_RRQ,mode);
                    this.sessions.Add(ipaddress, session);
                }
                
                // do initial read request
                byte[] packetdata = session.Read(1);
                SendData(endpoint,packetdata);
            }
            catch(FileNotFoundException)
            {
                this.SendError(endpoint, TFTPErrorCodes.TFTP_ERROR_FILE_NOT_FOUND, "File not found.");
            }
            catch (Exception err)
            {
                this.SendError(endpoint, TFTPErrorCodes.TFTP_ERROR_UNDEFINED, err.Message);
            }
        }

        /// <summary>
        /// Resolves a requested file name to a full path within the root folder.
        /// </summary>
        /// <param name="filename">The file name supplied by the client.</param>
        /// <returns>The full path of the file inside the root folder.</returns>
        private string GetPathInRoot(string filename)
        {
            // The separator is appended so that a root like C:\tftp cannot be matched by a sibling
            // such as C:\tftpother; every accepted path starts with "C:\tftp\".
            string root = this.rootdir.FullName.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." segments before the prefix test, so "..\x.ini" under root
            // C:\tftp\ becomes C:\x.ini and is rejected below.
            string fullpath = System.IO.Path.GetFullPath(root + filename);

            // Comparison ignores case, so a path that differs from the root only in letter case
            // still counts as inside it. Failure throws a plain Exception, which DoReadRequest
            // reports as an undefined error rather than file-not-found.
            if (!fullpath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new System.Exception("The requested file is outside the root folder.");
            }

            return fullpath;
        }

        /// <summary>
        /// Sends error data to the client across the supplied endpoint.
        /// </summary>
        /// <param name="endpoint">The client endpoint to send the error to.</param>
        /// <param name="code">The error code.</param>
        /// <param name="message">Optional supplemental message.</param>
        private void SendError(IPEndPoint endpoint, TFTPErrorCodes code, String message)
        {
            // send error to the client
            this.Log("SendError",message,LogLevel.ERROR);

            // construct error packet
            byte[] buffer = new byte[5 + Math.Min(512,message.Length)];
            buffer[0] = 0;
            buffer[1] = 5;
            buffer[2] = 0;
            // Only the low byte of the code is written; the high byte stays zero.
            buffer[3] = (byte)code;

            for (int i = 0; i < Math.Min(512,message.Length); i++)
            {
                // Each char is cast to one byte, so only its low 8 bits are sent.
                buffer[i + 4] = (byte)message[i];
            }

            buffer[buffer.Length - 1] = 0;

            // send the error to the client
            SendData(endpoint, buffer);

        }
        
        /// <summary>
        /// Sends raw packet data to a client endpoint.
        /// </summary>
        /// <param name="endpoint">Client endpoint to send packets to.</param>
        /// <param name="data">The data to send.</param>
        private void SendData(IPEndPoint endpoint, byte[] data)
        {
            int result = m_Server.Send(data, data.Length, endpoint);
            
            // A non-positive send count throws. The calling handler's catch or the Listener catch
            // deals with it.
            if (result <= 0)
            {
                throw new Exception("Error sending data. Error code: " + result);
            }
        }

        /// <summary>
        /// Sends a data stream to the supplied endpoint.
        /// </summary>
        /// <param name="endpoint">Client endpoint.</param>
        /// <param name="BlockNumber">Block number to send.</param>
        private void SendStream(IPEndPoint endpoint, int BlockNumber)
        {
            Log("SendStream","" ,LogLevel.DEBUG);

            // Seek the correct position in the stream
            // Block * 512 is the position in the stream to seek to
            int Position = (BlockNumber - 1) * 512;
            m_CurrentReadStream.Seek(Position, System.IO.SeekOrigin.Begin);
            
            // Build buffer
            byte[] buffer = new Byte[516];
            buffer[0] = 0;      // OpCode (3)
            buffer[1] = 3;
            buffer[2] = (byte)((BlockNumber & 0xFF00) / 256); // Block number
            buffer[3] = (byte)(BlockNumber & 0x00FF);

            m_LastBlockLength = m_ReadStreamReader.Read(buffer, 4, 512);
            m_LastBlockLength += 4; // Add 4 to account for OpCode and block 
                                                 // bytes

            Log("SendStream","Sending " + m_LastBlockLength.ToString() + " bytes.", LogLevel.DEBUG);

            // Send
            int result = m_Server.Send(buffer, m_LastBlockLength, endpoint);
            if (result <= 0)
            {
                Log("SendStream","Error in send : " + result, LogLevel.WARNING);
            }

            // Last datagram?
            if (m_LastBlockLength == 4)
            {
                // Done sending, so close and reset
                Log("SendStream", "All done, closing stream...", LogLevel.DEBUG);
                m_ReadStreamReader.Close();
                m_CurrentReadStream = null;
                Log("SendStream", "OK.", LogLevel.DEBUG);
                
                // Raise event
                try
                {
                    if (this.ReadRequestDone != null)
                    {
                        ReadRequestDone(this, null);
                    }
                }
                catch (Exception err)
                {
                    Log("SendStream", err.Message, LogLevel.ERROR);
                }
            }
            else
            {
                // Raise event
                try
                {
                    if (this.ReadBlockSent != null)
                    {
                        ReadBlockSent(m_LastBlockLength - 4, null);
                    }
                }
                catch (Exception err)
                {
                    Log("SendStream", err.ToString(), LogLevel.DEBUG);
                }	
            }
        }
    }
}
