using CommunityToolkit.Mvvm.ComponentModel;

namespace priveTia.ViewModels;

public partial class ViewModelBase : ObservableObject
{
}
