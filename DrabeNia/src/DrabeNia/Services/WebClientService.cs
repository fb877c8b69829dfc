/*
 * Contacts the vendor site to compare the running version with a published version string, and to
 * download a serial blacklist with one entry per line. Both calls swallow every exception, so a
 * network failure means "no update" and an empty or partial list.
 */
namespace DrabeNia.Services
{
    using DrabeNia.Shared.Infrastructure;
    using static DrabeNia.Shared.Infrastructure.VersionCheck;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Net;
    using System.Threading.Tasks;
    using System.Windows;

    public class WebClientService : IWebClientService
    {
        List<string> blackList;

        public List<string> BlackList
        {
            get { return blackList; }
        }

        public bool UpdateAvailable()
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    StreamReader sReader = new StreamReader(client.OpenRead("http://www.vendor.example/version.txt"));
                    string webVersion = sReader.ReadToEnd();
                    // An update is reported only when the local version compares lower than the
                    // downloaded text; any failure returns false.
                    if (GetVersion.CompareTo(webVersion) < 0)
                    {
                        //Update is available
                        return true;
                    }
                }
            }
            catch 
            {
            }

            return false;
        }

        public async void CheckBlackList()
        {
            // The list is replaced before the download starts, so BlackList is non-null at once
            // but fills in later on a worker thread. Because the method is async void, callers
            // cannot await its completion.
            blackList = new List<string>();
            await Task.Run(() => getBlackList());
        }

        private void getBlackList()
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    StreamReader sReader = new StreamReader(client.OpenRead("http://www.vendor.example/blacklist.txt"));
                    string serial;
                    while ((serial = sReader.ReadLine()) != null)
                    {
                        // Each line, blank ones included, becomes one entry; if the download fails
                        // partway, the lines already read are kept.
                        blackList.Add(serial);
                    }
                }
            }
            catch 
            {
            }
        }
    }
}
