/*
 * Classifies each statement entry as a document (0) or a payment (1).
 */
using DrabeNia.Core;
using DrabeNia.Services;
using DrabeNia.Shared;
using System.Windows;

namespace DrabeNia.Print.ViewModel
{
    public enum StatementItemType
    {
        Document = 0,
        Payment = 1
    }
}
