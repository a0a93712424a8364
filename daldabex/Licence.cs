/*
 * Loads a JSON licence from a local file and decides whether the application may run. canRun first
 * loads the file, asking the remote API for one when none exists, and asks again once the
 * revalidation time has passed. It then checks the licence's state, RSA signature, validity
 * window, major version, licensee and product. get, hasFeature and submitAccounting read the same
 * in-memory licence, so canRun has to run before them. When the API call throws, handleDummy
 * writes a placeholder licence whose validity window is the current moment.
 */
using System.Net.Http;
using System.Text.Json;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Diagnostics;
using Semver;

namespace daldabex;

public class Licence
{
    /// <summary>
    /// Built once in the constructor and posted unchanged on every callApi.
    /// </summary>
    private StringContent requestString;
    /// <summary>
    /// Parsed licence. It is null until a file has been read or the API has answered.
    /// </summary>
    private JObject? lic;
    private const string endpoint = "https://license-api.example/endpoint";
    private const string accountingendpoint = "https://billing.example/";
    /// <summary>
    /// licFile is the bare file name, relative to the working directory, until SetPath prefixes a
    /// folder.
    /// </summary>
    private string customer = "", licFileName = "default.lic", licFile = "", product = "", version = "";

    public Licence(string identifier, string version, string customer)
    {

        // The identifier is both the base of the file name and the product that the licence must
        // name.
        this.licFileName = identifier + ".lic";
        this.licFile = this.licFileName;
        this.customer = customer;
        this.version = version;
        this.product = identifier;

        this.requestString = new StringContent(JsonSerializer.Serialize(new { action = "requestLicence", data = new { customer, platform = "Desktop", identifier, version } }), Encoding.UTF8, "application/json");
    }

    public async Task<Boolean> canRun()
    {
        await loadLicenceFromDisk();
        if (lic == null || !lic.ContainsKey("mustnotrevalidatebefore"))
        {
            return false;
        }
        // Timestamps are local times in "yyyy-MM-dd HH:mm:ss" form and are compared with
        // DateTime.Now.
        DateTime mustnotrevalidatebefore = DateTime.ParseExact((string?)lic["mustnotrevalidatebefore"] ?? "0000-00-00 00:00:00", "yyyy-MM-dd HH:mm:ss", null);
        DateTime then = DateTime.Now;

        // revalidate if needed
        if (DateTime.Compare(mustnotrevalidatebefore, then) < 0)
        {
            // If this call fails, the reload below reads whatever file is now on disk, which may
            // be the placeholder from handleDummy.
            await callApi();
            await loadLicenceFromDisk();
        }

        // licence invalid checks
        DateTime notvalidafter = DateTime.ParseExact((string?)lic["notvalidafter"] ?? "0000-00-00 00:00:00", "yyyy-MM-dd HH:mm:ss", null);
        DateTime notvalidbefore = DateTime.ParseExact((string?)lic["notvalidbefore"] ?? "0000-00-00 00:00:00", "yyyy-MM-dd HH:mm:ss", null);


        // Fetch first 3 numbers 
        string[] validVersionArray = version.Split('.').Take(3).ToArray();
        int major = (int)SemVersion.Parse(string.Join('.', validVersionArray), SemVersionStyles.Any).Major;
        // When the key is missing this is null, and major <= null is false, so canRun returns
        // false.
        int? validformajorversion = (int?)lic["validformajorversion"];
        string licensee = (string)lic["licensee"]!;
        string productidentifier = (string)lic["productidentifier"]!;


        // The checks run in this order (blocked state, signature, validity window), and the first
        // failure returns false.
        if ((string?)lic["state"] == "blocked")
        {
            return false;
        }

        if (!verifySignature())
        {
            return false;
        }

        // Passes only when notvalidbefore <= now <= notvalidafter. The placeholder sets both
        // bounds to the moment it was written, so it fails at once.
        if ((DateTime.Compare(notvalidbefore, then) > 0) || (DateTime.Compare(notvalidafter, then) < 0))
        {
            return false;
        }

        return major <= validformajorversion && customer == licensee && productidentifier == product;
    }

    public string? get(string key)
    {
        if (lic == null)
        {
            Trace.WriteLine($"get({key}) has no result. First call canRun().");
            return null;
        }
        // A missing key gives null, and any other value is converted to its string form.
        var result = lic[key];
        if (result == null) return null;
        return (string)result;
    }

    public Boolean hasFeature(string feature)
    {
        if (lic == null)
        {
            Trace.WriteLine($"hasFeature() has no result. First call canRun().");
            return false;
        }
        var unknownType = lic["features"];
        // A missing features object counts as empty, so every feature is reported as unknown.
        unknownType ??= new JObject();
        JObject features = (JObject)unknownType;
        if (!features!.ContainsKey(feature))
        {
            Trace.WriteLine($"feature '{feature}' is unknown");
            return false;
        }
        return (Boolean)features[feature]!;
    }

    public void SetPath(string path)
    {
        // Example: path "C:\data\" with identifier "app" gives "C:\data" + separator + "app.lic".
        // Trailing slashes are trimmed first, then trailing backslashes.
        licFile = $"{path.TrimEnd('/').TrimEnd('\\')}{Path.DirectorySeparatorChar}{licFileName}";
    }

    public async Task<Boolean> submitAccounting(string identifier, decimal amount)
    {
        // Nothing is sent unless the loaded licence has the Accounting feature set to true.
        if (!this.hasFeature("Accounting"))
        {
            return false;
        }

        try
        {
            using HttpClient client = new HttpClient();
            // The body carries a fixed application name along with product, customer, amount and
            // the caller's identifier.
            StringContent data = new StringContent(JsonSerializer.Serialize(new { application = "eazyprov", this.product, this.customer, amount, identifier }), Encoding.UTF8, "application/json");
            var result = await client.PostAsync(accountingendpoint, data);
            return result.IsSuccessStatusCode;
        }
        catch (Exception ex)
        {
            // Network and serialization errors are logged and turned into false.
            Trace.WriteLine(ex.ToString());
            return false;
        }

    }

