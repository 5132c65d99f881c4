/*
 * Turns an IP, a port and optional options into one StackExchange.Redis connection per distinct
 * configuration string, kept in a static dictionary for the life of the process. GetDataBase wraps
 * a numbered database in RedisDatabaseEx, and FlushDB empties one database on every endpoint of
 * the shared connection.
 */
using System.Collections.Concurrent;
using StackExchange.Redis;

namespace RedisOperation
{
    /// <summary>
    /// Redis服务器连接 (一个地址共用一个连接)
    /// </summary>
    public class RedisServer
    {
        private static readonly ConcurrentDictionary<string, ConnectionMultiplexer> conns = new ConcurrentDictionary<string, ConnectionMultiplexer>();

        private readonly ConnectionMultiplexer mux;

        /// <summary>
        /// </summary>
        /// <param name="redisConns">连接选项 (StackExchange.Redis 格式, 如 "password=...", 可为空)</param>
        /// <param name="redisIP">服务器IP</param>
        /// <param name="port">端口</param>
        public RedisServer(string redisConns, string redisIP, int port)
        {
            // With options "password=x", IP "host" and port 6380, the key becomes
            // "host:6380,allowAdmin=true,password=x". An empty or null option string adds nothing.
            // FlushDatabase is an admin command and needs allowAdmin.
            string config = redisIP + ":" + port + ",allowAdmin=true" + (string.IsNullOrEmpty(redisConns) ? "" : "," + redisConns);
            mux = conns.GetOrAdd(config, c => ConnectionMultiplexer.Connect(c));
        }

        public RedisDatabaseEx GetDataBase(int db)
        {
            return new RedisDatabaseEx(mux.GetDatabase(db));
        }

        /// <summary>
        /// 清空数据库
        /// </summary>
        public void FlushDB(int db)
        {
            foreach (var ep in mux.GetEndPoints())
                mux.GetServer(ep).FlushDatabase(db);
        }
    }

    public class RedisDatabaseEx
    {
        public RedisDatabaseEx(IDatabase db)
        {
            RedisDatabase = db;
        }

        public IDatabase RedisDatabase { get; }
    }
}
