/*
 * A WPF list item that shows one proxy entry and exposes its address, ping, ping colour and
 * background as dependency properties for XAML binding. Delete and edit commands are created
 * lazily per instance from the static winProxy, so that field must be set before either command is
 * first read. Checking the item's default radio button copies the entry's text boxes into the
 * static currentSelectedProxy, which every item shares.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using VpnClient.Commands;
using VpnClient.ViewModel;

namespace VpnClient.CustomUserControls
{
    public partial class ProxyItemUC : UserControl
    {
        #region Class Default Methods
        
        // CUSTOM USERCONTROL PROPERTIES WITH DEPENDENCY PROPERTY 
        public string Address
        {
            // GetValue returns the effective value, so bindings, styles and local sets all flow
            // through here; with no default metadata it is null until something assigns it.
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        public string Ping
        {
            get { return (string)GetValue(PingProperty); }
            set { SetValue(PingProperty, value); }
        }

        public SolidColorBrush uriPingColor
        {
            get { return  (SolidColorBrush)GetValue(uriPingColorProperty); }
            set { SetValue(uriPingColorProperty, value); }
        }

        public Brush BrushBackColor
        {
            get { return (Brush)GetValue(BrushBackColorProperty); }
            set { SetValue(BrushBackColorProperty, value); }
        }

        // Using a DependencyProperty as the backing store for these properties. This enables animation, styling,
        // binding, etc...

        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register("Address", typeof(string), typeof(ProxyItemUC));
        /// <summary>
        /// Each registered name matches its CLR wrapper, which XAML relies on to resolve bindings
        /// to these properties.
        /// </summary>
        public static readonly DependencyProperty PingProperty = DependencyProperty.Register("Ping", typeof(string), typeof(ProxyItemUC));
        public static readonly DependencyProperty uriPingColorProperty = DependencyProperty.Register("uriPingColor", typeof(Brush), typeof(ProxyItemUC));
        public static readonly DependencyProperty BrushBackColorProperty = DependencyProperty.Register("BrushBackColor", typeof(Brush), typeof(ProxyItemUC));
        #endregion Class Default Methods


        #region Class Commands

        /// <summary>
        /// Both fields are static, so every item on screen reads and overwrites the same pair of
        /// values.
        /// </summary>
        public static ProxyListUC winProxy;
        public static MyProxy currentSelectedProxy;

        ICommand deleteProxyCommand;

        public ICommand DeleteProxyCommand
        {
            get
            {
                // The command receives winProxy as it is at this first read; assigning winProxy
                // later does not reach an already created command.
                if (deleteProxyCommand == null)
                    deleteProxyCommand = new DeleteProxyCommand(winProxy);

                return deleteProxyCommand;
            }
        }

        ICommand editProxyCommand;

        public ICommand EditProxyCommand
        {
            get
            {
                if (editProxyCommand == null)
                    editProxyCommand = new EditProxyCommand(winProxy);

                return editProxyCommand;
            }
        }

        ICommand showContextMenuProxyCommand;
        public ICommand ShowContextMenuProxyCommand
        {
            get
            {
                // Unlike the other two commands, this one is handed the item itself rather than
                // the shared list.
                if (showContextMenuProxyCommand == null)
                    showContextMenuProxyCommand = new ShowContextMenuProxyCommand(this);

                return showContextMenuProxyCommand;
            }
        }

        #endregion Class Commands
        

        public ProxyItemUC()
        {
            InitializeComponent();
            // Storing the control in the grid's Tag lets code that only holds GridIcon get back to
            // the owning item.
            GridIcon.Tag = this;
        }

        #region Class User Events

        private void MenuItemEdit_Click(object sender, RoutedEventArgs e)
        {
           
        }

        private void MenuItemDel_Click(object sender, RoutedEventArgs e)
        {
      
        }

        private void RadioButtunDefault_Checked(object sender, RoutedEventArgs e)
        {
            // int.Parse throws on empty or non-numeric port text, and the throw happens before
            // assignment, so currentSelectedProxy keeps its previous value.
            currentSelectedProxy = new MyProxy()
            {
                Address =this.TxtAddress.Text,
                Username = this.TxtUsername.Text,
                Password = this.TxtPassword.Text,
                Port = int.Parse( this.TxtPort.Text),
                Id = this.TxtId.Text
            };
        }

        #endregion Class User Events
    }
}
