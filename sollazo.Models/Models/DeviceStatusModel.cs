/*
 * Holds a device settings snapshot: limit and nominal values as strings, resistance figures paired
 * with a byte unit, and the remaining switches as raw bytes.
 */
namespace sollazo.Models.Models
{
    public class DeviceStatusModel
    {
        public string ResistanceMax { get; set; }
        public byte ResistanceMaxUnit { get; set; }
        public string ResistanceMin { get; set; }
        public byte ResistanceMinUnit { get; set; }
        /// <summary>
        /// Percentage limits have no unit byte, unlike the resistance limits and the nominal value.
        /// </summary>
        public string PercentageMax { get; set; }
        public string PercentageMin { get; set; }
        public string Norminal { get; set; }
        public byte NorminalUnit { get; set; }
        public byte Clear { get; set; }
        public byte Fenxuan { get; set; }
        public byte XunXiang { get; set; }
        public byte Display { get; set; }
        public byte Speed { get; set; }
        public byte Way { get; set; }
        public byte Trigger { get; set; }

    }
}
