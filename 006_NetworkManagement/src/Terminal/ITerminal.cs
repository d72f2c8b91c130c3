using CommonLib;

namespace NetworkManagement.Terminal {
    /// <summary>
    /// A console session with one device: connect, send commands and read replies.
    /// </summary>
    public interface ITerminal {
        void Connect(Device device);
        void Disconnect();
        /// <summary>
        /// Returns the device's reply text and updates Status from the prompt it ends with.
        /// </summary>
        string Send(string command);
        Device CurrentDevice { get; }    // Back reference to the device being controlled...Currently used to give a username and password
        int Timeout { get; set; }
        TerminalStatus Status { get; set; }
        bool EnableDeviceLogging { get; set; }
        void Log(string message, LogLevel level);
        void Log(string message);
    }
}
