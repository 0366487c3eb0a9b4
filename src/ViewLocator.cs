using System;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using priveTia.ViewModels;

namespace priveTia
{
    /// <summary>
    /// Builds the view of a page view model by name: priveTia.ViewModels.XxxViewModel is shown by
    /// priveTia.Views.XxxView.
    /// </summary>
    public class ViewLocator : IDataTemplate
    {
        public Control Build(object data)
        {
            var name = data.GetType().FullName!.Replace("ViewModel", "View");
            var type = Type.GetType(name);
            return type != null ? (Control)Activator.CreateInstance(type)! : new TextBlock { Text = "Not Found: " + name };
        }

        public bool Match(object data) => data is ViewModelBase;
    }
}
