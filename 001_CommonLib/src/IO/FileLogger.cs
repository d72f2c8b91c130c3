using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace CommonLib.IO
{
    public class FileLogger : IDisposable
    {
        int maxfilesize;
        int bufferSize;
        ushort maxLogFiles;
        string outputdir;
        string basefilename;
        List<string> buffer;
        string filename;
        string[] header;
        bool enforceHeader;

        /// <summary>
        /// Create a FileLogger instance to log events to a file
        /// </summary>
        /// <param name="outputDirectory">The directory to output the log files to</param>
        /// <param name="baseFilename">What title should the logs have. Usually this is the application name.</param>
        /// <param name="maxFilesize">The maximum size in MB for the log files</param>
        /// <param name="maxLogFiles">The number of log files to keep on hand</param>
        /// <param name="bufferSize">The maximum number of entries to keep in memory. Set 0 to buffer infinitely. Default is 20.</param>
        public FileLogger(string outputDirectory, string baseFilename, int maxFilesize, ushort maxLogFiles, int bufferSize = 20)
        {
            // Sizes are whole megabytes, at least 1.
            if (maxFilesize < 1)
            {
                throw new Exception("Max file size must be larger than 1MB");
            }

            if (maxLogFiles < 1)
            {
                throw new Exception("The maximum number of log files must be greater than 0");
            }

            if (!Directory.Exists(outputDirectory))
            {
                throw new Exception("The output folder does not exist.");
            }
            // Megabytes are taken as 1,000,000 bytes, e.g. 5 gives 5,000,000.
            maxfilesize = maxFilesize * 1000000;
            this.bufferSize = bufferSize;
            this.maxLogFiles = maxLogFiles;
            this.basefilename = baseFilename;
            this.outputdir = outputDirectory;
            buffer = new List<string>();

            //setup this objecxts initial log file
            filename = String.Format("{0}\\{1}.log", outputdir, basefilename);

            //delete extra files over the maxLogFies
            DirectoryInfo di = new DirectoryInfo(outputdir);
            // Rotated names sort oldest first because the timestamp is yyyyMMddHHmmss, so the
            // oldest are deleted until maxLogFiles remain.
            var files = di.GetFiles().Where(x => x.Name.Contains(basefilename + "_")).OrderBy(x=>x.Name).ToList();
            if (files.Count > maxLogFiles)
            {
                for (int i = 0; i < files.Count() - maxLogFiles;i++ )
                {
                    files[i].Delete();
                }
            }
        }

        /// <summary>
        /// Set the header for the file, otherwise no header is written. The header will be written as the first line of the log file.
        /// </summary>
        /// <param name="columnNames">An array of strings, each string is a header for a column</param>
        public void SetHeader(string[] columnNames)
        {
            if (columnNames == null || columnNames.Length == 0)
            {
                throw new Exception("Column name array was emtpy");
            }

            this.header = columnNames;
            this.enforceHeader = true;
        }

        /// <summary>
        /// Add an array of objects to the log buffer to be written to the log on the next buffer clear cylce.
        /// </summary>
        /// <param name="row"></param>
        public void Log(object[] row)
        {
            // Once a header is set, each row must have exactly as many values as header columns.
            if (enforceHeader && row.Length != this.header.Length)
            {
                throw new Exception("Row's values do not match header.");
            }
            //lock write buffer
            lock (buffer)
            {
                // Values are joined with commas and not quoted, so values containing commas shift
                // columns.
                buffer.Add(String.Join(",", row));
            }
            //if beyond buffer limit, clear buffer
            if (bufferSize > 0 && buffer.Count >= bufferSize)
            {
                this.ClearBuffer();
            }
        }

        /// <summary>
        /// Log a event to the log file.
        /// </summary>
        /// <param name="message">Message detailing the event, refrain from using the tab character as it is used as the delimiter</param>
        /// <param name="category">Category of the event, such as Functionname or class.Function</param>
        /// <param name="logLevel">Error, Warrning, Info, or Debug</param>
        public void Log(string message, string category, string logLevel)
        {
            //lock write buffer
            lock (buffer)
            {
                // Tabs and newlines in the message become spaces so each entry stays on one
                // tab-delimited line.
                buffer.Add(String.Format("{0}\t{1}\t{2}\t{3}", logLevel, category, message.Replace('\t',' ').Replace('\n',' '), DateTime.Now));
            }
            //if beyond buffer limit, clear buffer
            if (bufferSize > 0 && buffer.Count >= bufferSize)
            {
                this.ClearBuffer();
            }
        }


        /// <summary>
        /// Clear the log file buffer to the output file. A buffer clear will occure if the buffer contains over X number of entries. This method lets you force a clear.
        /// </summary>
        public void ClearBuffer()
        {
            //lock the buffer
            lock (buffer)
            {
                //clear the buffer to the default log file.
                bool writeHeader = enforceHeader && !File.Exists(filename);
                using (var file = new StreamWriter(filename,true))
                {
                    if (writeHeader)
                    {
                        // The header goes into the buffer and is removed by the Clear below along
                        // with the entries.
                        buffer.Insert(0, String.Join(",",header));
                    }
                    foreach (var line in buffer)
                    {
                        file.WriteLine(line);
                    }
                    file.Close();
                }

                //get the file size and check if the file is above the max for rotation
                FileInfo fi = new FileInfo(filename);
                // Rotation is checked after writing, so a file can exceed the limit by one flush
                // before being moved.
                if (fi.Exists && fi.Length > maxfilesize)
                {
                    fi.MoveTo(String.Format("{0}\\{1}_{2}.log", outputdir, basefilename,DateTime.Now.ToString("yyyyMMddHHmmss")));
                    // The newest maxLogFiles rotated files are kept, as in the constructor.
                    foreach (var old in new DirectoryInfo(outputdir).GetFiles().Where(x => x.Name.Contains(basefilename + "_")).OrderByDescending(x => x.Name).Skip(maxLogFiles))
                    {
                        old.Delete();
                    }
                }
                
                buffer.Clear();
            }
        }

        public void Dispose()
        {
            this.ClearBuffer();
        }
    }
}
