/*
 * Holds one labelled amount for a print template, flagged when it is a total.
 */
namespace DrabeNia.Print
{
    public class PrintTemplateSummaryItem
    {
        public int Id { get; set; }
        public bool IsTotal { get; set; }
        public string Name { get; set; }
        public decimal Amount { get; set; }
        public string AmountFormat { get; set; }
    }
}
