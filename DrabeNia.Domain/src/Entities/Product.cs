using System;

namespace DrabeNia.Domain.Entities
{
    /// <summary>
    /// Product class
    /// </summary>
    public class Product
    {
        #region Properties

        /// <summary>
        /// identyfikator towaru
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// nazwa towaru
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// identyfikator stawki vat
        /// </summary>
        public int TaxRateID { get; set; }
        /// <summary>
        /// identyfikator kategorii
        /// </summary>
        public int? CategoryID { get; set; }
        // numer produktu
        /// <summary>
        /// индекс
        /// </summary>
        public string Index { get; set; }

        #region Type Porperties

        /// <summary>
        /// Product Type
        /// </summary>
        public int TypeID { get; set; }

        /// <summary>
        /// Put Type value and return enumeration ProductType
        /// </summary>
        public ProductType Type
        {
            get
            {
                // Unlike Category and Document, an unknown TypeID throws, so reading Type on a
                // product with TypeID 0 fails.
                if (TypeID == 1)
                    return ProductType.Product;
                else if (TypeID == 2)
                    return ProductType.Service;
                else if (TypeID == 3)
                    return ProductType.Discount;
                else if (TypeID == 4)
                    return ProductType.Shipping;
                else
                    throw new Exception("Undefinied type");
            }
        }
        #endregion

        /// <summary>
        /// единиц
        /// </summary>
        public string Units { get; set; }
        /// <summary>
        /// opis
        /// </summary>
        public string Description { get; set; }
        // cena netto
        /// <summary>
        /// цена 1
        /// </summary>
        public decimal? Price1 { get; set; }
        /// <summary>
        /// цена 2
        /// </summary>
        public decimal? Price2 { get; set; }
        /// <summary>
        /// cena 3
        /// </summary>
        public decimal? Price3 { get; set; }
        /// <summary>
        /// cena 4
        /// </summary>
        public decimal? Price4 { get; set; }
        /// <summary>
        /// Kept on the product alongside CategoryID; nothing here keeps the two in step.
        /// </summary>
        public string CategoryName { get; set; }
        /// <summary>
        /// Stock fields are nullable; null means no value was set.
        /// </summary>
        public decimal? Stock { get; set; }
        public decimal? StockLowLevel { get; set; }
        /// <summary>
        /// Nullable bool, so there are three states: on, off and not set.
        /// </summary>
        public bool? StockControl { get; set; }
        #endregion

        #region ToString

        /// <summary>
        /// переопределяет класс
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Display text for lists and combo boxes.
            return Name;
        }
        #endregion

    }
}
