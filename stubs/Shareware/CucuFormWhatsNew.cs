// Stand-in for the vendor's "What's New" dialog: the product name and version, and OK.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JcControl {
    public class CucuFormWhatsNew : Form {

        public CucuFormWhatsNew() {
            Text = "What's New";
            ClientSize = new Size(300, 90);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;

            Label label = new Label();
            label.SetBounds(12, 12, 276, 36);
            label.Text = string.Format("{0} {1}", Application.ProductName, Application.ProductVersion);

            Button ok = new Button();
            ok.SetBounds(213, 56, 75, 23);
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;

            Controls.Add(label);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
