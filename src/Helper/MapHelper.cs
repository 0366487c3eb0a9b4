/*
 * Builds Mapsui layers and styles for drawing points and line strings on a map. The point layers
 * hold a single PointFeature in a MemoryProvider. CreateFeatureWithDefaultStyle attaches a label
 * style from CreateErrorLabelStyle to each feature, so the label belongs to the point rather than
 * the layer. The line-string layers wrap one NetTopologySuite geometry in a GeometryFeature and
 * take an optional style, such as one of the three colored line styles defined here.
 */
using Mapsui;
using Mapsui.Layers;
using Mapsui.Nts;
using Mapsui.Providers;
using Mapsui.Styles;
using Mapsui.Styles.Thematics;
using NetTopologySuite.Geometries;
using System.Collections.Generic;

namespace priveTia.Helper
{
    public static class MapHelper
    {
        public static ILayer CreatePointLayer(MPoint point)
        {

            // Both the constructor argument and Name set the layer's name to "Point".
            var layer = new Layer("Point")
            {
                DataSource = new MemoryProvider(new PointFeature(point)),
                Style = ImageStyles.CreatePinStyle(null, null, 0.7),
                Name = "Point"
            };

            return layer;
        }

        public static ILayer CreateErrorLabelLayer(MPoint point)
        {

            var layer = new Layer("Point")
            {
                DataSource = new MemoryProvider(new PointFeature(point)),
                Style = new ThemeStyle(f =>
                {
                    var style = new SymbolStyle
                    {
                        Fill = new Mapsui.Styles.Brush(Color.FromArgb(0, 0, 0, 0))
                    };

                    return style;
                }),
                Name = "Point"
            };

            return layer;
        }


        public static LabelStyle CreateErrorLabelStyle()
        {

            // The text is fixed and does not come from any feature. Collision detection is off, so
            // overlapping labels at repeated coordinates are all drawn, and NoWrap keeps each
            // label on one line.
            return new LabelStyle
            {
                Font = new Font
                {
                    FontFamily = "Verdana",
                    Size = 12
                },
                Offset = new Offset
                {
                    X = 0,
                    Y = 0
                },
                CollisionDetection = false,
                ForeColor = Color.Black,
                BackColor = new Brush { Color = Color.White },
                HorizontalAlignment = LabelStyle.HorizontalAlignmentEnum.Center,
                VerticalAlignment = LabelStyle.VerticalAlignmentEnum.Center,
                MaxWidth = 0,
                LineHeight = 1,
                WordWrap = LabelStyle.LineBreakMode.NoWrap,
                BorderColor = Color.Transparent,
                BorderThickness = 1,
                Text = "Coordenadas Repetidas",
                CornerRounding = 6
            };

        }


        /// <summary>
        /// Each point gets its own PointFeature and its own LabelStyle instance; an empty array
        /// gives a layer with no features.
        /// </summary>
        public static ILayer CreateFeatureWithDefaultStyle(MPoint[] points)
        {
            var features = new List< IFeature>();
            foreach(MPoint point in points)
            {
                var f = new PointFeature(point);      
                f.Styles.Add(CreateErrorLabelStyle());
                features.Add(f);
            }
            
            return new MemoryLayer
            {
                Name = "ErrorPoints",
                Features = features
            };
        }

        public static ILayer CreateLineStringLayer(Coordinate[] points, IStyle? style = null)
        {
            // NetTopologySuite rejects a LineString with exactly one coordinate, so points needs
            // zero or at least two entries.
            var l = new LineString(points);
            return new MemoryLayer
            {
                Name = "LineStringLayer",
                Features = new[] { new GeometryFeature {Geometry = l} },
                Style = style
            };
        }

        public static ILayer CreateLineStringLayer(LineString linestring, IStyle? style = null)
        {
            return new MemoryLayer
            {
                Name = "LineStringLayer",
                Features = new[] { new GeometryFeature { Geometry = linestring } },
                Style = style
            };
        }

        public static IStyle CreateLineStringStyle()
        {
            // Opaque blue line, 4 pixels wide; Fill and Outline are null, so only the line itself
            // is drawn.
            return new VectorStyle
            {
                Fill = null,
                Outline = null,
                Line = { Color = new Color(15, 15, 190, 255), Width = 4 }
            };
        }

        public static IStyle CreateLineStringErrorStyle()
        {
            // Same as CreateLineStringStyle, but opaque red.
            return new VectorStyle
            {
                Fill = null,
                Outline = null,
                Line = { Color = new Color(220, 10, 10, 255), Width = 4 }
            };
        }

        public static IStyle CreateLineStringInterpolatedStyle()
        {
            // Green with alpha 220 of 255, so it is slightly see-through where it overlaps other
            // lines.
            return new VectorStyle
            {
                Fill = null,
                Outline = null,
                Line = { Color = new Color(10, 220, 10, 220), Width = 4 }
            };
        }

        static IStyle CreateStyle()
        {
            
            // The theme function ignores the feature and returns a new symbol from CreateSymbol on
            // every call.
            return new ThemeStyle(f =>
            {
                return CreateSymbol();
            });
        }

        static SymbolStyle CreateSymbol()
        {
            // Blue fill with alpha 150 of 255, which makes it semi-transparent.
            var style = new SymbolStyle
            {
                Fill = new Mapsui.Styles.Brush(new Mapsui.Styles.Color(15, 80, 150, 150))
            };

            return style;
        }
    }
}
