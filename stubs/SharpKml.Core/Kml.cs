// Stand-in for the SharpKml.Core package, which NuGet does not serve here: only the members
// priveTia calls. KmlFile.Load reads a KML document into a tree of elements; placemarks carry
// their geometry, and a LineString its coordinates ("lon,lat[,alt]" tuples).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SharpKml.Dom;

namespace SharpKml.Dom
{
    public class Element
    {
        public List<Element> Children { get; } = new();
    }

    public class Geometry : Element
    {
    }

    public class Placemark : Element
    {
        public Geometry? Geometry { get; set; }
    }

    public class Vector
    {
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public double? Altitude { get; set; }
    }

    public class LineString : Geometry
    {
        public List<Vector> Coordinates { get; } = new();
    }
}

namespace SharpKml.Engine
{
    public class KmlFile
    {
        public Element Root { get; private set; } = new();

        public static KmlFile Load(Stream stream) => new() { Root = Read(XDocument.Load(stream).Root!) };

        private static Element Read(XElement xml)
        {
            // Only Placemark and LineString get their own types in this stub; every other tag,
            // Point and Polygon among them, becomes a plain Element, so a placemark holding a
            // point gets a null Geometry, unlike SharpKml, which parses those geometries too.
            Element element = xml.Name.LocalName switch
            {
                "Placemark" => new Placemark(),
                "LineString" => new LineString(),
                _ => new Element(),
            };
            if (element is LineString line)
                line.Coordinates.AddRange(ReadCoordinates(xml.Elements().FirstOrDefault(e => e.Name.LocalName == "coordinates")?.Value));
            foreach (var child in xml.Elements())
                element.Children.Add(Read(child));
            if (element is Placemark placemark)
                placemark.Geometry = placemark.Children.OfType<Geometry>().FirstOrDefault();
            return element;
        }

        private static IEnumerable<Vector> ReadCoordinates(string? text)
        {
            foreach (var tuple in (text ?? "").Split((char[]?)null, System.StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = tuple.Split(',').Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                yield return new Vector { Longitude = parts[0], Latitude = parts[1], Altitude = parts.Length > 2 ? parts[2] : null };
            }
        }
    }

    public static class ElementExtensions
    {
        /// <summary>The element and every element below it, depth first.</summary>
        public static IEnumerable<Element> Flatten(this Element element) =>
            new[] { element }.Concat(element.Children.SelectMany(Flatten));
    }
}
