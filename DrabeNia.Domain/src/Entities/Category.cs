using System;

namespace DrabeNia.Domain.Entities
{
    /// <summary>
    /// Product Category
    /// </summary>
    public class Category
    {
        #region Properties
        /// <summary>
        /// identyfikator kategorii produktu
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Nazwa kategorii
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// short name
        /// </summary>
        public string ShortName { get; set; }
        #region Type Porperties

        /// <summary>
        /// Product Type 
        /// </summary>
        public int TypeID { get; set; }

        /// <summary>
        /// Put Type value and return enumeration ProductType
        /// </summary>
        public CategoryType Type
        {
            // TypeID 2 maps to Customer; 1 and any other value fall back to Product, so this never
            // throws.
            get
            {
                if (TypeID == 1)
                    return CategoryType.Product;
                else if (TypeID == 2)
                    return CategoryType.Customer;
                else
                    return CategoryType.Product;
            }
        }
        #endregion

        #endregion

    }
}
