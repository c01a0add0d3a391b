using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using I9124_DotNet;
using Xunit;

namespace I9124Tests
{
    public class DemoTests
    {
        static object[] Row(DataGridView grid, int row)
        {
            return grid.Rows[row].Cells.Cast<DataGridViewCell>().Skip(1).Select(c => c.Value.ToString()).ToArray();
        }

        [Fact]
        public void StartListsTheCardsAndTheDriverVersion()
        {
            using (var demo = new Demo())
            {
                Assert.Equal("Total I-9124 Device: 2", demo.Text("lbTotalDevice"));
                Assert.Equal(new object[] { (byte)0, (byte)1 }, demo.Get<ComboBox>("cbxSlotNo").Items.Cast<object>());
                Assert.Equal("DLL Ver: 2.1", demo.Text("lbDllVer"));
                Assert.Equal(new Size(32, 32), demo.Get<Button>("pbStartAllDevice").Image.Size);
                Assert.Equal(new Size(32, 32), demo.Get<Button>("pbStopAllDevice").Image.Size);
            }
        }
    }
}
