using System;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data.Model;
using DrabeNia.Domain.XmlRepository;
using DrabeNia.Modules.Settings;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Modules.Reports.ViewModel;
using DrabeNia.Reports;
using Xunit;

namespace DrabeNia.Tests
{
    public class ScratchFilter : IReportsFilter
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public CustomerModel Contractor { get; set; }
        public bool DisplayProducts { get; set; }
        public bool DisplayServices { get; set; }
        public bool ShowStockLowLevel { get; set; }
        public bool DoNotShowZeroQuantity { get; set; }
        public SalesmanModel Salesperson { get; set; }
        public CategoryModel Category { get; set; }
        public ProductModel Product { get; set; }
        public GroupByReport GroupBy { get; set; }
        public bool DetailReport { get; set; }
        public bool ShowCashAccountingMethod { get; set; }
        public bool ShowProducts { get; set; }
        public bool ShowServices { get; set; }
        public bool ShowInactiveProducts { get; set; }
        public Threshold SelectedThreshold { get; set; }
    }

    public class ScratchTests
    {
        static void Probe() { System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(DrabeNia.Print.ViewModel.StatementTemplateViewModel)); System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(DrabeNia.Print.ViewModel.PrintSaleTemplateViewModel)); System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(DrabeNia.Print.ViewModel.PrintPurchaseTemplateViewModel)); Console.WriteLine("STATEMENT LOADED"); }
        [Fact]
        public void Scratch()
        {
            TestAppData.NewCompany();
            var repository = new XmlRepositories(TestAppData.Paths, TestAppData.Crypto());
            var settings = new SettingsFactory();
            var text = new DocumentText(settings.Configuration, settings.DocumentSettings);
            var report = (DailyReport)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(DailyReport));
            foreach (var (n, v) in new (string, object)[] { ("_repository", repository), ("settings", settings), ("documentText", text) })
                typeof(ReportBase).GetField(n, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(report, v);
            var filter = new ScratchFilter();
            typeof(ReportBase).GetField("filter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(report, filter);
            report.Progress = _ => { };
            Assert.Empty(report.BaseTotals);
            try { Probe(); } catch (Exception e) { Console.WriteLine("STATEMENT: " + e.GetType() + e.Message); }
            typeof(DailyReport).GetMethod("ReportQuerry", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(report, null);
        }
    }
}
