/*
 * Tracks the trial start date for the application by taking the earliest of several stored
 * timestamps. The stores are two configuration objects, the first user record and an application
 * setting. Reading the app-data files can pull that date earlier still, and the earliest value is
 * written back into every store that holds a later one. CalculateTrial turns the date into days
 * left and sets CanRun. CheckTrialVersion uses that number to show notices, offer registration or
 * shut the application down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;

using FakturaMVVM.Model;
using FakturaMVVM.Core;

using Configuration = FakturaMVVM.Configuration;
using Resources = FakturaMVVM.Properties.Resources;

namespace FakturaMVVM
{
    public class Trial
    {
        #region Variables

        /// <summary>
        /// `trial` backs the lazily created Current instance. `point` is the earliest known start
        /// date, shared by every instance because it is static.
        /// </summary>
        private static Trial trial;
        private static DateTime point;
        private static List<DateTime> times;

        private const int trialPeriod = 30;
        private bool canRun = true;

        #endregion

        public Trial()
        {
        }

        #region Properties

        public static Trial Current
        {
            get
            {
                if (trial == null)
                    trial = new Trial();

                return trial;
            }
        }

        public bool CanRun
        {
            get { return canRun; }
        }

        /// <summary>
        /// The setter only accepts values earlier than the current point, so the start date can
        /// only move backwards.
        /// </summary>
        public DateTime Piont
        {
            get { return point; }
            set
            {
                if (point > value)
                    point = value;
            }
        }

        #endregion

        /// <summary>
        /// Runs once, before first use. A stored setting of 0 means "never set", so it is seeded
        /// with today's date in the long form of `DateTime.ToBinary`. The first user from
        /// `FakturaModel.Users` must exist, otherwise First throws.
        /// </summary>
        static Trial()
        {
            times = new List<DateTime>();

            times.Add(Configuration.Settings.Point);
            times.Add(Configuration.DocumentSettings.Point);
            times.Add(FakturaModel.Users.GetUsers.First().Point);

            if (Properties.Settings.Default.Point == 0)
                Properties.Settings.Default.Point = GetTrialStratDate().ToBinary();

            times.Add(DateTime.FromBinary(Properties.Settings.Default.Point));

            // Ordering by `.Date` compares calendar days only, so among several timestamps on the
            // same day, the first one in the list wins.
            point = times.OrderBy(s => s.Date).First();
        }

        /// <summary>
        /// Writes the earliest point back into each store that holds a later date, so every store
        /// agrees on the minimum.
        /// </summary>
        private void ActualizePoints()
        {            
            if (Configuration.Settings.Point > point)
            {
                Configuration.Settings.Point = point;
            }

            if (Configuration.DocumentSettings.Point > point)
            {
                Configuration.DocumentSettings.Point = point;
            }

            if (FakturaModel.Users.GetUsers.First().Point > point)
            {
                FakturaModel.Users.GetUsers.First().Point = point;
            }

            if (DateTime.FromBinary(Properties.Settings.Default.Point) > point)
            {
                Properties.Settings.Default.Point = point.ToBinary();
            }
        }

        /// <summary>
        /// The notices depend on the days left. At 15, 10 and 1 to 5 an informational message is
        /// shown. At 0, or at 6 to 30 other than 10 and 15, nothing is shown. From -1 to -30 the
        /// user is asked to register. Below -30 the user is offered registration, and the
        /// application shuts down unless registration leaves Configuration.CanRun true.
        /// </summary>
        public void CheckTrialVersion()
        {
            int trialLeft = CalculateTrial();

            string msg = string.Format("Trial version will expired for {0} days.", trialLeft);

            if (trialLeft == 15)
            {
                TrialMessage(msg);
                return;
            }

            if (trialLeft == 10)
            {
                TrialMessage(msg);
                return;
            }

            if (trialLeft <= 5 && trialLeft > 0)
            {
                TrialMessage(msg);
                return;
            }

            if (trialLeft < 0)
            {
                if (trialLeft < (trialPeriod * -1))
                {
                    var res = MessageBox.Show(string.Format("Sorry, you can not longer use DrabeNia. Do you want register?", trialPeriod), Resources.Message, MessageBoxButton.YesNo, MessageBoxImage.Question);

                    if (res == MessageBoxResult.Yes)
                    {
                        var registration = new Views.RegisterView() { WindowStartupLocation = WindowStartupLocation.CenterScreen };
                        registration.ShowDialog();

                        if (Configuration.CanRun)
                            return;
                    }

                    Application.Current.Shutdown();
                }
                else
                    MessageBox.Show(string.Format("Please, register DrabeNia!"), Resources.Message, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        #region Private methods

        private void TrialMessage(string message)
        {
            MessageBox.Show(message, Resources.Message, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        #endregion

        /// <summary>
        /// Any exception yields 0 days left, which sets canRun to false. This includes a missing
        /// folder, or an empty folder, where FirstOrDefault returns null and the member access then
        /// throws. Nothing in this class sets canRun back to true.
        /// </summary>
        public int CalculateTrial()
        {
            int trialPeriod = 30;
            int trial = 0;

            try
            {
                var directory = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Properties.Settings.Default.AppDataFolder));

                var firstFile = directory.GetFiles().OrderBy(p => p.CreationTime).FirstOrDefault();

                var firstReg = firstFile.CreationTime;

                var firstUpdate = firstFile.LastWriteTime;

                if (firstReg > firstUpdate)
                    firstReg = firstUpdate;

                point = firstReg < point ? firstReg : point;

                ActualizePoints();
                                
                var actual = DateTime.Now;
                var test = point.Subtract(actual);

                // For a point 12 days and 3 hours ago, point minus now is -12.125 days, so Days is
                // -12. That gives res = 12 and trial = 30 - 12 = 18.
                var res = int.Parse((-1 * test.Days).ToString());

                trial = trialPeriod - res;
            }
            catch
            {
                trial = 0;
            }

            // A point in the future gives more than 30 days left. For example, a point 5 days
            // ahead gives 35. Such a value is forced to -31, which CheckTrialVersion treats as
            // fully expired.
            if (trial > 30)
                trial = -31;

            if (trial <= 0)
                canRun = false;

            return trial;
        }

        public static DateTime GetTrialStratDate()
        {
            return DateTime.Today;
        }
    }
}
