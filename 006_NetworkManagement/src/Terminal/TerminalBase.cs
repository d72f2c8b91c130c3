/*
 * Abstract base for terminals: subclasses supply Connect, Disconnect and Send, while this class
 * holds the current device, timeout, status and logging flag as properties that raise
 * PropertyChanged when set. Log calls go to the commander given to the constructor, tagged with
 * the current device.
 */
using System;

using CommonLib;
using System.ComponentModel;
using System.Threading;


namespace NetworkManagement.Terminal
{
  public abstract class TerminalBase : ITerminal, INotifyPropertyChanged
  {
    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    protected void propertyChanged(string name)
    {
      // Checks for subscribers first, since invoking the event with none attached would throw.
      if (this.PropertyChanged != null)
        this.PropertyChanged(this, new PropertyChangedEventArgs(name));
    }

    #endregion

    protected Device currentdevice;
    /// <summary>
    /// Starts at 0 until set; no range is checked here.
    /// </summary>
    private int timeout;
    private TerminalStatus status;
    protected ITerminalCommander terminalCommander;
    private bool enableDeviceLogging;

    public TerminalBase(ITerminalCommander commander)
    {
      this.terminalCommander = commander;
      // Device logging starts disabled; this class never reads the flag itself.
      this.enableDeviceLogging = false;
    }

    public abstract void Connect(Device device);

    public abstract void Disconnect();

    public abstract String Send(String command);

    public void Log(string message, LogLevel level)


    {
      this.terminalCommander.Log(this.CurrentDevice, message, level);
    }
    public void Log(string message)
    {
      this.terminalCommander.Log(this.currentdevice, message);
    }

    #region public properties

    public Device CurrentDevice
    {
      get { return currentdevice; }
      // Raises PropertyChanged on every set, even when the value is unchanged.
      set { currentdevice = value; this.propertyChanged("CurrentDevice"); }
    }

    public int Timeout
    {
      get { return timeout; }
      set { timeout = value; this.propertyChanged("Timeout"); }
    }


    public TerminalStatus Status
    {
      get { return status; }
      set { status = value; this.propertyChanged("Status"); }
    }

    public bool EnableDeviceLogging
    {
      get { return enableDeviceLogging; }
      set { enableDeviceLogging = value; this.propertyChanged("EnableDeviceLogging"); }
    }
    #endregion
  }
}
