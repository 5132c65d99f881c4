/*
 * Checks the start sequence: the shared Harness.Start carries the decrypted config, the language
 * words, the signed-in user and its granted menu codes, while a fresh start whose sign-in fails
 * opens no screen.
 */
using System.Linq;
using System.Windows.Forms;
using AutoScale.Start;
using Xunit;

namespace Tests
{
    [Collection("Services")]
    public class StartTests
    {
        [Fact]
        public void Start_SignsInAndOpensScreenByMenuCode()
        {
            StartCompose start = Harness.Start;
            // config part: appSettings with connstring/RedisConns decrypted
            Assert.Equal("Data Source=127.0.0.1;Initial Catalog=AWS_V5;User ID=sa;Password=AutoScale#1;Connect Timeout=15",
                string.Format(start.SystemConfig["connstring"], start.SystemConfig["DBIP"], 15));
            Assert.Equal("abortConnect=false", start.SystemConfig["RedisConns"]);
            Assert.Equal("en-US", start.SystemConfig["Language"]);
            Assert.Equal("Confirm", start.LanguageDic["en-US"]["A0046"]);
            // sign-in: the seeded user and the menu codes granted to its group
            Assert.Equal("admin", start.LoginUser["UserName"]);
            Assert.Contains("M010", start.LoginFrm.FrmAutoList);
            using (Form frm = start.GetForm("M010"))
            {
                Assert.Equal("WorkOrders", frm.GetType().Namespace);
                // The opened screen is given the same granted menu list.
                Assert.Equal(start.LoginFrm.FrmAutoList, ((ComponentParts.IFormManageCompose)frm).FrmAutoList);
            }
            // An unknown menu code gives null.
            Assert.Null(start.GetForm("M999"));
        }

        [Fact]
        public void Login_WrongPasswordIsRefused()
        {
            StartCompose start = new StartCompose();
            // Config is loaded before Login, which needs it.
            start.LoadConfig();
            Assert.False(start.Login(f => Harness.SignIn(f, "admin", "wrong")));
            // A refused sign-in leaves no user, and so no screen opens.
            Assert.Null(start.LoginUser);
            Assert.Null(start.GetForm("M010"));
        }
    }
}
