using System;
using System.Drawing;
using System.Windows.Forms;

namespace JcControl {
    /// <summary>
    /// TabControl whose tab headers can be hidden, so that other controls switch its pages.
    /// </summary>
    public class JcTabControl : TabControl {

        private bool _showHeader = true;

        /// <summary>
        /// False hides the tabs: the pages then fill the whole control.
        /// </summary>
        public bool ShowHeader {
            get { return _showHeader; }
            set {
                _showHeader = value;
                if (!value) {
                    Appearance = TabAppearance.FlatButtons;
                    SizeMode = TabSizeMode.Fixed;
                    ItemSize = new Size(0, 1);
                }
                PerformLayout();
            }
        }

        public override Rectangle DisplayRectangle {
            get { return _showHeader ? base.DisplayRectangle : ClientRectangle; }
        }
    }
}
