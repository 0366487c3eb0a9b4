/*
 * Only loads the control's XAML layout when constructed.
 */
using Avalonia.Controls;

namespace priveTia.Views
{
    public partial class MainPageView : UserControl
    {
        public MainPageView()
        {
            InitializeComponent();
        }
    }
}
