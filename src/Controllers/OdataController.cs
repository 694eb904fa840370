/*
 * Serves a fixed in-memory list of five sample hourly records. The Queryable filter applies OData
 * query options such as $filter, $orderby or $top to the returned IQueryable before it is
 * serialized.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using ModesUPPIsubSalesMVC4.Models;

namespace ModesUPPIsubSalesMVC4.Controllers
{
    public class OdataController : ApiController
    {
        [Queryable]
        public IQueryable<EnergoObjectCharData> Get()
        {
            List<EnergoObjectCharData> energoObjectsCharDataList = new List<EnergoObjectCharData>
            {
                new EnergoObjectCharData
                {
                    // Only TargetDate and TargetHour are filled. ObjectCode, CharCode and
                    // CharValue stay null in every record.
                    TargetDate = "22032017",
                    TargetHour = "1"
                },
                new EnergoObjectCharData
                {
                    TargetDate = "23032017",
                    TargetHour = "2"
                },
                new EnergoObjectCharData
                {
                    TargetDate = "24032017",
                    TargetHour = "3"
                },
                new EnergoObjectCharData
                {
                    TargetDate = "25032017",
                    TargetHour = "4"
                },
                new EnergoObjectCharData
                {
                    TargetDate = "26032017",
                    TargetHour = "5"
                },

            };

            // AsQueryable keeps the list in memory, so any query options run as LINQ to Objects
            // over these five items.
            return energoObjectsCharDataList.AsQueryable();
        }
    }
}
