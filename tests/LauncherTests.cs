using System.Windows.Forms;
using IntraOralUsbDemo;
using Xunit;

namespace IntraOralUsb.Tests
{
	public class LauncherTests
	{
		[Fact]
		public void MonoThreadTestOpensTheFirstSensorWithTheVersionInTheTitle()
		{
			Ui.WithWindow(delegate (Form1 pForm)
			{
				Assert.Equal("IO_XRayUSB_0001 : \"Opened\"", Ui.Status(pForm));
				Assert.EndsWith(" v1.0.0", pForm.Text);
				Assert.True(Ui.Get<ToolStripMenuItem>(pForm, "tsmiArm").Enabled);
				Assert.False(Ui.Get<ToolStripMenuItem>(pForm, "tsmiReselect").Enabled);
			});
		}
	}
}