    private async Task callApi()
    {
        try
        {
            using (HttpClient client = new HttpClient())
            {
                HttpResponseMessage result = await client.PostAsync(endpoint, requestString);
                if (result.IsSuccessStatusCode)
                {
                    var resultBody = await result.Content.ReadAsStringAsync();
                    JObject apiResults = JObject.Parse(resultBody) ?? new JObject();

                    // A missing or null status, the status "error", or a message that matches the
                    // unknown-template pattern leaves both lic and the file unchanged.
                    if (!apiResults.ContainsKey("status") || apiResults["status"] == null || (string?)apiResults["status"] == "error" ||
                        Regex.Matches(apiResults["message"]!.ToString(), "Licencetemplate \\S* unknown.").Count > 0)
                    {
                        Trace.WriteLine("Application unknown");
                        return;
                    }

                    // On success, data.licence replaces the in-memory licence and overwrites the
                    // file.
                    this.lic = (JObject)apiResults["data"]!["licence"]!;
                    File.WriteAllText(licFile, lic.ToString());
                }
                else
                {
                    Trace.WriteLine($"Licence Error: {result.StatusCode} - {result.RequestMessage}");
                }
            }

        }
        catch (Exception ex)
        {
            Trace.WriteLine(ex.Message);
            // Only exceptions lead to the placeholder, while a non-success status is just logged.
            handleDummy();
        }
    }

    private void handleDummy()
    {
        // This current time is used for both validity bounds.
        string notValidAfterDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        DateTime now = DateTime.Now;
        // Revalidation is set one hour ahead, so a canRun after that calls the API again.
        now = now.AddHours(1);
        string mustRevalidateDate = now.ToString("yyyy-MM-dd HH:mm:ss");
        JObject dummy;

        if (!File.Exists(licFile))
        {
            dummy = new JObject();
            dummy.Add("productidentifier", this.product);
            dummy.Add("notvalidbefore", notValidAfterDate);
            dummy.Add("notvalidafter", notValidAfterDate);
            dummy.Add("mustnotrevalidatebefore", mustRevalidateDate);
            dummy.Add("initialregistration", null);
            dummy.Add("signature", Convert.ToBase64String(Encoding.UTF8.GetBytes("dummy")));
            dummy.Add("state", "dummy");
        }
        else
        {
            // An existing file keeps its signature, state and other fields, and only the dates,
            // product and initialregistration are overwritten.
            dummy = JObject.Parse(File.ReadAllText(licFile));
            dummy["productidentifier"] = this.product;
            dummy["notvalidbefore"] = notValidAfterDate;
            dummy["notvalidafter"] = notValidAfterDate;
            dummy["mustnotrevalidatebefore"] = mustRevalidateDate;
            dummy["initialregistration"] = null;
        }


        File.WriteAllText(licFile, dummy.ToString());
    }

    /// <summary>
    /// The API is asked only when the file is missing. If the file is still missing afterwards, lic
    /// keeps its previous value, which may be null.
    /// </summary>
    private async Task loadLicenceFromDisk()
    {
        if (!File.Exists(licFile))
        {
            await callApi();
        }

        if (File.Exists(licFile))
        {
            var licText = File.ReadAllText(licFile);
            this.lic = JObject.Parse(licText);
        }
    }

    private bool verifySignature()
    {
        // Works on a copy, so removing the signature does not change lic.
        JObject licWithoutSignature = JObject.Parse(lic!.ToString());
        string? signature = (string?)lic["signature"];
        licWithoutSignature.Remove("signature");
        // The signed text is the compact JSON of every other field, so the server must have signed
        // the same serialization.
        string toVerifyString = licWithoutSignature.ToString(Newtonsoft.Json.Formatting.None);
        byte[] toVerify = Encoding.UTF8.GetBytes(toVerifyString);
        byte[] signatureBytes = Convert.FromBase64String(signature!);

        var rsaCryptoServiceProvider = new RSACryptoServiceProvider();
        rsaCryptoServiceProvider.FromXmlString(publicKey);
        var hashAlg = HashAlgorithmName.SHA256;
        var padding = RSASignaturePadding.Pkcs1;
        // RSA verification with PKCS#1 v1.5 padding over a SHA-256 hash.
        return rsaCryptoServiceProvider.VerifyData(toVerify, signatureBytes, hashAlg, padding);
    }

    /// <summary>
    /// Public key in the XML form that FromXmlString reads.
    /// </summary>
    private static string publicKey = "<RSAKeyValue><Modulus>thtgP5X/VKMED+XPva3W55uek1OtYvvzyJht+i3qN7e3yKJ1nKdxXzrx7MyfOVsGMyjk4MkZIyvXftv74irynJ4Kd6tFPGvyk3QT8N3dJu8pM3y4BFtXoUe3Q6pBqjCOHdwzm4c9L5G8AhW6ACGwIu/nR/4hxsJPuMF9QgHtPXphYtLZX4e5ZX5wQ65ZQ1Xsl9wENx8Woe8VK/Zgk2HXUHWHyJvcQ5U2tkxG6kEOQ7kA5opv1u5VwE2gbGIbFMU/tBuhjvt/dADpIMZTXmNc1VPMrDdMS0eA8AG1BWg85awcKBGgyWWJd2DGMo1Jbjyi0LtxEkKaU7iQ8HK6/uUXtw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
}
