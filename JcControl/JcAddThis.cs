using System;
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
            string address = "http://www.addthis.com/bookmark.php?url=" + Uri.EscapeDataString(Url ?? string.Empty);
            try {
                JcUtility.Open(address);
            }
            catch (Exception ex) {
                JcUtility.Log(string.Format("{0} when opening {1}", ex.Message, address));
            }
            base.OnLinkClicked(e);
        }
    }
}
