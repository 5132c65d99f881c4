/*
 * A test window binds its grid to a string-keyed dictionary of ValueNotify items. Its three
 * buttons add an entry, run and then cancel a pair of empty tasks, and list folders on a local
 * drive and on a network share. The network listing runs inside a SharedTool scope: the
 * constructor logs on with the supplied account and impersonates it on the calling thread, and
 * Dispose at the end of the using block reverts to the original identity.
 */
using CommonControl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Threading;
using System.IO;

namespace AutoScale
{
    /// <summary>
    /// Window1.xaml 的交互逻辑
    /// </summary>
    public partial class Window1 : Window
    {
        private TestEvent te = new TestEvent();
        /// <summary>
        /// Created once in the constructor and given to BodyGrid as its DataContext, so everything
        /// inside that grid shares it.
        /// </summary>
        public Dictionary<string, ValueNotify> dicValue { get; }
        private CancellationTokenSource cts ;
        private int k = 0; private int m = 0;
        public Window1()
        {
            InitializeComponent();

            dicValue = new Dictionary<string, ValueNotify>();

            BodyGrid.DataContext = dicValue;

            // Seeds keys "0" through "9", each holding a value equal to its own key.
            for (int i = 0; i < 10; i++)
            {
                dicValue.Add(i.ToString(), new ValueNotify { Value = i.ToString() });
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

            while (dicValue.ContainsKey(k.ToString()))
                k++;
            dicValue.Add(k.ToString(), new ValueNotify { Value = k.ToString() });


        }

        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            Action("");
        }

        public async void Action(object obj)
        {
            cts = new CancellationTokenSource(); //只执行一次
            var token = cts.Token;
            // The continuation gets the same token, so a cancel issued before it starts would skip
            // it; here both tasks run to completion first.
            await Task.Run(() =>
            {
            }, token).ContinueWith(t =>
            {
            }, token);
            token.Register(() => { }); // Register为token注册了回调委托，也就是当token如果提示应该取消，那么就执行所注册的回掉委托；
            // Cancel comes only after the awaited work has finished, so its visible effect is to
            // run the callback registered above; each click makes a new token source.
            cts.Cancel();//获取取消Action 发送取消信息
        }

        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            // This first listing reads a mapped drive under the current identity; a missing path
            // or denied access is shown in a message box.
            string aa = @"Z:\100_Release\02AWS\01标准\BaseData";
            try
            {
                string[] fileName = Directory.GetFiles(aa, "*.txt");
                DirectoryInfo folder = new DirectoryInfo(aa);
                foreach (DirectoryInfo fd in folder.GetDirectories())
                {
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }

            // Impersonation lasts only for this using block, and the share below is reached with
            // the account of the ShareUser and SharePassword settings.
            using (new SharedTool(System.Configuration.ConfigurationManager.AppSettings["ShareUser"], System.Configuration.ConfigurationManager.AppSettings["SharePassword"], "203.0.113.2"))
            {
                try
                {
                    string folderPath = @"\\203.0.113.2\RD$";
                    DirectoryInfo folder1 = new DirectoryInfo(folderPath);
                    DirectoryInfo[] subFolders = folder1.GetDirectories("*.*", SearchOption.TopDirectoryOnly);
                    foreach (DirectoryInfo subFolder in subFolders)
                    {

                    }
                    MessageBox.Show("成功");
                }
                catch (Exception err)
                {
                    MessageBox.Show(err.Message);
                }
            }
        }
    }


    public class ValueNotify : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        private string _Value = "";
        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                // The field changes only when the value differs, but the notification below fires
                // on every set, including a repeat of the same text.
                if (_Value != value)
                {
                    _Value = value;
                }
                OnPropertyChanged("Value");
            }
        }
    }

    /// <summary>
    /// Constructing it changes the calling thread's identity, and it must be disposed on that same
    /// thread, as the using block does, to undo the change.
    /// </summary>
    public class SharedTool : IDisposable
    {
        //声明API函数
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool LogonUser(string pszUsername, string pszDomain, string pszPassword,
            int dwLogonType, int dwLogonProvider, ref IntPtr phToken);
        //声明API函数
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern bool CloseHandle(IntPtr handle);

        //声明API函数（用户角色转换）
        [DllImport("Advapi32.DLL")]
        private static extern Boolean ImpersonateLoggedOnUser(IntPtr hToken);

        //声明API函数（用户角色还原）
        [DllImport("Advapi32.DLL")]
        private static extern bool RevertToSelf();

        //公共类构造函数
        public SharedTool(string username, string password, string ip)
        {
            IntPtr admin_token = new IntPtr(0);
            IntPtr dupe_token = new IntPtr(0);
            try
            {
                
                const int LOGON32_PROVIDER_DEFAULT = 0;
                // Logon type 9 applies the new credentials only to outbound network access while
                // local access keeps the current identity; the ip argument is passed as the
                // domain.
                const int LOGON32_LOGON_NEWCREDENTIALS = 9;
 
                ///调用API获得token
                Boolean bImpersonated = LogonUser(username, ip, password,LOGON32_LOGON_NEWCREDENTIALS,
                    LOGON32_PROVIDER_DEFAULT, ref admin_token);
                ///判断API 是否执行成功
                if (bImpersonated)
                {
                    //角色转换，转换为一个新的角色
                    if (!ImpersonateLoggedOnUser(admin_token))
                    {
                        // Any failure throws out of the constructor, so a using block never
                        // receives an instance and no revert is attempted; the finally below still
                        // closes the token.
                        int ret = Marshal.GetLastWin32Error();
                        throw new Exception("ImpersonateLoggedOnUser error;Code=" + ret);
                    }
                }
                else
                {
                    ///如果失败返回
                    int ret = Marshal.GetLastWin32Error();
                    throw new Exception("LogonUser error;Code=" + ret);
                }
            }
            finally
            {
                ///关闭token
                if (admin_token != IntPtr.Zero)
                    CloseHandle(admin_token);

                if (dupe_token != IntPtr.Zero)
                    CloseHandle(dupe_token);
            }
        }
        private bool disposed = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                ///返回原始角色
                RevertToSelf();
                // The flag makes repeated Dispose calls revert only once.
                disposed = true;
            }
        }
        /// <summary>
        /// 释放所用资源
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
