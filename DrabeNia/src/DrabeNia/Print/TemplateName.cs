/*
 * Pairs a print template value with its display name, which ToString returns.
 */
namespace DrabeNia.Print
{
    public class TemplateName
    {
        public PrintTemplate Template { get; set; }
        public string Name { get; set; }
        public override string ToString()
        {
            return this.Name;
        }
    }
}
