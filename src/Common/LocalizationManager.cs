using System;
using System.Globalization;

namespace Common
{
    /// <summary>
    /// The app's current UI language and the localized resources that follow it.
    /// </summary>
    public class LocalizationManager
    {
        public static CultureInfo CurrentCulture
        {
            get { return CultureInfo.CurrentUICulture; }
        }

        /// <summary>
        /// The culture name, such as en-US.
        /// </summary>
        public static string CurrentLanguage
        {
            get { return CurrentCulture.Name; }
        }

        /// <summary>
        /// The image in the current language's folder of the app package, e.g.
        /// ms-appx:///en-US/path.
        /// </summary>
        public static Uri GetLocalizedImageUri(string path)
        {
            return new Uri("ms-appx:///" + CurrentLanguage + "/" + path);
        }
    }
}
