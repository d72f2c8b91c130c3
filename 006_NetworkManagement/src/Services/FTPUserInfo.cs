/*
 * Holds one FTP account's name, password, home directory, speed limit and anonymous flag, and
 * raises PropertyChanged after each public setter so bound views can refresh. The Password setter
 * and SetPassword write the same field that PasswordValid compares against.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;

namespace NetworkManagement.Services
{
  public class FTPUserInfo:INotifyPropertyChanged
  {
    private string m_Name = "";
    private string m_PasswordSalt = "";
    private string m_PasswordHash = "";
    private string m_HomeDirectory = "";
    private int m_SpeedLimit;
    private bool anonymous;
    public string Name
    {
      get
      {
        return m_Name;
      }
      set
      {
        m_Name = value;
        propertyChanged("Name");
      }
    }

    public string Password
    {
      get
      {
        return m_PasswordHash;
      }
      set
      {
        m_PasswordHash = value;
        propertyChanged("Password");
      }
    }

    public string HomeDirectory
    {
      get
      {
        return m_HomeDirectory;
      }
      set
      {
        m_HomeDirectory = value;
        propertyChanged("HomeDirectory");
      }
    }

    public int SpeedLimit
    {
      get
      {
        return m_SpeedLimit;
      }
      set
      {
        m_SpeedLimit = value;
        propertyChanged("SpeedLimit");
      }
    }

    public bool Anonymous
    {
      get
      {
        // True when the flag is set or the name is "anonymous" in any case, so a Name of
        // "Anonymous" reads true even after this is set to false.
        return anonymous||m_Name.ToLower().Equals("anonymous");
      }
      set
      {
        anonymous = value;
        propertyChanged("Anonymous");
      }
    }

    public FTPUserInfo()
    {
    }

    public void SetPassword(string Password)
    {
      // Unlike the Password setter, this raises no PropertyChanged.
      m_PasswordHash = Password;
    }

    public bool PasswordValid(string password)
    {
      // Exact, case-sensitive ordinal comparison with the stored string.
      return m_PasswordHash.Equals(password);
    }

    private string CalcPasswordHash(string Salt,string Password)
    {
      string SaltStr = Salt + Password;
      // Each char is cast to one byte, keeping only its low 8 bits, so U+0141 and 'A' (U+0041)
      // give the same byte.
      byte[] Salted = new byte[SaltStr.Length];
      for (int i = 0; i < SaltStr.Length; i++)
        Salted[i] = (byte)(SaltStr[i]);
      // Returns the 32-byte digest as 64 lowercase hex characters without dashes.
      using (SHA256 sha = SHA256.Create())
        return BitConverter.ToString(sha.ComputeHash(Salted)).Replace("-", "").ToLower();
    }

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    private void propertyChanged(string name)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(name));
    }
  }
}
