/*
 * Models a file for data binding, holding its path, an MD5 digest as lowercase hex, and a trust
 * status that starts as HashResult.UNKOWN. Each property setter raises PropertyChanged with the
 * property's name so bound views refresh. ComputeHash reads the whole file at the current Filename
 * and stores the result through Hash, so the new digest is announced too.
 */
using static CommonLib.Security.FileHashLibrary;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace NetworkManagement.Images
{
    public class MalImageFile : INotifyPropertyChanged
    {
        private string filename;

        private string hash;

        private HashResult filetruststatus;

        public MalImageFile(string filename)
        {
            this.filename = filename;
            // The constructor writes the fields directly, so no change event fires during
            // construction.
            filetruststatus = HashResult.UNKOWN;
        }

        public string Filename
        {
            get
            {
                return filename;
            }
            set
            {
                filename = value;
                OnPropertyChanged("Filename");
            }
        }

        public string Hash
        {
            get
            {
                return hash;
            }
            set
            {
                hash = value;
                OnPropertyChanged("Hash");
            }
        }

        public HashResult FileTrustStatus
        {
            get { return filetruststatus; }
            set
            {
                filetruststatus = value;
                OnPropertyChanged("FileTrustStatus");
            }
        }

        public void ComputeHash()
        {
            // If the file cannot be opened, the exception propagates and Hash keeps its previous
            // value.
            Hash = HashFile();
        }

        /// <summary>
        /// Hash the specified file
        /// </summary>
        private string HashFile()
        {

            using (MD5 md5 = MD5.Create())
            {

                // Opens whatever path Filename currently holds, so changing Filename before
                // ComputeHash changes which file is hashed.
                using (FileStream stream = System.IO.File.OpenRead(filename))
                {
                    return ByteArrayToString(md5.ComputeHash(stream));
                }
            }
        }

        /// <summary>
        /// Convert a byte array to a string 
        /// </summary>
        private string ByteArrayToString(byte[] ba)
        {
            StringBuilder hex = new StringBuilder(ba.Length * 2);
            // Each byte becomes two lowercase hex digits, for example 0x0A gives "0a", so a
            // 16-byte MD5 digest yields 32 characters.
            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        /// <summary>
        /// Event which is triggered when a property is changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Method to execute when a property is changed
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            // With no subscribers the event is null and nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }

        }
    }
}
