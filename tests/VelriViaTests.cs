/*
 * Unit tests for three parts of VelriVia, all using the same key text: the Blowfish round trip,
 * CanConnect failing against an unreachable server, and how Login.ComeInMode depends on the user
 * list and the typed name.
 */
using Newtonsoft.Json.Linq;
using VelriVia;
using VelriVia.service;
using VelriVia.utils;
using VelriVia.viewmodel;
using Xunit;

namespace ValreTo.Tests;

public class VelriViaTests
{
    [Fact]
    public void Blowfish_DeciphersWhatItEnciphered()
    {
        var blowfish = new Blowfish("Schlüssel");
        string enciphered = blowfish.Encipher("Geheimes Passwort ä");

        Assert.NotEqual("Geheimes Passwort ä", enciphered);
        Assert.Equal("Geheimes Passwort ä", blowfish.Decipher(enciphered));
        // Empty text returns empty through Decipher's guard, without running the cipher.
        Assert.Equal("", blowfish.Decipher(""));
    }

    [Fact]
    public void Wawi_CanConnect_NoServer_FalseWithReason()
    {
        var blowfish = new Blowfish("Schlüssel");
        // "localhost,1" names port 1 on the local machine, where the test expects no server;
        // CanConnect then returns false and puts the exception message into error.
        var settings = new JObject
        {
            { "Server", "localhost,1" },
            { "User", "sa" },
            { "Password", blowfish.Encipher("pw") },
            { "Database", "eazybusiness" }
        };
        string error = "";

        Assert.False(new Wawi(settings, blowfish).CanConnect(ref error));
        Assert.NotEqual("", error);
    }

    [Fact]
    public void Login_ComeInMode_RegistersFirstThenSetsMissingPasswordElseSignsIn()
    {
        var blowfish = new Blowfish("Schlüssel");
        var login = new Login { blowfish = blowfish, users = new List<string>() };
        Assert.Equal(1, login.ComeInMode);

        // Anna's entry has the ":" delimiter and a password, while ben's "*." has no password yet,
        // so FindEntry gives mode 2 for ben and 0 for anna.
        login.users = new List<string>
        {
            Helper.Base64Encode("anna") + ":" + blowfish.Encipher("pw"),
            Helper.Base64Encode("ben") + "*."
        };
        login.User = "ben";
        Assert.Equal(2, login.ComeInMode);
        login.User = "anna";
        Assert.Equal(0, login.ComeInMode);
    }
}
