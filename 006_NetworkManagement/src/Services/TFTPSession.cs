using System;
using System.Linq;
using System.Net;
using System.IO;
using System.Collections.Generic;

namespace NetworkManagement.Services
{
    /// <summary>
    /// Represents a read or write session created by a client. The session has no persistance 
    /// across server restarts.
    /// </summary>
    public class TFTPSession
    {
        // settings
        private const int MAX_BUFFER_SIZE = 100;
        private const int READ_BLOCK_SIZE = 512;

        // mandatory
        private string ipaddress;
        private string filename;
        private TFTPOpcodes opcode;
        private TFTPTransferMode transfermode;

        // optional
        private SortedList<int, byte[]> buffer;
        private ushort currentblock = 0;
        private bool readEOF = false;
        private bool endOfFile = false;
        private FileStream fstream;
        
        /// <summary>
        /// Constructor. A session cant be created without an opcode and some mandatory options set.
        /// </summary>
        public TFTPSession(IPEndPoint endpoint, string filename, TFTPOpcodes opcode, TFTPTransferMode mode)
        {
            if (opcode != TFTPOpcodes.TFTP_WRQ && opcode != TFTPOpcodes.TFTP_RRQ)
            {
                throw new Exception("Creation of a new session can only occur with a read or write request op code.");
            }
            
            if (opcode == TFTPOpcodes.TFTP_RRQ && File.Exists(filename) == false)
            {
                throw new System.IO.FileNotFoundException("Requested file does not exist.");
            }

            // required setup
            this.ipaddress = endpoint.Address.ToString();
            this.buffer = new SortedList<int, byte[]>();
            this.transfermode = mode;
            this.opcode = opcode;
            this.readEOF = false;
            this.filename = filename;
            this.currentblock = 1;

            if (opcode == TFTPOpcodes.TFTP_WRQ)
            {
                // write request, delete existing file
                if (File.Exists(filename) == true)
                {
                    File.Delete(filename);
                }
            }
            else if (opcode == TFTPOpcodes.TFTP_RRQ)
            {
                // read request, open file
                this.fstream = File.Open(filename, FileMode.Open);
            }
        }
        
        /// <summary>
        /// Attempts to return a read block.
        /// </summary>
        /// <param name="blocknumber">The block to retrieve.</param>
        /// <returns>A byte array containing tftp protocol read data.</returns>
        public byte[] Read(int blocknumber)
        {
            // The test uses > rather than >= so that, for a file whose length is a multiple of
            // 512, one more block is allowed. That block is empty and sent as a 4-byte packet: a
            // 1024-byte file ends with block 3 at offset 1024.
            if ((blocknumber - 1) * READ_BLOCK_SIZE > this.fstream.Length)
            {
                throw new Exception("Block number exceeds file's size");
            }

            this.fstream.Seek((blocknumber - 1) * READ_BLOCK_SIZE, SeekOrigin.Begin);
            // The payload is at most 512 bytes plus the 4-byte header. For a 700-byte file, block
            // 1 is 516 bytes and block 2 is 192 (188 + 4).
            byte[] buffer = new byte[Math.Min(READ_BLOCK_SIZE,this.fstream.Length - this.fstream.Position) + 4];
            this.fstream.Read(buffer, 4, buffer.Length - 4);

            System.Console.WriteLine("Blocknumber {0}, Size {1}", blocknumber, buffer.Length);

            buffer[0] = 0;
            buffer[1] = 3;
            buffer[2] = (byte)(blocknumber >> 8);
            buffer[3] = (byte)blocknumber;

            // check for the end of the stream
            if (buffer.Length < 4 + READ_BLOCK_SIZE)
            {
                this.EndOfFile = true;
            }

            return buffer;
        }

        /// <summary>
        /// Attempts to validate and store a write block. If a consecutive sequence of blocks can 
        /// be established and stored, then they willl be appended to the file.
        /// </summary>
        /// <param name="data">The data to write.</param>
        /// <returns>True if the EOF block was recieved, false if a client recieved ack was sent.</returns>
        public bool Write(byte[] data)
        {
            if (this.opcode != TFTPOpcodes.TFTP_WRQ)
            {
                throw new System.Exception("A read session recieved a write block");
            }

            if (data.Length < 4)
            {
                throw new Exception("Invalid data packet, length to short");
            }

            TFTPOpcodes opcode = (TFTPOpcodes)(Int16)((Int16)data[0] * 256 + (Int16)data[1]);

            if (opcode != TFTPOpcodes.TFTP_DATA)
            {
                throw new Exception("Invalid data packet, op code invalid for write");
            }

            ushort blocknumber = (ushort)((data[2] * 256) + (data[3]));

            // check for an out or sequence block, one already written to the file
            if (blocknumber < this.currentblock)
            {
                // out of sequence block
                return false;
            }

            // now store the block incase we havent recieved the last 
            this.buffer[blocknumber] = data;
            // The returned true means only that the short last block arrived. Blocks after a gap
            // can still be left in the buffer.
            bool flushbuffer = data.Length  < (4 + TFTPSession.READ_BLOCK_SIZE); // only flush buffer on the last block

            // try and write out all blocks
            WriteBufferToFile(flushbuffer);

            return flushbuffer;
        }

        /// <summary>
        /// Performs a few cleanup operations under write mode. Under read conditions the buffer is just closed.
        /// </summary>
        public void Close()
        {
            // if a write session clean up
            if (this.opcode == TFTPOpcodes.TFTP_WRQ)
            {
                this.WriteBufferToFile(true);
            }

            if (this.opcode == TFTPOpcodes.TFTP_RRQ)
            {
                this.fstream.Close();
            }
        }
        
        /// <summary>
        /// Writes the buffer to file.
        /// </summary>
        /// <param name="flushbuffer">True if the whole buffer should be flushed to disk (default is false)</param>
        private void WriteBufferToFile(bool flushbuffer)
        {
            try
            {
                // check to see if we should initiate a flush if we havent yet recieved an EOF
                if (flushbuffer == false && this.buffer.Count < TFTPSession.MAX_BUFFER_SIZE)
                {
                    return;
                }

                // The file is opened in Append mode on each call. This relies on the constructor
                // having deleted any earlier file.
                using (FileStream fs = new FileStream(this.filename, FileMode.Append))
                {
                    byte[] block;

                    // Try to save a continuous sequence of blocks from the buffer.
                    while (buffer.Count > 0 && buffer.First().Key == currentblock)
                    {
                        block = buffer[currentblock];

                        // An empty 4-byte block writes nothing but still advances currentblock.
                        if (block.Length > 4)
                        {
                            fs.Write(block, 4, block.Length - 4);
                        }
                        // if we get here, success
                        buffer.Remove(currentblock);
                        currentblock++;
                    }
                }
            }
            catch (Exception err)
            {
                throw new Exception("Failed to write buffer to file: " + err.Message, err);
            }
        }

        /// <summary>
        /// True if this is a read session of the given file.
        /// </summary>
        public bool IsReadOf(string filename)
        {
            // Ordinal equality on the resolved full path. Callers must pass a GetPathInRoot result
            // for a match.
            return this.opcode == TFTPOpcodes.TFTP_RRQ && this.filename == filename;
        }

        public bool EndOfFile
        {
            get { return this.endOfFile; }
            set { this.endOfFile = value; }
        }

        public string Ipaddress
        {
            get { return ipaddress; }
            set { ipaddress = value; }
        }
    }
}
