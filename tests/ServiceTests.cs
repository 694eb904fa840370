/*
 * Each test runs with the process's current directory set to its own temporary folder, so the
 * relative names config.ini and server.xml resolve there for both the test and the service. The
 * connection state held by ModesApiFactory is static, so one test can observe it after a request.
 * Between them the tests expect the following. Character data comes only from gtpg objects of task
 * 1, the РСВ layer, with empty hours dropped. Headers are returned only for tasks 0 and 1 that
 * were sent and target the requested day. Bad dates and missing settings give 500 responses, and a
 * server, layer or object that can't be found gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using ModesUPPIsubSalesMVC4.Models;
using Xunit;

namespace ModesUPPIsubSalesMVC4.Tests
{
    /// <summary>
    /// Calls the service's routes in memory, as WebApiConfig joins them, with config.ini and the
    /// Modes stand-in's data in a working folder of the test's own.
    /// </summary>
    public class ServiceTests : IDisposable
    {
        /// <summary>
        /// isLocalUser=0 with no UserName or UserPwd is the setup the other tests succeed with; the
        /// missing-setting cases show that isLocalUser=1 needs both.
        /// </summary>
        private const string Local = "[Connection]\nServerName=server.xml\nisLocalUser=0\n";

        /// <summary>
        /// xUnit builds a new instance for each test, so a random name gives every test a fresh
        /// folder and freshly written files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly HttpClient client;

        public ServiceTests()
        {
            Directory.CreateDirectory(folder);
            // The current directory is process-wide state, and all relative file access in the
            // service depends on it.
            Directory.SetCurrentDirectory(folder);
            // Always including error details puts the exception type in 500 bodies, which the
            // FormatException and ConfigException checks search for.
            var config = new HttpConfiguration { IncludeErrorDetailPolicy = IncludeErrorDetailPolicy.Always };
            WebApiConfig.Register(config);
            // With HttpServer as the handler, requests go straight into the Web API pipeline
            // without a network, and relative URLs resolve under api/.
            client = new HttpClient(new HttpServer(config)) { BaseAddress = new Uri("http://localhost/api/") };
            Setup(Local, "РСВ");
        }

        public void Dispose()
        {
            // The test moves out of the folder before deleting it, so the current directory never
            // points at a removed folder.
            Directory.SetCurrentDirectory(Path.GetTempPath());
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The layer argument names the layer with IdTask 1, so passing anything but РСВ leaves the
        /// service without an РСВ layer. G1 has task 1 Pmax "100;;102" with hour 1 empty, plus a
        /// task 0 value 999. G2 has a task 1 Pmin, and P1 is of type gtpp. Headers A, B and C
        /// target the 27th for tasks 0, 1 and 2, D has no DtSent, and E targets the 29th.
        /// </summary>
        private static void Setup(string connection, string layer)
        {
            File.WriteAllText("config.ini", connection);
            File.WriteAllText("server.xml", "<Server>" +
                "<Layer Name='ВСВГО' IdTask='0' OffsetLocal='0' />" +
                "<Layer Name='" + layer + "' IdTask='1' OffsetLocal='0' />" +
                "<GenObject Name='G1' Type='gtpg'><VarParam Name='Pmax' Date='2017-03-27' Task='1' Values='100;;102' />" +
                "<VarParam Name='Pmax' Date='2017-03-27' Task='0' Values='999' /></GenObject>" +
                "<GenObject Name='G2' Type='gtpg'><VarParam Name='Pmin' Date='2017-03-27' Task='1' Values='7' /></GenObject>" +
                "<GenObject Name='P1' Type='gtpp'><VarParam Name='Pmin' Date='2017-03-27' Task='1' Values='5' /></GenObject>" +
                "<MaketHeader Mrid='00000000-0000-0000-0000-000000000000' Sender='A' DtTarget='2017-03-27T12:00:00' DtSent='2017-03-26T10:00:00' Id_Task='0' />" +
                "<MaketHeader Mrid='00000000-0000-0000-0000-000000000001' Sender='B' DtTarget='2017-03-27T12:00:00' DtSent='2017-03-26T11:00:00' Id_Task='1' />" +
                "<MaketHeader Mrid='00000000-0000-0000-0000-000000000002' Sender='C' DtTarget='2017-03-27T12:00:00' DtSent='2017-03-26T12:00:00' Id_Task='2' />" +
                "<MaketHeader Mrid='00000000-0000-0000-0000-000000000003' Sender='D' DtTarget='2017-03-27T12:00:00' Id_Task='1' />" +
                "<MaketHeader Mrid='00000000-0000-0000-0000-000000000004' Sender='E' DtTarget='2017-03-29T12:00:00' DtSent='2017-03-26T10:00:00' Id_Task='1' />" +
                "</Server>");
        }

        /// <summary>
        /// The helper requires a 200 response and flattens each item to "object char hour=value",
        /// joined by commas, so one string comparison checks the whole answer; G1's hour 2 prints
        /// as "G1 Pmax 2=102".
        /// </summary>
        private string CharData(string url)
        {
            HttpResponseMessage response = client.GetAsync(url).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return string.Join(", ", response.Content.ReadAsAsync<List<EnergoObjectCharData>>().Result
                .Select(d => d.ObjectCode + " " + d.CharCode + " " + d.TargetHour + "=" + d.CharValue));
        }

        [Fact]
        public void GetWithoutDateAnswersOkWithNoBody()
        {
            HttpResponseMessage response = client.GetAsync("VarCharactersRsvSoData").Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // Without a date the route answers 200 with no content at all, not with an empty list.
            Assert.Null(response.Content);
        }

        [Theory]
        [InlineData("VarCharactersRsvSoData/27032017")]
        [InlineData("VarCharactersRsvSoData/Get/27032017")]
        public void GetByDateAnswersTheGtpgObjectsOfLayerRsvWithoutEmptyHours(string url)
        {
            // Hour 1 of "100;;102" is empty and dropped, while the task 0 value 999 and the gtpp
            // object P1 are left out. That leaves three items.
            Assert.Equal("G1 Pmax 0=100, G1 Pmax 2=102, G2 Pmin 0=7", CharData(url));
        }

        [Theory]
        [InlineData("VarCharactersRsvSoData/27032017/G2")]
        [InlineData("VarCharactersRsvSoDataObj/27032017/G2")]
        public void GetByDateAndObjectAnswersThatObject(string url)
        {
            // The two-segment route and the separate Obj route both narrow the answer to the one
            // named object.
            Assert.Equal("G2 Pmin 0=7", CharData(url));
        }

        [Fact]
        public void PutAnswersCreatedForAnHourAndBadRequestWithout()
        {
            // Any non-empty TargetHour gets 201, and an empty one gets 400.
            Assert.Equal(HttpStatusCode.Created, client.PutAsJsonAsync("VarCharactersRsvSoData", new EnergoObjectCharData { TargetHour = "3" }).Result.StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, client.PutAsJsonAsync("VarCharactersRsvSoData", new EnergoObjectCharData { TargetHour = "" }).Result.StatusCode);
        }

        [Fact]
        public void DeleteAnswersTheTextWithTheId()
        {
            Assert.Equal("Топик 7 удален!", client.DeleteAsync("VarCharactersRsvSoData?id=7").Result.Content.ReadAsAsync<string>().Result);
        }

        [Fact]
        public void MaketHeadersAnswerOkWithoutDateAndRefuseChanges()
        {
            // The headers route answers a GET without a date with 200 but refuses PUT and DELETE
            // with 400.
            Assert.Equal(HttpStatusCode.OK, client.GetAsync("Maket53500Headers").Result.StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, client.PutAsJsonAsync("Maket53500Headers", new EnergoObjectCharData()).Result.StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, client.DeleteAsync("Maket53500Headers?id=1").Result.StatusCode);
        }

        [Fact]
        public void MaketHeadersByDateAnswerTheSentOnesOfTasksZeroAndOne()
        {
            List<Energo53500Header> headers = client.GetAsync("Maket53500Headers/27032017").Result.Content.ReadAsAsync<List<Energo53500Header>>().Result;
            // C is task 2, D was never sent and E targets the 29th, so only A and B remain, named
            // ВСВГО and РСВ for tasks 0 and 1.
            Assert.Equal("A 0 ВСВГО 00000000-0000-0000-0000-000000000000, B 1 РСВ 00000000-0000-0000-0000-000000000001",
                string.Join(", ", headers.Select(h => h.Sender + " " + h.MaketType + " " + h.MaketTypeName + " " + h.MaketId)));
        }

        [Fact]
        public void OdataAppliesQueryOptions()
        {
            List<EnergoObjectCharData> items = client.GetAsync("Odata?$filter=TargetHour ne '3'&$orderby=TargetDate desc&$top=2").Result.Content.ReadAsAsync<List<EnergoObjectCharData>>().Result;
            // The filter drops hour 3, the order is by date descending, and $top keeps two items,
            // dated 26 and 25 March 2017.
            Assert.Equal("26032017 5, 25032017 4", string.Join(", ", items.Select(i => i.TargetDate + " " + i.TargetHour)));
        }

        [Theory]
        [InlineData("VarCharactersRsvSoData/2017-03-27")]
        [InlineData("VarCharactersRsvSoData/2017-03-27/G1")]
        [InlineData("VarCharactersRsvSoDataObj/2017-03-27/G1")]
        [InlineData("Maket53500Headers/2017-03-27")]
        public void DateNotInDdMMyyyyFailsTheRequest(string url)
        {
            HttpResponseMessage response = client.GetAsync(url).Result;
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            // Dates must be ddMMyyyy; an ISO date makes parsing throw, which reaches the client as
            // a 500 naming FormatException rather than a 400.
            Assert.Contains("FormatException", response.Content.ReadAsStringAsync().Result);
        }

        [Theory]
        [InlineData("[Connection]\nisLocalUser=0\n")]
        [InlineData("[Connection]\nServerName=server.xml\nisLocalUser=1\nUserPwd=p\n")]
        [InlineData("[Connection]\nServerName=server.xml\nisLocalUser=1\nUserName=u\n")]
        public void MissingSettingFailsTheRequestWithConfigException(string connection)
        {
            // The cases are: no ServerName, a local login without UserName, and a local login
            // without UserPwd. Each one fails only when a request arrives.
            Setup(connection, "РСВ");
            HttpResponseMessage response = client.GetAsync("VarCharactersRsvSoData/27032017").Result;
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Contains("ConfigException", response.Content.ReadAsStringAsync().Result);
        }

        [Theory]
        [InlineData("VarCharactersRsvSoData/27032017")]
        [InlineData("VarCharactersRsvSoData/27032017/G1")]
        public void FailedModesRequestStillClosesTheConnection(string url)
        {
            // A layer with no IdTask or OffsetLocal attribute makes reading the layers throw
            // during the request. The check after the 500 shows the connection was closed anyway.
            File.WriteAllText("server.xml", "<Server><Layer Name='РСВ' /></Server>");
            Assert.Equal(HttpStatusCode.InternalServerError, client.GetAsync(url).Result.StatusCode);
            Assert.False(ModesApiExternal.ModesApiFactory.IsInitilized);
        }

        [Fact]
        public void LocalLoginWithUserAndPasswordAnswersData()
        {
            // With isLocalUser=1, giving both UserName and UserPwd is enough for the request to
            // succeed.
            Setup("[Connection]\nServerName=server.xml\nisLocalUser=1\nUserName=u\nUserPwd=p\n", "РСВ");
            Assert.Equal("G2 Pmin 0=7", CharData("VarCharactersRsvSoData/27032017/G2"));
        }

        [Theory]
        [InlineData("[Connection]\nServerName=missing.xml\n", "РСВ", "VarCharactersRsvSoData/27032017")]
        [InlineData("[Connection]\nServerName=missing.xml\n", "РСВ", "Maket53500Headers/27032017")]
        [InlineData(Local, "ПБР", "VarCharactersRsvSoData/27032017")]
        [InlineData(Local, "ПБР", "VarCharactersRsvSoData/27032017/G1")]
        [InlineData(Local, "РСВ", "VarCharactersRsvSoData/27032017/X")]
        public void UnreachableServerMissingLayerOrUnknownObjectAnswerAnEmptyList(string connection, string layer, string url)
        {
            // missing.xml can't be loaded, so the connection never starts; ПБР replaces РСВ, so no
            // layer matches; X names no object. Each case gives the body [] instead of an error.
            Setup(connection, layer);
            Assert.Equal("[]", client.GetAsync(url).Result.Content.ReadAsStringAsync().Result);
        }
    }
}
