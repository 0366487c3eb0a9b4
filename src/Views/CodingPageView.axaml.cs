using Avalonia.Controls;

namespace priveTia.Views
{
    public partial class CodingPageView : UserControl
    {
        public CodingPageView()
        {
            InitializeComponent();
        }
    }
}
