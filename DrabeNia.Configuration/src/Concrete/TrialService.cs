/*
 * Computes how many days of the 30-day trial remain and records whether the application may run.
 * It tracks a start point as the earliest of three dates: a value in a serialized file under the
 * application path, a value in user settings, and the creation or last-write time of the oldest
 * file in the app-data folder. That earliest date is held in a static field shared by all
 * instances, and ActualizePoints pulls both stored values back to it. The constructor must run
 * first to seed the point, and CalculateTrial then refines it and decides CanRun.
 */
using DrabeNia.Configuration.Abstract;
using DrabeNia.Configuration.Properties;
using DrabeNia.Shared.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DrabeNia.Configuration.Concrete
{
    public class TrialService : ITrialService
    {
        private IPaths paths;
        /// <summary>
        /// canRun starts true and is only cleared by CalculateTrial or SetCanRun.
        /// </summary>
        private bool canRun = true;
        private FakeClass fakeClass;

        /// <summary>
        /// times is filled only in the constructor, to pick the earlier of the file value and the
        /// settings value.
        /// </summary>
        private List<DateTime> times;

        /// <summary>
        /// point is static, so every TrialService instance reads and updates the same start date.
        /// </summary>
        private static DateTime point;

        public TrialService(IPaths paths)
        {
            this.paths = paths;
            times = new List<DateTime>();
            // Reading Fake here may create the file with today's date if it does not exist yet.
            times.Add(DateTime.FromBinary(Fake.Point));
            // A settings value of 0 means none has been stored, so today is used. The value is
            // assigned to Settings.Default, and nothing here calls Settings.Default.Save().
            if (Properties.Settings.Default.Point == 0)
                Properties.Settings.Default.Point = DateTime.Today.ToBinary();
            times.Add(DateTime.FromBinary(Properties.Settings.Default.Point));
            // Picks the earlier of the two dates by calendar day. For example, a file value of 3
            // March and a settings value of 10 March gives 3 March.
            point = times.OrderBy(s => s.Date).First();
        }

        public bool CanRun
        {
            get { return canRun; }
        }

        /// <summary>
        /// The setter only moves the point earlier; a later value is ignored.
        /// </summary>
        public DateTime Piont
        {
            get { return point; }
            set
            {
                if (point > value)
                {
                    point = value;
                }
            }
        }

        public FakeClass Fake
        {
            get
            {
                // Loaded lazily, once per instance.
                if(fakeClass == null)
                {
                    if (!paths.FileExistInAppPath(paths.TrialFakeClassName))
                    {
                        // With no file, a new record dated today is created and written at once.
                        // savePoint reads Fake again, but fakeClass is already set, so the getter
                        // does not recurse.
                        fakeClass = new FakeClass();
                        fakeClass.Point = DateTime.Today.ToBinary();
                        savePoint();
                    }
                    else
                    {
                        try
                        {
                            fakeClass = Serialization.Deserialize<FakeClass>(paths.TrialFakeClassPath);
                        }
                        catch (Exception ex)
                        {
                            // If deserializing fails, the error is logged and an empty record is
                            // used, whose Point of 0 decodes to the earliest DateTime. That record
                            // is not written back here.
                            SaveExceptions.SaveToLog($"Error caber.cfg file. Path: {paths.TrialFakeClassPath}. Message: {ex.Message}");
                            fakeClass = new FakeClass();
                        }
                    }
                }
                return fakeClass;
            }
            set
            {
                // Assigning a record replaces it and writes it to disk immediately.
                fakeClass = value;
                savePoint();
            }
        }

        /// <summary>
        /// Moves both stored dates back to point if either is later, so both sources agree on the
        /// earliest start. It changes the Fake object in place and does not call savePoint.
        /// </summary>
        void ActualizePoints()
        {
            if (DateTime.FromBinary(Fake.Point) > point)
                Fake.Point = point.ToBinary();
            if (DateTime.FromBinary(Properties.Settings.Default.Point) > point)
                Properties.Settings.Default.Point = point.ToBinary();
        }

        public int CalculateTrial() //minusy oznaczają wygaśnięcie testu
        {
            const int trialDays = 30; //dni trialowe
            int trial = 0;

            try
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Properties.Settings.Default.AppDataFolder);
                var appDataFolder = new DirectoryInfo(folder);

                // Both dates come from the same file, the one created earliest. A file whose
                // creation time is later than its last-write time has its last-write time used
                // instead. If the folder is empty, FirstOrDefault returns null and the resulting
                // exception is caught below.
                var firstofall = appDataFolder.GetFiles().OrderBy(p => p.CreationTime).FirstOrDefault().CreationTime;
                var lastofall = appDataFolder.GetFiles().OrderBy(p => p.CreationTime).FirstOrDefault().LastWriteTime;

                if (firstofall > lastofall)
                    firstofall = lastofall;

                // The point only ever moves earlier here, matching the rule in the Piont setter.
                point = firstofall < point ? firstofall : point;
                ActualizePoints();
                // diff is negative for a past start, and Days truncates toward zero. A start 10
                // days and 5 hours ago gives Days of -10, so x is 10 and trial is 30 - 10 = 20.
                TimeSpan diff = point.Subtract(DateTime.Now);
                int x = int.Parse((-1 * diff.Days).ToString());
                trial = trialDays - x;
            }
            catch
            {
                // Any failure, such as a missing folder, is treated as 0 days left, which blocks
                // running.
                trial = 0;
            }
            // More than 30 days left means the start point lies in the future, so the result is
            // forced to -31. On day 30 or later, trial is 0 or less and canRun becomes false.
            if (trial > 30) trial = -31;
            if (trial <= 0) canRun = false;
            return trial;
        }

        public void SetCanRun(bool value)
        {
            canRun = value;
        }

        /// <summary>
        /// FakeClass is the serialized record: Point holds a DateTime in ToBinary form, and
        /// MyProperty carries a fixed default string.
        /// </summary>
        public class FakeClass
        {
            public long Point { get; set; }
            public string MyProperty { get; set; } = "fweqjmqwo;ifmfqowifj;mxcp3r29p38z,pz23,z328,z3r2jrrruii";
        }

        /// <summary>
        /// Writes the current Fake record to TrialFakeClassPath, creating or loading it first
        /// through the Fake getter if needed.
        /// </summary>
        public void savePoint()
        {
            Serialization.Serialize(paths.TrialFakeClassPath, Fake);
        }
    }
}
