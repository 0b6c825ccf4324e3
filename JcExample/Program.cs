using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JcControl;

namespace JcExample {
    /// <summary>
    /// Example of the JcControl library: a JcButton with an image and a checked image that opens
    /// an About splash, and a JcChart whose hover shows the bar's key.
    /// </summary>
    static class Program {
        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();

            Form form = new Form();
            form.Text = "JcControl example";
            form.ClientSize = new Size(420, 300);

            Label status = new Label();
            status.SetBounds(10, 270, 400, 20);
            status.Text = "Move over a bar";

            JcButton button = new JcButton();
            button.Location = new Point(10, 10);
            button.Height = 20;
            button.Image = Square(Color.LightGray);
            button.CheckedImage = Square(Color.DimGray);
            button.Text = "About";
            button.Click += delegate {
                button.Checked = !button.Checked;
                JcFormSplash splash = new JcFormSplash(SplashMode.About, ContentAlignment.BottomRight);
                splash.BackColor = Color.LightSteelBlue;
                splash.AddLabel(splash.CreateLabel("JcControl example"));
                splash.AddLabel(splash.CreateLabel("Click to close"));
                splash.ShowDialog(form);
            };

            JcChart chart = new JcChart();
            chart.SetBounds(10, 40, 400, 220);
            chart.BackColor = Color.White;
            chart.BarMinHeight = 4;
            chart.BarPadding = new Padding(10, 1, 10, 1);
            chart.XAxis = new Dictionary<string, bool> { { "Mon", true }, { "Tue", true }, { "Wed", true }, { "Thu", true }, { "Fri", true } };
            chart.Values = new Dictionary<string, double> { { "Mon", 300 }, { "Tue", 800 }, { "Wed", 0 }, { "Fri", 1024 } };
            chart.YAxis = new Dictionary<double, string> { { 0, "" }, { 256, "256" }, { 512, "512" }, { 768, "768" }, { 1024, "" } };
            chart.ChartHover += delegate(object sender, ChartEventArgs e) { status.Text = "Bar: " + e.XAxis; Console.WriteLine("hover " + e.XAxis); };
            chart.ChartLeave += delegate(object sender, ChartEventArgs e) { status.Text = "Left bar " + e.XAxis; };

            form.Controls.Add(button);
            form.Controls.Add(chart);
            form.Controls.Add(status);
            Application.Run(form);
        }

        static Image Square(Color color) {
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap)) {
                g.Clear(color);
            }
            return bitmap;
        }
    }
}
