/*
 * Declares an optional date range and a contractor, which the report and statement filters both
 * extend.
 */
using DrabeNia.Data.Model;
using System;

namespace DrabeNia.Abstract
{
    public interface IFilter
    {
        DateTime? DateFrom { get; set; }

        DateTime? DateTo { get; set; }
        
        CustomerModel Contractor { get; set; }
    }
}
