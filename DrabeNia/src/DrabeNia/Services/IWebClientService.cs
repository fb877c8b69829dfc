/*
 * Reports whether an update is available and exposes a BlackList of strings beside CheckBlackList.
 */
using System.Collections.Generic;
using System.Windows;

namespace DrabeNia.Services
{
    public interface IWebClientService
    {
        bool UpdateAvailable();
        void CheckBlackList();
        List<string> BlackList { get; }
    }
}
