/*
 * Web API controller for the 53500 headers. A GET with a date asks a new ModesApi for that day's
 * headers. A bare GET only logs and answers 200, and PUT and DELETE always answer 400 without
 * touching any data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using ModesUPPIsubSalesMVC4.Models;

namespace ModesUPPIsubSalesMVC4.Controllers
{
    /// <summary>
    /// Макет 53500
    /// </summary>
    public class Maket53500HeadersController : ApiController
    {
        public HttpResponseMessage Get()
        {
            Logger.Log.Info("In Maket53500HeadersController");
            return new HttpResponseMessage(HttpStatusCode.OK);
        }

        public ICollection<Energo53500Header> Get(string targetDate)
        {
            Logger.Log.Info("In Maket53500HeadersController by targerDate");
            // targetDate must be exactly eight digits in day-month-year order, so 27032017 becomes
            // 27 March 2017. Any other shape makes ParseExact throw FormatException before Modes
            // is contacted.
            DateTime dtTargetDate = DateTime.ParseExact(targetDate, "ddMMyyyy", CultureInfo.InvariantCulture);
            var mApi = new ModesApi();
            return mApi.Get53500Headers(dtTargetDate);
        }

        public HttpResponseMessage Put(EnergoObjectCharData model)
        {
            return new HttpResponseMessage(HttpStatusCode.BadRequest);
        }

        public HttpResponseMessage Delete(int id)
        {
            return new HttpResponseMessage(HttpStatusCode.BadRequest);
        }
    }
}
