/*
 * Tracks the currently active alarms and turns them into state the UI can bind to. OPC items
 * (ControlType 0) and Redis devices (ControlType 1) both feed AlarmModels through AlarmChange.
 * Each PList insert or delete then reruns AlarmModels_OnChange, which rebuilds the comma-joined
 * ErrorMessage and refills AlarmLists with copies. A separate PCLightAlarms list, fed by
 * LightAlarmsChange, drives only PCWriteLight. Descriptions come from AlarmLanguage by
 * LanguageCode, falling back to the source's own text, and ChangeLanguage re-translates the held
 * alarms in place.
 */
using Opc.Ua.Reference.Client.Device;
using RedisService.DeviceItem;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ControllerLib.Business.Model;
using ControllerLib.Business.Convert;

namespace ControllerLib.Business.Component
{
    public class AlarmNotify : INotifyPropertyChanged,IDisposable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Held by reference with no setter, so ChangeLanguage only sees new translations if the
        /// caller changes the contents of the dictionary passed to the constructor.
        /// </summary>
        private Dictionary<string, string> AlarmLanguage { get; }
        /// <summary>
        /// Holds the active alarms; insert and delete both call AlarmModels_OnChange, so each Add
        /// or Remove refreshes ErrorMessage and AlarmLists.
        /// </summary>
        private PList<AlarmModel> AlarmModels { get; set; }
        /// <summary>
        /// Light alarm entries, kept apart from AlarmModels so they never appear in ErrorMessage or
        /// AlarmLists; any insert or delete recomputes PCWriteLight.
        /// </summary>
        private PList<AlarmModel> PCLightAlarms { get; set; }
        /// <summary>
        /// Bound view of AlarmModels, rebuilt from scratch as copies on every change, so editing
        /// these copies does not change AlarmModels.
        /// </summary>
        public AsyncObservableCollection<AlarmModel> AlarmLists { get; }

        private string _ErrorMessage = "";
        
        //预约三色灯标识
        private bool _PCReadLight = false;
        private bool _PCWriteLight = false;

