/*
 * Splash view contract: synchronizable and disposable, takes data and language sources, changes
 * culture, and reports loading and requests to view licenses or trademarks.
 */
#region Using Directives

using System;
using System.Globalization;

#endregion

namespace CalvaVo.FieldSoftware.Shell.View
{
    public interface ISplashForm : ISynchronizer, IDisposable
    {
        object DataContext { set; }

        object LanguageDataSource { set; }

        void ChangeCulture(CultureInfo culture);

        bool Display();

        event EventHandler Load;

        event EventHandler ViewLicense;

        event EventHandler ViewTrademarks;
    }
}
