using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace JcControl {
    /// <summary>
    /// A small "share" link: a click opens the AddThis bookmark page for Url.
    /// </summary>
    public class JcAddThis : LinkLabel {

        /// <summary>
        /// Address to share
        /// </summary>
        public string Url { get; set; }

        public JcAddThis() {
            Text = "Share";
            TabStop = false;
        }

        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e) {
            Process.Start("http://www.addthis.com/bookmark.php?url=" + Uri.EscapeDataString(Url ?? string.Empty));
            base.OnLinkClicked(e);
        }
    }
}
