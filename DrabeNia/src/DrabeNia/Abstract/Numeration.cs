/*
 * Numbering contracts: a numeration offers three formats, a default format, a prefix and a
 * separator flag, and each format yields the next number for a given date.
 */
using System;

namespace DrabeNia.Abstract
{
    public interface INumeration
    {
        INumerationFormat GetFormat1();
        INumerationFormat GetFormat2();
        INumerationFormat GetFormat3();
        INumerationFormat GetDefaultFormat();
        string Prefix { get; set; }
        bool Separator { get; set; }
    }

    public interface INumerationFormat
    {
        string GetNextNumber(DateTime date);
        string FormatText { get; }
        NumerationFormat Format { get; }
    }
}