        public AlarmNotify(Dictionary<string, string> AlarmLanguage, Dictionary<string, string> systemConfig)
        {
            try
            {
                this.AlarmLanguage = AlarmLanguage;
                AlarmModels = new PList<AlarmModel>();
                AlarmModels.OnInsert += AlarmModels_OnChange;
                AlarmModels.OnDelete += AlarmModels_OnChange;

                PCLightAlarms = new PList<AlarmModel>();
                PCLightAlarms.OnInsert += PCLightAlarms_OnChange;
                PCLightAlarms.OnDelete += PCLightAlarms_OnChange;

                AlarmLists = new AsyncObservableCollection<AlarmModel>();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }

        /// <summary>
        /// Opc报警方法
        /// </summary>
        /// <param name="AlarmItem"></param>
        public void AlarmChange(Item AlarmItem)
        {
            try
            {
                // Alarms are keyed by ClientHandle within ControlType 0, so the same handle coming
                // from a Redis device (ControlType 1) is a separate entry.
                AlarmModel alarmModel = AlarmModels.Where(c => c.ControlType == 0 && c.ClientHandle == AlarmItem.ClientHandle).FirstOrDefault();
                // A true value adds only when no entry exists and false removes only an existing
                // one, so repeated true or false values change nothing.
                if ((bool)AlarmItem.Value && alarmModel == null)
                {
                    // Items lacking a LanguageCode or Description are never listed, even while
                    // their value is true.
                    if (!string.IsNullOrWhiteSpace(AlarmItem.LanguageCode) && !string.IsNullOrWhiteSpace(AlarmItem.Description))
                        AlarmModels.Add(new AlarmModel
                        {
                            ClientHandle = AlarmItem.ClientHandle,
                            ControlType = 0,
                            AlarmType = AlarmItem.Type,
                            Description = AlarmLanguage.ContainsKey(AlarmItem.LanguageCode) ? AlarmLanguage[AlarmItem.LanguageCode].ToString() : AlarmItem.Description,
                            LanguageCode = AlarmItem.LanguageCode
                        });
                }
                else if (!(bool)AlarmItem.Value && alarmModel != null)
                {
                    AlarmModels.Remove(alarmModel);
                }
            }
            catch(Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }
        /// <summary>
        /// Redis报警方法
        /// </summary>
        /// <param name="device"></param>
        public void AlarmChange(Device device)
        {
            try
            {
                AlarmModel alarmModel= AlarmModels.Where(c => c.ControlType == 1 && c.ClientHandle == device.ClientHandle).FirstOrDefault();
                // Only "1" raises and "0" clears; any other string leaves the list unchanged.
                if (device.Value == "1" && alarmModel == null)
                {
                    if (!string.IsNullOrWhiteSpace(device.LanguageCode) && !string.IsNullOrWhiteSpace(device.Description))
                        AlarmModels.Add(new AlarmModel {
                            ClientHandle = device.ClientHandle,
                            ControlType= 1,
                            AlarmType = device.Type,
                            Description= AlarmLanguage.ContainsKey(device.LanguageCode) ? AlarmLanguage[device.LanguageCode].ToString() : device.Description,
                            LanguageCode= device.LanguageCode
                        });
                }
                else if (device.Value == "0" && alarmModel != null)
                {
                    AlarmModels.Remove(alarmModel);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }

        public void ChangeLanguage()
        {
            try
            {
                if (AlarmModels != null)
                {
                    foreach (AlarmModel am in AlarmModels)
                    {
                        // Codes missing from AlarmLanguage keep their current text, which may
                        // still be a translation from the previous language.
                        am.Description = AlarmLanguage.ContainsKey(am.LanguageCode) ? AlarmLanguage[am.LanguageCode].ToString() : am.Description;
                    }
                    // A refresh is forced here because only inserts and deletes are subscribed;
                    // the handler ignores its arguments, so nulls are passed.
                    AlarmModels_OnChange(null, null);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }

        /// <summary>
        /// 更新列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AlarmModels_OnChange(object sender, NListEventArgs<AlarmModel> e)
        {
            try
            {
                // Example: active alarms described "Door open" and "Low air" give "Door open,Low
                // air"; an empty list gives an empty string.
                ErrorMessage = string.Join(",", this.AlarmModels.Select(a => a.Description));
                OnPropertyChanged("ErrorMessage");

                RefreshAlarmList();
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }

        private void RefreshAlarmList()
        {
            try
            {
                // Cleared and then refilled in AlarmModels order; the copies carry handle, type,
                // code and description but leave ControlType at its default.
                AlarmLists.Clear();
                foreach (AlarmModel am in AlarmModels)
                {
                    AlarmLists.Add(new AlarmModel { ClientHandle = am.ClientHandle, AlarmType = am.AlarmType, LanguageCode = am.LanguageCode, Description = am.Description });
                }
            }
            catch(Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _ErrorMessage;
            }
            set
            {
                if (_ErrorMessage != value)
                {
                    _ErrorMessage = value;
                }
                // PropertyChanged is raised on every set, even when the value is unchanged.
                OnPropertyChanged("ErrorMessage");
            }
        }


        #region 预约三色灯报警方法
        /// <summary>
        /// Redis报警方法
        /// </summary>
        /// <param name="device"></param>
        public void LightAlarmsChange(Device device)
        {
            try
            {
                // Light alarms are keyed by ClientHandle and AlarmType together, so one handle can
                // hold several entries of different types.
                AlarmModel alarmModel= PCLightAlarms.Where(c => c.ClientHandle == device.ClientHandle && c.AlarmType == device.Type).FirstOrDefault();
                if (device.Value == "1" && alarmModel== null)
                {
                    // No description or language code is stored, because only the presence of
                    // entries matters for PCWriteLight.
                    PCLightAlarms.Add(new AlarmModel { ClientHandle = device.ClientHandle, AlarmType = device.Type});
                }
                else if (device.Value == "0" && alarmModel != null)
                {
                    PCLightAlarms.Remove(alarmModel);
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }

        private void PCLightAlarms_OnChange(object sender, NListEventArgs<AlarmModel> e)
        {
            try
            {
                // PCWriteLight is true while at least one light alarm is active and false once the
                // last one is removed.
                if (PCLightAlarms != null && PCLightAlarms.Count > 0)
                {
                    PCWriteLight = true;
                }
                else
                {
                    PCWriteLight = false;
                }
            }
            catch (Exception ex)
            {
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.UI);
            }
        }

        /// <summary>
        /// Like PCWriteLight, raises PropertyChanged on every set, even when the value is
        /// unchanged.
        /// </summary>
        public bool PCReadLight { get { return _PCReadLight; }
            set
            {
                if (this._PCReadLight != value)
                {
                    this._PCReadLight = value;
                }
                OnPropertyChanged("PCReadLight");
            }
        }
        public bool PCWriteLight
        {
            get { return _PCWriteLight; }
            set
            {
                if (this._PCWriteLight != value)
                {
                    this._PCWriteLight = value;
                }
                OnPropertyChanged("PCWriteLight");
            }
        }
        #endregion

        public void Dispose()
        {
        }
    }
}
