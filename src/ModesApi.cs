/*
 * Wraps the Modes external API behind three queries used by the controllers: hourly variable
 * characteristics for one named generating object, the same for every object of type gtpg, and the
 * 53500 headers for a day. Each query first calls ConnectModes, which reads config.ini and
 * initialises ModesApiFactory. It then converts the requested date with
 * TimeConverter.LocalHqToSystemEx and runs its requests against api_. Finally it closes the
 * factory connection and clears IsConnected. Results come back as flat collections of
 * string-valued model objects. The controllers create one instance per request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Modes;
using Modes.BusinessLogic;
using ModesUPPIsubSalesMVC4.Models;
using ModesApiExternal;

namespace ModesUPPIsubSalesMVC4
{
    public class ModesApi
    {
        /// <summary>
        /// Connection settings read from the Connection section of config.ini by ConnectModes. The
        /// user name and password are read only when IsLocal is set.
        /// </summary>
        private string _serviceHost;
        private string _userName;
        private string _userPwd;
        /// <summary>
        /// Set to SyncZone.MainZone at the start of every query. It is passed to the time-slice,
        /// layer, refresh and logging calls.
        /// </summary>
        private SyncZone syncZone;
        /// <summary>
        /// Handle returned by ModesApiFactory.GetModesApi. It is null on a new instance and stays
        /// null after a failed initialisation, so the queries skip their requests.
        /// </summary>
        private IApiExternal api_;
        
        // отдельные списки для получения переменных характеристик
        private int colCount = 24; // по умолчанию 24, почасовые переменные характеристики

        /// <summary>
        /// Object list from the last time slice and the layer list of the sync zone. Each
        /// variable-characteristics query overwrites both.
        /// </summary>
        private IList<IGenObject> listGenObjectForGetVarParam;
        private IList<ModesLayer> listLayersForGetVarParam;

        /// <summary>
        /// Does not connect. Every query method calls ConnectModes itself.
        /// </summary>
        public ModesApi()
        {
        }

        /// <summary>
        /// Флаг подключения к базе Modes
        /// </summary>
        public bool IsConnected { get; set; }

        /// <summary>
        /// Флаг локального входа в Modes (без интегратора)
        /// </summary>
        public bool IsLocal { get; set; }

        /// <summary>
        /// Подключение к Modes
        /// </summary>
        public void ConnectModes()
        {
            IniFile source = new IniFile(@"config.ini");
            _serviceHost = source.ReadINI("Connection", "ServerName");

            // A missing server name stops the call with ConfigException before any connection
            // attempt. The controllers do not catch it, so the request fails.
            if (string.IsNullOrEmpty(_serviceHost))
            {
                Logger.Log.Error("Modes server name not set in config.ini");
                throw new ConfigException("Modes server name not set in config.ini");
            }

            // A value of exactly 1 selects login with a user name and password, and any other
            // non-empty value clears IsLocal. An absent key leaves IsLocal unchanged, which is
            // false on a new instance.
            string isLocalUserStr = source.ReadINI("Connection", "isLocalUser");
            if (!string.IsNullOrEmpty(isLocalUserStr))
            {
                IsLocal = (isLocalUserStr == "1");
            }

            // Credentials are required only for local login. A missing name or password throws
            // ConfigException before the factory is touched.
            if (IsLocal)
            {
                _userName = source.ReadINI("Connection", "UserName");
                if (string.IsNullOrEmpty(_userName))
                {
                    Logger.Log.Error("Modes user name not set in config.ini");
                    throw new ConfigException("Modes user name not set in config.ini");
                }
                _userPwd = source.ReadINI("Connection", "UserPwd");
                if (string.IsNullOrEmpty(_userPwd))
                {
                    Logger.Log.Error("Modes user password not set in config.ini");
                    throw new ConfigException("Modes user password not set in config.ini");
                }
            }

            // If already connected, this call only closes the connection and returns without
            // reconnecting, so a second call acts as a disconnect. The queries reset IsConnected
            // after each run, so their next ConnectModes call connects again.
            if (IsConnected)
            {
                Logger.Log.Info("Disconnect ...");
                ModesApiFactory.CloseConnection();
                IsConnected = false;
                return;
            }

            // Local login passes the credentials to the factory. Otherwise only the host is given.
            if (IsLocal)
            {
                Logger.Log.Info("Initialize api server: : " + string.Format("{0}; user: {1}", _serviceHost, _userName));
                ModesApiFactory.Initialize(_serviceHost, _userName, _userPwd);
            }
            else
            {
                Logger.Log.Info("Initialize api server: " + _serviceHost);
                ModesApiFactory.Initialize(_serviceHost);
            }

            // If initialisation fails, only an error is logged: api_ is cleared and IsConnected
            // stays false. Callers then skip all queries and return an empty list.
            if (ModesApiFactory.IsInitilized)
            {
                Logger.Log.Info("Get Modes api");
                api_ = ModesApiFactory.GetModesApi();
                IsConnected = true;
                return;
            }

            api_ = null;
            Logger.Log.Error("Error initialize api server");
        }

        #region переменные характеристики по генобъекту

        /// <summary>
        /// Получить переменные характеристики по объекту за дату
        /// </summary>
        /// <param name="dtTargetDate"></param>
        /// <param name="genObjectCode"></param>
        /// <returns></returns>
        public ICollection<EnergoObjectCharData> GetGenObjectDayData(DateTime dtTargetDate, string genObjectCode)
        {
            ConnectModes();

            syncZone = SyncZone.MainZone;

            // The date is converted from local HQ time to system time. dtMsc is used in every
            // Modes request, while the returned records are labelled with the original
            // dtTargetDate.
            DateTime dtMsc = TimeConverter.LocalHqToSystemEx(dtTargetDate);

            IModesTimeSlice ts = null;

            ICollection<EnergoObjectCharData> responceList = new Collection<EnergoObjectCharData>();

            try
            {
                // Список объектов
                if (api_ != null)
                {
                    Logger.Log.Debug("Переменные характеристики, получение списка объектов: " +
                                     string.Format("Дата: {0}; Зона: {1}", dtMsc, syncZone));
                    // Reads the object list from the time slice for that date in the main zone,
                    // then reads the layers of the same zone.
                    ts = api_.GetModesTimeSlice(dtMsc, syncZone, TreeContent.Normal, true);
                    listGenObjectForGetVarParam = ts.GetGenObjectFlatList();

                    Logger.Log.Debug("Переменные характеристики, получение списка слоев данных");
                    listLayersForGetVarParam = api_.GetLayersBySyncZone(syncZone);

                    // выбираем слой - РСВ
                    ModesLayer layer = null;
                    // Only a layer named exactly РСВ is used. If none has that name, nothing is
                    // refreshed and the result is empty.
                    foreach (ModesLayer l in listLayersForGetVarParam)
                    {
                        if (l.Name == "РСВ")
                        {
                            layer = l;
                            break;
                        }
                    }

                    if (listGenObjectForGetVarParam != null && layer != null)
                    {
                        foreach (IGenObject obj in listGenObjectForGetVarParam)
                        {
                            // Objects are matched by comparing Name with genObjectCode using
                            // ordinal string equality. With duplicate names, only the first match
                            // is processed, because the loop breaks after it.
                            if (obj.Name != genObjectCode)
                            {
                                continue;
                            }

                            List<IGenObject> gto = new List<IGenObject>();
                            gto.Add(obj);

                            // Пошло обновление данных для ЭО
                            Logger.Log.Debug(
                                "Переменные характеристики, обновление данных по объекту, планирование завершено, слой: " +
                                layer.Name +
                                string.Format(" Дата: {0}; Объект: {1}", dtMsc, obj.Name));
                            try
                            {
                                // Refreshes this one object with the layer's local offset and task
                                // id. The refresh must come before obj.VarParams is read below.
                                api_.RefreshGenObjects(gto, dtMsc, 1, layer.OffsetLocal,
                                    (ModesTaskType)layer.IdTask, syncZone);

                                foreach (IVarParam varparam in obj.VarParams)
                                {
                                    // j runs from 1 to PointCount and reads index j - 1, so points
                                    // are 0-based. With 24 points, TargetHour goes from 0 to 23.
                                    // Null points are skipped, so a characteristic can yield fewer
                                    // rows than PointCount.
                                    for (int j = 1; j < varparam.PointCount + 1; j++)
                                    {
                                        if (varparam.GetValue(j - 1) != null)
                                        {
                                            // ToShortDateString follows the server's current
                                            // culture, so TargetDate is not in the request's
                                            // ddMMyyyy form. CharValue is also formatted with
                                            // ToString.
                                            responceList.Add(new EnergoObjectCharData
                                            {
                                                TargetDate = dtTargetDate.ToShortDateString(),
                                                TargetHour = (j - 1).ToString(),
                                                ObjectCode = genObjectCode,
                                                CharCode = varparam.Name,
                                                CharValue = varparam.GetValue(j - 1).ToString()
                                            });
                                        }
                                    }   
                                }
                            
                                // Leaves the object loop once the matching object has been read.
                                break;
                            }
                            catch (Exception exc)
                            {
                                // A refresh or read error is logged and ends the search. Rows
                                // already added for this object are still returned.
                                Logger.Log.Error("RefreshGenObjects: " + exc);
                                break;
                            }

                        }
                    }
                }
            }
            finally
            {
                // Runs on every path, including when api_ is null or a request throws, so each
                // call leaves the factory connection closed.
                Logger.Log.Info("Disconnect ...");
                ModesApiFactory.CloseConnection();
                IsConnected = false;
            }

            return responceList;
        }

        /// <summary>
        /// Получить переменные характеристики по всем объектам за дату
        /// </summary>
        /// <param name="dtTargetDate"></param>
        /// <returns></returns>
        public ICollection<EnergoObjectCharData> GetDayData(DateTime dtTargetDate)
        {
            // Uses the same connect step, date conversion and РСВ layer lookup as
            // GetGenObjectDayData. Here every object whose type name is gtpg is refreshed and
            // read, one at a time.
            ConnectModes();

            syncZone = SyncZone.MainZone;

            DateTime dtMsc = TimeConverter.LocalHqToSystemEx(dtTargetDate);

            IModesTimeSlice ts = null;
            
            ICollection<EnergoObjectCharData> responceList = new Collection<EnergoObjectCharData>();

            try
            {
                // Список объектов
                if (api_ != null)
                {
                    Logger.Log.Debug("Переменные характеристики, получение списка объектов: " +
                                     string.Format("Дата: {0}; Зона: {1}", dtMsc, syncZone));
                    ts = api_.GetModesTimeSlice(dtMsc, syncZone, TreeContent.Normal, true);
                    listGenObjectForGetVarParam = ts.GetGenObjectFlatList();

                    Logger.Log.Debug("Переменные характеристики, получение списка слоев данных");
                    listLayersForGetVarParam = api_.GetLayersBySyncZone(syncZone);

                    // выбираем слой - РСВ
                    ModesLayer layer = null;
                    foreach (ModesLayer l in listLayersForGetVarParam)
                    {
                        if (l.Name == "РСВ")
                        {
                            layer = l;
                            break;
                        }
                    }

                    if (listGenObjectForGetVarParam != null && layer != null)
                    {
                        foreach (IGenObject obj in listGenObjectForGetVarParam)
                        {
                            // Objects of any other type are skipped. With no gtpg objects the
                            // result is empty.
                            if (obj.GenObjType.Name != "gtpg")
                            {
                                continue;
                            }

                            List<IGenObject> gto = new List<IGenObject>();
                            gto.Add(obj);

                            // Пошло обновление данных для ЭО
                            Logger.Log.Debug(
                                "Переменные характеристики, обновление данных по объекту, планирование завершено, слой: " +
                                layer.Name +
                                string.Format(" Дата: {0}; Объект: {1}", dtMsc, obj.Name));
                            try
                            {
                                api_.RefreshGenObjects(gto, dtMsc, 1, layer.OffsetLocal,
                                    (ModesTaskType)layer.IdTask, syncZone);

                                foreach (IVarParam varparam in obj.VarParams)
                                {
                                    for (int j = 1; j < varparam.PointCount + 1; j++)
                                    {
                                        if (varparam.GetValue(j - 1) != null)
                                        {
                                            // ObjectCode takes each object's own Name, so rows
                                            // from many objects share one flat list and are told
                                            // apart by this field.
                                            responceList.Add(new EnergoObjectCharData
                                            {
                                                TargetDate = dtTargetDate.ToShortDateString(),
                                                TargetHour = (j - 1).ToString(),
                                                ObjectCode = obj.Name,
                                                CharCode = varparam.Name,
                                                CharValue = varparam.GetValue(j - 1).ToString()
                                            });
                                        }
                                    }

                                }

                            }
                            catch (Exception exc)
                            {
                                // The loop goes on to the next object after an error here. One
                                // failing object therefore loses only its own missing rows, and
                                // rows added before the failure stay in the list.
                                Logger.Log.Error("RefreshGenObjects: " + exc);
                            }

                        }
                    }
                }
            }
            finally
            {
                // Closed in finally, so the factory connection is released even if the time slice
                // or layer request throws. That exception still reaches the controller.
                Logger.Log.Info("Disconnect ...");
                ModesApiFactory.CloseConnection();
                IsConnected = false;
            }

            return responceList;
        }

        #endregion

        #region Макет 53500

        /// <summary>
        /// Получить список макетов 53500 за дату
        /// </summary>
        /// <param name="dtTargetDate"></param>
        /// <returns></returns>
        public ICollection<Energo53500Header> Get53500Headers(DateTime dtTargetDate)
        {
            ConnectModes();

            syncZone = SyncZone.MainZone;

            // Uses the same date conversion as the other queries but no layer lookup.
            DateTime dtMsc = TimeConverter.LocalHqToSystemEx(dtTargetDate);
            
            ICollection<Energo53500Header> responceList = new Collection<Energo53500Header>();

            // Список объектов
            if (api_ != null)
            {
                Logger.Log.Debug("Макет 53500, получение списка макетов: " +
                                 string.Format("Дата: {0}; Зона: {1}", dtMsc, syncZone));

                try
                {
                    // Requests the headers from dtMsc to one day later, which covers the requested
                    // day in system time.
                    IList<IMaketHeader> maketHeaders = api_.GetMaketHeaders53500(dtMsc, dtMsc.AddDays(1));
                  
                    if (maketHeaders != null)
                    {
                        foreach (IMaketHeader header in maketHeaders)
                        {
                            // Only headers with a send date are kept. The cast of DtSent to
                            // DateTime below relies on this check.
                            if (header.DtSent != null)
                            {
                                string taskName = null;
                                // Task ids 0, 1 and 2 get a display name. Any other id leaves
                                // taskName null, but such a header is still returned.
                                switch (header.Id_Task)
                                {
                                    case 0:
                                        taskName = "ВСВГО";
                                        break;
                                    case 1:
                                        taskName = "РСВ";
                                        break;
                                    case 2:
                                        taskName = "ОУ";
                                        break;
                                }
                                
                                // Headers with task id 2 are dropped, even though a name is set
                                // for them above.
                                if (header.Id_Task != 2)
                                {
                                    // Both dates are converted back from system time to local HQ
                                    // time and formatted with the current culture. The task id and
                                    // Mrid become strings.
                                    responceList.Add(new Energo53500Header
                                    {
                                        Sender = header.Sender,
                                        TargetDate = TimeConverter.SystemToLocalHqEx(header.DtTarget).ToString(),
                                        SendDate = TimeConverter.SystemToLocalHqEx((DateTime)header.DtSent).ToString(),
                                        MaketType = header.Id_Task.ToString(),
                                        MaketId = header.Mrid.ToString(),
                                        MaketTypeName = taskName
                                    });
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Any error from the request or the conversions is logged, and the headers
                    // collected before it are still returned.
                    Logger.Log.Error("RefreshGenObjects: " + exc);
                }
            }

            // Runs after the try block, so the connection is also closed when api_ is null.
            Logger.Log.Info("Disconnect ...");
            ModesApiFactory.CloseConnection();
            IsConnected = false;

            return responceList;
        }
        #endregion
    }
}
