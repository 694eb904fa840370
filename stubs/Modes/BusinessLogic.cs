// Stand-in for the Modes server's client library: the objects it answers with.
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Modes.BusinessLogic
{
    public interface IModesTimeSlice
    {
        IList<IGenObject> GetGenObjectFlatList();
    }

    public interface IGenObject
    {
        string Name { get; }
        GenObjType GenObjType { get; }
        IList<IVarParam> VarParams { get; }
    }

    public interface IVarParam
    {
        string Name { get; }
        int PointCount { get; }
        object GetValue(int index);
    }

    public interface IMaketHeader
    {
        Guid Mrid { get; }
        string Sender { get; }
        DateTime DtTarget { get; }
        DateTime? DtSent { get; }
        int Id_Task { get; }
    }

    public class GenObjType
    {
        public string Name { get; set; }
    }

    public class ModesLayer
    {
        public string Name { get; set; }
        public int IdTask { get; set; }
        public int OffsetLocal { get; set; }
    }

    internal class ModesTimeSlice : IModesTimeSlice
    {
        private readonly IList<IGenObject> genObjects;

        public ModesTimeSlice(IList<IGenObject> genObjects)
        {
            this.genObjects = genObjects;
        }

        public IList<IGenObject> GetGenObjectFlatList()
        {
            return genObjects;
        }
    }

    /// <summary>
    /// A generating object of the server's data file; its VarParams stay empty until refreshed.
    /// </summary>
    internal class GenObject : IGenObject
    {
        public GenObject(XElement data)
        {
            Data = data;
            Name = (string)data.Attribute("Name");
            GenObjType = new GenObjType { Name = (string)data.Attribute("Type") };
            VarParams = new List<IVarParam>();
        }

        public XElement Data { get; private set; }
        public string Name { get; private set; }
        public GenObjType GenObjType { get; private set; }
        public IList<IVarParam> VarParams { get; private set; }
    }

    internal class VarParam : IVarParam
    {
        private readonly object[] points;

        public VarParam(string name, object[] points)
        {
            Name = name;
            this.points = points;
        }

        public string Name { get; private set; }

        public int PointCount
        {
            get { return points.Length; }
        }

        public object GetValue(int index)
        {
            return points[index];
        }
    }

    internal class MaketHeader : IMaketHeader
    {
        public Guid Mrid { get; set; }
        public string Sender { get; set; }
        public DateTime DtTarget { get; set; }
        public DateTime? DtSent { get; set; }
        public int Id_Task { get; set; }
    }
}
