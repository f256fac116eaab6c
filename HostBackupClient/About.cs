/*
 * About dialog that fills its two labels with the running application's product name and version
 * when constructed.
 */
using System;
using System.Windows.Forms;

namespace HostBackupClient
{
    public partial class About : Form
    {
        public About()
        {
            InitializeComponent();
            lblName.Text = Application.ProductName;
            lblVersion.Text = "版本：" + Application.ProductVersion;
        }
    }
}
