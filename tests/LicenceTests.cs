/*
 * Tests Licence against a temporary folder that each test instance creates and Dispose deletes
 * with its content. One test starts with no licence file and expects refusal, a written
 * ValreTo.lic with state "dummy" and no features. The theory first writes a current licence and
 * expects refusal for a blocked state or for an active state whose signature is not accepted.
 */
using daldabex;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValreTo.Tests;

public class LicenceTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own empty folder.
    /// </summary>
    private readonly string dir = Directory.CreateTempSubdirectory("licence").FullName;

    public void Dispose() => Directory.Delete(dir, true);

    private Licence NewLicence()
    {
        var licence = new Licence("ValreTo", "1.0.0", "Kunde");
        licence.SetPath(dir + "/");
        return licence;
    }

    [Fact]
    public async Task NoLicenceServer_RefusesAndWritesRefusalLicence()
    {
        var licence = NewLicence();

        Assert.False(await licence.canRun());
        Assert.True(File.Exists(Path.Combine(dir, "ValreTo.lic")));
        Assert.Equal("dummy", licence.get("state"));
        Assert.False(licence.hasFeature("Accounting"));
        Assert.False(await licence.submitAccounting("A1", 1m));
    }

    // A stored licence that needs no renewal yet, valid now, for this customer and product.
    private void WriteLicence(string state, string signature)
    {
        string Stamp(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss");
        var lic = new JObject
        {
            { "productidentifier", "ValreTo" },
            { "licensee", "Kunde" },
            { "validformajorversion", 1 },
            { "notvalidbefore", Stamp(DateTime.Now.AddDays(-1)) },
            { "notvalidafter", Stamp(DateTime.Now.AddDays(1)) },
            { "mustnotrevalidatebefore", Stamp(DateTime.Now.AddDays(1)) },
            { "state", state },
            { "signature", signature }
        };
        // Any file already there is overwritten; the name is the one the first test expects
        // Licence to write.
        File.WriteAllText(Path.Combine(dir, "ValreTo.lic"), lic.ToString());
    }

    [Theory]
    [InlineData("blocked", "AAAA")]
    [InlineData("active", "c2lnbmF0dXJl")]
    public async Task StoredLicence_BlockedOrBadlySigned_Refuses(string state, string signature)
    {
        WriteLicence(state, signature);
        var licence = NewLicence();

        // The dates make the licence current, so the refusal rests on the state or the signature
        // alone.
        Assert.False(await licence.canRun());
        Assert.Equal(state, licence.get("state"));
    }
}
