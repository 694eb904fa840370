/*
 * Holds one shared log4net logger named LOGGER for the whole application. InitLogger loads the
 * log4net settings from the application's configuration file.
 */
using log4net;
using log4net.Config;

namespace ModesUPPIsubSalesMVC4 {
    public static class Logger {
        private static ILog log = LogManager.GetLogger("LOGGER");

        public static ILog Log {
            get {
                return Logger.log;
            }
        }

        public static void InitLogger()
        {
            XmlConfigurator.Configure();
        }

    }
}
