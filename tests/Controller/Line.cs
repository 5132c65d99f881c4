using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Common;
using ControllerLib.Business.Component;
using ControllerLib.Business.Convert;
using Opc.Ua.Reference.Client;
using Opc.Ua.Reference.Client.Device;
using RedisService.DeviceItem;
using RedisService.Redis;
using StackExchange.Redis;

namespace Tests.Controller
{
    /// <summary>
    /// One weighing line in its own AppDomain (the stations' threads never end; unloading the domain ends them):
    /// the stations built as 002 ControllerDisplay builds them from DeviceService.xml and OPCUADeviceService.xml,
    /// and the machine around them: PLC (lift, handshakes, zero, scale steady), weighing indicator and inverters
    /// (Redis db1 HT_n_12 / HI_n_HZ as their drivers write them), material falling while a tank's outputs are on.
    /// </summary>
    public class Line : MarshalByRefObject
    {
        public const string P = "ns=2;s=PLC.";

        public Stations Station;
        IDatabase ti, dev;
        Thread machine;
        double zero, contents;
        bool bucketIn;
        /// <summary>g per second and Hz while a tank's big run is on; small feed and inch in g/s; added at once when a tank starts</summary>
        public double FlowPerHz = 1.5, SmallFlow = 15, InchFlow = 4, Surplus;

        static bool B(string tag) => Plc.Get(P + tag) is bool b && b;

        /// <summary>The stations built from `config` (the program's SystemConfig) as ControllerDisplay builds them, in automatic mode</summary>
        public void Build(Dictionary<string, string> config)
        {
            var mux = ConnectionMultiplexer.Connect("127.0.0.1:6379,allowAdmin=true");
            ti = mux.GetDatabase(1);
            dev = mux.GetDatabase(2);
            foreach (int db in new[] { 1, 2 }) mux.GetServer("127.0.0.1:6379").FlushDatabase(db);
            // 参数 as the settings screens leave them (Redis device hashes "H"+Key)
            var p = new Dictionary<string, int> { { "P101", 10 }, { "P102", 1500 }, { "P103", 500 }, { "P104", 50 }, { "P105", 100 }, { "P106", 100 } };
            foreach (var t in new[] { "01", "02" })
                foreach (var kv in new Dictionary<string, int> { { "FeedMode", 1 }, { "MeasuringTimeOut", 600 }, { "Duration", 20 }, { "TimeInertia", 10 }, { "TimeSpeed3", 20 }, { "TimeInch", 10 }, { "FrequencyInchStartTime", 10 }, { "FrequencyInchOnSpeed3", 10 }, { "Speed3FixedValue", 50 } })
                    p["B" + t + kv.Key] = kv.Value;
            foreach (var kv in p) dev.HashSet("H" + kv.Key, "Value", kv.Value);
            mux.GetDatabase(14).HashSet("PrintBarCode", "isPrint", "Y");

            var deviceServices = XMLConvert.XMLFileConvertClass<List<DeviceService>>(Common.FilesOperation.AssemblyDirectory + "\\DeviceService.xml");
            var server = deviceServices.First(n => n.Name == "1");
            var ua = ReadOpcServers().First(n => n.Name == "1" && n.CommType == int.Parse(config["CommType"]));
            var rs = new RedisServer(server.IP);
            MachineAttribute.OnLineManualScaleType = int.Parse(config["OnLineManualScaleType"]);
            var login = new Dictionary<string, string> { { "UserName", "tester" } };
            var type = MachineAttribute.OnLineManualScaleType != 0 ? typeof(StationManual) : config["TotalCheck"] == "Y" ? typeof(StationTotalCheck) : typeof(StationsPLC);   // as ControllerDisplay picks it
            Station = (Stations)Activator.CreateInstance(type, int.Parse(config["ScaleNum"]), int.Parse(config["EachScaleBucketNum"]), rs.GetDataBase(server.DBIndex), rs.GetDataBase(1), server, config, login, rs.GetDataBase(14), rs.GetDataBase(15), new Dictionary<string, string>(), ua);
            Station.AM();   // 自动, as the display's auto/manual button sets it
            machine = new Thread(Machine) { IsBackground = true };
            machine.Start();
        }

