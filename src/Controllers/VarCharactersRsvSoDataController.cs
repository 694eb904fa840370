/*
 * Web API controller for the hourly variable characteristics of generating objects. A GET with a
 * ddMMyyyy date returns the values of every object for that day, and a GET with a date and an
 * object code returns the values of one object. Both create a fresh ModesApi per request, which
 * connects and disconnects inside the call. The bare GET only logs, and PUT and DELETE store
 * nothing.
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
    /// Получение переменных характеристик (почасовые) по генерирующим объектам за дату
    /// </summary>
    public class VarCharactersRsvSoDataController : ApiController
    {


        // GET api/VarCharactersRsvSoData
        public HttpResponseMessage Get()
        {
            Logger.Log.Info("In VarCharactersRsvSoDataController");
            return new HttpResponseMessage(HttpStatusCode.OK);
        }

        // GET api/VarCharactersRsvSoData/27032017
        public ICollection<EnergoObjectCharData> Get(string targetDate)
        {
            Logger.Log.Info("In VarCharactersRsvSoDataController by targerDate");
            // ParseExact turns 27032017 into 27 March 2017. Any other format throws
            // FormatException, which is not caught here.
            DateTime dtTargetDate = DateTime.ParseExact(targetDate, "ddMMyyyy", CultureInfo.InvariantCulture);
            var mApi = new ModesApi();
            return mApi.GetDayData(dtTargetDate);
        }

        // GET api/VarCharactersRsvSoData/27032017/smp
        public ICollection<EnergoObjectCharData> Get(string targetDate, string objectCode)
        {
            Logger.Log.Info("In VarCharactersRsvSoDataController by targerDate and object code");
            DateTime dtTargetDate = DateTime.ParseExact(targetDate, "ddMMyyyy", CultureInfo.InvariantCulture);
            var mApi = new ModesApi();
            return mApi.GetGenObjectDayData(dtTargetDate, objectCode);
        }

        public HttpResponseMessage Put(EnergoObjectCharData model) 
        {
            // Only TargetHour is checked. Any model that has it set gets 201, although nothing is
            // saved.
            if (string.IsNullOrEmpty(model.TargetHour))
            {
                return new HttpResponseMessage(HttpStatusCode.BadRequest);
            }

            return new HttpResponseMessage(HttpStatusCode.Created);
        }

        public string Delete(int id)
        {
            // Only builds a confirmation text that contains the id, for example 5 for id 5.
            // Nothing is deleted.
            return string.Format("Топик {0} удален!", id);
        }
    }
}
