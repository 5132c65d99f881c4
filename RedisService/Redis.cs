/*
 * Exposes device data in Redis. RedisServer gets its connection from RedisFactory, and
 * RedisDatabaseEx maps its methods directly onto hash and string commands. CreateGroup copies the
 * devices into a RedisGroup. Each AsyncWrite or AsynRead call copies the request again and runs
 * DeviceClient over every copy on a thread-pool task. It then passes those copies, with their
 * ResultID set, to the completion event, so the caller's own Device objects are never modified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RedisService.Client;
using RedisService.DeviceItem;
using RedisService.Factory;
using StackExchange.Redis;

namespace RedisService.Redis
{
    /// <summary>
    /// 读写结果 (各成功名称同值)
    /// </summary>
    public enum OperationEnum
    {
        /// <summary>
        /// All success names share the value 0, so a comparison with any of them matches the same
        /// results. ToString on 0 may give any one of these names.
        /// </summary>
        Success = 0, GOOD = 0, STATUS_GOOD = 0, Successed = 0, Succeed = 0, OK = 0, SUCCESS = 0,
        Fail = 1
    }

    /// <summary>
    /// Redis服务器
    /// </summary>
    public class RedisServer
    {
        private readonly ConnectionMultiplexer mux;

        public RedisServer(string ip)
        {
            mux = RedisFactory.GetConnection(ip);
        }

        public RedisDatabaseEx GetDataBase(int db)
        {
            return new RedisDatabaseEx(mux.GetDatabase(db));
        }

        /// <summary>
        /// 清空服务器ip上的数据库db
        /// </summary>
        public void RemoveAllKey(string ip, int db)
        {
            // Uses the connection for the ip argument, not this instance's, so it can flush a
            // server other than the one this object was built for.
            var m = RedisFactory.GetConnection(ip);
            foreach (var ep in m.GetEndPoints())
                m.GetServer(ep).FlushDatabase(db);
        }
    }

    /// <summary>
    /// Redis数据库
    /// </summary>
    public class RedisDatabaseEx
    {
        internal readonly IDatabase db;

        internal RedisDatabaseEx(IDatabase db)
        {
            this.db = db;
        }

        public bool UpdateHashValue(string key, string field, string value)
        {
            db.HashSet(key, field, value);
            return true;
        }

        public string GetHashValue(string key, string field)
        {
            // A missing key or field converts to null.
            return db.HashGet(key, field);
        }

        public Dictionary<string, string> GetHashALL(string key)
        {
            // A missing key gives an empty dictionary. Field names in a hash are unique, so
            // ToDictionary finds no duplicates.
            return db.HashGetAll(key).ToDictionary(e => (string)e.Name, e => (string)e.Value);
        }

        public bool DeleteHashValue(string key, string field)
        {
            return db.HashDelete(key, field);
        }

        public bool DeleteAllHashValue(string key)
        {
            return db.KeyDelete(key);
        }

        public bool UpdateStringValue(string key, string value)
        {
            return db.StringSet(key, value);
        }

        /// <summary>
        /// 改写设备记录从offset起length位
        /// </summary>
        public bool UpdateStringValue(string key, string value, int offset, int length)
        {
            // Writes exactly length characters. Value "12" with length 5 becomes "12   ", a longer
            // value is cut to length, and null writes only spaces, so neighbouring slots of the
            // record are untouched.
            db.StringSetRange(key, offset, (value ?? "").PadRight(length).Substring(0, length));
            return true;
        }

        public string GetStringValue(string key)
        {
            return db.StringGet(key);
        }

        public RedisGroup CreateGroup(Group group, object requestHandle = null)
        {
            return CreateGroup(group.Devices, requestHandle);
        }

        public RedisGroup CreateGroup(List<Device> devices, object requestHandle = null)
        {
            // The group owns copies, so later edits to the caller's devices do not reach Devices.
            return new RedisGroup(this, devices.Select(d => d.Copy()).ToList(), requestHandle);
        }
    }

    /// <summary>
    /// Redis设备组 (异步读写)
    /// </summary>
    public class RedisGroup
    {
        public delegate void AsyncWriteCompleteEventHandler(List<Device> ItemValues, object requestHandle);

        public delegate void AsyncReadCompleteEventHandler(List<Device> ItemValues, object requestHandle);

        public event AsyncWriteCompleteEventHandler AsyncWriteComplete;

        public event AsyncReadCompleteEventHandler AsyncReadComplete;

        private readonly RedisDatabaseEx dbEx;

        private readonly object requestHandle;

        internal RedisGroup(RedisDatabaseEx dbEx, List<Device> devices, object requestHandle)
        {
            this.dbEx = dbEx;
            Devices = devices;
            this.requestHandle = requestHandle;
        }

        /// <summary>
        /// 组内设备 (创建时的副本)
        /// </summary>
        public List<Device> Devices { get; }

        public void AsyncWrite(List<Device> devices)
        {
            // The copies are made on the calling thread before the task starts. The event is
            // raised on a thread-pool thread after every device has been processed.
            var values = devices.Select(d => d.Copy()).ToList();
            Task.Run(() =>
            {
                foreach (var d in values) d.ResultID = DeviceClient.Write(dbEx.db, d);
                AsyncWriteComplete?.Invoke(values, requestHandle);
            });
        }

        public void AsynRead(List<Device> devices)
        {
            var values = devices.Select(d => d.Copy()).ToList();
            Task.Run(() =>
            {
                foreach (var d in values) d.ResultID = DeviceClient.Read(dbEx.db, d);
                AsyncReadComplete?.Invoke(values, requestHandle);
            });
        }
    }
}
