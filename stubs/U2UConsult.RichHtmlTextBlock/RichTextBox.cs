// Stand-in for the HTML rich text box Microsoft.Windows.Controls.RichTextBox (the program maps
// it from the U2UConsult.RichHtmlTextBlock assembly), written for this project. It is the
// framework's RichTextBox with a bindable Text that holds HTML: setting Text rebuilds the
// document at once, so callers can walk Document.Blocks right after setting it.
using System.Windows;
using U2UConsult.RichHtmlTextBlock.HTMLParser;

namespace Microsoft.Windows.Controls
{
    public class RichTextBox : System.Windows.Controls.RichTextBox
    {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(RichTextBox), new PropertyMetadata(null, OnTextChanged));

        public RichTextBox()
        {
            // Links in the document can be clicked, not only edited.
            IsDocumentEnabled = true;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RichTextBox box = (RichTextBox)d;
            HtmlConverter.Fill(box.Document, (string)e.NewValue, box.FontSize);
        }
    }
}
