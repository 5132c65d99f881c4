/*
 * Collects the device and item definitions that belong to one tank number and passes changes of
 * that tank's write-control state outward as alarm events tagged with the tank number. The
 * constructor filters the shared configuration lists by that number and builds new objects with
 * the matching entries' property values. It then creates separate read and write address objects,
 * and it listens only to the write address.
 */
using RedisService;
using System;
using System.Collections.Generic;

namespace ControllerLib.Business.Model
{
    public class TankControl
    {
        public delegate void AlarmValueChangeEventArgs(int TankNo, int AttributeIndex, bool Value);
        /// <summary>
        /// Raised with TankNo, the attribute index and the new value whenever WriteControlAddress
        /// reports a change.
        /// </summary>
        public event AlarmValueChangeEventArgs AlarmValueChange;
        public TankControlAddress ReadControlAddress { get; }
        public TankControlAddress WriteControlAddress { get; }

        public int TankNo { get; }
        /// <summary>
        /// Holds new Device objects built from the matched configuration entries, so changing them
        /// here does not affect the entries in Groups.
        /// </summary>
        public List<DeviceItem.Device> Devices { get; }
        public List<Opc.Ua.Reference.Client.Device.Item> Items { get; }
        public TankControl(int TankNo, List<DeviceItem.Group> Groups, Opc.Ua.Reference.Client.Device.Group RealTimeBucketGroup)
        {
            try
            {
                this.TankNo = TankNo;
                Devices = new List<DeviceItem.Device>();
                Items = new List<Opc.Ua.Reference.Client.Device.Item>();
                // A null Groups, or a group with null Devices, is skipped, which leaves the list
                // empty rather than failing.
                if (Groups != null)
                {
                    foreach (var Group in Groups)
                    {
                        if (Group.Devices != null)
                        {
                            foreach (var Device in Group.Devices)
                            {
                                // Devices are matched by ClientHandle, but the OPC items below are
                                // matched by ServerHandle.
                                if (Device.ClientHandle == TankNo)
                                {
                                    DeviceItem.Device NewDevice = new DeviceItem.Device
                                    {
                                        Address = Device.Address,
                                        ClientHandle = Device.ClientHandle,
                                        ComAddr = Device.ComAddr,
                                        ComCode = Device.ComCode,
                                        DataType = Device.DataType,
                                        DecimalDigit = Device.DecimalDigit,
                                        Description = Device.Description,
                                        Key = Device.Key,
                                        LanguageCode = Device.LanguageCode,
                                        Name = Device.Name,
                                        PLCAddr = Device.PLCAddr,
                                        ReadMillisecond = Device.ReadMillisecond,
                                        RealTime = Device.RealTime,
                                        ResultID = Device.ResultID,
                                        SystemFlag = Device.SystemFlag,
                                        Value = Device.Value,
                                        WriteMillisecond = Device.WriteMillisecond
                                    };
                                    Devices.Add(NewDevice);
                                }
                            }
                        }
                    }
                }
                // A missing real-time group or a null Items list leaves Items empty.
                if (RealTimeBucketGroup != null && RealTimeBucketGroup.Items != null)
                {
                    foreach (var Item in RealTimeBucketGroup.Items)
                    {
                        if (Item.ServerHandle == TankNo)
                        {
                            Opc.Ua.Reference.Client.Device.Item NewItem = new Opc.Ua.Reference.Client.Device.Item
                            {
                                Path = Item.Path,
                                NodeId = Item.NodeId,
                                ClientHandle = Item.ClientHandle,
                                DecimalDigit = Item.DecimalDigit,
                                Description = Item.Description,
                                LanguageCode = Item.LanguageCode,
                                Name = Item.Name,
                                ResultID = Item.ResultID,
                                Byte = Item.Byte,
                                SamplingInterval = Item.SamplingInterval,
                                ServerHandle = Item.ServerHandle,
                                Type = Item.Type
                            };
                            Items.Add(NewItem);
                        }
                    }
                }
                // Both address objects use the same tank number but are separate instances; if an
                // exception occurs earlier in the constructor, they stay null.
                ReadControlAddress = new TankControlAddress(TankNo);
                WriteControlAddress = new TankControlAddress(TankNo);
                // Only the write address is subscribed; changes on ReadControlAddress raise no
                // alarm event here.
                WriteControlAddress.ValueChange += WriteControlAddress_ValueChange;
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the object can be left partly built.
                Common.Log.GetIns().WriteErrorLog(ex, Common.Log.LogType.ERR);
            }
        }

        /// <summary>
        /// Adds the tank number to the index and value, so one shared listener can tell the tanks
        /// apart.
        /// </summary>
        private void WriteControlAddress_ValueChange(int AttributeIndex, bool Value)
        {
            AlarmValueChange?.Invoke(TankNo, AttributeIndex, Value);
        }
    }
}
