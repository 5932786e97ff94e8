// Stand-in for the MaterialDesignThemes.Wpf library, written for this project: HintAssist, the
// hint (placeholder), helper text and hint brush of text and password boxes. A box given one of
// them gets an adorner that draws the hint while the box is empty and the helper text under it.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Only Hint, HelperText and Foreground exist here, while the HintAssist of
    /// MaterialDesignThemes also has properties such as IsFloating and HintOpacity, so XAML that
    /// sets those does not build against this stub.
    /// </summary>
    public static class HintAssist
    {
        public static readonly DependencyProperty HintProperty =
            DependencyProperty.RegisterAttached("Hint", typeof(object), typeof(HintAssist), new PropertyMetadata(null, OnChanged));

        public static readonly DependencyProperty HelperTextProperty =
            DependencyProperty.RegisterAttached("HelperText", typeof(string), typeof(HintAssist), new PropertyMetadata(null, OnChanged));

        public static readonly DependencyProperty ForegroundProperty =
            DependencyProperty.RegisterAttached("Foreground", typeof(Brush), typeof(HintAssist), new PropertyMetadata(null, OnChanged));

        public static object GetHint(DependencyObject element)
        {
            return element.GetValue(HintProperty);
        }

        public static void SetHint(DependencyObject element, object value)
        {
            element.SetValue(HintProperty, value);
        }

        public static string GetHelperText(DependencyObject element)
        {
            return (string)element.GetValue(HelperTextProperty);
        }

        public static void SetHelperText(DependencyObject element, string value)
        {
            element.SetValue(HelperTextProperty, value);
        }

        public static Brush GetForeground(DependencyObject element)
        {
            return (Brush)element.GetValue(ForegroundProperty);
        }

        public static void SetForeground(DependencyObject element, Brush value)
        {
            element.SetValue(ForegroundProperty, value);
        }

        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a TextBox or PasswordBox gets its hint drawn, by an adorner, and on any other
            // control the values are stored and nothing shows them, whereas MaterialDesignThemes
            // draws the hint in the templates of its styles, which also cover controls such as
            // ComboBox.
            if (d is TextBox || d is PasswordBox)
            {
                HintAdorner.Attach((Control)d);
            }
        }
    }

    internal sealed class HintAdorner : Adorner
    {
        private static readonly DependencyProperty AdornerProperty =
            DependencyProperty.RegisterAttached("HintAdorner", typeof(HintAdorner), typeof(HintAdorner));

        private readonly Control box;
        private AdornerLayer layer;

        private HintAdorner(Control box) : base(box)
        {
            this.box = box;
            IsHitTestVisible = false;
        }

        public static void Attach(Control box)
        {
            HintAdorner adorner = (HintAdorner)box.GetValue(AdornerProperty);
            if (adorner != null)
            {
                adorner.InvalidateVisual();
                return;
            }
            adorner = new HintAdorner(box);
            box.SetValue(AdornerProperty, adorner);
            box.Loaded += (s, e) => adorner.AddToLayer();
            box.Unloaded += (s, e) => adorner.RemoveFromLayer();
            if (box is TextBox textBox)
            {
                textBox.TextChanged += (s, e) => adorner.InvalidateVisual();
            }
            else
            {
                ((PasswordBox)box).PasswordChanged += (s, e) => adorner.InvalidateVisual();
            }
            if (box.IsLoaded)
            {
                adorner.AddToLayer();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Brush brush = HintAssist.GetForeground(box) ?? box.Foreground;
            double pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            string hint = Convert.ToString(HintAssist.GetHint(box), CultureInfo.CurrentCulture);
            bool empty = box is TextBox textBox ? string.IsNullOrEmpty(textBox.Text) : ((PasswordBox)box).SecurePassword.Length == 0;
            drawingContext.PushOpacity(0.6);
            if (empty && !string.IsNullOrEmpty(hint))
            {
                FormattedText text = Format(hint, box.FontSize, brush, pixelsPerDip);
                text.MaxTextWidth = Math.Max(1, box.ActualWidth - box.Padding.Left - box.Padding.Right - 6);
                text.MaxLineCount = 1;
                text.Trimming = TextTrimming.CharacterEllipsis;
                double x = box.HorizontalContentAlignment == HorizontalAlignment.Center
                    ? (box.ActualWidth - text.Width) / 2
                    : box.BorderThickness.Left + box.Padding.Left + 3;
                double y = box.VerticalContentAlignment == VerticalAlignment.Center
                    ? (box.ActualHeight - text.Height) / 2
                    : box.BorderThickness.Top + box.Padding.Top + 1;
                drawingContext.DrawText(text, new Point(x, y));
            }
            string helper = HintAssist.GetHelperText(box);
            if (!string.IsNullOrEmpty(helper))
            {
                drawingContext.DrawText(Format(helper, box.FontSize * 0.85, brush, pixelsPerDip), new Point(box.Padding.Left, box.ActualHeight + 2));
            }
            drawingContext.Pop();
        }

        private FormattedText Format(string value, double size, Brush brush, double pixelsPerDip)
        {
            Typeface typeface = new Typeface(box.FontFamily, box.FontStyle, box.FontWeight, box.FontStretch);
            return new FormattedText(value, CultureInfo.CurrentUICulture, FlowDirection, typeface, size, brush, pixelsPerDip);
        }

        private void AddToLayer()
        {
            if (layer == null)
            {
                layer = AdornerLayer.GetAdornerLayer(box);
                layer?.Add(this);
            }
        }

        private void RemoveFromLayer()
        {
            layer?.Remove(this);
            layer = null;
        }
    }
}
