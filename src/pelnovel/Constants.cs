using System;
using System.IO;
using System.Reflection;

namespace pelnovel
{
    public class Constants
    {
        /// <summary>
        /// Value of an input that the user left unset.
        /// </summary>
        public const double DEF = -2147483648.0;

        public const double PI = Math.PI;
        public const double RAD_TO_DEG = 180.0 / Math.PI;
        public const double DEG_TO_RAD = Math.PI / 180.0;

        /// <summary>
        /// How a created part is joined to the part it belongs to. The dialog stores the value as
        /// an int in this order.
        /// </summary>
        public enum ConnectionType
        {
            SITE_WELD = 1,
            SHOP_WELD = 2
        }

        /// <summary>
        /// Folder of this assembly.
        /// </summary>
        public static string PathFull
        {
            get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); }
        }

        /// <summary>
        /// Name of the localization table file.
        /// </summary>
        public static string LocalizationTable
        {
            get { return StringLookup.ata(30775); }
        }

        /// <summary>
        /// Version of this assembly as text.
        /// </summary>
        public static string GetProtectedVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
