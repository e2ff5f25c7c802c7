using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Pelridex.Common.Services
{
    /// <summary>
    /// Which address fields a conversion reads.
    /// </summary>
    public enum AdrFieldOption
    {
        /// <summary>
        /// The full address (Address) stands alone; the separate parts are read only when it is
        /// empty.
        /// </summary>
        IgnoreOtherFields
    }

    /// <summary>
    /// Shows an address on Google Maps and converts it between one-line and multi-line forms.
    /// The address is given whole (Address), in parts (Block, Street, City, Region, Postcode,
    /// Nation) or as coordinates (Geo).
    /// </summary>
    public class GoogleMaps
    {
        public GoogleMaps()
        {
            GoogleBaseURL = "http://maps.google.com/?hl=en&q=";
        }

        /// <summary>
        /// The map address that the URL-escaped address is appended to.
        /// </summary>
        public string GoogleBaseURL { get; set; }

        /// <summary>
        /// Comma-separated road types, e.g. "road,rd,street,st"; Angular breaks the line after the
        /// road type that ends the street.
        /// </summary>
        public string RoadTypes { get; set; }

        /// <summary>
        /// Stand in for the city, region and nation parts that are empty when the map is looked up.
        /// </summary>
        public string DefaultCity { get; set; }
        public string DefaultRegion { get; set; }
        public string DefaultNation { get; set; }

        public string Block { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string Postcode { get; set; }
        public string Nation { get; set; }
        public string Address { get; set; }
        public string Geo { get; set; }

        /// <summary>
        /// The kind of the address last given: the full address decides when there is one, else
        /// the parts make a multi-line address, else Geo is used.
        /// </summary>
        public AddressType AddressType
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Address))
                {
                    return Address.Trim().IndexOf('\n') >= 0 ? AddressType.IsMultiLine : AddressType.IsSingleLine;
                }
                return PartLines(City, Region, Nation).Count > 0 ? AddressType.IsMultiLine : AddressType.IsGeo;
            }
        }

        /// <summary>
        /// What the map is looked up for.
        /// </summary>
        public string Hint
        {
            get
            {
                switch (AddressType)
                {
                    case AddressType.IsGeo:
                        // vCard gives "latitude;longitude".
                        return (Geo ?? "").Trim().Replace(';', ',');
                    case AddressType.IsSingleLine:
                        return Address.Trim();
                    default:
                        return string.Join(", ", string.IsNullOrWhiteSpace(Address)
                            ? PartLines(Or(City, DefaultCity), Or(Region, DefaultRegion), Or(Nation, DefaultNation))
                            : Lines(AdrFieldOption.IgnoreOtherFields));
                }
            }
        }

        /// <summary>
        /// A one-line address set out in lines: a line ends at each comma and after the road type
        /// that ends the street, so "12 High St Springfield, 4000" gives "12 High St",
        /// "Springfield" and "4000".
        /// </summary>
        public string Angular
        {
            get
            {
                Regex street = null;
                if (!string.IsNullOrWhiteSpace(RoadTypes))
                {
                    IEnumerable<string> types = RoadTypes.Split(',').Select(t => t.Trim()).Where(t => t.Length > 0);
                    street = new Regex(@"^.*\b(" + string.Join("|", types.Select(Regex.Escape)) + @")\b\.?", RegexOptions.IgnoreCase);
                }
                List<string> lines = new List<string>();
                foreach (string piece in (Address ?? "").Split(','))
                {
                    string rest = piece.Trim();
                    Match match = street == null ? Match.Empty : street.Match(rest);
                    if (match.Success)
                    {
                        lines.Add(match.Value);
                        rest = rest.Substring(match.Length).Trim();
                    }
                    if (rest.Length > 0)
                    {
                        lines.Add(rest);
                    }
                }
                return string.Join(Environment.NewLine, lines);
            }
        }

        public string ConvertToMultiLine(AdrFieldOption option)
        {
            return string.Join(Environment.NewLine, Lines(option));
        }

        public string ConvertToSingleLine(AdrFieldOption option, string separator)
        {
            return string.Join(separator, Lines(option));
        }

        /// <summary>
        /// Opens the map of the address in the web browser.
        /// </summary>
        public void GetMap()
        {
            WebAccess.OpenUrl(GoogleBaseURL + Uri.EscapeDataString(Hint));
        }

        List<string> Lines(AdrFieldOption option)
        {
            if (string.IsNullOrWhiteSpace(Address))
            {
                return PartLines(City, Region, Nation);
            }
            return Address.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
        }

        /// <summary>
        /// Block, street, "city region postcode" and nation, leaving out the empty ones.
        /// </summary>
        List<string> PartLines(string city, string region, string nation)
        {
            string town = string.Join(" ", new[] { city, region, Postcode }.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()));
            return new[] { Block, Street, town, nation }.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()).ToList();
        }

        static string Or(string part, string defaultPart)
        {
            return string.IsNullOrWhiteSpace(part) ? defaultPart : part;
        }
    }
}
