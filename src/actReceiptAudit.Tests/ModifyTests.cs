/*
 * Integration tests that drive the audit page over HTTP as a browser would, then check the
 * returned HTML and the PostgreSQL rows it writes. xUnit builds a new instance for each test, so
 * the constructor reloads schema.sql and sample.sql and every test starts from the same data. One
 * HttpClient with a cookie container keeps the session between Open, which issues a GET, and
 * Press, which replays the last page's form as a postback. A running site and database are
 * required.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Npgsql;
using Xunit;

namespace actReceiptAudit.Tests
{
    // Drives Modify.aspx on the site that ./start.sh serves, as a browser does.
    public class ModifyTests
    {
        const string Page = "http://127.0.0.1:8080/FrmactReceiptAudit_actPay/Modify.aspx";
        const string Line1 = "115:1:1:1:1:0:0:1:115:0:0";
        const string Prepaid = "115:1:3:1:3:0:0:1:115:2:1";
        /// <summary>
        /// acpPayNoPrv 3 matches the pay number, and acpPayNoPrv, that the save in SaveNewAudit
        /// writes.
        /// </summary>
        const string SavedKeys = "{\"acmYear\":115,\"acmNo\":1,\"acmNoPrv\":1,\"acpPayYear\":115,\"acpPayNoPrv\":3}";
        /// <summary>
        /// Walks up from the test output folder to the DBModel folder that holds the SQL scripts.
        /// </summary>
        static readonly string DBModel = Path.Combine(AppContext.BaseDirectory, "../../../../ShareTable/DBModel/");

        readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        string url, html;

        public ModifyTests()
        {
            Execute(File.ReadAllText(DBModel + "schema.sql") + File.ReadAllText(DBModel + "sample.sql"));
        }

        static object Execute(string sql)
        {
            using var db = new NpgsqlConnection("Host=127.0.0.1;Database=actreceiptaudit;Username=actreceiptaudit;Password=actreceiptaudit");
            db.Open();
            // Opens a fresh connection per call and returns the first column of the first row, or
            // null when there is none.
            return new NpgsqlCommand(sql, db).ExecuteScalar();
        }

        /// <summary>
        /// count(*) is bigint in PostgreSQL, hence the cast to long.
        /// </summary>
        static long Count(string table) => (long)Execute($"select count(*) from \"{table}\"");

        void Open(string formStatus, string keys = "{\"acmYear\":115,\"acmNo\":1}")
        {
            // Without acpPayNoPrv in the keys it converts to 0, so a new audit opens; the URL is
            // kept so Press posts back to it.
            url = $"{Page}?FormStatus={formStatus}&acmKidNumOption=B&Keys={Uri.EscapeDataString(keys)}";
            html = client.GetStringAsync(url).Result;
        }

        void Press(string button, Dictionary<string, string> fields = null)
        {
            var form = new Dictionary<string, string>();
            // Collects text and hidden inputs, which include the page's state fields, skipping
            // disabled ones because browsers do not submit them; an input without a value posts as
            // empty.
            foreach (Match input in Regex.Matches(html, "<input [^>]*type=\"(text|hidden)\"[^>]*>"))
            {
                if (input.Value.Contains("disabled")) continue;
                var value = Regex.Match(input.Value, "value=\"([^\"]*)\"");
                form[Regex.Match(input.Value, "name=\"([^\"]*)\"").Groups[1].Value] = WebUtility.HtmlDecode(value.Groups[1].Value);
            }
            foreach (var field in fields ?? new Dictionary<string, string>()) form[field.Key] = field.Value;
            // Sending the button's name is what makes the server raise that button's click.
            form[button] = "x";
            var response = client.PostAsync(url, new FormUrlEncodedContent(form)).Result;
            html = response.Content.ReadAsStringAsync().Result;
            // Failed checks still return 200 with an alert script in the body.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        }

        void ModifyLine(string key, string money) =>
            Press("btnModifyDtl", new Dictionary<string, string> { ["txtKeyArray"] = key, ["txtReceiptAuditMoney"] = money });

        /// <summary>
        /// Field names carry the FormView1$ prefix of the naming container; an empty payee
        /// exercises the required check.
        /// </summary>
        static Dictionary<string, string> Form(string payName = "大同文具行") => new Dictionary<string, string>
        {
            ["FormView1$txtAcpMarkDate"] = "2026/12/01",
            ["FormView1$txtPayName"] = payName,
            ["FormView1$txtMemo"] = "審定減列",
            ["FormView1$txtSubMemo"] = "溢付款",
        };

        void SaveNewAudit()
        {
            Open("Create");
            ModifyLine(Line1, "2000");
            ModifyLine(Prepaid, "1000");
            Press("btnSave", Form());
            Assert.Contains("parent.closeDlgAndRefresh('儲存成功', 'btnPage');", html);
        }

        [Fact]
        public void OpenNewAuditShowsTheApplicationAndItsLines()
        {
            Open("Create");
            Assert.Contains($"data-key='{Line1}' data-money='0'", html);
            Assert.Contains("<td>1</td><td>0</td><td>10000.00</td><td>0</td>", html);
            Assert.Contains("<td>2</td><td>0</td><td>5000.00</td><td>0</td>", html);
            Assert.Contains("<td>3</td><td>1</td><td>3000.00</td><td>0</td>", html);
            Assert.Contains("id=\"FormView1_lblacmYear\">115<", html);
            Assert.Contains("closeDlgAndRefresh(&#39;&#39;, &#39;btnPage&#39;)", html);
            // Create mode offers no delete button.
            Assert.DoesNotContain("btnDelete", html);
        }

        [Fact]
        public void ModifyLineChangesTheGridAndTheTotal()
        {
            Open("Create");
            ModifyLine(Line1, "2000");
            ModifyLine(Prepaid, "1000");
            Assert.Contains("<td>1</td><td>0</td><td>10000.00</td><td>2000</td>", html);
            // The header total is the sum of both audit amounts, 2000 + 1000.
            Assert.Contains("id=\"FormView1_lblAcpMoneyALL\">3000<", html);
        }

        [Fact]
        public void SaveNewAuditWritesPaymentLinesWriteOffAndBudgetCopies()
        {
            SaveNewAudit();
            // actPay and actPayVisa receive only the ordinary line's negated amount, while the
            // prepaid 1000 goes to actPay1 and actPayVisa1 under pay number 2 with acpPayNo1 3.
            Assert.Equal("-2000.00|auditor|A01|3", Execute("select concat_ws('|', \"acpMoney\", \"acpCreateUser\", \"acpMarkUnitNo\", \"acpPayNoPrv\") from \"actPay\" where \"acpPayNo\" = 3"));
            Assert.Equal("-2000.00,0.00", Execute("select string_agg(\"acvMoney\"::text, ',' order by \"acvNo\") from \"actPayVisa\" where \"acpPayNo\" = 3"));
            Assert.Equal("-1000.00|3", Execute("select concat_ws('|', \"acpMoney\", \"acpPayNo1\") from \"actPay1\" where \"acpPayNo\" = 2"));
            Assert.Equal("-1000.00|3", Execute("select concat_ws('|', \"acvMoney\", \"acpPayNo1\") from \"actPayVisa1\""));
            Assert.Equal("-3000.00|1", Execute("select concat_ws('|', \"tsbMoney\", \"tsbIsAudit\") from \"tsbPay\" where \"tsbPayNo\" = 3"));
            Assert.Equal("-2000.00,0.00,-1000.00", Execute("select string_agg(\"tsbMoney\"::text, ',' order by \"tsbApplySeq\") from \"tsbPayDtl\" where \"tsbPayNo\" = 3"));
        }

        [Fact]
        public void EditShowsTheSavedAuditAndSavesChangedAmounts()
        {
            SaveNewAudit();
            Open("Edit", SavedKeys);
            Assert.Contains("value=\"大同文具行\"", html);
            Assert.Contains("value=\"2026/12/01\"", html);
            Assert.Contains("id=\"FormView1_lblAcpMoneyALL\">3000", html);
            Assert.Contains("<td>1</td><td>0</td><td>10000.00</td><td>2000.00</td>", html);
            // Saved rows carry pay number 3 and sub number 1 in their key, unlike Line1, while the
            // prepaid key is unchanged.
            ModifyLine("115:1:1:1:1:0:0:1:115:3:1", "500");
            ModifyLine(Prepaid, "300");
            Press("btnSave", Form("新受款人"));
            Assert.Contains("儲存成功", html);
            // New amounts replace the saved ones rather than adding to them: -500, -300 and a
            // total of -800.
            Assert.Equal("-500.00|新受款人", Execute("select concat_ws('|', \"acpMoney\", \"acpPayName\") from \"actPay\" where \"acpPayNo\" = 3"));
            Assert.Equal(-500m, Execute("select \"acvMoney\" from \"actPayVisa\" where \"acpPayNo\" = 3 and \"acvNo\" = 1"));
            Assert.Equal("-300.00|-300.00", Execute("select concat_ws('|', (select \"acpMoney\" from \"actPay1\"), (select \"acvMoney\" from \"actPayVisa1\"))"));
            Assert.Equal(-800m, Execute("select \"tsbMoney\" from \"tsbPay\""));
            Assert.Equal("-500.00,0.00,-300.00", Execute("select string_agg(\"tsbMoney\"::text, ',' order by \"tsbApplySeq\") from \"tsbPayDtl\""));
        }

        [Fact]
        public void DetailIsReadOnly()
        {
            SaveNewAudit();
            Open("Detail", SavedKeys);
            // Detail renders inputs disabled and omits every action button.
            Assert.Matches("<input[^>]*value=\"大同文具行\"[^>]*disabled", html);
            Assert.DoesNotContain("btnSave", html);
            Assert.DoesNotContain("btnDelete", html);
            Assert.DoesNotContain("btnModifyDtl", html);
        }

        [Fact]
        public void DeleteRemovesTheAudit()
        {
            SaveNewAudit();
            Open("Del", SavedKeys);
            Assert.DoesNotContain("btnSave", html);
            Press("btnDelete");
            Assert.Contains("parent.closeDlgAndRefresh('刪除成功', 'btnPage');", html);
            // Only the sample rows remain: two actPay and three actPayVisa, and nothing in the
            // other four tables.
            Assert.Equal(new long[] { 2, 3, 0, 0, 0, 0 }, new[] { "actPay", "actPayVisa", "actPay1", "actPayVisa1", "tsbPay", "tsbPayDtl" }.Select(Count));
        }

        [Fact]
        public void FailedChecksAlertAndWriteNothing()
        {
            Open("Create");
            // Each failing step checks its own alert: no row chosen, no payee, then a prepaid
            // audit of 3001 above its 3000 amount.
            ModifyLine("", "100");
            Assert.Contains("alert(\"尚未選擇要修改的項目！\");", html);
            ModifyLine(Line1, "2000");
            Press("btnSave", Form(""));
            Assert.Contains("alert(\"請登打受款人資料\");", html);
            ModifyLine(Prepaid, "3001");
            Press("btnSave", Form());
            Assert.Contains("alert(\"審定金額不可大於動支金額\");", html);
            // None of the failed saves wrote a row.
            Assert.Equal(new long[] { 2, 3, 0, 0, 0, 0 }, new[] { "actPay", "actPayVisa", "actPay1", "actPayVisa1", "tsbPay", "tsbPayDtl" }.Select(Count));
        }
    }
}
