// Stand-in for the MaterialDesignThemes.Wpf library, written for this project from the calls
// the program makes: the XAML namespace the views map, and the theme dictionary
// (Themes/Generic.xaml) that holds the default templates of the controls.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
