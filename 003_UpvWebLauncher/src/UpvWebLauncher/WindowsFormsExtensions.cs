using System.Windows.Forms;

namespace UpvWebLauncher
{
    /// <summary>
    /// The Windows Forms members of later .NET versions that the program uses and net48 lacks.
    /// </summary>
    public enum HighDpiMode
    {
        SystemAware
    }

    public static class WindowsFormsExtensions
    {
        /// <summary>
        /// net48 takes its DPI mode from the application's manifest or configuration, not at run
        /// time, so nothing is changed and false is returned.
        /// </summary>
        extension(Application)
        {
            public static bool SetHighDpiMode(HighDpiMode highDpiMode) => false;
        }

        /// <summary>
        /// net48's text box draws no placeholder, so the text is shown as the box's tool tip.
        /// </summary>
        extension(TextBox textBox)
        {
            public string PlaceholderText
            {
                set => new ToolTip().SetToolTip(textBox, value);
            }
        }
    }
}
