/*
 * Decides whether an unregistered copy may run by tracking the earliest known start date of a
 * 30-day trial. That date is the earliest of three sources: a serialized file in the application
 * path, a value in user settings, and the oldest file in the application-data folder. Once found,
 * the earlier value is written back into the first two, so neither holds a later date.
 * CheckTrialVersion ties it together: registered copies pass; otherwise CalculateTrial gives the
 * days left, a notice appears at set thresholds, and an expired trial offers registration, after
 * which CanRun decides.
 */
using DrabeNia.Abstract;
using DrabeNia.Shared;
using DrabeNia.Shared.Infrastructure;
using DrabeNia.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace DrabeNia.Services
{
    public class TrialService : ITrialService
    {
        /// <summary>
        /// Serialized to the trial file; Point holds a date in ToBinary form.
        /// </summary>
        public class FakeClass
        {
            public long Point { get; set; }
            public string MyProperty { get; set; } = "fweqjmqwo;ifmfqowifj;mxcp3r29p38z,pz23,z328,z3r2jrrruii";
        }

        private readonly IPaths paths;
        private readonly IRegisterService registerService;
        private readonly IMessageService messageService;
        private readonly IDialogService dialogService;
        private readonly IViewModelLocator viewModelLocator;
        private List<DateTime> times; //this list stores all erliest days that will be checked if trial expired
        /// <summary>
        /// Static, so it is shared by all instances, and each new instance's constructor overwrites
        /// it.
        /// </summary>
        private static DateTime point; //point is a rezult of times.First()
        private FakeClass fakeClass;
        private bool canRun = true;

        public TrialService(IPaths paths, IRegisterService registerService, IMessageService messageService, IDialogService dialogService, IViewModelLocator viewModelLocator)
        {
            this.paths = paths;
            this.registerService = registerService;
            this.messageService = messageService;
            this.dialogService = dialogService;
            this.viewModelLocator = viewModelLocator;

            // Reading Fake below may create and save the trial file with today's date on the first
            // run.
            times = new List<DateTime>();
            //First moment date. One from three points.
            times.Add(DateTime.FromBinary(Fake.Point));

            //Second point.
            if (Properties.Settings.Default.Point == 0)
            { //First point not exist save this points, next time will be read from file.
                // Zero means the setting was never written, so today becomes this source's start
                // date.
                Properties.Settings.Default.Point = DateTime.Today.ToBinary();
            }

            // point becomes the earlier of the file date and the settings date; ordering uses only
            // the date part, so time of day does not affect the choice.
            times.Add(DateTime.FromBinary(Properties.Settings.Default.Point));

            //caluculate erliest Point in times
            point = times.OrderBy(s => s.Date).First();
        }

        public bool CanRun
        {
            get
            {
                return canRun;
            }
        }

        public DateTime Piont
        {
            get
            {
                return point;
            }

            // Only moves point backwards. A later value is ignored, so this setter can never push
            // the trial start forward.
            set
            {
                if (point > value)
                {
                    point = value; //Set erliest date.
                }
            }
        }

        public FakeClass Fake
        {
            get
            {
                if (fakeClass == null)
                {
                    // With no file, a new object dated today is created and saved. A file that
                    // fails to deserialize is logged and replaced in memory by a fresh object
                    // whose Point is 0, which FromBinary reads as DateTime.MinValue, the earliest
                    // possible date.
                    if (!paths.FileExistInAppPath(paths.TrialFakeClassName))
                    {
                        fakeClass = new FakeClass();
                        fakeClass.Point = DateTime.Today.ToBinary();
                        // savePoint serializes Fake, which calls this getter again; fakeClass is
                        // already assigned at that point, so the call does not loop.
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
                            SaveExceptions.SaveToLog($"Error caber.cfg file. Path: {paths.TrialFakeClassPath}. Message: {ex.Message}");
                            fakeClass = new FakeClass();
                        }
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

        private void ActualizePoints()
        {
            // Each source that holds a later date than point is set to point, so both end up no
            // later than it.
            if (DateTime.FromBinary(Fake.Point) > point)
            {
                Fake.Point = point.ToBinary();
            }

            if (DateTime.FromBinary(Properties.Settings.Default.Point) > point)
            {
                Properties.Settings.Default.Point = point.ToBinary();
            }
        }

        public int CalculateTrial()
        {
            //30 days trial period.
            const int trialDays = 30;
            int expired;
            try
            {
                var dir = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), paths.AppDataFolder)); // folder where is all exmples files stored
                //Get the earliest date stored on created and last write .... it was a tricky formula of fake.
                var fileDatesCreated = dir.GetFiles().OrderBy(p => p.CreationTime).FirstOrDefault().CreationTime;
                // Both dates come from the file with the oldest creation time. An empty folder
                // makes FirstOrDefault return null and the property access throw, which ends in
                // the catch just like a missing folder.
                var fileDatesWrite = dir.GetFiles().OrderBy(p => p.CreationTime).FirstOrDefault().LastWriteTime;

                //if user set created dates in backward order rewrites this values by last write dates
                if (fileDatesCreated > fileDatesWrite)
                {
                    // If creation is later than the last write, the last-write time is used
                    // instead, so the earlier of the two counts.
                    fileDatesCreated = fileDatesWrite;
                }

                // The folder date replaces point only when it is earlier.
                point = fileDatesCreated < point ? fileDatesCreated : point;

                ActualizePoints();

                var diff = point.Subtract(DateTime.Now); // - = i + , + = i -
                // Days truncates toward zero. Example: a point 10 days and some hours ago gives
                // Days of -10, so toExpire is 10 and expired is 30 - 10 = 20.
                int toExpire = int.Parse((-1 * (diff).Days).ToString());

                expired = trialDays - toExpire;
            }
            catch
            {
                //there wasn't ecmples folder
                expired = 0;
            }

            // A failure above leaves expired at 0, so the trial counts as over. A start date in
            // the future yields more than 30 days (for example, 5 days ahead gives 35), which
            // becomes -31.
            if (expired > trialDays)
            {
                expired = -31;
            }

            if (expired <= 0)
            {
                // canRun only turns false here; only SetCanRun can make it true again, and
                // CheckTrialVersion reads CanRun after the register dialog closes.
                canRun = false;
            }

            return expired;
        }

        public void SetCanRun(bool value)
        {
            canRun = value;
        }

        //In case of exception cant run, cause no if when any file is corrupt
        public void savePoint()
        {
            // Goes through the Fake property, so calling it before any read first loads or creates
            // the object.
            Serialization.Serialize<FakeClass>(paths.TrialFakeClassPath, Fake);
        }

        public bool CheckTrialVersion()
        {
            // A registered copy skips every date check, so canRun keeps its initial true.
            if (registerService.IsRegistered())
            {
                //registered version
                return true;
            }
            else
            {
                int expired = CalculateTrial();
                if (expired < 1)
                {
                    if (messageService.ShowQuestionMessage(Properties.TrialResources.Sorry_you_can_not_longer_use_DrabeNia_Do_you_want_to_register))
                    {
                        //user want register
                        var registerViewModel = viewModelLocator.Get<RegisterViewModel>();
                        dialogService.ShowDialog(registerViewModel, null, ResizeMode.NoResize);
                        if (CanRun)
                        {
                            //User register
                            return true;
                        }
                    }

                    //userv not want register
                    return false;
                }
                else
                {
                    //trial version running...
                    var info = $"{Properties.TrialResources.Trial_Version_Will_Expired_For} {expired} {Properties.Resources.Days}.";

                    // The notice shows at exactly 15 and 10 days left and on every run in the
                    // 5-to-0 range; since this branch needs expired of at least 1, the low range
                    // is in effect 5 to 1.
                    if (expired == 15 || expired == 10 || (expired <= 5 && expired >= 0))
                    {
                        //Write info in 15 10 and 5-0 days.
                        messageService.ShowInformationMessage(info);
                    }

                    return true;
                }
            }
        }
    }
}
