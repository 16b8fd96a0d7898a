using System;

namespace pelnovel
{
    public static class Misc
    {
        /// <summary>
        /// Reads an advanced option of the host: its setting of that name, else the environment
        /// variable of that name. value is changed only when the option is found.
        /// </summary>
        public static bool GetTeklaAdvancedOption(string name, ref string value)
        {
            object setting = Tekla.Structures.Datatype.Settings.GetValue(name);
            string found = setting != null ? setting.ToString() : Environment.GetEnvironmentVariable(name);
            if (found == null)
                return false;
            value = found;
            return true;
        }
    }
}
