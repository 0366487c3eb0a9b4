using System;
using System.Globalization;
using Avalonia.Controls;
using Avalonia.Data.Converters;

namespace priveTia.Views
{
    public partial class CodingPageView : UserControl
    {
        /// <summary>
        /// A list with nothing chosen shows index -1 and reports it back when its value is
        /// cleared; the view model keeps nothing chosen as null, which stores nothing.
        /// </summary>
        public static readonly IValueConverter NoneIsNull = new NoneIsNullConverter();

        public CodingPageView()
        {
            InitializeComponent();
        }

        private class NoneIsNullConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value ?? -1;

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value is -1 ? null : value;
        }
    }
}
