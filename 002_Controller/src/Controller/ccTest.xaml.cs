/*
 * A control exported to MEF as an ICustomCompose part with the metadata name "Test". Its static
 * constructor points the default style key at its own type, so a style keyed by ccTest supplies
 * its template.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Controller
{
    /// <summary>
    /// 自定义的控件
    /// </summary>
    [Export(typeof(ComponentParts.ICustomCompose))]
    [ExportMetadata("name", "Test")]
    public class ccTest : ComponentParts.ICustomCompose, IDisposable
    {
        static ccTest()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ccTest), new FrameworkPropertyMetadata(typeof(ccTest)));
          
        }
        public void Dispose()
        {
        }

        public override void OnApplyTemplate()
        {
            
            base.OnApplyTemplate();

           
        }
    }
}
