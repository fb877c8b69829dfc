/*
 * Tracks the trial period and registration state through one lazily created instance. The trial
 * start is the earliest of three dates: a point serialized to a file in the application folder, a
 * point in the user settings, and the oldest file time in the application data folder.
 * CalculateTrial moves the shared point to the earliest of these and writes it back into both
 * stores, then counts the days left out of 30. CheckTrialVersion uses that count to let the
 * program run, show reminders or offer registration, and registered copies skip the count.
 */
using FakturaMVVM.Infrastructure;
using FakturaMVVM.Model;
using FakturaMVVM.Properties;
using FakturaMVVM.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FakturaMVVM
{
    public class TrialSingleton
    {
        List<DateTime> times;

        private static TrialSingleton instance;

        public static TrialSingleton Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TrialSingleton();
                } 
                return instance;
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this path is set before the
        /// constructor reads Fake.
        /// </summary>
        private string path = Path.Combine(Configuration.AppPath, "caber.cfg");

        private bool canRun = true;

        public bool CanRun
        {
            get { return canRun; }
        }

        bool? isRegistered = null;
        public bool IsRegistered
        {
            get
            {
                if(!isRegistered.HasValue)
                {
                    // Checked once and cached; SetRegistered replaces the cached value without
                    // asking Register again.
                    isRegistered = Register.checkIfRegistered();
                }
                return isRegistered.Value;
            }
        }


        /// <summary>
        /// Static and shared by every access: the earliest trial start found so far.
        /// </summary>
        static DateTime point;

        List<string> BlackList = new List<string>
        {        
        "546D-BD40-3307",
        "F337-4692-1883",
        "0BEA-06A5-F586" 
        };

        public DateTime Piont
        {
            get
            {
                return point;
            }
            set
            {
                // Only moves the point earlier. Example: with a point 10 days back, a value 5 days
                // back is ignored and one 12 days back is taken.
                if (point > value)
                {
                    point = value;
                }
            }
        }

        FakeClass fakeClass = null;
        public FakeClass Fake
        {
            get
            {
                if (fakeClass == null)
                {
                    if (!File.Exists(path))
                    {
                        // fakeClass is assigned before savePoint runs, because savePoint reads
                        // Fake and would otherwise enter this branch again.
                        fakeClass = new FakeClass();
                        fakeClass.Point = DateTime.Today.ToBinary();
                        savePoint();
                    }
                    else
                    {
                        fakeClass = Serialization.Deserialize<FakeClass>(path);
                    }
                }
                return fakeClass;
            }

            set
            {
                fakeClass = value;
                savePoint();
            }
        }

        public class FakeClass
        {
            public long Point { get; set; }

            /// <summary>
            /// Stored in the file next to Point.
            /// </summary>
            public string MyProperty { get; set; } = "fweqjmqwo;ifmfqowifj;mxcp3r29p38z,pz23,z328,z3r2jrrruii";
        }

        private TrialSingleton()
        {
            times = new List<DateTime>();
            // A Settings.Default.Point of 0 means no date is stored yet, so today is written there
            // first.
            times.Add(DateTime.FromBinary(Fake.Point));
            if (Settings.Default.Point == 0)
            {
                Settings.Default.Point = DateTime.Today.ToBinary();
            }
            times.Add(DateTime.FromBinary(Settings.Default.Point));

            // Takes whichever stored date falls on the earlier day.
            point = times.OrderBy(s => s.Date).First();
        }

        void ActualizePoints()
        {
            // Lowers any stored point that is later than the shared point, so both stores keep the
            // earliest date.
            if (DateTime.FromBinary(Fake.Point) > point)
            {
                Fake.Point = point.ToBinary();
            }
            if (DateTime.FromBinary(Settings.Default.Point) > point)
            {
                Settings.Default.Point = point.ToBinary();
            }
        }

        /// <summary>
        /// cehck if tial still healthy
        /// </summary>
        public bool CheckTrialVersion()
        {
            if (IsRegistered)
            {
                return true;
            }

            int days = CalculateTrial();
            // At fewer than 1 day left it offers registration and then returns CanRun. If the user
            // declines, it returns false.
            if (days < 1)
            {
                if (Messages.ShowQuestionMessage(ResourcesTrial.Sorry_you_can_not_longer_use_DrabeNia_Do_you_want_to_register))
                {
                    RegisterView registerWindow = new RegisterView();
                    registerWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                    registerWindow.ShowDialog();
                    if (instance.CanRun)
                    {
                        return true;
                    }
                }
                return false;
            }

            string message = string.Format("{0} {1} {2}.", ResourcesTrial.Trial_Version_Will_Expired_For, days, Resources.Days);
            // Reminders appear only with exactly 15 or 10 days left, or 5 days or fewer.
            if (days == 15 || days == 10 || (days <= 5 && days >= 0))
            {
                Messages.ShowInformationMessage(message);
            }
            return true;
        }

        /// <summary>
        /// Calaculate Trail. 
        /// 30 Days of trail.
        /// Day 0 to Day 30 is workinhg.
        /// Day 31 Trial expired.
        /// return number of Trail Days
        /// </summary>
        /// <returns>Days of Trail</returns>
        public int CalculateTrial()
        {
            int numberOfDays = 30;
            int trailDays = 0;
           
                try
                {
                    DirectoryInfo dinfo = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Settings.Default.AppDataFolder ));
                    // Both times come from the file created earliest in the folder, and the
                    // earlier of its creation and last-write time is used.
                    DateTime lastAccess = dinfo.GetFiles().OrderBy(p => p.CreationTime).FirstOrDefault().CreationTime;
                    DateTime lastWrite = dinfo.GetFiles().OrderBy(p => p.CreationTime).FirstOrDefault().LastWriteTime;
                    // for check fake points time
                    if (lastAccess > lastWrite)
                    {
                        lastAccess = lastWrite;
                    }

                    point = lastAccess < point ? lastAccess : point;
                    ActualizePoints();
                    // Example: with the point 10 days back, td.Days is -10, so 10 days have passed
                    // and 20 remain. With the point set to today, td is only a few hours negative,
                    // Days is 0, and 30 remain.
                    TimeSpan td = point.Subtract(DateTime.Now);
                    int passedDays = int.Parse(((-1) * td.Days).ToString());
                    trailDays = numberOfDays - passedDays;
                }
                catch
                {
                    // Any failure, such as a folder with no files, counts as no days left.
                    trailDays = 0;
                }
                     
            
            if (trailDays > 30)
            {
                // More than 30 days left means the point lies after now. Example: a point two days
                // ahead at 10:00 gives td.Days 1 and 31 days left, which becomes -31.
                trailDays = -31;
            }
            if (trailDays <= 0)
            {
                // canRun is only ever set to false here, after 0 or fewer days.
                canRun = false;
            }
            return trailDays;
        }

        public void SetRegistered(bool value)
        {
            isRegistered = value; 
        }

        public void savePoint()
        {
            // Writes the current FakeClass to the file; the Fake setter calls this after each
            // assignment.
            Serialization.Serialize<FakeClass>(path, Fake);
        }

        public bool IsOnBlackList()
        {
            // True when the registered serial equals any entry in the list.
            if (BlackList.Where(s=> s == Register.Serial).Any())
            {
                return true;
            }
            return false;
        }
    }
}
