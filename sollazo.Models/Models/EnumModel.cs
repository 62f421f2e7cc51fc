/*
 * Pairs an integer value with a text label.
 */
namespace sollazo.Models.Models
{
    public class EnumModel
    {
        public int Value { get; set; }
        public string Text { get; set; }
    }
}
