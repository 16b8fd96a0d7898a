using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace pelnovel
{
    public class Security
    {
        [DllImport("USER32.DLL", CharSet = CharSet.Unicode)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        #region Fields

        /// <summary>
        /// Return validation message.
        /// </summary>
        public string returnMessage;

        private static string defaultNewSettingsFile = "PelsavelNET.config";
        private static string settingsRegistryKey2015 = "Software\\Pelsavel Software\\PelsavelNET\\1.0.0.0 2015";
        private static Security instance = null;
        private static Settings settings = new Settings(defaultNewSettingsFile);
        private string settingFileName = null;
        private string note;
        private bool persistNoteFlag = false;
        private bool persistProgramFlag = false;
        private bool persistVersionFlag = false;

        /// <summary>
        /// Get public program name best on licence 
        /// Set public program name that want to set in settings file.
        /// </summary>
        private string publicProgramName;

        /// <summary>
        /// Get public version number best on licence
        /// Set public version number that want to set in settings file.
        /// </summary>
        private string publicVersionNumber;
        private string secretProgramNameString;
        private string secretVersionNumberString;
        private List<string> secretVersionNumber = null;

        /// <summary>
        /// Get serial number from registry.
        /// </summary>
        private string serialNumber = string.Empty;
        private SerialNumberDialog serialNumberDialog = null;
        private CSLocalization cs_localization;

        private string[] str_not_found = new string[] { "not_found", "Het bestand" };
        private string[] str_day = new string[] { "day", "NL#dag" };
        private string[] str_days_left = new string[] { "days_left", "NL# dag nog" };
        private string[] str_valid_trial_period = new string[] { "valid_trial_period", "Geldige proef periode" };
        private string[] str_Invalid_key = new string[] { "Invalid_key", "NL#Ongeldige licentiesleutel" };
        private string[] str_plugin = new string[] { "plugin", "NL#Plugin" };
        private string[] str_trial_licence_expired = new string[] { "trial_licence_expired", "NL#Proefperiode verlopen" };
        private string[] str_time_expired = new string[] { "time_expired", "NL#Tijd verlopen" };
        private string[] str_now_correct_key = new string[] { "now_correct_key", "NL#is niet meer geldig" };
        private string[] str_name_incorrect = new string[] { "name_incorrect", "NL#naam niet correct" };
        private string[] str_last_day_trial_licence = new string[] { "last_day_trial_licence", "NL#Laatste dag van de proefperiode" };

        #endregion

        public static Security GetInstance()
        {
            // A single shared instance is returned. The Settings object is static and shared as
            // well.
            if (instance == null)
                instance = new Security();

            return instance;
        }

        #region Constructor

        private Security()
        {
            // Reset runs before anything else, so secretVersionNumber is an empty list and not
            // null.
            Reset();
            cs_localization = new CSLocalization("");
        }
        #endregion

        #region Set-functions

        /// <summary>
        /// Set licence file name.
        /// </summary>
        public string LicenceFileName
        {
            set
            {
                settingFileName = value;
                settings.FileName = value;
            }
        }

        /// <summary>
        /// Get or set note.
        /// </summary>
        public string Note
        {
            get { return note; }
            set { note = value; }
        }

        /// <summary>
        /// Note persist flag.
        /// </summary>
        public bool PersistNote
        {
            set
            {
                persistNoteFlag = value;
            }
        }

        /// <summary>
        /// Program name persist flag.
        /// </summary>
        public bool PersistProgramName
        {
            set
            {
                persistProgramFlag = value;
            }
        }

        /// <summary>
        /// Version number persist flag.
        /// </summary>
        public bool PersistVersionNumber
        {
            set
            {
                persistVersionFlag = value;
            }
        }

        /// <summary>
        /// Get public program name best on licence 
        /// Set public program name that want to set in settings file.
        /// </summary>
        public string PublicProgramName
        {
            get { return publicProgramName; }
            set { publicProgramName = value; }
        }

        /// <summary>
        /// Get public version number best on licence
        /// Set public version number that want to set in settings file.
        /// </summary>
        public string PublicVersionNumber
        {
            get { return publicVersionNumber; }
            set { publicVersionNumber = value; }
        }

        /// <summary>
        /// Set secret program names (they are split by ';').
        /// </summary>
        public string SecretProgramNameString
        {
            set
            {
                secretProgramNameString = value;
            }
        }

        /// <summary>
        /// Set secret version numbers (they are split by ';').
        /// </summary>
        public string SecretVersionNumberString
        {
            set
            {
                secretVersionNumberString = value;
            }
        }
        #endregion



        #region Interface methods

        /// <summary>
        /// Obtain permission.
        /// </summary>
        /// <param name="showWindows">Do you want to show window(serialnumber Window).</param>
        /// <returns>If true obtain permission.</returns>
        public bool ObtainPermission(bool showWindows = true)
        {
            bool allowed_run = false;

            // Reset parameters
            serialNumber = string.Empty;
            returnMessage = string.Empty;

            try
            {
                string[] secret_string_split = secretProgramNameString.Split(';');
                secretVersionNumber.AddRange(secret_string_split);

                // Search serial number in registry
                if (GetSerialNumberFromRegistry())
                {
                    // Verify serial number if in registry
                    allowed_run = TestSerialNumber(serialNumber, showWindows);
                }

                // if serialnumberfile doesn't contain password than start showing window
                if (allowed_run == false)
                {
                    if (showWindows)
                    {
                        // Start new thread
                        Thread NewThread = new Thread(new ParameterizedThreadStart(RunSerialNumberWindowThread));
                        // The key dialog runs on its own thread, and this method returns false
                        // straight away. A key entered in the dialog does not change this call's
                        // result; it is stored for the next check.
                        NewThread.Start(showWindows);
                        allowed_run = false;
                    }
                }
            }
            catch { }

            // Return result
            return allowed_run;
        }

        #endregion

        #region Util methods

        /// <summary>
        /// Reset all parameters.
        /// </summary>
        public void Reset()
        {
            settingFileName = string.Empty;
            secretProgramNameString = string.Empty;
            secretVersionNumberString = string.Empty;
            secretVersionNumber = new List<string>();
            persistNoteFlag = false;
            persistProgramFlag = false;
            persistVersionFlag = false;
            publicProgramName = string.Empty;
            publicVersionNumber = string.Empty;
            note = string.Empty;
            returnMessage = string.Empty;
            serialNumber = string.Empty;
        }

        /// <summary>
        /// Test serial number is it a correct one.
        /// </summary>
        /// <param name="serialnumber">Serial number (for example: OKLP-6BEN-T6W7)</param>
        /// <returns>If true serial number is valid</returns>
        private bool TestSerialNumber(string serialnumber, bool show_message)
        {
            try
            {
                string[] split_serial = DecodeSerialNumber(serialnumber).Split(';');

                // A decoded key needs at least three ';'-separated fields: one or more program
                // names, then a date field, then the drive code. Fewer fields means the key is
                // rejected before any other check.
                if (split_serial.Length <= 2)
                {
                    returnMessage = cs_localization.GetText(str_name_incorrect[0], str_name_incorrect[1]);
                    return false;
                }

                // test last string is it correct.
                if (!TestSerialNumberString("57", "48", split_serial[split_serial.Length - 1]))
                {
                    returnMessage = cs_localization.GetText(str_Invalid_key[0], str_Invalid_key[1]);
                    return false;
                }

                // Get dates.
                DateTime currentDate = DateTime.MaxValue;
                DateTime expiredDate = DateTime.MaxValue;
                bool TrialVersion = false;

                // A date field of "36" means the key has no end date. Any other value is read as
                // day.month.year and makes this a trial key.
                if (split_serial[split_serial.Length - 2] != "36")
                {
                    currentDate = DaytimeClock.GetCurrentDate();

                    //Get expired date from register string.
                    int[] values = new int[3];
                    string[] sa = split_serial[split_serial.Length - 2].Split('.');
                    for (int i = 0; i < 3; i++)
                        values[i] = Convert.ToInt32(sa[i]);

                    // The field order is day, month, year. Fewer than three parts, a non-number or
                    // an impossible date throws, and the catch reports an invalid key.
                    expiredDate = new DateTime(values[2], values[1], values[0]);

                    // Only whole days are compared, so the key still passes on the end date itself
                    // and fails from the next day on.
                    if (currentDate > expiredDate)
                    {
                        returnMessage = cs_localization.GetText(str_time_expired[0], str_time_expired[1]) + " " + split_serial[split_serial.Length - 2];
                        return false;
                    }

                    TrialVersion = true;
                }

                // Every field except the last two is a program name. The key passes on the first
                // name that is in secretVersionNumber or equals "32". If no name matches, the
                // method falls through to the name-incorrect message.
                for (int count = 0; count < split_serial.Length - 2; count++)
                {
                    bool secretFlag = false;
                    foreach (string secret in secretVersionNumber)
                    {
                        if (secret.CompareTo(split_serial[count]) == 0)
                        {
                            secretFlag = true;
                            break;
                        }
                    }

                    if (secretFlag || split_serial[count] == "32")
                    {
                        if (TrialVersion && show_message)
                        {
                            returnMessage =
                                    cs_localization.GetText(str_valid_trial_period[0], str_valid_trial_period[1]) + " " +
                                    split_serial[split_serial.Length - 2];
                            // Trial warnings are raised only when messages are wanted, so a silent
                            // check never touches the warning flags.
                            CheckTrialMessages(currentDate, expiredDate);
                        }
                        else if (show_message)
                        {
                            returnMessage = cs_localization.GetText(str_now_correct_key[0], str_now_correct_key[1]);
                        }

                        return true;
                    }
                }
            }
            catch (Exception)
            {
                returnMessage = cs_localization.GetText(str_Invalid_key[0], str_Invalid_key[1]);
                return false;
            }

            returnMessage = cs_localization.GetText(str_name_incorrect[0], str_name_incorrect[1]);

            return false;
        }

        /// <summary>
        /// Decode serial number.
        /// </summary>
        /// <param name="encryptedtext">Serial number (for example: OKLP-6BEN-T6W7)</param>
        /// <returns>Decoded serial number</returns>
        private string DecodeSerialNumber(string encryptedtext)
        {
            string code = "WGNdxejV3M5ryUhlnPkK6S765ijr08QpMbUDgFfHR3LcA9255679vdxzmuqatoJvaKJSCTIg2b7wZctYB9NVFYCD1YPhj1R8VQfEN302GX3w45htnfmr6vemqt2A26uhHVnYkbixL6mTlji2X748RQarJ649zxcADUufc00WM435UTAva98HSPK3B7cUYtG2mKn627xyct061XZJLNfODwi5bVsh93EfqqE8PBr5efMFApgR9THI406nzdRajawcJllsot8BZOh51YY0vI6XKNpx2Ud5A3QzabxCwMEHFDl7X4mknj3y7rSu27FtocOWBhmyXvZpLGqiWf54PTQd9IRJ8VvOr1akJUwes1MNuEYg248KcfS0Bp7BzCzqtmrATiqQnL1fO0Is9G2XJKxRh3oEveTd67b5X6NZ64UDDwvliuFbaky9cWSmnITmrcIPcpz28";

            // decrypt
            int i = 0;
            string decryptedtext = "";
            while (i < encryptedtext.Length)
            {
                // Each character is shifted back by the key character at the same position, with
                // the key repeating when the input is longer. For example, an input code of 65
                // against a key code of 87 gives 65 + 94 - 87 - 32 = 40.
                int num = encryptedtext[i] + 94 - code[(i % code.Length)] - 32;
                // This wraps the result into the printable range 32..125. A value below 32 gains
                // 94, and a value of 126 or more loses 94, so every output character is printable.
                if (num < 32)
                    num = num + 126 - 32;
                else if (num >= 126)
                    num = num - 126 + 32;
                decryptedtext = decryptedtext + Convert.ToChar(num);
                ++i;
            }
            return decryptedtext;
        }

        /// <summary>
        /// Does this computer have admin config file
        /// </summary>
        private bool HasComputerConfigurationFile()
        {
            return File.Exists(GetAdminConfigPath());
        }

        /// <summary>
        /// Returns admin config path
        /// </summary>
        private string GetAdminConfigPath()
        {
            return Application.StartupPath + "\\" + GetConfigurationFileName();
        }

        /// <summary>
        /// Returns configuration file name
        /// </summary>
        private string GetConfigurationFileName()
		{
            // An empty name falls back to the default file name, and that name is kept for later
            // calls.
            if (settingFileName.Length == 0)
                settingFileName = defaultNewSettingsFile;

            return settingFileName;
        }

        /// <summary>
        /// Calculate remaining days for the trial licence
        /// </summary>
        /// <param name="d1">Current date</param>
        /// <param name="d2">Expiration date</param>
        /// <returns>remaning time</returns>
        private string CalculateTrialValues(DateTime d1, DateTime d2)
        {
            TimeSpan t = d2 - d1;
            // The cast to int truncates part days. A count of 1 or less picks the singular text.
            int NrOfDays = (int)t.TotalDays;

            return cs_localization.GetText(str_trial_licence_expired[0], str_trial_licence_expired[1]) + " " + NrOfDays.ToString() + " " + ((NrOfDays > 1) ? cs_localization.GetText(str_days_left[0], str_days_left[1]) : cs_localization.GetText(str_day[0], str_day[1]) + " NL# dagen nog");
        }

        /// <summary>
        /// Get drive serial number
        /// </summary>
        /// <param name="s">Drive letter.</param>
        /// <returns>Serial number.</returns>
        private uint GetLogicalDriveVolumeSerialNumber(string s)
        {
            uint serial_number = 0;
            try
            {
                uint maximum_component_length = 0;
                uint file_system_flags = 0;
                // Set default values
                StringBuilder volume_name_buffer = new StringBuilder(256);
                StringBuilder system_name_buffer = new StringBuilder(256);

                // Try to read the volume info
                s += "\\";
                long retVal = GetVolumeInformation(
                    s,
                    volume_name_buffer,
                    (uint)volume_name_buffer.Capacity,
                    out serial_number,
                    out maximum_component_length,
                    out file_system_flags,
                    system_name_buffer,
                    (uint)system_name_buffer.Capacity);
            }
            catch
            {
                // Any failure leaves the serial at 0.
                serial_number = 0;
            }

            // Return result
            return serial_number;
        }

        /// <summary>
        /// DLL function to obtain volume information
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern long GetVolumeInformation(
            string PathName,
            StringBuilder VolumeNameBuffer,
            uint VolumeNameSize,
            out uint VolumeSerialNumber,
            out uint MaximumComponentLength,
            out uint FileSystemFlags,
            StringBuilder FileSystemNameBuffer,
            uint FileSystemNameSize);

        /// <summary>
        /// Test serial number string
        /// </summary>
        /// <param name="drive">Drive</param>
        /// <param name="secret">secret key</param>
        /// <param name="serialstring">serial string</param>
        /// <returns>Is correct number or not</returns>
        private bool TestSerialNumberString(string drive, string secret, string serialstring)
        {
            DirectoryInfo di = new DirectoryInfo(Application.StartupPath);
            DirectoryInfo info = di.Root;
            string root = info.Root.ToString();
            // The first character of the root path of the start-up folder is taken as the drive
            // letter.
            string driveLetter = root.ToCharArray()[0].ToString();

            try
            {
                uint VolumeSerialNumber =
                    GetLogicalDriveVolumeSerialNumber(driveLetter);

                // This is unsigned arithmetic, so a volume serial below 1964, including 0 from a
                // failed read, wraps to a large value instead of going negative.
                uint s = VolumeSerialNumber - 1964;

                // Takes the last four decimal digits of s and multiplies them by 7. For example, s
                // = 123456789 gives 6789 * 7 = 47523. If s has fewer than four digits, Substring
                // throws, the catch below runs and the key is rejected.
                int debugWeekChange = int.Parse(s.ToString().Substring(s.ToString().Length - 4, 4)) * 7;
                int secondtimepasscode = debugWeekChange;

                drive = drive.ToUpper();

                string hyphenstring = drive + secret.Substring(0, 1);

                // calculating character codes of the drive and the secret value..
                int asciisecret = 0;
                // Adds up the character codes of the upper-cased drive string and the first
                // character of the secret.
                for (int loop = 0; loop < hyphenstring.Length; loop++)
                {
                    asciisecret += hyphenstring[loop];
                }

                // calculate first part of the serialnumber
                string firstpart = (s - secondtimepasscode - 3 * asciisecret).ToString("X6");

                // secondtimepasscode / 7 gives back the four digits exactly, because it was built
                // as digits * 7. For example, 6789 * 4 = 27156, plus 5 times the character sum,
                // printed as at least seven hex digits.
                string lastpart =
                    (secondtimepasscode / 7 * 4 + 5 * asciisecret).ToString("X7");

                string generatedString = firstpart + "-" + lastpart;

                generatedString = generatedString.ToUpper();
                string serialtobechecked = serialstring.ToUpper();


                // Both sides are upper-cased, so the drive part of the key is compared without
                // regard to case.
                if (generatedString.CompareTo(serialtobechecked) == 0)
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Read serial number from setting file. 
        /// </summary>
        /// <returns>If read is success it will return true otherwise false.</returns>
        private bool GetSerialNumberFromComputerConfigFile()
        {
            string m_FilePathAndName = GetAdminConfigPath();
            Settings new_settings = settings;
            new_settings.FileName = m_FilePathAndName;
            if (File.Exists(m_FilePathAndName))
            {
                settings.Open();
                serialNumber = settings.Read("SerialNumber", "");
                // Returns true whenever the file exists, even if it holds no SerialNumber entry
                // and the value read back is empty.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get serial number from registry.
        /// </summary>
        /// <returns>If read is success it will return true otherwise false.</returns>
        private bool GetSerialNumberFromRegistry()
        {
            bool readSuccess = false;
            try
            {
                RegistryKey test = Registry.CurrentUser.OpenSubKey(settingsRegistryKey2015);
                serialNumber = (string)test.GetValue("SerialNumber");
                // If the key or value is missing, the read fails or gives null, and the method
                // returns false. An empty string still counts as found.
                if (serialNumber == null) readSuccess = false; else readSuccess = true;
            }
            catch (Exception)
            {
                readSuccess = false;
            }
            return readSuccess;
        }

        /// <summary>
        /// Save settings to setting file.
        /// </summary>
        /// <returns>Return true if success otherwise false.</returns>
        private bool SaveSettingsToSettingFile()
        {
            Settings new_settings = settings;
            new_settings.FileName = GetAdminConfigPath();
            {
                settings.Open();
                if (persistProgramFlag)
                    settings.Write("PublicProgramName", publicProgramName);

                if (persistVersionFlag)
                    settings.Write("PubVersionNo", publicVersionNumber);
                // The serial number is always written, while the other values are written only
                // when their persist flag is set.
                settings.Write("SerialNumber", serialNumber);

                if (persistNoteFlag)
                {
                    settings.Write("Note", note);
                }
            }
            settings.Save();


            return true;
        }

        /// <summary>
        /// Save values to register.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <returns>Return true if success otherwise false.</returns>
        private bool SetRegistrySettingsValue(bool value, string ParameterName)
        {
            bool success_flag = false;
            try
            {
                RegistryKey settingsKey = Registry.CurrentUser.CreateSubKey(settingsRegistryKey2015);

                settingsKey.SetValue("SerialNumber", serialNumber);

                settingsKey.SetValue(ParameterName, value);

                success_flag = true;
            }
            catch (Exception)
            {
                success_flag = false;
            }

            // Return result
            return success_flag;
        }

        /// <summary>
        /// Reset all values to registry
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool ResetRegistrySettingsValues(bool value)
        {
            bool success_flag = false;
            try
            {
                RegistryKey settingsKey = Registry.CurrentUser.CreateSubKey(settingsRegistryKey2015);

                settingsKey.SetValue("SerialNumber", serialNumber);

                settingsKey.SetValue("TrialMessageDialog5", value);

                settingsKey.SetValue("TrialMessageDialog14", value);

                settingsKey.SetValue("TrialMessageDialog7", value);

                settingsKey.SetValue("TrialMessageDialog30", value);

                // Storing today's date stops the trial warnings from showing again on the day a
                // key is entered.
                settingsKey.SetValue("LastTestDate", DateTime.Today.ToString("yyyy-MM-dd"));

                success_flag = true;
            }
            catch (Exception)
            {
                success_flag = false;
            }

            // Return result
            return success_flag;
        }

        /// <summary>
        /// Switch off the given trial message.
        /// </summary>
        /// <param name="ParameterName">Registry name of the trial message.</param>
        private void SetComputerSettingsValues(string ParameterName)
        {
            SetRegistrySettingsValue(false, ParameterName);
        }

        private void CreateNewStuburbTextAndRunTrialMessageDialog(DateTime d1, DateTime d2, string body, string TrialMessageDialog)
        {
            try
            {
                // Put into thread array
                ArrayList ThreadArray = new ArrayList();

                ThreadArray.Add(d1);
                ThreadArray.Add(d2);
                ThreadArray.Add(body);
                ThreadArray.Add(TrialMessageDialog);

                // Start new thread
                Thread NewThread1 = new Thread(new ParameterizedThreadStart(RunTrialMessageDialogThread));
                NewThread1.Start(ThreadArray);
            }
            catch
            {
            }
        }

        private void RunTrialMessageDialogThread(object o)
        {
            MessageBoxDialog trial_message_dialog = new MessageBoxDialog();

            // Set message to message dialog.
            trial_message_dialog.MessageText = CalculateTrialValues(
                (DateTime)((ArrayList)o)[0],
                (DateTime)((ArrayList)o)[1]);

            trial_message_dialog.EmailText = ((ArrayList)o)[2] as string;

            trial_message_dialog.TypeOfWarning = ((ArrayList)o)[3] as string;

            trial_message_dialog.ShowDialog();

            // The dialog's CheckShow setting switches off this warning band in the registry.
            // Otherwise the band stays on and can show again on a later day.
            if (trial_message_dialog.CheckShow == false)
            {
                return;
            }

            // TypeOfWarning holds the registry value name that was passed in, such as
            // "TrialMessageDialog30", so the matching band is the one switched off.
            SetComputerSettingsValues(trial_message_dialog.TypeOfWarning);
        }

        /// <summary>
        /// Show a trial message once a day when the trial licence is about to expire.
        /// </summary>
        /// <param name="currentDate">Current date</param>
        /// <param name="expiredDate">Expiration date</param>
        private void CheckTrialMessages(DateTime currentDate, DateTime expiredDate)
        {
            RegistryKey settingsKey = Registry.CurrentUser.CreateSubKey(settingsRegistryKey2015);

            DateTime thirtyDaysLater = currentDate.AddDays(30);
            DateTime fourteenDaysLater = currentDate.AddDays(14);
            DateTime sevenDaysLater = currentDate.AddDays(7);

            // Computer code shown to the user
            DirectoryInfo di = new DirectoryInfo(Application.StartupPath);
            string root = di.Root.ToString();
            string driveLetter = root[0].ToString();
            uint VolumeSerialNumber = GetLogicalDriveVolumeSerialNumber(driveLetter);
            uint s = VolumeSerialNumber - 1964;
            // This is the same computer code that TestSerialNumberString uses, so the code shown
            // to the user matches what a key for this drive must encode.
            int passcode = int.Parse(s.ToString().Substring(s.ToString().Length - 4, 4)) * 7;

            string body =
                cs_localization.GetText(str_plugin[0], str_plugin[1]) + " " + Environment.NewLine +
                cs_localization.GetText(str_not_found[0], str_not_found[1]) + " " + s.ToString() + "-" + passcode.ToString() + Environment.NewLine +
                cs_localization.GetText(str_last_day_trial_licence[0], str_last_day_trial_licence[1]);

            // Show messages only once a day
            string lastTestDate = string.Empty;
            try
            {
                lastTestDate = (string)settingsKey.GetValue("LastTestDate");
            }
            catch
            {
                lastTestDate = string.Empty;
            }

            string today = DateTime.Today.ToString("yyyy-MM-dd");
            // Warnings appear at most once per calendar day. The date is stored before any dialog
            // opens, so a failure while showing one still counts as shown for today.
            if (lastTestDate == today)
                return;

            try
            {
                settingsKey.SetValue("LastTestDate", today);
            }
            catch
            {
            }

            // These are the warning bands by days left: 14 to 30, then 7 to 14, then 7 or fewer.
            // At exactly 14 or exactly 7 days left, the earlier branch wins. For example, 14 days
            // left shows the 30-day warning.
            if (thirtyDaysLater >= expiredDate && fourteenDaysLater <= expiredDate)
            {
                if (IsTrialMessageShown(settingsKey, "TrialMessageDialog30"))
                    CreateNewStuburbTextAndRunTrialMessageDialog(currentDate, expiredDate, body, "TrialMessageDialog30");
            }
            else if (fourteenDaysLater >= expiredDate && sevenDaysLater <= expiredDate)
            {
                if (IsTrialMessageShown(settingsKey, "TrialMessageDialog14"))
                    CreateNewStuburbTextAndRunTrialMessageDialog(currentDate, expiredDate, body, "TrialMessageDialog14");
            }
            else if (sevenDaysLater >= expiredDate)
            {
                if (IsTrialMessageShown(settingsKey, "TrialMessageDialog7"))
                    CreateNewStuburbTextAndRunTrialMessageDialog(currentDate, expiredDate, body, "TrialMessageDialog7");
            }
        }

        /// <summary>
        /// Is the trial message switched on (or not set yet).
        /// </summary>
        private bool IsTrialMessageShown(RegistryKey settingsKey, string ParameterName)
        {
            // A missing value counts as switched on. A value stored as a bool reads back as the
            // string "True" or "False".
            return Convert.ToBoolean((string)settingsKey.GetValue(ParameterName)) || settingsKey.GetValue(ParameterName) == null;
        }

        /// <summary>
        /// Run serial number window thread.
        /// </summary>
        private void RunSerialNumberWindowThread(object file)
        {
            try
            {
                IntPtr hWnd = IntPtr.Zero;

                Process[] processes = Process.GetProcesses();

                // test is window already open
                foreach (Process p in processes)
                {
                    // Looks for an already open licence window in any process, so that window is
                    // brought forward instead of opening a second dialog.
                    if (p.MainWindowTitle.Contains("PelsaVel License"))
                    {
                        hWnd = p.MainWindowHandle;
                    }
                }

                if (hWnd != IntPtr.Zero)
                {
                    SetForegroundWindow(hWnd);
                }
                else if (serialNumberDialog == null)
                {
                    // Create new seriarl number dialog
                    serialNumberDialog = new SerialNumberDialog();


                    // Test invalid serial number message.
                    if (returnMessage != string.Empty)
                    {
                        MessageBox.Show(returnMessage);
                    }

                    serialNumberDialog.ShowDialog();

                    // Test is serial number is OK then save it and test
                    // is serial number OK.
                    if (serialNumberDialog.DialogResult == DialogResult.OK)
                    {
                        returnMessage = string.Empty;
                        // On success, the key is kept, all trial warnings are switched back on,
                        // and today's date is stored as the last check. Because of that date, no
                        // warning appears for the rest of today.
                        if (TestSerialNumber(serialNumberDialog.SerialNumber, (bool)file))
                        {
                            serialNumber = serialNumberDialog.SerialNumber;
                            // This writes serialNumber, so it has to come after the assignment
                            // above.
                            ResetRegistrySettingsValues(true);
                        }

                        // Show return message.
                        if (returnMessage != string.Empty)
                        {
                            MessageBox.Show(returnMessage);
                        }
                    }

                    // dialog is closed set instace to null
                    serialNumberDialog = null;
                }
                else
                {
                    // test dialog is visible, if not visible make visible
                    try
                    {
                        serialNumberDialog.BringToFront();

                    }
                    catch { }
                }
            }
            catch (ThreadAbortException e)
            {
                string message = e.ToString();
                // thread aborted
            }
            catch (Exception general)
            {
                MessageBox.Show(general.ToString());
            }
            Environment.ExitCode = 0;
        }

        #region Check Date

        private static class DaytimeClock
        {
            public static DateTime GetCurrentDate()
            {
                return DateTime.Today;
            }
        }
        #endregion

        #endregion
    }
}
