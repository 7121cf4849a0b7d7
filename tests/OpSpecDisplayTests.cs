/*
 * Drives the main form's timer by hand to check how a terminal's model is paged: each tick shows
 * the next page, a page shows up to four captions with their images, and after the last page the
 * first one returns. Slots checks that each shown image's panel lies inside the image area and
 * returns those bounds, so the tests can compare the layouts: one image fills the area, two sit
 * side by side, and four form a grid. The second test switches to a terminal with no model and
 * expects every slot and caption to be empty.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELROTOR.KD.OpSpecDisplayApp;
using Meltatra.Windows.Controls;
using Xunit;

namespace Tests
{
    [Collection("OpSpec")]
    public class OpSpecDisplayTests
    {
        private static string[] Captions(FormMain form)
        {
            // The captions are read from lblText1 to lblText4 in order, so a page with fewer
            // captions ends in empty strings.
            return Enumerable.Range(1, 4).Select(i => Ui.Get<Label>(form, "lblText" + i).Text).ToArray();
        }

        /// <summary>The bounds of the slots that show an image, each checked to lie inside the image area.</summary>
        private static Rectangle[] Slots(FormMain form)
        {
            Rectangle area = new Rectangle(Point.Empty, Ui.Get<Panel>(form, "pnlBackgroundImage").ClientSize);
            // Only slots whose PictureBox holds an image are counted, so the array length is the
            // number of images on the page.
            Rectangle[] slots = Enumerable.Range(1, 4).Where(i => Ui.Get<PictureBox>(form, "pbImage" + i).Image != null)
                .Select(i => Ui.Get<Panel>(form, "pnlBackImage" + i).Bounds).ToArray();
            Assert.All(slots, slot => Assert.True(area.Contains(slot), slot.ToString()));
            return slots;
        }

        [Theory]
        [InlineData("2.0")]
        [InlineData("1.3")]
        public void EachTickShowsTheNextPage_SplitByTheOpElement_ThenTheNextElement_AndWraps(string frameworkVersion)
        {
            OpSpec.Reset(frameworkVersion);
            using (FormMain form = new FormMain())
            {
                OpSpec.Connect();

                Ui.Call(form, "timer_Tick", null, EventArgs.Empty);
                Assert.Equal("M-100", Ui.Get<TransparentControl>(form, "lblModelCode").Text);
                Assert.Equal("Rotor 100 Standard", Ui.Get<TransparentControl>(form, "lblModelName").Text);
                Assert.Equal(new[] { "E11 Press bearing", "", "", "" }, Captions(form));
                Assert.Single(Slots(form));
                // A lone image's slot is 1859 by 840. Two images halve the width to 929, and four
                // images also halve the height to 420, as the later checks show.
                Assert.Equal(new Size(1859, 840), Ui.Get<Panel>(form, "pnlBackImage1").Size);

                Ui.Call(form, "timer_Tick", null, EventArgs.Empty);
                Assert.Equal(new[] { "E11 Check bearing", "", "", "" }, Captions(form));

                Ui.Call(form, "timer_Tick", null, EventArgs.Empty);
                Assert.Equal(new[] { "E12 Insert shaft", "E12 Align shaft", "", "" }, Captions(form));
                Rectangle[] pair = Slots(form);
                Assert.Equal(new Size(929, 840), pair[1].Size);
                Assert.Equal(pair[0].Top, pair[1].Top);
                // The second slot starts at or to the right of the first slot's right edge, so the
                // pair do not overlap.
                Assert.True(pair[1].Left >= pair[0].Right, pair[1].ToString());

                Ui.Call(form, "timer_Tick", null, EventArgs.Empty);
                Assert.Equal(new[] { "E12 Torque nut", "", "", "" }, Captions(form));
                Assert.Single(Slots(form));

                Ui.Call(form, "timer_Tick", null, EventArgs.Empty);
                Assert.Equal(new[] { "E13 Balance 1", "E13 Balance 2", "E13 Balance 3", "E13 Balance 4" }, Captions(form));
                Assert.Equal(4, Slots(form).Length);
                Assert.Equal(new Size(929, 420), Ui.Get<Panel>(form, "pnlBackImage4").Size);

                Ui.Call(form, "timer_Tick", null, EventArgs.Empty);
                Assert.Equal(new[] { "E13 Final check", "", "", "" }, Captions(form));

                Ui.Call(form, "timer_Tick", null, EventArgs.Empty);
                // The seventh tick wraps back to the first page, and the pixel check shows that
                // the first page's picture is back as well as its caption.
                Assert.Equal(new[] { "E11 Press bearing", "", "", "" }, Captions(form));
                Assert.Equal(Color.FromArgb(200, 40, 40), ((Bitmap)Ui.Get<PictureBox>(form, "pbImage1").Image).GetPixel(0, 0));
            }
        }

        [Fact]
        public void ATerminalWithNoModelClearsTheImages()
        {
            OpSpec.Reset();
            using (FormMain form = new FormMain())
            {
                OpSpec.Connect();
                Ui.Call(form, "timer_Tick", null, EventArgs.Empty);
                Assert.Single(Slots(form));

                // Only Config.Singleton changes between the two ticks, and the second tick already
                // shows the new terminal's empty state.
                Config.Singleton.Terminal.TerminalID = "T0102";
                Ui.Call(form, "timer_Tick", null, EventArgs.Empty);

                Assert.Empty(Slots(form));
                Assert.Equal(new[] { "", "", "", "" }, Captions(form));
            }
        }
    }
}
