using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Tekla.Structures.Model;
using Xunit;

// The host stand-in's model is one store for the process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GarraVio.Tests
{
    public static class LicenceDialog
    {
        // Waits for the serial number dialog that the licence check opens on its own thread,
        // and closes it with the given result; returns it, or null if none.
        public static pelnovel.SerialNumberDialog Close(DialogResult result)
        {
            FieldInfo field = typeof(pelnovel.Security).GetField("serialNumberDialog", BindingFlags.Instance | BindingFlags.NonPublic);
            for (int i = 0; i < 200; i++)
            {
                pelnovel.SerialNumberDialog dialog = (pelnovel.SerialNumberDialog)field.GetValue(pelnovel.Security.GetInstance());
                if (dialog != null && dialog.IsHandleCreated && dialog.Visible)
                {
                    dialog.Invoke((MethodInvoker)delegate { dialog.DialogResult = result; });
                    for (int j = 0; j < 100 && field.GetValue(pelnovel.Security.GetInstance()) != null; j++) Thread.Sleep(50);
                    return dialog;
                }
                Thread.Sleep(50);
            }
            return null;
        }
    }

    public class PluginRunTests
    {
        [Fact]
        public void RunWithoutKeyIsRefusedAndBuildsNothing()
        {
            Model.Reset();
            Part[] parts = Host.Program.BuildModel();
            StructuresData data = Host.Program.Fill(new Dictionary<string, object> { { "ccpd_name1", "detail" }, { "nr_extra_det", 3 } });

            Assert.True(Host.Program.RunPlugin(data, parts));

            Assert.NotNull(LicenceDialog.Close(DialogResult.Cancel));
            Assert.Equal(2, Model.GetObjects().Count);
        }
    }
}
