using System;

using System.Configuration;
using System.IO;

namespace pelnovel
{

    /// <summary>
    /// Each key holds one string; the typed overloads share a key space, so the same name written
    /// as an int and read as a bool will fail to parse.
    /// </summary>
    public class Settings {

        string file = "";
        Configuration Config = null;
        bool CommaIsDecimalSeparator = false;

        public Settings() {
            Initialise();
        }

        public Settings (string file) {
            this.file = file;
            Initialise();
        }

        //-------------------

        public string FileName {
            get { return file; }
            set { file = value; }
        }

        public void Open()
        {
            //Open() will attempt to create a new file if it doesn't exist.
            //This means that it can be used instead of manually calling Save() to create a new file.

            try
            {
                ExeConfigurationFileMap configFile = new ExeConfigurationFileMap();
                configFile.ExeConfigFilename = file;

                Config = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None);
            }
            catch (Exception)
            {
                //If creation fails, it's probably because the file already exists and is not valid XML
                //So let's try again with a new file.

                try
                {
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                        // Open is retried only after the file is deleted, so the recursion ends
                        // once the file is gone; if deletion fails the error is swallowed and
                        // Config stays null.
                        Open(); //Recursion
                    }
                }
                catch { }
            }
        }

        public void Save()
        {
            if (Config == null)
                return;

            try
            {
                Config.Save();
            }
            catch
            {
                //If save fails, the file probably doesn't exist: reopen it and write the values again
                KeyValueConfigurationCollection pending = Config.AppSettings.Settings;
                Open();
                foreach (string name in pending.AllKeys)
                    Private_Write(name, pending[name].Value);
                // If Open fails again here, Config may still be the earlier object, and this
                // second Save is not guarded, so its exception reaches the caller.
                Config.Save();
            }
        }

        public void Write(string name, string value) { Private_Write(name, value); }
        public void Write(string name, int value) { Private_Write(name, value.ToString()); }
        public void Write(string name, bool value) { Private_Write(name, value.ToString()); }
        public void Write(string name, double value) { Private_Write(name, DoubleToString(value)); }

        public string Read(string name, string defaultValue) { return Private_Read(name, defaultValue); }
        /// <summary>
        /// A stored value that is not a valid integer makes int.Parse throw; the default is used
        /// only when the key is absent or no file is open.
        /// </summary>
        public int Read(string name, int defaultValue) { return int.Parse(Private_Read(name, defaultValue.ToString())); }
        public bool Read(string name, bool defaultValue) { return bool.Parse(Private_Read(name, defaultValue.ToString())); }
        public double Read(string name, double defaultValue) { return StringToDouble(Private_Read(name, DoubleToString(defaultValue))); }
        
        //-------------------

        void Private_Write(string name, string value)
        {
            // With no open file, writes are silently dropped and reads return the default, so Open
            // must be called before Write or Read.
            if (Config != null)
            {
                KeyValueConfigurationElement element = Config.AppSettings.Settings[name];
                if (element != null)
                    element.Value = value;
                else
                    Config.AppSettings.Settings.Add(name, value);
            }
        }

        string Private_Read (string name, string defaultValue)
        {
            if (Config != null)
            {
                KeyValueConfigurationElement element = Config.AppSettings.Settings[name];
                if (element != null)
                    return element.Value;
            }
            return defaultValue;
        }

        //-------------------

        void Initialise() {
            //This only needs to be done once per application run, but doing it a second time doesn't do any harm.
            //Might as well do it with a new Settings instance.
            if ((0.1m).ToString().Substring(1,1) == ",")
                CommaIsDecimalSeparator = true;
        }

        string DoubleToString(double value)
        {
            string s = value.ToString();

            //Skip if we don't need to do anything!
            if (CommaIsDecimalSeparator == false)
                return s;

            //Convert commas to periods if required.
            if (CommaIsDecimalSeparator)
                s = s.Replace(',', '.');
            
            return s;
        }

        //Values are stored with a period as the decimal separator, so convert back to a comma where the culture requires it.
        double StringToDouble(string value)
        {
            // Only commas are switched, so a stored value containing any other culture-specific
            // character still goes to double.Parse unchanged and can throw.
            if (CommaIsDecimalSeparator)
                value = value.Replace('.', ',');
            return double.Parse(value);
        }
    }

}
