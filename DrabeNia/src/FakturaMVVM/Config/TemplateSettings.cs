/*
 * Holds table-item font settings in a nested Template; the private helper builds one that uses
 * Arial and leaves the font size unset.
 */
using System.Windows;

namespace FakturaMVVM.Config
{
    public class TemplateSettings
    {
        public Template Template1 { get; set; }

        private Template getTemplate1()
        {
            Template t = new Template();
            t.TableItemsFontFamily = "Arial";

            return t;
        }

        public class Template
        {
            public string TableItemsFontFamily { get; set; }
            public string TableItemsFontSize { get; set; }
        }
    }
}