        /// <summary>OPCUADeviceService.xml read as 002 SystemConfig.OPCServers reads it</summary>
        static List<Server> ReadOpcServers()
        {
            Func<XElement, string, string> a = (e, n) => (string)e.Attribute(n);
            Func<XElement, string, int> i = (e, n) => (int?)e.Attribute(n) ?? 0;
            return XDocument.Load(Common.FilesOperation.AssemblyDirectory + "/OPCUADeviceService.xml").Root.Elements("Server").Select(s => new Server
            {
                url = a(s, "url"), Name = a(s, "Name"), Num = i(s, "Num"), CommType = i(s, "CommType"), DeviceNo = (byte)i(s, "DeviceNo"),
                Groups = s.Elements().Select(g => new Opc.Ua.Reference.Client.Device.Group
                {
                    Num = i(g, "Num"), Name = a(g, "Name"),
                    Items = g.Elements().Select(e => new Item
                    {
                        NodeId = string.Format(a(e, "NodeId"), a(s, "ChannelName") + "."), Name = a(e, "Name"), Type = a(e, "Type"), ClientHandle = i(e, "ClientHandle"), ServerHandle = i(e, "ServerHandle"),
                        DecimalDigit = i(e, "DecimalDigit"), Byte = i(e, "Byte"), LanguageCode = a(e, "LanguageCode"), Description = a(e, "Description")
                    }).ToList()
                }).ToList()
            }).ToList();
        }

        /// <summary>
        /// Start (behind the dongle gate) and wait until the line runs. StationManual.SystemRun first runs
        /// WorkOrderStartCheck, whose WPF OnLineMSMsg cannot be compiled under Mono: the manual line is started
        /// by what runs once that check passes (fr: GetWorkOrder, then the stations' SystemRun).
        /// </summary>
        public bool Start(int seconds = 10)
        {
            if (!Until(() => Station.SystemState.AM, seconds)) return false;
            if (Station is StationManual) typeof(StationManual).GetMethod("fr", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Station, null);
            else Station.SystemRun();
            return Until(() => Station.SystemState.Running, seconds);
        }

        /// <summary>Wait until the line has stopped again (Running 1 → 0)</summary>
        public bool Stopped(int seconds) => Until(() => !Station.SystemState.Running, seconds);

