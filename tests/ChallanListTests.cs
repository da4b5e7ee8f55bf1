/*
 * Drives the running site over HTTP as a browser would and checks login, the challan list and the
 * challan form end to end. Rows are set up and inspected directly with the mysql command-line
 * client. The single HttpClient keeps its cookies between requests, which carries the signed-in
 * session, and does not follow redirects, so tests can assert Location headers. Posts replay the
 * hidden ASP.NET fields of the page last fetched, so each request is a postback of that page.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using Xunit;

public class ChallanListTests
{
    const string List = "MasterForms/frmChallanList.aspx";
    readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri("http://127.0.0.1:8080/") };

    static string Sql(string sql)
    {
        // -N drops column headers, so output is bare tab-separated rows each ending in a newline,
        // as the assertions below expect.
        var mysql = Process.Start(new ProcessStartInfo("mysql", "-N challan") { RedirectStandardInput = true, RedirectStandardOutput = true })!;
        mysql.StandardInput.Write(sql);
        mysql.StandardInput.Close();
        string output = mysql.StandardOutput.ReadToEnd();
        mysql.WaitForExit();
        return output;
    }

    async Task<HttpResponseMessage> Post(string url, string page, params string[] fields)
    {
        // Copies every hidden field whose name starts with two underscores, such as the view
        // state, then overlays the name/value pairs given in fields.
        var form = Regex.Matches(page, "name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\"").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
        for (int i = 0; i < fields.Length; i += 2)
            form[fields[i]] = fields[i + 1];
        return await client.PostAsync(url, new FormUrlEncodedContent(form));
    }

    async Task<HttpResponseMessage> SignIn(string password) =>
        await Post("frmLogin.aspx", await client.GetStringAsync("frmLogin.aspx"), "txtUserName", "admin", "txtPassword", password, "btnLogin", "Sign In");

    async Task<string> SignedInList(string challans)
    {
        // challans is the tail of a SELECT. With seq_1_to_2 the sequence table yields 1 and 2, so
        // rows CH1 and CH2 replace all existing challans.
        Sql("DELETE FROM tbChallanMaster; INSERT INTO tbChallanMaster (Cust_Challanno) SELECT " + challans);
        await SignIn("admin");
        return await client.GetStringAsync(List);
    }

    /// <summary>
    /// Simulates a grid event: Page$2 asks for the second page, and Sort$Column sorts on that
    /// column.
    /// </summary>
    async Task<string> PostBack(string page, string argument) =>
        await (await Post(List, page, "__EVENTTARGET", "gdvChallans", "__EVENTARGUMENT", argument)).Content.ReadAsStringAsync();

    async Task<string> SaveChallan(string url, string form, string challanNo)
    {
        await Post(url, form, "txtChallanDate", "2026-12-01", "txtCustChallanno", challanNo, "btnSave", "Save");
        return await client.GetStringAsync(List);
    }

    /// <summary>
    /// Picks challan numbers like CH12 from table cells, in page order.
    /// </summary>
    static string[] Challans(string page) => Regex.Matches(page, "<td>(CH\\d+)</td>").Select(m => m.Groups[1].Value).ToArray();

    [Fact]
    public async Task ListNeedsSignInAndWrongPasswordIsRefused()
    {
        Assert.Equal("/frmLogin.aspx", (await client.GetAsync(List)).Headers.Location!.OriginalString);
        Assert.Contains("Invalid user name or password.", await (await SignIn("wrong")).Content.ReadAsStringAsync());
        Assert.Equal("/" + List, (await SignIn("admin")).Headers.Location!.OriginalString);
        Assert.Contains("btnDeleteChallan", await client.GetStringAsync(List));
    }

    [Fact]
    public async Task ListShowsChallansOrTheMessage()
    {
        Assert.Equal(new[] { "CH1", "CH2" }, Challans(await SignedInList("CONCAT('CH', seq) FROM seq_1_to_2")));
        Assert.Contains("No challans found.", await SignedInList("1 FROM DUAL WHERE 0"));
    }

    [Fact]
    public async Task PagerShowsTheNextPage()
    {
        // With 12 rows the second page holds only CH11 and CH12, which implies ten rows per page.
        var page2 = await PostBack(await SignedInList("CONCAT('CH', seq) FROM seq_1_to_12"), "Page$2");
        Assert.Equal(new[] { "CH11", "CH12" }, Challans(page2));
        // The first sort click orders descending, so page 1 then starts with the highest id.
        Assert.Equal("CH12", Challans(await PostBack(await PostBack(page2, "Sort$ChallanID"), "Page$1"))[0]);
    }

    [Fact]
    public async Task SortingOrdersAndSecondClickReverses()
    {
        var desc = await PostBack(await SignedInList("CONCAT('CH', seq) FROM seq_1_to_3"), "Sort$Cust_Challanno");
        Assert.Equal(new[] { "CH3", "CH2", "CH1" }, Challans(desc));
        Assert.Equal(new[] { "CH1", "CH2", "CH3" }, Challans(await PostBack(desc, "Sort$Cust_Challanno")));
    }

    [Fact]
    public async Task RowCheckBoxesCallChildClickWithTheHeaderId()
    {
        var list = await SignedInList("CONCAT('CH', seq) FROM seq_1_to_2");
        var header = Regex.Match(list, "id=\"([^\"]*ChkAll[^\"]*)\"").Groups[1].Value;
        // Two occurrences split the page into three parts, one call per data row; &#39; is the
        // HTML-encoded apostrophe.
        Assert.Equal(3, list.Split($"ChildClick(this,&#39;{header}&#39;)").Length);
    }

    [Fact]
    public async Task DeleteRemovesCheckedChallansWithItemsWitnessesAndAuditOrNamesThoseItCannot()
    {
        var list = await SignedInList("CONCAT('CH', seq) FROM seq_1_to_3");
        // CH2 gets no item and no witness, so its delete must succeed with nothing dependent.
        Sql("DELETE FROM tbChallanItem; DELETE FROM tbWitness; DELETE FROM tbAuditData;" +
            "INSERT INTO tbChallanItem (ChallanID) SELECT ChallanID FROM tbChallanMaster WHERE Cust_Challanno <> 'CH2';" +
            "INSERT INTO tbWitness (ChallanID) SELECT ChallanID FROM tbChallanMaster WHERE Cust_Challanno <> 'CH2';");
        var checkBoxes = Regex.Matches(list, "name=\"([^\"]*\\$Chk)\"").Select(m => m.Groups[1].Value).ToArray();
        var page = await (await Post(List, list, checkBoxes[0], "on", checkBoxes[1], "on", "btnDeleteChallan", "Delete")).Content.ReadAsStringAsync();
        Assert.Contains("alert('Record Deleted Successfully. ')", page);
        Assert.Equal(new[] { "CH3" }, Challans(page));
        // Renaming the item table makes the next delete fail in the database, leaving CH3 and its
        // rows intact.
        Sql("RENAME TABLE tbChallanItem TO tbItem");
        var failed = await (await Post(List, page, checkBoxes[0], "on", "btnDeleteChallan", "Delete")).Content.ReadAsStringAsync();
        Sql("RENAME TABLE tbItem TO tbChallanItem");
        Assert.Contains("Cannot Delete", failed);
        Assert.Equal("CH3\t1\t1\n", Sql("SELECT Cust_Challanno, (SELECT COUNT(*) FROM tbChallanItem i WHERE i.ChallanID = c.ChallanID), (SELECT COUNT(*) FROM tbWitness) FROM tbChallanMaster c"));
        // Each deleted challan logs three audit rows for user 1: witness, then item, then master.
        // The failed delete logs none, so two repeats cover CH1 and CH2.
        Assert.Equal(string.Join(",", Enumerable.Repeat("1tbWitness,1tbChallanItem,1tbChallanMaster", 2)) + "\n", Sql("SELECT GROUP_CONCAT(UserId, Operation ORDER BY AuditID) FROM tbAuditData"));
        Sql("DELETE FROM tbChallanMaster");
        // Posting the old page after emptying the table asks to delete a challan that no longer
        // exists.
        var stale = await (await Post(List, page, checkBoxes[0], "on", "btnDeleteChallan", "Delete")).Content.ReadAsStringAsync();
        Assert.Matches("alert\\('Cannot Delete \\d+ Because It is in used'\\)", stale);
    }

    [Fact]
    public async Task ChallanLinkOpensItInTheFormAndSavingChangesIt()
    {
        var list = await SignedInList("'CH1'");
        var link = Regex.Match(list, "__doPostBack\\(&#39;([^&]*lnkbtnChallanName)").Groups[1].Value;
        var location = (await Post(List, list, "__EVENTTARGET", link)).Headers.Location!.OriginalString;
        Assert.EndsWith("/frmChallanMaster.aspx?Action=Edit", location);
        var form = await client.GetStringAsync(location);
        Assert.Contains("value=\"CH1\"", form);
        // Saving in edit mode changes CH1 in place, so only CH9 remains.
        Assert.Equal(new[] { "CH9" }, Challans(await SaveChallan(location, form, "CH9")));
    }

    [Fact]
    public async Task AddButtonOpensTheFormAndSavingAddsAChallan()
    {
        var list = await SignedInList("'CH1'");
        Assert.Contains("window.location.href='frmChallanMaster.aspx';", await (await Post(List, list, "btnAddChallan", "Add Challan")).Content.ReadAsStringAsync());
        const string Form = "MasterForms/frmChallanMaster.aspx";
        Assert.Equal(new[] { "CH1", "CH2" }, Challans(await SaveChallan(Form, await client.GetStringAsync(Form), "CH2")));
        // The date box value is stored as midnight, and ReceivedBy takes the signed-in user's id.
        Assert.Equal("2026-12-01 00:00:00\t1\n", Sql("SELECT ChallanDate, ReceivedBy FROM tbChallanMaster WHERE Cust_Challanno = 'CH2'"));
    }
}
