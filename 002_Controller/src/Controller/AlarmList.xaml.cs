/*
 * An alarm window shows alarm types and messages in a read-only grid. It reveals a help column
 * only when the system configuration turns that column on, and clicking a row's help image opens
 * the matching topic in a compiled help file.
 */
using ControllerLib.Business.Model;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Controller
{
    /// <summary>
    /// AlarmList.xaml 的交互逻辑
    /// </summary>
    public partial class AlarmList : Window
    {
        private Dictionary<string, string> systemConfig;

        public AlarmList(Dictionary<string, string> systemConfig)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
        }

        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void dgAlarmList_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The indexer throws when the "ISOpenCHM" key is absent; the catch turns that into
                // a message box, and the column stays hidden.
                if (systemConfig != null && systemConfig["ISOpenCHM"] == "Y")
                {
                    
                    dgAlarmList.Columns[2].Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void BtnEdit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                AlarmModel selectAlarm = (AlarmModel)dgAlarmList.SelectedItem;
                if(selectAlarm != null && !string.IsNullOrWhiteSpace(selectAlarm.AlarmType))
                {
                    // The topic name is the alarm type plus ".htm", so type "Overload" opens
                    // "Overload.htm" inside the help file stored beside the assembly.
                    string chmpath = Common.FilesOperation.AssemblyDirectory + @"\CHM\aws_zh_CN.chm";
                    System.Windows.Forms.Help.ShowHelp(null, chmpath, System.Windows.Forms.HelpNavigator.Topic, selectAlarm.AlarmType + ".htm"); 
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
    }
}
