/*
 * Wraps the string data returned by Read and passed to Write.
 */
namespace RFID.IO.Zebra
{
    public class TagContent
    {
        public string Content { get; set; }
    }
}
