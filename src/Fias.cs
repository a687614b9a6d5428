/*
 * Keeps static link state shared by the processors and builds the framed date-and-time records
 * sent on the link.
 */
using System;

namespace BRARETIA.FiasProtocol
{
    public static class Fias
    {
        public static bool ConnectionAlive { get; set; }

        public static bool DatabaseSwapFlag { get; set; }

        public static bool IsDorverenExtension { get; set; }

        public static string LeString(DateTime time) => Record("LE", time);

        public static string LaString(DateTime time) => Record("LA", time);

        /// <summary>
        /// Each field is two digits wide, so 9:05:07 yields TI090507.
        /// </summary>
        private static string Record(string type, DateTime time) =>
            "\x02" + type + "|DA" + time.ToString("yyMMdd") + "|TI" + time.ToString("HHmmss") + "|\x03";
    }
}
