using FakturaMVVM.Model;
using System;

namespace FakturaMVVM.Interfaces
{
    /// <summary>
    /// Defines an object that can filter documents.
    /// </summary>
    public interface IFilter
    {
        /// <summary>
        /// Date that's the lower boundary for the filter.
        /// </summary>
        DateTime? DateFrom { get; set; }

        /// <summary>
        /// Date that's the upper boundary for the filter.
        /// </summary>
        DateTime? DateTo { get; set; }

        /// <summary>
        /// A customer whom's documents will be shown. 
        /// Null value means all customers are shown.
        /// </summary>
        Contractor Customer { get; set; }
    }
}
