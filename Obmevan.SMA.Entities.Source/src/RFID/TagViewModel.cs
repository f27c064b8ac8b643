/*
 * View row for one tag, holding its name plus integer count and distance values.
 */
namespace Obmevan.SMA.Entities.Source.RFID
{
    public class TagViewModel
    {
        public string Name { get; set; }

        public int Count { get; set; }

        public int Distance { get; set; }
    }
}
