/*
 * Checks shared services apart from the sale and report screens: serial checking, the trial
 * period, amounts written as words through the Nut library, and that every resource string has
 * text. NewTrial clears the trial's stored state before each trial check.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DrabeNia.Properties;
using DrabeNia.Services;
using Nut;
using Xunit;

namespace DrabeNia.Tests
{
    public class SharedPartsTests
    {
        [Fact]
        public void AWrongSerialForAnEmailIsRefused()
        {
            // Built with null dependencies; only VerifySerial is exercised.
            var registerService = new RegisterService(null, null);

            Assert.False(registerService.VerifySerial("anna@example.com", "ABCD-EFGH-IJKL-MNOP"));
            Assert.False(registerService.VerifySerial("anna@example.com", ""));
        }

        /// <summary>
        /// Deletes the fake-class file and resets the Point setting. When a point is given, it is
        /// set on the first instance's Fake, and a second instance is returned, so the test sees
        /// what a fresh start reads.
        /// </summary>
        private static TrialService NewTrial(long fakePoint)
        {
            File.Delete(TestAppData.Paths.TrialFakeClassPath);
            Settings.Default.Point = 0;
            var trial = new TrialService(TestAppData.Paths, null, null, null, null);
            if (fakePoint != 0) trial.Fake = new TrialService.FakeClass { Point = fakePoint };
            return new TrialService(TestAppData.Paths, null, null, null, null);
        }

        [Fact]
        public void TheTrialGivesThirtyDaysAndEndsWhenItsStartLiesMoreThanThirtyDaysBack()
        {
            var firstStart = NewTrial(0);
            Assert.Equal(30, firstStart.CalculateTrial());
            Assert.True(firstStart.CanRun);

            // The trial start is put 31 days back, as DateTime.ToBinary, one day past the 30
            // allowed.
            var expired = NewTrial(DateTime.Today.AddDays(-31).ToBinary());
            Assert.True(expired.CalculateTrial() <= 0);
            Assert.False(expired.CanRun);
            // The earliest date is written back to the other stores, so a new start still sees it.
            Assert.Equal(DateTime.Today.AddDays(-31), DateTime.FromBinary(Settings.Default.Point).Date);
        }

        [Fact]
        public void AmountsAreSpelledWithTheirCurrencyWords()
        {
            var options = new Options { MainUnitFirstCharUpper = true };
            // MainUnitFirstCharUpper makes the text start with a capital letter.
            Assert.Equal("One thousand two hundred and thirty-four dollars fifty-six cents", 1234.56m.ToText("usd", "en", options));
            // For Spanish, only the currency word is checked.
            Assert.Contains("euros", 21.05m.ToText("eur", "es"));
        }

        [Fact]
        public void EveryResourceKeyResolvesToText()
        {
            foreach (var type in new[] { typeof(Resources), typeof(MessageResources), typeof(DocumentResources), typeof(TrialResources) })
            {
                // Every public static string property of each resource class is checked; the
                // failure message names the type and the key whose text came back blank.
                var keys = type.GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(string)).ToList();
                Assert.NotEmpty(keys);
                Assert.All(keys, p => Assert.False(string.IsNullOrWhiteSpace((string)p.GetValue(null)), $"{type.Name}.{p.Name}"));
            }
        }
    }
}