        public static bool Until(Func<bool> done, int seconds)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!done()) { if (DateTime.Now > end) return false; Thread.Sleep(100); }
            return true;
        }

        public void Dump(double grams) => Surplus = grams;
        public bool WaitTag(string tag, bool value, int seconds) => Until(() => B(tag) == value, seconds);
        public bool Tag(string tag) => B(tag);
        public string Queue() => string.Join(",", Station.ScheduleModels.Select(m => m.WorkOrderNo));
        public int Int(string tag) => Convert.ToInt32(Plc.Get(P + tag) ?? 0);
        /// <summary>The barcode scanner on ScanBarcodeCOM reads `data`</summary>
        public void Scan(string data) => NetRsDevice.NetRs232.Scan("COM8", data);
        public void SetTag(string tag, object value) => Plc.Set(P + tag, value);
        /// <summary>Puts `kg` on the hand scale on ScaleCOM</summary>
        public void Load(double kg) => PCManualScale.ScaleDevice.Get("COM7").Load = kg;
        public bool Metering(int seconds) => Until(() => Station.ManualScaleStationParameter.MaterialMetering, seconds);
        /// <summary>Until the stations have taken tank `tank`'s lid signal (BucketNoLock) from their PLC subscription</summary>
        public bool LidOpen(int tank, int seconds) => Until(() => Station.TankShowAttributes[tank - 1].BucketNoLock, seconds);
        /// <summary>ManualScaleParam's WeightStableTimes: the hand weighing confirms itself after `seconds`</summary>
        public void AutoConfirmAfter(double seconds) => ControllerLib.Business.Model.ManualWeightingParameter.WeightStableTimes = seconds;
        public string Alarms() => string.Join(",", Station.AlarmMsg.AlarmLists.Select(x => x.AlarmType + ":" + x.ClientHandle));

        void Machine()
        {
            var sw = System.Diagnostics.Stopwatch.StartNew();
            double last = 0;
            var started = new HashSet<int>();
            while (true)
            {
                Thread.Sleep(50);
                double dt = (sw.ElapsedMilliseconds - last) / 1000.0; last = sw.ElapsedMilliseconds;
                bool up = B("UpDown");
                if (B("RiseConfirm") != up) { Plc.Set(P + "RiseConfirm", up); Plc.Set(P + "DeclineConfirm", !up); }
                foreach (var h in new[] { "Restart", "IntoBarrel", "FirstIntoBarrel", "Conveyor" }) Handshake(h);
                // 变频器: takes the new frequency, reports it back
                string now = ((long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString();
                ti.StringSet("HT001", now);
                var hz = ti.HashGet("HI_1_HZ", "NewValue");
                var light = dev.HashGet("HA900", "WriteValue");   // 报警灯 driver: takes the PC's request
                if (!light.IsNull) dev.HashSet("HA900", "Value", light);
                ti.HashSet("HI_1_HZ", new[] { new HashEntry("Value", hz.IsNull ? "0" : (string)hz), new HashEntry("TimeBase", now), new HashEntry("WriteFlag", "0") });
                double flow = 0;
                for (int t = 1; t <= 2; t++)
                {
                    string k = $"Tank{t:00}.";
                    bool on = B(k + "BigRun") || B(k + "FrequencyInchRun") || B(k + "SmallRun") || B(k + "InchRun");
                    if (on && started.Add(t)) contents += Surplus;
                    if (!on) started.Remove(t);
                    flow += B(k + "BigRun") ? (hz.IsNull ? 0 : (int)hz / 100.0) * FlowPerHz : B(k + "FrequencyInchRun") ? 10 * FlowPerHz : B(k + "SmallRun") ? SmallFlow : B(k + "InchRun") ? InchFlow : 0;
                }
                double raw = up && bucketIn ? 1000 + contents : 0;
                if (B("Station01.Zero")) zero = raw;
                if (up && bucketIn) contents += flow * dt;
                ti.HashSet("HT_1_12", new[] { new HashEntry("Value", ((int)Math.Round((raw - zero) * 10)).ToString()), new HashEntry("DateTime", DateTime.Now.ToString("HH:mm:ss.fff")) });
                if (B("Station01.Steady") != (flow == 0)) Plc.Set(P + "Station01.Steady", flow == 0);
            }
        }

        readonly Dictionary<string, DateTime> moving = new Dictionary<string, DateTime>();

        /// <summary>PLC side of a PC-requested handshake: Receive on the request, do the move (1 s), Complete, clear when the PC drops Start</summary>
        void Handshake(string h)
        {
            bool start = B(h + "Start"), req = B(h + "Request"), rec = B(h + "Receive"), comp = B(h + "Complete");
            if (req && !rec) { Plc.Set(P + h + "Receive", true); moving[h] = DateTime.Now.AddSeconds(1); }
            else if (rec && !req && start && !comp && DateTime.Now > moving[h])
            {
                if (h != "Restart") { bucketIn = h != "Conveyor"; contents = 0; }
                Plc.Set(P + h + "Complete", true);
            }
            else if (!start && (rec || comp)) { Plc.Set(P + h + "Receive", false); Plc.Set(P + h + "Complete", false); }
        }
    }
}
