/*
 * Declares the common shape of a document: an id and number, the customer as both a model and an
 * id, issue, due and optional custom dates, three free-text fields, money totals, payments and a
 * paid flag. Name, IsOverdue and DocumentType are get-only, so implementations supply them and
 * callers cannot set them.
 */
using DrabeNia.Data;
using System;
using DrabeNia.Data.Model;

namespace DrabeNia.Abstract
{
    public interface IDocument
    {
        int Id { get; set; }

        decimal Balance { get; set; }

        DateTime? CustomDate { get; set; }

        CustomerModel Customer { get; set; }

        int CustomerId { get; set; }

        string CustomField1 { get; set; }

        string CustomField2 { get; set; }

        string CustomField3 { get; set; }

        DateTime DueDate { get; set; }

        bool IsOverdue { get; }

        DateTime IssueDate { get; set; }

        string Message { get; set; }

        string Name { get; }

        string Number { get; set; }

        bool Paid { get; set; }

        string PaymentMethod { get; set; }

        decimal Payments { get; set; }

        string SalesmanName { get; set; }

        decimal Total { get; set; }

        decimal TotalDue { get; set; }
       
        int TypeId { get; set; }

        DocumentType DocumentType { get; }
    }
}
