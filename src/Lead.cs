/*
 * The rows of a run: a target page to visit, the lead found on it, and a log entry.
 */
using System;

namespace Obsalin
{
    /// <summary>
    /// One page still to visit. A session keeps the pages not yet reached in Targets and saves
    /// them, so a stopped run still has them.
    /// </summary>
    public class LeadTarget
    {
        public string url { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// The result grid shows only Name, Phone, Address, City, State and Url.
    /// </summary>
    public class Lead
    {
        public string Url { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string Country { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string ExtId { get; set; }
        public string Category { get; set; }
        public string Phone { get; set; }
        public string Photo { get; set; }
        public string Postal { get; set; }
        public int Progres { get; set; }
    }

    public class Log
    {
        public DateTime Time { get; set; }
        /// <summary>
        /// Not a log grid column; it appears only in the program's output, for entries added with
        /// addToDebug.
        /// </summary>
        public string Tool { get; set; }
        public string Category { get; set; }
        public string Message { get; set; }
    }
}
