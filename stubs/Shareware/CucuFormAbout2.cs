// Stand-in for the vendor's About window: an About-mode JcFormSplash showing the product name,
// version and registration state, closed by a click.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JcControl {
    public class CucuFormAbout2 : JcFormSplash {

        public CucuShareware2 Shareware { get; set; }

        public CucuFormAbout2() : base(SplashMode.About, ContentAlignment.BottomLeft) {
            BackColor = Color.WhiteSmoke;
        }

        protected override void OnLoad(EventArgs e) {
            AddLabel(CreateLabel(Application.ProductName));
            AddLabel(CreateLabel("Version " + Application.ProductVersion));
            bool registered = Shareware != null && Shareware.VersionType == CucuVersionType.Registerd;
            AddLabel(CreateLabel(registered ? "Registered" : "Unregistered"));
            base.OnLoad(e);
        }
    }
}
