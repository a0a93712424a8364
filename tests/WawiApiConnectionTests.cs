/*
 * Tests LoadCompanies against an HttpListener on a free loopback port. Serve answers exactly one
 * request and returns it, so each test starts Serve before calling LoadCompanies and awaits it
 * afterwards to check the headers that arrived. A known token yields two companies and selects the
 * one whose Id equals companyId 7. A refused token must leave an earlier list untouched and open
 * the registration info.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using VelriVia.viewmodel;
using Xunit;

namespace ValreTo.Tests;

public class WawiApiConnectionTests : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    private readonly string url;

    public WawiApiConnectionTests()
    {
        // Port 0 lets the system choose a free port; it is released again so that the HttpListener
        // can bind it.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        url = $"http://localhost:{((IPEndPoint)free.LocalEndpoint).Port}/api";
        free.Stop();
        // HttpListener prefixes must end in "/", and the request to url + "/companies" falls under
        // this one.
        listener.Prefixes.Add(url + "/");
        listener.Start();
    }

    public void Dispose() => listener.Close();

    // Answers one request: the companies for the token "gut", a refusal for any other.
    private async Task<HttpListenerRequest> Serve()
    {
        var context = await listener.GetContextAsync();
        var request = context.Request;
        // A wrong token or path gets 401, which LoadCompanies treats as a refused token.
        bool known = request.Headers["Authorization"] == "gut" && request.Url!.AbsolutePath == "/api/companies";
        context.Response.StatusCode = known ? 200 : 401;
        byte[] body = Encoding.UTF8.GetBytes(known ? "[{\"Id\":1,\"Name\":\"Eins\"},{\"Id\":7,\"Name\":\"Sieben\"}]" : "");
        await context.Response.OutputStream.WriteAsync(body);
        context.Response.Close();
        return request;
    }

    private WawiApiConnection NewConnection(string token) =>
        new WawiApiConnection { Token = token, ApiUrl = url, Appid = "ValreTo", Appversion = "1.0.0", companyId = 7 };

    [Fact]
    public async Task LoadCompanies_ListsThemAndSelectsTheStoredOne()
    {
        var connection = NewConnection("gut");
        // Serve starts waiting before the request is sent and is awaited only after LoadCompanies
        // has finished.
        var served = Serve();
        await connection.LoadCompanies();

        var request = await served;
        Assert.Equal("ValreTo", request.Headers["X-AppID"]);
        Assert.Equal("1.0.0", request.Headers["X-AppVersion"]);
        Assert.Equal(2, connection.Companies.Count);
        Assert.Equal("Sieben", (string?)((JToken)connection.SelectedCompany)["Name"]);
        Assert.False(connection.RegistrationInfoOpen);
    }

    [Fact]
    public async Task LoadCompanies_RefusedToken_KeepsListAndOpensRegistrationInfo()
    {
        var connection = NewConnection("schlecht");
        // This earlier entry shows whether a refusal keeps the list, since the refused branch
        // returns before Companies.Clear.
        connection.Companies.Add(new JObject { { "Id", 1 }, { "Name", "Alt" } });
        var served = Serve();
        await connection.LoadCompanies();

        await served;
        Assert.Single(connection.Companies);
        Assert.True(connection.RegistrationInfoOpen);
        Assert.NotEqual("", connection.ConnectionMessage);
    }
}
