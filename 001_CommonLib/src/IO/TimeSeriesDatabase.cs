using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace CommonLib.IO
{
    /// <summary>
    /// Class that uses a circular buffer for logging purposes. Each series holds a fixed number of records
    /// that are overwritten in order once the series is full. Forgoe indexing times for pure sequential write speed.
    /// Each series is identified by a unique ID.
    /// Every record starts with an int64 timestamp in ticks, followed by the record data.
    /// </summary>
    public class TimeSeriesDatabase : IDisposable
    {
        class Series
        {
            public Series()
            {
                Buffer = new List<Record>();
            }

            public List<Record> Buffer {get;set;}
            public Guid ID { get; set; }

            public long CurrentRecord { get; set; }

            public long SeriesIndex { get; set; }

            public long GetRecordPosition(long record, long recordSize, long recordsPerSeries)
            {
                // Each record slot is an 8-byte tick timestamp plus recordSize data bytes.
                return (GetSeriesStartPosition(recordSize, recordsPerSeries) + SERIES_HEADER_SIZE + (record * (recordSize + 8)));
            }

            public long AdvancePosition(long recordSize, long recordsPerSeries)
            {
                // Wraps to slot 0 once the last slot has been used, overwriting the oldest record.
                if (CurrentRecord >= recordsPerSeries)
                {
                    CurrentRecord = 0;
                }
                // Returns the slot to write and then moves CurrentRecord on, so CurrentRecord
                // always names the next slot.
                return GetSeriesStartPosition(recordSize, recordsPerSeries) + SERIES_HEADER_SIZE + ((CurrentRecord++) * (recordSize + 8));
            }

            /// <summary>
            /// Start position of the series 24bytes for guid and long value of position of current record
            /// </summary>
            /// <param name="recordSize"></param>
            /// <param name="recordsPerSeries"></param>
            /// <returns></returns>
            public long GetSeriesStartPosition(long recordSize, long recordsPerSeries)
            {
                //determine the starting location of the series in the file
                return (SeriesIndex * ((recordsPerSeries * (recordSize + 8) + SERIES_HEADER_SIZE))) + FILE_HEADER_SIZE;
            }
        }

        /// <summary>
        /// File layout: this header, then series blocks laid out back to back in SeriesIndex order.
        /// </summary>
        private const long FILE_HEADER_SIZE = 12; //4 bytes int for number of series, 4 bytes int for records per series, 4 bytes int for size of record
        private const long SERIES_HEADER_SIZE = 24; //A guid + a 8byte long specifing the current record of the series, 

        private List<Series> seriesList;
        private Series currentSeries;
        private long recordsPerSeries;
        private long recordSize;
        private string filename;


        private System.Threading.Thread backgroundThread;
        private bool cancelBackgroundWriter = false;

        bool writePending;
        private struct Record
        {
            public Guid SeriesID;
            public long Timestamp;
            public byte[] Data;
        }
        private List<Record> _buffer;

        public TimeSeriesDatabase(String filename)
        {
            this.filename = filename;
            //initialize the database object by loading the data store header information

            if (!File.Exists(filename))
            {
                throw new FileNotFoundException("File for TimeSeriesDatabase not found", filename);
            }

            this.seriesList = new List<Series>();

            int seriesHeaderPosition = 0;
            using (BinaryReader br = new BinaryReader(File.OpenRead(filename)))
            {
                // The first int is the series count, used to locate each series block.
                seriesHeaderPosition = br.ReadInt32();
                this.recordsPerSeries = br.ReadInt32();
                this.recordSize = br.ReadInt32();

                //now load series  ions using the series header pos
                for (long i = 0; i < seriesHeaderPosition; i++)
                {
                    // Same formula as GetSeriesStartPosition; it must stay in step with it.
                    long position = (i * ((recordsPerSeries * (recordSize + 8) + SERIES_HEADER_SIZE))) + FILE_HEADER_SIZE;
                    br.BaseStream.Seek(position, SeekOrigin.Begin);

                    Guid id = new Guid(br.ReadBytes(16));
                    long currentRecordPos = br.ReadInt64();

                    Series s = new Series {ID = id, CurrentRecord = currentRecordPos, SeriesIndex = i };
                    this.seriesList.Add(s);
                }

                br.Close();
            }

            _buffer = new List<Record>();
            // A background thread flushes buffered records about once a second until Dispose.
            backgroundThread = new System.Threading.Thread(new System.Threading.ThreadStart(BackgroundDataWriter));
            backgroundThread.Start();
        }

        public static TimeSeriesDatabase Create(string filename, int recordsPerSeries, int recordSize)
        {
            //need to create the file with an intial empty column array spot, recordSize, RecordsPerColumn;
            using (BinaryWriter bw = new BinaryWriter(File.Open(filename, FileMode.Create)))
            {
                // New files start with zero series.
                bw.Write(0);
                bw.Write(recordsPerSeries);
                bw.Write(recordSize);
                bw.Close();
            }
            return new TimeSeriesDatabase(filename);
        }

        public void DebugListContents()
        {
            lock (seriesList)
            {
                using (var br = new BinaryReader(File.Open(filename, FileMode.Open, FileAccess.Read)))
                {
                    br.BaseStream.Seek(0, SeekOrigin.Begin);
                    Console.WriteLine("Number of Series: {0}", br.ReadInt32());
                    Console.WriteLine("Records per Series: {0}", br.ReadInt32());
                    Console.WriteLine("Record Size: {0}", br.ReadInt32());

                    foreach (var c in this.seriesList)
                    {
                        Console.WriteLine("--- Series {0} ---", c.ID);
                        //get the record position in the data store for the column

                        var pos = c.GetSeriesStartPosition(recordSize, recordsPerSeries);

                        br.BaseStream.Seek(pos, SeekOrigin.Begin);
                        Console.WriteLine("Reading ID at: {0}", br.BaseStream.Position);
                        var tempID = new Guid(br.ReadBytes(16));
                        Console.WriteLine("ID = {0}", tempID);
                        Console.WriteLine("CurrentRecord = {0}", br.ReadInt64());

                        //just grab the first 10
                        Console.WriteLine("--First 10 Records of Series--");
                        for (long i = 0; i < System.Math.Min(10, recordsPerSeries); i++)
                        {
                            br.BaseStream.Seek(c.GetRecordPosition(i, recordSize, recordsPerSeries), SeekOrigin.Begin);
                            var ts = br.ReadInt64();
                            var o = br.ReadBytes((int)this.recordSize);
                            //return new record
                            var dt = new DateTime(ts);
                            Console.Write("Time: {0} ", dt);
                            if (recordSize == 8)
                            {
                                Console.WriteLine("Data: {0}", BitConverter.ToInt64(o, 0));
                            }

                        }
                    }

                }
            }
        }

        /// <summary>
        /// Check for a key of the time series database
        /// </summary>
        /// <param name="SeriesID"></param>
        /// <returns></returns>
        public bool ContainsSeries(Guid SeriesID)
        {
            return this.seriesList.Any(x => x.ID == SeriesID);
        }

        public void AddRecord(Guid SeriesID, byte[] data)
        {
            if (!this.seriesList.Any(x => x.ID == SeriesID))
            {
                throw new Exception("TimeSeriesDatabase does not contain a series for this record.");
            }

            lock (_buffer)
            {
                this._buffer.Add(new Record { Timestamp = DateTime.Now.Ticks, Data = data, SeriesID = SeriesID });
            }
        }

        public void AddSeries(Guid ID)
        {
            if (this.seriesList.Any(x => x.ID == ID))
            {
                throw new Exception("Series with this ID already exists.");
            }

            var s = new Series();
            s.ID = ID;
            s.CurrentRecord = 0;
            // The new series takes the next index, so its block begins exactly at the current end
            // of file.
            s.SeriesIndex = this.seriesList.Count();

            lock (this.seriesList)
            {
                using (var bw = new BinaryWriter(File.Open(this.filename, FileMode.Open, FileAccess.ReadWrite)))
                {
                    bw.Seek(0, SeekOrigin.End);

                    Console.WriteLine("Writing ID at: {0}",bw.BaseStream.Position);
                    //write the empty space for the columns records
                    byte[] idBuff = ID.ToByteArray();
                    bw.Write(idBuff);
                    bw.Write(s.CurrentRecord);

                    //build the blank record
                    long ts = 0;
                    byte[] data = new byte[recordSize];

                    // The full block is pre-filled with zero timestamps and zero data so later
                    // seeks land inside the file.
                    for (int i = 0; i < recordsPerSeries; i++)
                    {
                        bw.Write(ts);
                        bw.Write(data);
                    }
                    bw.Seek(0, SeekOrigin.Begin);                  
                    // The series count is rewritten only after the block is fully written.
                    bw.Write(this.seriesList.Count() + 1);

                    bw.Close();
                }

                seriesList.Add(s);
                currentSeries = s;
            }
        }

        public void Dispose()
        {
            // Signals the writer and waits for it; it writes any records still buffered before it
            // ends.
            this.cancelBackgroundWriter = true;
            backgroundThread.Join();
        }

        private void BackgroundDataWriter()
        {
            while (!this.cancelBackgroundWriter || this._buffer.Count > 0)
            {
                if (this._buffer.Count > 0)
                {
                    //go through the buffers and add the records to the series'
                    lock (_buffer)
                    lock (this.seriesList)
                    {
                        foreach (var rec in _buffer)
                        {
                            // Records move to their series buffer so each series is written in one
                            // pass under the seriesList lock.
                            this.seriesList.First(x => x.ID == rec.SeriesID).Buffer.Add(rec);
                        }
                        _buffer.Clear();
                    }
                    //write the records
                    lock (this.seriesList)
                    {
                        using (var f = new BinaryWriter(File.Open(this.filename, FileMode.Open, FileAccess.ReadWrite)))
                        {
                            foreach (var s in this.seriesList.Where(x=>x.Buffer.Count > 0))
                            {
                                foreach (var rec in s.Buffer)
                                {
                                    var pos = s.AdvancePosition(recordSize, recordsPerSeries);
                                    f.BaseStream.Seek(pos, SeekOrigin.Begin);
                                    f.Write(rec.Timestamp);
                                    f.Write(rec.Data);
                                }
                                s.Buffer.Clear();
                                // Offset 16 skips the GUID to the stored current-record value,
                                // persisted so reopening resumes at the same slot.
                                var pos2 = s.GetSeriesStartPosition(recordSize, recordsPerSeries) + 16;
                                f.BaseStream.Seek(pos2, SeekOrigin.Begin);
                                f.Write(s.CurrentRecord);
                            }

                            f.Close();
                        }
                    }
                }
                System.Threading.Thread.Sleep(1000);
            }
        }
    }

}
