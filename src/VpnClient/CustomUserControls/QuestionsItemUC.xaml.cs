/*
 * Displays one question entry. Four string dependency properties hold the En and Fa header and
 * detail texts, so XAML bindings can target them. The icon style is chosen once, from the En
 * setting, when the control is built. Its Loaded handlers strip borders from the rich text boxes
 * and set their block alignment; the parent list blanks the texts not used by the current setting.
 */
using MaterialDesignThemes.Wpf;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace VpnClient.CustomUserControls
{
    public partial class QuestionsItemUC
    {

        public QuestionsItemUC()
        {
            InitializeComponent();
            // Chooses the filled icon when En is true and the outline icon otherwise. A later
            // change of the setting does not update an existing item.
            if (Properties.Settings.Default.En)
            {
                PackIcon.Kind = PackIconKind.QuestionMarkCircle;
            }
            else
            {
                PackIcon.Kind = PackIconKind.QuestionMarkCircleOutline;
            }
        }

        /// <summary>
        /// Registered without metadata, so the value is null until it is set or bound.
        /// </summary>
        public static readonly DependencyProperty EnHeaderProperty = DependencyProperty.Register("EnHeader", typeof(string), typeof(QuestionsItemUC));

        public string EnHeader
        {
            get { return (string)GetValue(EnHeaderProperty); }
            set { SetValue(EnHeaderProperty, value); }
        }

        public static readonly DependencyProperty FaHeaderProperty = DependencyProperty.Register("FaHeader", typeof(string), typeof(QuestionsItemUC));

        public string FaHeader
        {
            get { return (string)GetValue(FaHeaderProperty); }
            set { SetValue(FaHeaderProperty, value); }
        }


        public static readonly DependencyProperty EnDetailProperty = DependencyProperty.Register("EnDetail", typeof(string), typeof(QuestionsItemUC));

        public string EnDetail
        {
            get { return (string)GetValue(EnDetailProperty); }
            set { SetValue(EnDetailProperty, value); 
            }
        }

        public static readonly DependencyProperty FaDetailProperty = DependencyProperty.Register("FaDetail", typeof(string), typeof(QuestionsItemUC));

        public string FaDetail
        {
            get { return (string)GetValue(FaDetailProperty); }
            set { SetValue(FaDetailProperty, value); }
        }



        private void RichTextBox_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Centres every block and clears the block borders and the box border. A document with no
        /// blocks still loses its box border.
        /// </summary>
        private void RichHeaderFa_Loaded(object sender, RoutedEventArgs e)
        {
            
            var richTextBox = sender as RichTextBox;
            foreach (Block item in richTextBox.Document.Blocks)
            {
                item.TextAlignment = TextAlignment.Center;
                item.BorderBrush = null;
                item.BorderThickness = new Thickness(0);
               
            }



            richTextBox.BorderThickness = new Thickness(0);
            richTextBox.BorderBrush = null;
        }

        /// <summary>
        /// Left-aligns each block. The box border is cleared inside the loop, so a document with no
        /// blocks keeps its border.
        /// </summary>
        private void RichTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            var richTextBox = sender as RichTextBox;
            foreach (Block item in richTextBox.Document.Blocks)
            {
                item.TextAlignment= TextAlignment.Left;
                richTextBox.BorderThickness = new Thickness(0);
                richTextBox.BorderBrush = null;

            }
        }

       
    }
}
