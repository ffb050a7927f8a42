/*
 * Describes one image entry: two identifiers, a height and a url, with id held as a long.
 */
namespace Obsalin
{
    public class OlxUserImages
    {
        public string external_id { get; set; }
        public int height { get; set; }
        public long id { get; set; }
        public string url { get; set; }
    }
}
