/*
 * Declares a generic import, export, template saving, and loading a list from a path.
 */
using System.Collections.Generic;

namespace DrabeNia.ImportExport
{
    public interface IExportImport<T> where T : class
    {
        bool Import(List<T> list);

        void Export();

        void SaveTemplate();

        List<T> Load(string path);
    }
}
