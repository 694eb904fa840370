/*
 * Registers four Web API routes, which are tried in the order they are added. The URL forms are: a
 * date after the controller, an action name with an optional date, a date with an object code, and
 * an action with a date and object code. For example, api/VarCharactersRsvSoData/27032017/smp has
 * too many segments for the first route and fails the action constraint of the second. It binds
 * targetDate and objectCode through the third.
 */
using System.Web.Http;

namespace ModesUPPIsubSalesMVC4
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Web API routes
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{targetDate}",
                defaults: new { targetDate = RouteParameter.Optional }
                );

            // A three-segment path whose middle segment is an action name (it starts with a letter)
            // calls that action; any other goes on to DefaultRsvSoObjectData.
            config.Routes.MapHttpRoute(
                name: "RsvSoDataByTargetDate",
                routeTemplate: "api/{controller}/{action}/{targetDate}",
                defaults: new { targetDate = RouteParameter.Optional },
                constraints: new { action = @"[A-Za-z]\w*" }
                );

            // Catches four-segment paths whose third segment is not an action name, such as a date
            // followed by an object code.
            config.Routes.MapHttpRoute(
                name: "DefaultRsvSoObjectData",
                routeTemplate: "api/{controller}/{targetDate}/{objectCode}",
                defaults: new { targetDate = RouteParameter.Optional, objectCode = RouteParameter.Optional }
                );

            // Five-segment form that names an action explicitly together with a date and object
            // code, such as GetVarCharactersRsvSoData.
            config.Routes.MapHttpRoute(
                name: "RsvSoObjectData",
                routeTemplate: "api/{controller}/{action}/{targetDate}/{objectCode}",
                defaults: new { targetDate = RouteParameter.Optional, objectCode = RouteParameter.Optional }
                );
        }
    }
}
