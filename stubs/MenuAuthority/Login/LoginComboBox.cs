// Stand-in for the sign-in dialog of the outside sign-in service MenuAuthority.exe (MEF "LoginComboBox").
// OK checks the user name and password against t_sys_user; on success Tag holds the signed-in user
// (UserNo and UserName: the user's sign-in name) and FrmAutoList the menu codes granted to the user's groups
// (t_SYS_UserGroupMapping -> t_SYS_UserGroupMenu).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using ComponentParts;

namespace MenuAuthority
{
    [Export(typeof(IFormManageCompose))]
    [ExportMetadata("name", "LoginComboBox")]
    public class LoginComboBox : Form, IFormManageCompose
    {
        public List<string> FrmAutoList { get; set; } = new List<string>();

        private readonly Dictionary<string, string> systemConfig;
        public TextBox txtUserName = new TextBox { Name = "txtUserName", Left = 100, Top = 20, Width = 160 };
        public TextBox txtPassword = new TextBox { Name = "txtPassword", Left = 100, Top = 55, Width = 160, UseSystemPasswordChar = true };
        public Button btnOK = new Button { Name = "btnOK", Text = "OK", Left = 100, Top = 95 };
        public Label lblMsg = new Label { Name = "lblMsg", Left = 20, Top = 130, Width = 260, Height = 40 };

        [ImportingConstructor]
        public LoginComboBox([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("Languages")] Dictionary<string, Hashtable> languages)
        {
            this.systemConfig = systemConfig;
            Text = "Login";
            Width = 310; Height = 220;
            StartPosition = FormStartPosition.CenterScreen;
            Hashtable words = languages != null && systemConfig.ContainsKey("Language") && languages.ContainsKey(systemConfig["Language"]) ? languages[systemConfig["Language"]] : null;
            if (words != null && words["A0046"] != null) btnOK.Text = words["A0046"].ToString();
            Controls.AddRange(new Control[] { new Label { Text = "User", Left = 20, Top = 23, Width = 75 }, txtUserName, new Label { Text = "Password", Left = 20, Top = 58, Width = 75 }, txtPassword, btnOK, lblMsg });
            AcceptButton = btnOK;
            btnOK.Click += btnOK_Click;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(string.Format(systemConfig["connstring"], systemConfig["DBIP"], 15)))
                {
                    DataTable user = Query(conn, "select UserName from t_sys_user where UserName = @UserName and UserPassword = @Password and ValidFlag = 1", txtPassword.Text);
                    if (user.Rows.Count == 0)
                    {
                        lblMsg.Text = "Wrong user name or password";
                        return;
                    }
                    FrmAutoList = new List<string>();
                    foreach (DataRow r in Query(conn, "select distinct m.MenuCode from t_SYS_UserGroupMenu m inner join t_SYS_UserGroupMapping g on g.UserGroupNo = m.UserGroupNo where g.UserName = @UserName order by m.MenuCode", null).Rows)
                        FrmAutoList.Add(r["MenuCode"].ToString());
                    Tag = new Dictionary<string, string> { { "UserNo", user.Rows[0]["UserName"].ToString() }, { "UserName", user.Rows[0]["UserName"].ToString() } };
                }
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                lblMsg.Text = ex.Message;
            }
        }

        private DataTable Query(SqlConnection conn, string sql, string password)
        {
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.Parameters.AddWithValue("@UserName", txtUserName.Text.Trim());
            if (password != null) cmd.Parameters.AddWithValue("@Password", password);
            DataTable dt = new DataTable();
            new SqlDataAdapter(cmd).Fill(dt);
            return dt;
        }
    }
}
