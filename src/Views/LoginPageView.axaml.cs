/*
 * Only loads the control's XAML layout when constructed.
 */
using Avalonia.Controls;

namespace priveTia.Views
{
    public partial class LoginPageView : UserControl
    {
        public LoginPageView()
        {
            InitializeComponent();
        }
    }
}
