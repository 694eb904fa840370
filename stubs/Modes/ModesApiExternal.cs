// Stand-in for the Modes server's client library: the connection and the server's answers,
// read from an XML data file whose path is given as the server's name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Modes;
using Modes.BusinessLogic;

namespace ModesApiExternal
{
    public interface IApiExternal
    {
        IModesTimeSlice GetModesTimeSlice(DateTime date, SyncZone zone, TreeContent content, bool flat);
        IList<ModesLayer> GetLayersBySyncZone(SyncZone zone);
        void RefreshGenObjects(IList<IGenObject> genObjects, DateTime date, int days, int offset, ModesTaskType taskType, SyncZone zone);
        IList<IMaketHeader> GetMaketHeaders53500(DateTime from, DateTime to);
    }

    public static class ModesApiFactory
    {
        private static IApiExternal api;

        public static bool IsInitilized
        {
            get { return api != null; }
        }

        /// <summary>
        /// Connects to the server whose data file lies at host; a file that can't be read is a
        /// server that can't be reached, and leaves IsInitilized false.
        /// </summary>
        public static void Initialize(string host)
        {
            try
            {
                api = new ModesServer(XDocument.Load(host).Root);
            }
            catch (Exception)
            {
                api = null;
            }
        }

        /// <summary>
        /// Local login: the user and password are taken as given.
        /// </summary>
        public static void Initialize(string host, string user, string password)
        {
            Initialize(host);
        }

        public static IApiExternal GetModesApi()
        {
            return api;
        }

        public static void CloseConnection()
        {
            api = null;
        }
    }

    internal class ModesServer : IApiExternal
    {
        private readonly XElement data;

        public ModesServer(XElement data)
        {
            this.data = data;
        }

        public IModesTimeSlice GetModesTimeSlice(DateTime date, SyncZone zone, TreeContent content, bool flat)
        {
            return new ModesTimeSlice(data.Elements("GenObject").Select(e => (IGenObject)new GenObject(e)).ToList());
        }

        public IList<ModesLayer> GetLayersBySyncZone(SyncZone zone)
        {
            return data.Elements("Layer").Select(e => new ModesLayer
            {
                Name = (string)e.Attribute("Name"),
                IdTask = (int)e.Attribute("IdTask"),
                OffsetLocal = (int)e.Attribute("OffsetLocal")
            }).ToList();
        }

        /// <summary>
        /// Fills each object's VarParams, one per characteristic, with a point per hour of the days
        /// from date on; an hour the file leaves out is null.
        /// </summary>
        public void RefreshGenObjects(IList<IGenObject> genObjects, DateTime date, int days, int offset, ModesTaskType taskType, SyncZone zone)
        {
            foreach (GenObject obj in genObjects)
            {
                obj.VarParams.Clear();
                foreach (var byName in obj.Data.Elements("VarParam").GroupBy(e => (string)e.Attribute("Name")))
                {
                    object[] points = new object[24 * days];
                    foreach (XElement e in byName.Where(e => (int)e.Attribute("Task") == (int)taskType))
                    {
                        int day = ((DateTime)e.Attribute("Date") - date.Date).Days;
                        string[] values = ((string)e.Attribute("Values")).Split(';');
                        for (int hour = 0; day >= 0 && day < days && hour < values.Length && hour < 24; hour++)
                        {
                            if (values[hour] != "")
                            {
                                points[day * 24 + hour] = double.Parse(values[hour], CultureInfo.InvariantCulture);
                            }
                        }
                    }
                    obj.VarParams.Add(new VarParam(byName.Key, points));
                }
            }
        }

        public IList<IMaketHeader> GetMaketHeaders53500(DateTime from, DateTime to)
        {
            return data.Elements("MaketHeader")
                .Select(e => (IMaketHeader)new MaketHeader
                {
                    Mrid = (Guid)e.Attribute("Mrid"),
                    Sender = (string)e.Attribute("Sender"),
                    DtTarget = (DateTime)e.Attribute("DtTarget"),
                    DtSent = (DateTime?)e.Attribute("DtSent"),
                    Id_Task = (int)e.Attribute("Id_Task")
                })
                .Where(h => h.DtTarget >= from && h.DtTarget < to)
                .ToList();
        }
    }
}
