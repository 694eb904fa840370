/*
 * Registers HandleErrorAttribute globally, so unhandled exceptions in MVC controllers are routed
 * to the error view.
 */
using System.Web.Mvc;

namespace ModesUPPIsubSalesMVC4
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }
    }
}
