// Stand-in for the Mapsui.Avalonia package (assembly Mapsui.UI.Avalonia), which NuGet does not
// serve beside Avalonia 12: a plain control that holds the Map it is given. It renders no map and
// downloads no tiles; it shows how many layers the map has, again whenever they change.
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Mapsui.Layers;

namespace Mapsui.UI.Avalonia
{
    public class MapControl : ContentControl
    {
        public static readonly StyledProperty<Map?> MapProperty =
            AvaloniaProperty.Register<MapControl, Map?>(nameof(Map));

        public Map? Map
        {
            get => GetValue(MapProperty);
            set => SetValue(MapProperty, value);
        }

        public MapControl()
        {
            HorizontalContentAlignment = HorizontalAlignment.Center;
            VerticalContentAlignment = VerticalAlignment.Center;
        }

        /// <summary>Shows the map's current layers again.</summary>
        public void Refresh() => Content = Map is null ? null : $"Map: {Map.Layers.Count} layers";

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == MapProperty)
            {
                if (change.OldValue is Map old)
                    old.Layers.Changed -= OnLayersChanged;
                if (Map is not null)
                    Map.Layers.Changed += OnLayersChanged;
                Refresh();
            }
        }

        private void OnLayersChanged(object sender, LayerCollectionChangedEventArgs args) => Refresh();
    }
}
