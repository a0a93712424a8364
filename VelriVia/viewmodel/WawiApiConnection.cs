using ValreTo.vm;
using VelriVia.command;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace VelriVia.viewmodel
{

  /// <summary>
  /// Dialog view model for the Wawi API link: lists the companies that the API at ApiUrl gives for
  /// the token and keeps the chosen one. The caller sets window, Token, ApiUrl, Appid, Appversion
  /// and companyId before the commands run.
  /// </summary>
  public class WawiApiConnection : ViewModel
  {

    #region ... Variables ...

    internal Window window;
    internal int companyId;

    private string _apiUrl = "";

    private string _connectionMessage = "";

    private bool _registrationInfoOpen;

    private object _selectedCompany;

    private string _token = "";

    #endregion

    #region ... Actions, Properties ...

    public WawiApiConnection()
    {
      Companies = new ObservableCollection<object>();
      CloseCommand = new Command(_ => window!.Close());
      LoadCompaniesCommand = new Command(async _ => await LoadCompanies());
      StoreCommand = new Command(_ =>
      {
        // Setting DialogResult tells the caller to read token, url and company, unlike CloseCommand.
        window!.DialogResult = true;
        window.Close();
      });
    }

    public ICommand CloseCommand { get; set; }

    public ICommand LoadCompaniesCommand { get; set; }

    public ICommand StoreCommand { get; set; }

    public string Appid { get; set; } = "";

    public string Appversion { get; set; } = "";

    /// <summary>
    /// Rows stay raw JSON tokens carrying Id and Name.
    /// </summary>
    public ObservableCollection<object> Companies { get; set; }

    public string ApiUrl
    {
      get => _apiUrl;
      set => SetProperty(ref _apiUrl, value);
    }

    public string ConnectionMessage
    {
      get => _connectionMessage;
      set => SetProperty(ref _connectionMessage, value);
    }

    /// <summary>
    /// Bound to RegistrationInfoPopup; set when the API refuses the token.
    /// </summary>
    public bool RegistrationInfoOpen
    {
      get => _registrationInfoOpen;
      set => SetProperty(ref _registrationInfoOpen, value);
    }

    public object SelectedCompany
    {
      get => _selectedCompany;
      set => SetProperty(ref _selectedCompany, value);
    }

    public string Token
    {
      get => _token;
      set => SetProperty(ref _token, value);
    }

    #endregion

    #region ... Methods ...

    /// <summary>
    /// GET ApiUrl/companies with the token and the application's id and version. A failed or
    /// refused request leaves the list as it was and shows the reason.
    /// </summary>
    internal async Task LoadCompanies()
    {
      try
      {
        using HttpClient client = new HttpClient();
        using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, ApiUrl.TrimEnd('/') + "/companies");
        request.Headers.TryAddWithoutValidation("Authorization", Token);
        request.Headers.TryAddWithoutValidation("X-AppID", Appid);
        request.Headers.TryAddWithoutValidation("X-AppVersion", Appversion);
        using HttpResponseMessage response = await client.SendAsync(request);
        if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden)
        {
          ConnectionMessage = "Das Token wurde abgelehnt.";
          RegistrationInfoOpen = true;
          return;
        }
        response.EnsureSuccessStatusCode();
        JArray companies = JArray.Parse(await response.Content.ReadAsStringAsync());
        Companies.Clear();
        foreach (JToken company in companies)
        {
          Companies.Add(company);
        }
        SelectedCompany = Companies.FirstOrDefault(company => (int?)((JToken)company)["Id"] == companyId);
        ConnectionMessage = "Verbindung erfolgreich";
      }
      catch (Exception e)
      {
        ConnectionMessage = e.Message;
      }
    }

    #endregion

  }

}
