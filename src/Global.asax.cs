/*
 * Runs once at startup: starts logging first, then registers the Web API routes and the MVC global
 * filters.
 */
using System.Web.Http;
using System.Web.Mvc;

namespace ModesUPPIsubSalesMVC4
{
    public class WebApiApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            Logger.InitLogger();
            WebApiConfig.Register(GlobalConfiguration.Configuration);
            FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);
        }
    }
}
