using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using Microsoft.Win32;
using pelnovel;
using Xunit;

namespace GarraVio.Tests
{
    public class SecurityTests
    {
        const string RegistryPath = "Software\\Pelsavel Software\\PelsavelNET\\1.0.0.0 2015";

        // Fixed inputs found by trying the decoder: two fields, and three fields whose last is no drive code.
        const string TwoFields = "0000-0000-0000", ThreeFields = "AAAA-0000-2222";

        [Fact]
        public void NoKeyIsRefusedAndATypedKeyOfBadCodeIsNotStored()
        {
            Security security = Security.GetInstance();
            Assert.Null(Registry.CurrentUser.OpenSubKey(RegistryPath));
            Assert.False(security.ObtainPermission(true));
            Assert.NotNull(LicenceDialog.Close(DialogResult.Cancel));

            // The dialog's thread body again, run on this thread: a timer here types the key, presses OK
            // and closes each message box (WinForms under Mono is not safe across threads).
            string message = null;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().DeclaringType == typeof(MessageBox));
                SerialNumberDialog dialog = Application.OpenForms.OfType<SerialNumberDialog>().FirstOrDefault();
                if (box != null)
                {
                    message = security.returnMessage;
                    box.Close();
                }
                else if (dialog != null && dialog.Visible && dialog.DialogResult == DialogResult.None)
                {
                    dialog.Controls[0].Text = ThreeFields;
                    dialog.DialogResult = DialogResult.OK;
                }
            };
            timer.Start();
            typeof(Security).GetMethod("RunSerialNumberWindowThread", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(security, new object[] { true });
            timer.Dispose();

            Assert.Equal("NL#Ongeldige licentiesleutel", message);
            Assert.Null(Registry.CurrentUser.OpenSubKey(RegistryPath));
        }

        // The typed key above has a bad drive code. The expired-date rule can't be reached without
        // a valid key: the drive code is checked first.
        [Fact]
        public void KeyOfTooFewFieldsIsRefused()
        {
            Security security = Security.GetInstance();
            MethodInfo test = typeof(Security).GetMethod("TestSerialNumber", BindingFlags.Instance | BindingFlags.NonPublic);
            Assert.False((bool)test.Invoke(security, new object[] { TwoFields, true }));
            Assert.Equal("NL#naam niet correct", security.returnMessage);
        }

        [Fact]
        public void SettingsRoundTripEachTypeInACommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".config");
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-NL");
                Settings settings = new Settings(file);
                settings.Open();
                settings.Write("name", "wall 1");
                settings.Write("count", 3);
                settings.Write("on", true);
                settings.Write("gap", 12.5);
                settings.Save();
                Assert.Contains("value=\"12.5\"", File.ReadAllText(file));

                Settings read = new Settings(file);
                read.Open();
                Assert.Equal("wall 1", read.Read("name", ""));
                Assert.Equal(3, read.Read("count", 0));
                Assert.True(read.Read("on", false));
                Assert.Equal(12.5, read.Read("gap", 0.0));
                Assert.Equal(7, read.Read("absent", 7));

                // A first save that fails (here its folder is a file) saves to the file named now,
                // with the values written before it.
                Settings moved = new Settings(Path.Combine(file, "moved.config"));
                moved.Open();
                moved.Write("name", "slab");
                moved.FileName = file;
                moved.Save();
                read.Open();
                Assert.Equal("slab", read.Read("name", ""));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(file);
            }
        }
    }
}
