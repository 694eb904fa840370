/*
 * Exposes one GET action. It parses a ddMMyyyy date and returns the hourly values of the
 * generating object whose name equals objectCode. It works through a new ModesApi instance that
 * connects and disconnects within the call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Web.Http;
using ModesUPPIsubSalesMVC4.Models;

namespace ModesUPPIsubSalesMVC4.Controllers
{
    /// <summary>
    /// Получение переменных характеристик (почасовые) по одному объекту за дату ТАРГЕТ,
    /// формат ddMMyyyy
    /// </summary>
    public class VarCharactersRsvSoDataObjController : ApiController
    {
        public ICollection<EnergoObjectCharData> GetVarCharactersRsvSoData(string targetDate, string objectCode)
        {
            Logger.Log.Info("In VarCharactersRsvSoDataObjController");
            DateTime dtTargetDate = DateTime.ParseExact(targetDate, "ddMMyyyy", CultureInfo.InvariantCulture);
            var mApi = new ModesApi();
            return mApi.GetGenObjectDayData(dtTargetDate, objectCode);
        }
    }
}
