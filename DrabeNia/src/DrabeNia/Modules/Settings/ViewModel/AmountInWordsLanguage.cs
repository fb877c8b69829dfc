namespace DrabeNia.Modules.Settings.ViewModel
{
    /// <summary>
    /// A class that store a custom language description for amount in words
    /// </summary>
    public class AmountInWordsLanguage
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public string Currency { get; set; }
        public string Denomination { get; set; }
        public string DenominationDecimal { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
