/*
 * Turns a past DateTime into a localized "time ago" phrase. The static constructor loads the
 * phrase fragments once from a resource set into static fields, through cambiarIdioma and
 * cambiarIdiomaFromResource. ToRelativeDate then picks a bucket by elapsed time and joins a number
 * with those fragments.
 */
using System;
using System.Text;

// para obtener los strings
using System.Resources;

namespace taltavo
{
    public static class relativeDate
    {
        // Objeto para acceder al recursos con las cadenas
        static private String secondsAgo;
        static private String minutesAgo;
        static private String hoursAgo;
        static private String daysAgo;
        static private String monthsAgo;
        static private String yearsAgo;
        static private String about;
        static private String aboutAMinuteAgo;
        static private String aboutAHourAgo;
        static private String aboutADayAgo;
        static private String aboutAMonthAgo;
        static private String aboutAYearAgo;

        /// <summary>
        /// Runs once before the class is first used, so the fields hold fragments for the thread
        /// culture current at that moment.
        /// </summary>
        static relativeDate()
        {
            cambiarIdioma(null);
        }

        /// <param name="langCode"> ex: "en-US" or null for default</param>
        static void cambiarIdioma(string langCode)
        {
            // A two-letter code such as "en" leaves the thread culture unchanged; only longer
            // codes such as "en-US" switch it.
            if (langCode != null && langCode.Length > 2)
            {
                // cambiamos explícitamente el idioma
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(langCode);
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(langCode);
            }

            ResourceManager resourceManager = new System.Resources.ResourceManager("QRCodeOffline.taltavo.dateStrings", System.Reflection.Assembly.GetExecutingAssembly());
            cambiarIdiomaFromResource(resourceManager);
        }

        static void cambiarIdiomaFromResource(ResourceManager r)
        {
            // Unit fragments get a leading space and "about" a trailing one, so that about + 5 +
            // minutesAgo reads with single spaces.
            secondsAgo = " " + r.GetString("secondsAgo");
            minutesAgo = " " + r.GetString("minutesAgo");
            hoursAgo = " " + r.GetString("hoursAgo");
            daysAgo = " " + r.GetString("daysAgo");
            monthsAgo = " " + r.GetString("monthsAgo");
            yearsAgo = " " + r.GetString("yearsAgo");
            about = r.GetString("about") + " ";
            aboutAMinuteAgo = r.GetString("aboutAMinuteAgo");
            aboutAHourAgo = r.GetString("aboutAHourAgo");
            aboutADayAgo = r.GetString("aboutADayAgo");
            aboutAMonthAgo = r.GetString("aboutAMonthAgo");
            aboutAYearAgo = r.GetString("aboutAYearAgo");
        }

        public static string ToRelativeDate(DateTime dateTime)
        {
            // A future date gives a negative span, which passes the first test and yields a
            // negative seconds count.
            TimeSpan timeAgo = DateTime.Now - dateTime;

            if (timeAgo <= TimeSpan.FromSeconds(60))
                return timeAgo.Seconds + secondsAgo;
            
            if (timeAgo <= TimeSpan.FromMinutes(60))
                return timeAgo.Minutes <= 1 ? aboutAMinuteAgo : about + timeAgo.Minutes + minutesAgo;
            
            if (timeAgo <= TimeSpan.FromHours(24))
                return timeAgo.Hours <= 1 ? aboutAHourAgo : about + timeAgo.Hours + hoursAgo;
            
            if (timeAgo <= TimeSpan.FromDays(30))
                return timeAgo.Days <= 1 ? aboutADayAgo : about + timeAgo.Days + daysAgo;
            
            if (timeAgo <= TimeSpan.FromDays(365))
                return timeAgo.Days <= 30 ? aboutAMonthAgo : about + (timeAgo.Days / 30) + monthsAgo;
            
            // Example: 800 days gives 800 / 365 = 2 years; a span of 365 days plus some hours
            // still gives aboutAYearAgo.
            return timeAgo.Days <= 365 ? aboutAYearAgo : about + (timeAgo.Days / 365) + yearsAgo;
        }
    }
}
