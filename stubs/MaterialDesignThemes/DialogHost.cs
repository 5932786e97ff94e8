// Stand-in for the MaterialDesignThemes.Wpf library, written for this project: DialogHost shows
// its content and, while IsOpen, its DialogContent over it on a dimmed layer (template in
// Themes/Generic.xaml). The dialog content is a logical child, so names, bindings and
// resources inside it resolve as they do in the rest of the view.
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    public class DialogHost : ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(DialogHost),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty DialogContentProperty =
            DependencyProperty.Register("DialogContent", typeof(object), typeof(DialogHost),
                new PropertyMetadata(null, OnDialogContentChanged));

        static DialogHost()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DialogHost), new FrameworkPropertyMetadata(typeof(DialogHost)));
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public object DialogContent
        {
            get { return GetValue(DialogContentProperty); }
            set { SetValue(DialogContentProperty, value); }
        }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                List<object> children = new List<object>();
                IEnumerator baseChildren = base.LogicalChildren;
                while (baseChildren != null && baseChildren.MoveNext())
                {
                    children.Add(baseChildren.Current);
                }
                if (DialogContent != null)
                {
                    children.Add(DialogContent);
                }
                return children.GetEnumerator();
            }
        }

        private static void OnDialogContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DialogHost host = (DialogHost)d;
            host.RemoveLogicalChild(e.OldValue);
            host.AddLogicalChild(e.NewValue);
        }
    }
}
