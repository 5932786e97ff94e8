// Stand-in for the XamlFlair.WPF package (XAML animations), written for this project.
namespace XamlFlair
{
    /// <summary>
    /// How often an element's primary animation runs.
    /// </summary>
    public enum IterationBehavior
    {
        /// <summary>
        /// Runs once (the default).
        /// </summary>
        Once,

        /// <summary>
        /// Repeats until the animation is taken away.
        /// </summary>
        Forever
    }
}
