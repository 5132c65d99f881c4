/*
 * Checks the multilingual part in two ways. Composed through MEF, it must load both language
 * tables into Redis database 15 and return them from GetMultilingual. A screen opened with a given
 * Language setting must show its captions in that language.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ComponentParts;
using StackExchange.Redis;
using Xunit;

namespace Tests.Multilingual
{
    /// <summary>
    /// The Services collection makes xUnit run these tests one after another with the other classes
    /// that share the services, not in parallel.
    /// </summary>
    [Collection("Services")]
    public class MultilingualSettingTests
    {
        // Composed as BaseMWindow.LoadMultilingual composes it: the ComposeParts\Multilingual catalog with "SystemConfig".
        [Fact]
        public void Action_LoadsBothLanguagesIntoRedisDb15_AndGetMultilingualHandsThemBack()
        {
            var redis = ConnectionMultiplexer.Connect("127.0.0.1:6379").GetDatabase(15);
            // A stale key in database 15 shows whether Action clears the database before loading.
            redis.StringSet("stale", "1");
            var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ComposeParts", "Multilingual");
            var container = new CompositionContainer(new DirectoryCatalog(dir));
            // The part imports its settings under the name SystemConfig, and RedisIP points it at
            // the local server.
            container.ComposeExportedValue("SystemConfig", new Dictionary<string, string> { { "RedisConns", "" }, { "RedisIP", "127.0.0.1" } });
            var part = container.GetExports<IActionCompose, IDictionary<string, object>>()
                .Single(o => o.Metadata["name"] as string == "Multilingual").Value;

            part.Action();
            Dictionary<string, Hashtable> dic = part.GetMultilingual();

            Assert.Equal("加密狗登录验证失败", dic["zh-CN"]["A0030"]);
            Assert.Equal("Delete this work order?", dic["en-US"]["W0113"]);
            Assert.Equal(dic["zh-CN"].Count, dic["en-US"].Count);
            // Polls up to 50 times at 100 ms, about five seconds, until the en-US hash holds every
            // entry, since the writes may land after Action returns.
            for (int i = 0; i < 50 && redis.HashLength("en-US") < dic["en-US"].Count; i++) System.Threading.Thread.Sleep(100);
            Assert.False(redis.KeyExists("stale"));
            Assert.Equal("执行成功", (string)redis.HashGet("zh-CN", "W0140"));
            Assert.Equal(dic["en-US"].Count, (int)redis.HashLength("en-US"));
        }

        // A screen's captions (title, tab, column header, menu item) from the word mapping that the build copies beside each part,
        // in the language the start's settings name.
        [Fact]
        public void M003_CaptionsFollowTheLanguage()
        {
            Func<string, string> captions = lang =>
            {
                // Each language opens a new M003 with that Language setting, and the four captions
                // are joined with |.
                Form frm = Screens.Open("M003", sc => sc["Language"] = lang);
                return FormDriver.Run(frm, (d, r) => r["c"] = string.Join("|", frm.Text, FormDriver.Get<TabPage>(frm, "tabPage1").Text,
                    FormDriver.Get<DataGridView>(frm, "dgvPN").Columns["PartNo"].HeaderText, FormDriver.Get<ToolStripMenuItem>(frm, "tsmAdd").Text))["c"];
            };
            // The & in &Add marks the menu item's access key.
            Assert.Equal("Materials and buckets|Raw materials|Material No.|&Add", captions("en-US"));
            Assert.Equal("原料与料桶|原料基本资料|物料编号|新增(&A)", captions("zh-CN"));
        }
    }
}
