// Stand-in for the vendor's shareware and billing library, which cannot be had. It sells nothing:
// the version is always unpaid (only a test's own call may set it), there are no ads, and
// Donate/BuyNow only log. The speed test address comes from the program's SpeedTestUrl setting.
using System;
using System.Configuration;
using System.Windows.Forms;
using Microsoft.Win32;

namespace JcControl {
    /// <summary>
    /// Registration state of the product
    /// </summary>
    public enum CucuVersionType {
        Unregistered,
        Registerd
    }

    /// <summary>
    /// Values the shareware library keeps in the registry
    /// </summary>
    public class CucuSharewareInfo {
        /// <summary>
        /// "1" when automatic updates are on, else "0"
        /// </summary>
        public string AutoUpdate { get; set; }
    }

    public class CucuShareware2 {

        private readonly string _regKey = string.Format(@"Software\{0}\{1}", Application.CompanyName, Application.ProductName);

        public CucuSharewareInfo Info { get; private set; }

        public CucuVersionType VersionType { get; set; }

        public CucuShareware2() {
            Info = new CucuSharewareInfo();
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_regKey)) {
                Info.AutoUpdate = (string)key.GetValue("AutoUpdate", "1");
            }
            VersionType = CucuVersionType.Unregistered;
        }

        /// <summary>
        /// Writes Info to the registry
        /// </summary>
        public void SaveReg() {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_regKey)) {
                key.SetValue("AutoUpdate", Info.AutoUpdate);
            }
        }

        /// <summary>
        /// No ads here
        /// </summary>
        public string GetAdsUrl() {
            return null;
        }

        public string GetSpeedTestUrl() {
            return ConfigurationManager.AppSettings["SpeedTestUrl"];
        }

        public void Donate() {
            JcUtility.Log("Shareware stand-in: Donate (nothing to pay here).");
        }

        public void BuyNow() {
            JcUtility.Log("Shareware stand-in: BuyNow (nothing to buy here).");
        }
    }
}
