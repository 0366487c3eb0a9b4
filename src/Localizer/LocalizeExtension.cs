/*
 * Supplies a XAML markup value as a one-way binding to the indexer of Localizer.Instance, keyed by
 * Key, optionally prefixed by Context.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace priveTia.Localizer
{
    public class LocalizeExtension : Avalonia.Markup.Xaml.MarkupExtension
    {
        public LocalizeExtension(string key)
        {
            Key = key;
        }

        public string Key { get; set; }
        public string? Context { get; set; }
        
        /// <summary>
        /// Keeps Localizer's public properties from being trimmed, because the binding reaches the
        /// indexer by reflection.
        /// </summary>
        [DynamicDependency(DynamicallyAccessedMemberTypes.PublicProperties, typeof(Localizer))]
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var path = Key;

            if (!string.IsNullOrWhiteSpace(Context))
            {
                // Example: Context "Menu" with Key "Open" gives "Menu/Open"; a blank Context
                // leaves just "Open".
                path = Context + "/" + Key;
            }
            
            var binding = new Avalonia.Markup.Xaml.MarkupExtensions.ReflectionBindingExtension($"[{path}]")
            {
                Mode = Avalonia.Data.BindingMode.OneWay,
                Source = Localizer.Instance
            };

            return binding.ProvideValue(serviceProvider);
        }
    }
}
