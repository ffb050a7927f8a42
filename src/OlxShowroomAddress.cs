/*
 * Holds address lines, locality, city, state, Pincode, latitude and longitude, all as plain
 * strings with no checks.
 */
namespace Obsalin
{
    public class OlxShowroomAddress
    {
        public string addressLine1 { get; set; }
        public string addressLine2 { get; set; }
        public string locality { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string Pincode { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
    }
}
