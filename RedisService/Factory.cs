/*
 * Keeps one shared connection per ip string. An ip without a colon gets port 6379, but the cache
 * key is the raw string, so "host" and "host:6379" open separate connections.
 */
using System.Collections.Concurrent;
using StackExchange.Redis;

namespace RedisService.Factory
{
    /// <summary>
    /// Redis连接工厂: 每个服务器地址一个共用连接
    /// </summary>
    internal static class RedisFactory
    {
        private static readonly ConcurrentDictionary<string, ConnectionMultiplexer> conns = new ConcurrentDictionary<string, ConnectionMultiplexer>();

        internal static ConnectionMultiplexer GetConnection(string ip)
        {
            return conns.GetOrAdd(ip, i => ConnectionMultiplexer.Connect((i.Contains(":") ? i : i + ":6379") + ",allowAdmin=true"));
        }
    }
}
