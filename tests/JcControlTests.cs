/*
 * Exercises the JcControl library through its public API and, where a behaviour sits in a
 * protected or private member, through reflection via the Call helper. Config and language tests
 * use GUID-suffixed keys and file names so stored values and files from other runs cannot collide.
 * The list tests share one three-row fixture whose speed column is tagged with a Row field name.
 * The chart and splash tests feed fixed sizes and coordinates so the asserted hit slots and pixel
 * offsets follow from the layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using JcControl;
using Xunit;

namespace NetGuard.Tests
{
    /// <summary>
    /// The control library: settings, languages, list sorting, chart hover and splash layout.
    /// </summary>
    [Collection("WinForms")]
    public class JcControlTests
    {
        /// <summary>
        /// Lets GetMethod find protected and private instance members as well as public ones, such
        /// as OnColumnClick, OnMouseMove and ArrangeLabels.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        enum Kind { First, Second }

        /// <summary>
        /// Item payload whose field name matches the Speed column's Tag, so the comparer can read
        /// the number from here instead of parsing the cell text.
        /// </summary>
        class Row
        {
            public double fRecvSpeed;
            public Row(double speed) { fRecvSpeed = speed; }
        }

        /// <summary>
        /// Raises handlers that normally only mouse input or layout would trigger. A missing method
        /// makes GetMethod return null and the call then throws, and two overloads with that name
        /// make GetMethod throw AmbiguousMatchException.
        /// </summary>
        static void Call(object target, string method, params object[] args)
        {
            target.GetType().GetMethod(method, Any).Invoke(target, args);
        }

        [Fact]
        public void JcConfig_KeepsEachKindAcrossInstances_AndGivesDefaultForMissingKey()
        {
            // A fresh key per run keeps earlier stored values from satisfying the reads, and the
            // suffixes give each type its own entry.
            string key = "Test" + Guid.NewGuid().ToString("N");
            DateTime when = new DateTime(2026, 2, 28, 13, 45, 10);
            JcConfig config = new JcConfig();
            config.WriteBool(key + "b", true);
            config.WriteInt(key + "i", -42);
            config.WriteDouble(key + "d", 0.1);
            // Angle brackets and an ampersand check that markup characters come back unchanged.
            config.WriteString(key + "s", "a <b> & c");
            config.WriteDateTime(key + "t", when);
            config.WriteEnum(key + "e", Kind.Second);

            // A second instance proves the values outlive the writer rather than sitting in its
            // fields.
            JcConfig again = new JcConfig();
            Assert.True(again.ReadBool(key + "b", false));
            Assert.Equal(-42, again.ReadInt(key + "i", 0));
            // Exact equality on 0.1 requires the double to round-trip without losing precision.
            Assert.Equal(0.1, again.ReadDouble(key + "d", 0));
            Assert.Equal("a <b> & c", again.ReadString(key + "s", null));
            Assert.Equal(when, again.ReadDateTime(key + "t", DateTime.MinValue));
            // The default First differs from the stored Second, so a pass cannot come from the
            // fallback.
            Assert.Equal(Kind.Second, again.ReadEnum(key + "e", Kind.First));
            Assert.Equal(7, again.ReadInt(key + "missing", 7));
            Assert.Null(again.ReadString(key + "missing", null));
        }

        [Fact]
        public void JcLang_SwitchesLanguage_AndFallsBackToKey()
        {
            string dir = Path.Combine(JcUtility.GetAppDir(), "lang");
            Directory.CreateDirectory(dir);
            string a = "TestA" + Guid.NewGuid().ToString("N"), b = "TestB" + Guid.NewGuid().ToString("N");
            // Language A defines both keys; B lacks "Only", which later shows the fallback goes to
            // the key itself, not to A's leftover "A".
            File.WriteAllText(Path.Combine(dir, a + ".xml"), "<lang><string key=\"Hello\">Hello</string><string key=\"Only\">A</string></lang>");
            File.WriteAllText(Path.Combine(dir, b + ".xml"), "<lang><string key=\"Hello\">Ni hao</string></lang>");
            // Saved so the finally block can restore the process-wide language for later tests.
            string before = JcLang.Current;
            try
            {
                Assert.Contains(a, JcLang.GetLanguages());
                JcLang.Current = a;
                Assert.Equal("Hello", JcLang.GetString("Hello"));
                Assert.Equal("A", JcLang.GetString("Only"));
                JcLang.Current = b;
                Assert.Equal(b, JcLang.Current);
                Assert.Equal("Ni hao", JcLang.GetString("Hello"));
                Assert.Equal("Only", JcLang.GetString("Only"));
                // A key that no file defines comes back as itself.
                Assert.Equal("netusage1.png", JcLang.GetString("netusage1.png"));
            }
            finally
            {
                File.Delete(Path.Combine(dir, a + ".xml"));
                File.Delete(Path.Combine(dir, b + ".xml"));
                JcLang.Current = before;
            }
        }

        /// <summary>
        /// Rows are added as 9, 100, 25, so neither text nor numeric order matches insertion order.
        /// </summary>
        static JcListView SpeedList()
        {
            JcListView list = new JcListView();
            list.Columns.Add("Name");
            // The Tag names the Row field used for numeric comparison; the Name column has no Tag
            // and compares as text.
            list.Columns.Add("Speed").Tag = "fRecvSpeed";
            foreach (double speed in new[] { 9.0, 100.0, 25.0 })
            {
                ListViewItem item = new ListViewItem(new[] { "p" + speed, speed.ToString() });
                item.Tag = new Row(speed);
                list.Items.Add(item);
            }
            return list;
        }

        [Fact]
        public void ListViewItemComparer_OrdersByTaggedMemberAsNumber_ElseByText_BothOrders()
        {
            JcListView list = SpeedList();
            ListViewItem i9 = list.Items[0], i100 = list.Items[1], i25 = list.Items[2];

            ListViewItemComparer bySpeed = new ListViewItemComparer(1, SortOrder.Ascending, list);
            Assert.True(bySpeed.Compare(i9, i100) < 0);      // as text "9" > "100"
            Assert.True(bySpeed.Compare(i100, i25) > 0);
            bySpeed.Order = SortOrder.Descending;
            Assert.True(bySpeed.Compare(i9, i100) > 0);

            ListViewItemComparer byName = new ListViewItemComparer(0, SortOrder.Ascending, list);
            // Text order decides here: '1' sorts before '2', so "p100" precedes "p25".
            Assert.True(byName.Compare(i100, i25) < 0);      // "p100" < "p25"
            Assert.True(byName.Compare(i9, i25) > 0);
            byName.Order = SortOrder.Descending;
            Assert.True(byName.Compare(i100, i25) > 0);
        }

        [Fact]
        public void JcListView_ColumnClick_SwitchesColumnThenOrder()
        {
            using (JcListView list = SpeedList())
            {
                list.View = View.Details;
                Assert.NotEqual(IntPtr.Zero, list.Handle);      // Mono sorts only a created list
                ListViewItemComparer comparer = new ListViewItemComparer(0, SortOrder.Ascending, list);
                list.ListViewItemSorter = comparer;

                // A click on a new column switches to it in ascending order, so 9 < 25 < 100 puts
                // "p9" first and "p100" last.
                Call(list, "OnColumnClick", new ColumnClickEventArgs(1));
                Assert.Equal(1, comparer.Column);
                Assert.Equal(SortOrder.Ascending, comparer.Order);
                Assert.Equal("p9", list.Items[0].Text);
                Assert.Equal("p100", list.Items[2].Text);

                // A second click on the same column keeps the column and flips to descending.
                Call(list, "OnColumnClick", new ColumnClickEventArgs(1));
                Assert.Equal(SortOrder.Descending, comparer.Order);
                Assert.Equal("p100", list.Items[0].Text);
            }
        }

        [Fact]
        public void JcChart_MoveOverBarRaisesHoverWithItsKey_LeavingRaisesLeave()
        {
            using (JcChart chart = new JcChart())
            {
                chart.Size = new Size(248, 220);     // plot 200 wide from x 48: slots of 50
                // Slot "3" is marked false and has no value; bars exist only for "2" and "4", both
                // inside the 0–1024 Y range.
                chart.XAxis = new Dictionary<string, bool> { { "1", true }, { "2", true }, { "3", false }, { "4", true } };
                // "2" is half of the 1024 maximum, so its bar reaches half the plot height, while
                // "4" fills it.
                chart.Values = new Dictionary<string, double> { { "2", 512 }, { "4", 1024 } };
                chart.YAxis = new Dictionary<double, string> { { 0, "" }, { 1024, "" } };
                List<string> events = new List<string>();
                chart.ChartHover += (s, e) => events.Add("hover " + e.XAxis);
                chart.ChartLeave += (s, e) => events.Add("leave " + e.XAxis);

                // x 123 lies in slot "2" (98–148).
                Call(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 123, 190, 0));  // in bar "2"
                // A second move inside the same bar must not raise another hover; the expected
                // list holds "hover 2" only once.
                Call(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 125, 191, 0));  // still there
                // Same slot but above the half-height bar, so "2" is left.
                Call(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 123, 20, 0));   // above its top
                // No bar in slot "1" (48–98), so no event is raised.
                Call(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 73, 190, 0));   // slot "1" has no bar
                // The full-height bar "4" (198–248) reaches y 20, where bar "2" did not.
                Call(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 223, 20, 0));   // top of bar "4"
                // Leaving the control while over bar "4" raises its leave.
                Call(chart, "OnMouseLeave", EventArgs.Empty);

                Assert.Equal(new[] { "hover 2", "leave 2", "hover 4", "leave 4" }, events);
            }
        }

        /// <summary>
        /// -1 marks an edge anchored to the right or bottom; otherwise left is the X offset and
        /// top0/top1 are the two rows' Y offsets.
        /// </summary>
        [Theory]
        [InlineData(ContentAlignment.TopLeft, 8, 8, 26)]
        [InlineData(ContentAlignment.TopRight, -1, 8, 26)]
        [InlineData(ContentAlignment.BottomLeft, 8, -1, -1)]
        [InlineData(ContentAlignment.BottomRight, -1, -1, -1)]
        public void JcFormSplash_PlacesRowsFromItsCorner(ContentAlignment align, int left, int top0, int top1)
        {
            using (JcFormSplash splash = new JcFormSplash(SplashMode.About, align))
            {
                // Both labels are created and added before ArrangeLabels so that one layout pass
                // places the pair.
                Label first = splash.CreateLabel("Sample Net Guard");
                Label second = splash.CreateLabel("Version 1.0");
                splash.AddLabel(first);
                splash.AddLabel(second);
                Call(splash, "ArrangeLabels");

                // The 8-pixel margin applies to every edge.
                int right = splash.Width - 8;
                int bottom = splash.Height - 8;
                if (left < 0)
                {
                    Assert.Equal(right, first.Right);
                    Assert.Equal(right, second.Right);
                }
                else
                {
                    Assert.Equal(left, first.Left);
                    Assert.Equal(left, second.Left);
                }
                if (top0 < 0)
                {
                    Assert.Equal(bottom, second.Bottom);
                    // Rows are 18 pixels apart (26 − 8 in the top cases), so with bottom alignment
                    // the second row sits at the margin and the first row 18 pixels above it.
                    Assert.Equal(bottom - 18, first.Bottom);
                }
                else
                {
                    Assert.Equal(top0, first.Top);
                    Assert.Equal(top1, second.Top);
                }
            }
        }
    }
}
