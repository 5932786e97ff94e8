// Stand-in for the MaterialDesignThemes.Wpf library, written for this project: Snackbar shows
// its SnackbarMessage while IsActive; the message shows its Content and, when ActionContent is
// set, an action button that raises ActionClick (templates in Themes/Generic.xaml).
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Unlike the MaterialDesignThemes Snackbar, this one has no MessageQueue, so a message shows
    /// only through Message and IsActive.
    /// </summary>
    [ContentProperty("Message")]
    public class Snackbar : Control
    {
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(Snackbar),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(SnackbarMessage), typeof(Snackbar),
                new PropertyMetadata(null, OnMessageChanged));

        static Snackbar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Snackbar), new FrameworkPropertyMetadata(typeof(Snackbar)));
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public SnackbarMessage Message
        {
            get { return (SnackbarMessage)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        protected override IEnumerator LogicalChildren
        {
            get { return (Message == null ? new object[0] : new object[] { Message }).GetEnumerator(); }
        }

        private static void OnMessageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Snackbar snackbar = (Snackbar)d;
            snackbar.RemoveLogicalChild(e.OldValue);
            snackbar.AddLogicalChild(e.NewValue);
        }
    }

    [TemplatePart(Name = ActionButtonPartName, Type = typeof(ButtonBase))]
    public class SnackbarMessage : ContentControl
    {
        public const string ActionButtonPartName = "PART_ActionButton";

        public static readonly DependencyProperty ActionContentProperty =
            DependencyProperty.Register("ActionContent", typeof(object), typeof(SnackbarMessage), new PropertyMetadata(null));

        public static readonly RoutedEvent ActionClickEvent =
            EventManager.RegisterRoutedEvent("ActionClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SnackbarMessage));

        private ButtonBase actionButton;

        static SnackbarMessage()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SnackbarMessage), new FrameworkPropertyMetadata(typeof(SnackbarMessage)));
        }

        public object ActionContent
        {
            get { return GetValue(ActionContentProperty); }
            set { SetValue(ActionContentProperty, value); }
        }

        public event RoutedEventHandler ActionClick
        {
            add { AddHandler(ActionClickEvent, value); }
            remove { RemoveHandler(ActionClickEvent, value); }
        }

        public override void OnApplyTemplate()
        {
            if (actionButton != null)
            {
                actionButton.Click -= ActionButton_Click;
            }
            base.OnApplyTemplate();
            actionButton = GetTemplateChild(ActionButtonPartName) as ButtonBase;
            if (actionButton != null)
            {
                actionButton.Click += ActionButton_Click;
            }
        }

        /// <summary>
        /// A click only raises ActionClick, since this stub has no ActionCommand, which the
        /// MaterialDesignThemes SnackbarMessage also offers.
        /// </summary>
        private void ActionButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(ActionClickEvent, this));
        }
    }
}
