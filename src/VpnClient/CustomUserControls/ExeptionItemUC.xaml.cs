/*
 * Row control for one exception entry. It exposes Host and Ip as dependency properties that the
 * XAML can bind to, plus a delete command that acts on the shared exception list control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VpnClient.CustomUserControls;
using static VpnClient.Wpf.Vpns;
using VpnClient.Commands;

namespace VpnClient.CustomUserControls
{
    /// <summary>
    /// Interaction logic for ExeptionItemUC.xaml
    /// </summary>
    public partial class ExeptionItemUC : UserControl
    {
        /// <summary>
        /// Bound by name in the XAML. The Delete button passes the row's ExeptionIp (its DataContext).
        /// </summary>
        public static readonly DependencyProperty HostProperty = DependencyProperty.Register("Host", typeof(string), typeof(ExeptionItemUC));
        public static readonly DependencyProperty IpProperty = DependencyProperty.Register("Ip", typeof(string), typeof(ExeptionItemUC));
        public ExeptionItemUC()
        {
            InitializeComponent();
        }
        public string Host
        {
            get { return (string)GetValue(HostProperty); }
            set { SetValue(HostProperty, value); }
        }
        public string Ip
        {
            get { return (string)GetValue(IpProperty); }
            set { SetValue(IpProperty, value); }
        }
        ICommand deleteExeptionIpCommand;
        public ICommand DeleteExeptionIpCommand
        {
            // The command is built on the first read and then reused. ExeptionListUC.This is
            // captured at that moment, so the list control it refers to must already be set before
            // the XAML first binds this command.
            get { return deleteExeptionIpCommand ?? (deleteExeptionIpCommand = new Commands.DeleteExeptionIpCommand (ExeptionListUC.This)); }
        }
    }
}
