/*
 * Drives the factory-settings screens against the database and checks what each button writes.
 * M059's reset ticks group check boxes by their Tag and clicks the clear button, with FormDriver
 * answering its confirmation. M060's grid is edited in grams, and the saved rows are read back in
 * kg. The e-mail settings are saved through the dialog M059 opens, then read back from the XML
 * file and through SendMail. Each test puts back the rows or file it changed.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using AutoScale.Forms.Classes;
using AutoScaleEncryptDogMtd;
using Xunit;
using static Tests.FormDriver;

namespace Tests.FactorySettings
{
    /// <summary>010 M059 恢复数据库出厂设置 (and its e-mail settings), M060 料桶默认参数, opened as the start opens them.</summary>
    [Collection("Services")]
    public class FactorySettingsTests
    {
        /// <summary>
        /// Lists the machine parameters row by row, with decimals trimmed by 0.#### (0.0500 becomes
        /// 0.05), so whole tables can be compared as text.
        /// </summary>
        static string Parameters()
        {
            return string.Join(";", Db.Query("select MachineID, MachineCode, ChannelNo, Speed2, Speed3, Tolerance, DropDiff, Inching from t_BAS_MachineParameter order by ChannelNo").Rows
                .Cast<DataRow>().Select(r => string.Join("|", r.ItemArray.Select(v => v is decimal d ? d.ToString("0.####") : v.ToString()))));
        }

        /// <summary>
        /// Ticks exactly the check boxes whose Tag is named and unticks all the others, then clicks
        /// clear. With no names given, nothing is ticked.
        /// </summary>
        static void Reset(Form frm, params string[] groups)
        {
            foreach (CheckBox cb in frm.Controls.OfType<CheckBox>()) cb.Checked = groups.Contains((string)cb.Tag);
            Invoke(frm, "btnClearDatabase_Click");
        }

        [Fact]
        public void M059_ResetsTheTickedGroupsToTheShippedRows_AndNothingWhenNoneIsTicked()
        {
            // the main window hands the part its dongle's expiry date: the dongle stand-in refuses, so there is none
            var dog = new AutoScaleEncrypt(30);
            var start = Harness.Start;
            // The form gets the harness's config, user, language and form list, plus a function
            // returning the dongle's expiry date, which lblDog shows.
            Form frm = FormParts.GetForm("M059", start.SystemConfig, start.LoginUser, start.LanguageDic, start.LoginFrm.FrmAutoList, () => dog.GetExpiryDate());
            frm.Show();
            Assert.Equal("", Get<Label>(frm, "lblDog").Text);
            string shipped = "1|1|NO.01|0.05|0.02|0.002|0.001|0.005;1|1|NO.02|0.05|0.02|0.002|0.001|0.005";
            using (var driver = new FormDriver())
            {
                Db.Exec("update t_BAS_MachineParameter set Speed2=0.09, MachineCode=7 where ChannelNo='NO.02'");
                Db.Exec("delete from t_BAS_IOConfig2");
                Db.Exec("update t_SYS_WordBank set WordName='changed' where WordGroup='Units'");
                // With no group ticked, two messages still appear, yet the changed parameter row
                // and the emptied IOConfig2 stay as they are.
                Reset(frm);
                Assert.Equal(2, driver.Messages.Count);   // the confirmation, done
                Assert.Contains("1|7|NO.02|0.09", Parameters());
                Assert.Equal(0, Db.Scalar("select count(*) from t_BAS_IOConfig2"));

                // Only the two ticked groups go back to the shipped rows; the word bank was not
                // ticked and keeps its two changed rows.
                Reset(frm, "MachineParameter", "IOConfig2");
                Assert.Equal(shipped, Parameters());
                Assert.Equal(new[] { "1|Scale|ScaleCount|DB3.0|2", "1|Tank|TankCount|DB3.2|2" },
                    Db.Query("select MachineID, IOGroup, IOName, IOAddress, IOLength from t_BAS_IOConfig2 order by IOName").Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
                Assert.Equal(2, Db.Scalar("select count(*) from t_SYS_WordBank where WordName='changed'"));

                // Declining the confirmation leaves the parameters untouched.
                driver.Answer = DialogResult.No;
                Db.Exec("update t_BAS_MachineParameter set Speed2=0.09 where ChannelNo='NO.02'");
                Reset(frm, "MachineParameter");
                Assert.Contains("NO.02|0.09", Parameters());
            }
            frm.Close();
            // Restores what the ticked resets did not restore: the declined Speed2 change and the
            // word bank names.
            Db.Exec("update t_BAS_MachineParameter set Speed2=0.05 where ChannelNo='NO.02'");
            Db.Exec("update t_SYS_WordBank set WordName=WordCode where WordGroup='Units'");
        }

        [Fact]
        public void M060_ShowsTheBucketParametersInGrams_AndSavesThemInKg()
        {
            // NO.02 is set to 0.05 kg and 0.002 first, so the grid shows 50 for Speed2.
            Db.Exec("update t_BAS_MachineParameter set Speed2=0.05, Tolerance=0.002 where ChannelNo='NO.02'");
            Form frm = Screens.Open("M060");
            frm.Show();
            using (var driver = new FormDriver())
            {
                DataTable dt = (DataTable)Get<DataGridView>(frm, "dgvScrewUse").DataSource;
                Assert.Equal(new[] { "NO.01", "NO.02" }, dt.Rows.Cast<DataRow>().Select(r => (string)r["ChannelNo"]));
                DataRow row = dt.Select("ChannelNo='NO.02'")[0];
                Assert.Equal(50m, (decimal)row["Speed2"]);
                // 80 g and 2.5 g are saved as 0.08 and 0.0025 kg, while the untouched Speed3 stays
                // 0.02.
                row["Speed2"] = 80;
                row["Tolerance"] = 2.5m;
                Invoke(frm, "tsmiSave_Click");
                Assert.Single(driver.Messages);
                DataRow saved = Db.Query("select Speed2, Tolerance, Speed3 from t_BAS_MachineParameter where ChannelNo='NO.02'").Rows[0];
                Assert.Equal(new object[] { 0.08m, 0.0025m, 0.02m }, saved.ItemArray);
            }
            frm.Close();
            Db.Exec("update t_BAS_MachineParameter set Speed2=0.05, Tolerance=0.002 where ChannelNo='NO.02'");
        }

        [Fact]
        public void M059_EmailSettingsAreSavedWhereSendMailReadsThem()
        {
            // the file as SendMail names it (the test host's base directory has no trailing '/': then a copy of bin/EmailConfig.xml)
            string file = AppDomain.CurrentDomain.BaseDirectory + "EmailConfig.xml", shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EmailConfig.xml");
            // Plain concatenation and Path.Combine give different paths when the base directory
            // has no trailing separator. If the concatenated file is missing, the shipped file is
            // copied there and deleted afterwards.
            bool copied = !File.Exists(file);
            if (copied) File.Copy(shipped, file);
            // The text is kept so that the finally block can write it back.
            string original = File.ReadAllText(file);
            Form frm = Screens.Open("M059");
            frm.Show();
            try
            {
                using (var driver = new FormDriver())
                {
                    // When the e-mail dialog opens, this reaction fills it in and presses its save
                    // button.
                    driver.Then(d =>
                    {
                        d.Controls["txtSmtpHost"].Text = "127.0.0.2";
                        d.Controls["txtMailTo"].Text = "a@localhost;b@localhost";
                        d.Controls["txtPassword"].Text = "s3cret";
                        ((Button)d.Controls["btnSave"]).PerformClick();
                    });
                    Invoke(frm, "btnEmailConfig_Click");
                    // No message is shown for the save.
                    Assert.Empty(driver.Messages);
                }
                // Each element under Email1 carries Name and Value attributes, and the password is
                // not stored as it was typed.
                var values = XDocument.Load(file).Root.Element("Email1").Elements().ToDictionary(e => (string)e.Attribute("Name"), e => (string)e.Attribute("Value"));
                Assert.Equal("127.0.0.2", values["SmtpHost"]);
                Assert.NotEqual("s3cret", values["Password"]);
                // SendMail is created by its type name and its fields read back; they must give
                // the typed values and port 25.
                object mail = Activator.CreateInstance(frm.GetType().Assembly.GetType("FactorySettings.Email.SendMail"));
                Assert.Equal(new[] { "127.0.0.2", "a@localhost;b@localhost", "s3cret", "25" },
                    new[] { "MailHost", "MailTo", "MailPassword", "MailPort" }.Select(f => (string)Get(mail, f)));
            }
            finally
            {
                frm.Close();
                if (copied) File.Delete(file); else File.WriteAllText(file, original);
            }
        }
    }
}
