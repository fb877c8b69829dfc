/*
 * Appends error reports to a text log and supplies the running program's version for them.
 * SaveExceptions writes to Exceptions.txt inside a folder that is created on first use. Each entry
 * starts with the full build number from VersionCheck, so the first log write also triggers
 * VersionCheck's static setup. VersionCheck reads the entry assembly's version once and formats it
 * in four ways.
 */
using System;
using System.IO;
using System.Reflection;

namespace DrabeNia.Shared.Infrastructure
{

    #region Class SaveExceptions :
    public class SaveExceptions
    {
        #region Global
        /// <summary>
        /// Default log folder; a value assigned through the property is created on the next read,
        /// not on assignment.
        /// </summary>
        private static string saveExceptionPath = @"C:\DrabeNia";
        public static string SaveExceptionPath
        {
            get
            {
                // Checked on every read, so the folder is recreated if it was removed between
                // writes.
                if (false == Directory.Exists(saveExceptionPath))
                    Directory.CreateDirectory(saveExceptionPath); 
                
                return saveExceptionPath;
            }
            set
            {
                saveExceptionPath = value; 
            }
        }

        #endregion

        #region Implementaion
        public static void SaveToLog(Exception ex, string place = "")
        {
            
            string path = Path.Combine(SaveExceptionPath, "Exceptions.txt");
            // Append mode creates Exceptions.txt when it is missing and otherwise adds to its end;
            // the writer is closed after each entry.
            using (StreamWriter writer = new StreamWriter(path, true))
            {
                writer.WriteLine(VersionCheck.GetFullBuild);
                // Writes an empty line when no place is given, so the entry layout stays the same.
                writer.WriteLine(place); 
                writer.WriteLine("Message :" + ex.Message + "<br/>" + Environment.NewLine +
                    "StackTrace :" + ex.StackTrace + Environment.NewLine +
                    "Date :" + DateTime.Now.ToString());
                writer.WriteLine(Environment.NewLine + "-----------------------------------------------------------------------------" + Environment.NewLine);
            } 
        }

        public static void SaveToLog(string errorText)
        {

            string path = Path.Combine(SaveExceptionPath, "Exceptions.txt");
            using (StreamWriter writer = new StreamWriter(path, true))
            {
                writer.WriteLine(VersionCheck.GetFullBuild);
                // Same entry layout as the overload above, but with no place line and no stack
                // trace.
                writer.WriteLine("Message :" + errorText + Environment.NewLine +
                    "Date :" + DateTime.Now.ToString());
                writer.WriteLine(Environment.NewLine + "-----------------------------------------------------------------------------" + Environment.NewLine);
            } 
        }

        #endregion
    } 
    #endregion


    #region Class VersionCheck
    public class VersionCheck 
    {
        private static Version version;  

        #region Class construction
        static VersionCheck()
        {
            // Runs once, before the first use of any VersionCheck member; every getter formats
            // this cached version.
            Assembly asm = Assembly.GetEntryAssembly();
            version = asm.GetName().Version;
            int major = version.Major;
            short majorReversion = version.MajorRevision;
            int minor = version.Minor;
            short minorReversion = version.MinorRevision;
        }
        #endregion

        #region Implementation
        public static string GetVersion
        {
            get
            {
                return string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
            }
        }

        public static string GetFullBuild
        {
            get
            {
                return string.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision);
            }
        }

        public static string GetFullRevision
        {
            get
            {
                return string.Format("{0}.{1}.{2}  Revision({3})", version.Major, version.Minor, version.Build, version.Revision);
            }
        }

        public static string GetRevision
        {
            get
            {
                return string.Format("{0}", version.Revision); 
            }
        }

        #endregion

    } 

    #endregion 
}
