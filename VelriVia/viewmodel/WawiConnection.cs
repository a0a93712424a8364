/*
 * A view model for a dialog that collects SQL Server login details, tests them and hands them back
 * as JSON. Setting Server or WawiUser re-checks whether the test may run. The test command
 * connects with those details, fills DatabaseList with the names of non-system databases, and
 * enables the list. Selecting a database enables storing. The store command builds jWawi, passing
 * the password through blowfish.Encipher, and sets DialogResult to true. The caller must assign
 * window and blowfish before the commands run, and must assign jWawi before WawiNumber if the
 * fields should be pre-filled from it.
 */
using ValreTo.vm;
using VelriVia.command;
using VelriVia.utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Net;
using System.Security;
using System.Windows;
using System.Windows.Input;

namespace VelriVia.viewmodel
{

  public class WawiConnection : ViewModel
  {

    #region ... Variables ...

    internal Blowfish blowfish;
    /// <summary>
    /// Used as input, read by FillWawiData when WawiNumber is set, and as output, replaced by
    /// StoreCommand.
    /// </summary>
    internal JObject jWawi;
    internal Window window;

    private string _connectionMessage = "";

    private bool _connectionTestEnabled;

    private bool _databaseListEnabled;

    private string _mandant = "eazybusiness";

    private object _selectedMandant = "";

    private bool _storeConnectionEnabled;

    private string _server = "(local)\\JTLWAWI";

    private string _wawiNumber = "";

    /// <summary>
    /// Starts empty so the test and store commands can convert it even if no password was ever
    /// entered.
    /// </summary>
    private SecureString _wawipassword = new SecureString();

    private string _wawiTitle = "Wawi Verbindung";

    private string _wawiuser = "";

    #endregion

    #region ... Actions, Properties ...          

    public WawiConnection()
    {

      DatabaseList = new ObservableCollection<string>();
      CloseCommand = new Command(_ => window!.Close());

      ConnectionTestCommand = new Command(_ =>
      {
        // NetworkCredential turns the SecureString into a plain string for the connection string.
        // No initial catalog is set, so the login's default database is used.
        var connectionString = new SqlConnectionStringBuilder
        {
          DataSource = Server,
          UserID = WawiUser,
          Password = new NetworkCredential(string.Empty, WawiPassword).Password
        }.ConnectionString;
        using SqlConnection cnn = new SqlConnection(connectionString);
        try
        {
          cnn.Open();
          if (cnn.State == ConnectionState.Open)
          {
            // The four system databases are left out, so only user databases are offered.
            using (SqlCommand cmd = new SqlCommand("SELECT name, database_id, create_date FROM sys.databases WHERE name NOT IN ('master', 'tempdb', 'model', 'msdb');", cnn))
            {
              SqlDataReader reader = cmd.ExecuteReader();
              // The list is cleared only after the connection and query succeed, so a failed test
              // keeps the previous list.
              DatabaseList.Clear();
              if (reader.HasRows)
              {
                while (reader.Read())
                {
                  DatabaseList.Add(reader.GetString(0));
                  Trace.WriteLine(reader.GetString(0));
                }
              }
            }
            DatabaseListEnabled = true;
            ConnectionMessage = "Verbindung erfolgreich";
          }
          cnn.Close();
        }
        catch (Exception e)
        {
          // Any failure, whether opening or querying, is shown to the user and disables both the
          // database list and storing.
          Trace.WriteLine(e.Message);
          ConnectionMessage = e.Message;
          DatabaseListEnabled = false;
          StoreConnectionEnabled = false;
        }
      });

      StoreCommand = new Command(_ =>
      {
        // Produces an object with the keys Server, User, Password and Database, holding the
        // enciphered password and the selected database name.
        jWawi = new()
        {
          { "Server", Server },
          { "User", WawiUser },
          { "Password", blowfish.Encipher(new NetworkCredential(string.Empty, WawiPassword).Password) },
          { "Database", ((string?)SelectedMandant) }
        };
        window!.DialogResult = true;
        window.Close();
      });

    }

    public ICommand CloseCommand { get; set; }

    public ICommand ConnectionTestCommand { get; set; }

    public ICommand StoreCommand { get; set; }

    public ObservableCollection<string> DatabaseList { get; set; }

    public string ConnectionMessage
    {
      get => _connectionMessage;
      set => SetProperty(ref _connectionMessage, value);
    }

    public bool ConnectionTestEnabled
    {
      get => _connectionTestEnabled;
      set => SetProperty(ref _connectionTestEnabled, value);
    }

    public bool DatabaseListEnabled
    {
      get => _databaseListEnabled;
      set => SetProperty(ref _databaseListEnabled, value);
    }
    public object SelectedMandant
    {
      get => _selectedMandant;
      set
      {
        // Any non-null selection enables storing. Changing the selection back to null leaves
        // StoreConnectionEnabled unchanged.
        SetProperty(ref _selectedMandant, value);
        HandleSelectedMandant();
      }
    }

    public string Server
    {
      get => _server;
      set
      {
        SetProperty(ref _server, value);
        EnableConnectionTest();
      }
    }

    public bool StoreConnectionEnabled
    {
      get => _storeConnectionEnabled;
      set => SetProperty(ref _storeConnectionEnabled, value);
    }

    public string Mandant
    {
      get => _mandant;
      set => SetProperty(ref _mandant, value);
    }

    public string WawiNumber
    {
      get => _wawiNumber;
      set
      {
        SetProperty(ref _wawiNumber, value);
        // The WawiTitle setter wraps the value, so "3" becomes "Wawi 3 Verbindung".
        WawiTitle = value;
        // Runs after the number is set, so a preloaded jWawi fills the fields for that connection.
        FillWawiData();
      }
    }

    public string WawiTitle
    {
      get => _wawiTitle;
      set => SetProperty(ref _wawiTitle, "Wawi " + value + " Verbindung");
    }

    public string WawiUser
    {
      get => _wawiuser;
      set
      {
        SetProperty(ref _wawiuser, value);
        EnableConnectionTest();
      }
    }

    public SecureString WawiPassword
    {
      get => _wawipassword;
      set => SetProperty(ref _wawipassword, value);
    }

    #endregion

    #region ... Methods ...

    private void EnableConnectionTest()
    {
      // The user name needs at least two characters: with a non-empty Server, "a" keeps the test
      // disabled and "ab" enables it.
      ConnectionTestEnabled = Server.Length > 0 && WawiUser.Length > 1;
    }

    private void FillWawiData()
    {
      if (jWawi != null)
      {
        // An empty or missing server keeps the current default. The user is always overwritten,
        // with "" when the key is absent. The password is not restored.
        var s = (string?)jWawi["Server"] ?? "";
        if (s.Length > 0) Server = s;
        WawiUser = (string?)jWawi["User"] ?? "";
        var d = (string?)jWawi["Database"] ?? "";
        // Setting SelectedMandant also enables storing through HandleSelectedMandant.
        if (d.Length > 0) SelectedMandant = d;
      }
    }

    private void HandleSelectedMandant()
    {
      if (SelectedMandant != null)
      {
        StoreConnectionEnabled = true;
      }
    }

    #endregion

  }

}
