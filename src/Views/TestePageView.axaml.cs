/*
 * Avalonia user control whose content comes from paired XAML markup.
 */
using Avalonia.Controls;

namespace priveTia.Views
{
    public partial class TestePageView : UserControl
    {
        public TestePageView()
        {
            // Builds the XAML-defined children before anything uses them.
            InitializeComponent();

        }
    }
}
