using System;

namespace ModesUPPIsubSalesMVC4
{
    /// <summary>
    /// A required setting is missing from config.ini.
    /// </summary>
    public class ConfigException : Exception
    {
        public ConfigException(string message) : base(message)
        {
        }
    }
}
