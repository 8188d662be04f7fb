/*
 * Tests the app's controls, input hooks, data binding and text-to-speech through real windows.
 * Each UI test builds its control inside a Host form on the shared UI thread. It then drives the
 * control with clicks, keys or pointer moves sent through helpers in MainWindowTests. Results are
 * checked by reading properties through UiThread.Get or by sampling pixels that were actually
 * painted. Wait.For polls until work finished later by the UI thread or a background process shows
 * up. The speech test points QE_SPEECH_OUT_DIR at a temporary folder so that each utterance can be
 * read back, and restores the variable afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CalviTo.interaction;
using CalviTo.ui;
using CalviTo.ui.assistive;
using CalviTo.ui.controls;
using CalviTo.ui.dialogs;
using CalviTo.ui.graph;
using Xunit;

namespace QuadernoElettronico.Tests
{
    /// <summary>A form shown at the top left of the screen on the test run's UI thread, holding the control under test.</summary>
    internal sealed class Host<T> : IDisposable where T : Control
    {
        public Form Form { get; private set; }
        public T Control { get; private set; }

        /// <summary>
        /// create is called inside the UI-thread callback, so the control is built on the same
        /// thread as the form it joins.
        /// </summary>
        public Host(Func<T> create)
        {
            UiThread.Do(() =>
            {
                // Placed by hand at the screen origin with a 400 x 300 client area, so that form
                // points used by the tests, such as (300, 250), fall inside it.
                Form = new Form { StartPosition = FormStartPosition.Manual, Location = Point.Empty, ClientSize = new Size(400, 300) };
                Control = create();
                Form.Controls.Add(Control);
                Form.Show();
                // Activated so that the keys and clicks the tests send reach this form.
                Form.Activate();
            });
        }

        /// <summary>What the control shows, drawn as it paints itself.</summary>
        public Bitmap Drawn()
        {
            return UiThread.Get(() =>
            {
                var bitmap = new Bitmap(Control.Width, Control.Height);
                Control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, Control.Size));
                return bitmap;
            });
        }

        /// <summary>
        /// Closing a shown modeless form also disposes it and the control it holds.
        /// </summary>
        public void Dispose() => UiThread.Do(Form.Close);
    }

    internal static class Wait
    {
        /// <summary>
        /// The condition is checked first and the clock only after a failed check, with 50 ms
        /// sleeps between checks. With the default timeout, a condition that turns true at 9990 ms
        /// is caught on the next check, while one still false after 10000 ms throws
        /// TimeoutException. The condition runs on the caller's thread, so control reads inside it
        /// go through UiThread.Get.
        /// </summary>
        public static void For(Func<bool> condition, int timeoutMs = 10000)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.ElapsedMilliseconds > timeoutMs)
                    throw new TimeoutException("condition not met");
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Compares ARGB values only, because Color equality also compares names: Color.Green never
        /// equals the unnamed colour that GetPixel returns.
        /// </summary>
        public static bool SameColor(Color expected, Color actual) => expected.ToArgb() == actual.ToArgb();
    }

    public class ControlTests
    {
        [Fact]
        public void ControlPagerShowsOnePageOfControlsAtATime()
        {
            using (var host = new Host<ControlPager>(() => new ControlPager { ControlsPerPage = 3, Size = new Size(400, 300) }))
            {
                // Seven labels at three per page make pages 0-2, 3-5 and 6.
                var labels = Enumerable.Range(0, 7).Select(i => new Label { Text = i.ToString() }).ToList();
                // Joins, in order, the texts of the labels currently found under the pager.
                Func<string> shown = () => UiThread.Get(() =>
                    string.Join(",", ProgramSession.Descendants(host.Control).OfType<Label>().Select(l => l.Text)));
                UiThread.Do(() => labels.ForEach(host.Control.AddControl));
                Assert.Equal("0,1,2", shown());
                // On the first page, PreviousPage leaves the page as it is.
                UiThread.Do(host.Control.PreviousPage);
                Assert.Equal("0,1,2", shown());
                UiThread.Do(host.Control.NextPage);
                Assert.Equal("3,4,5", shown());
                UiThread.Do(host.Control.GoToLastPage);
                Assert.Equal("6", shown());
                // NextPage on the last page also stays put.
                UiThread.Do(host.Control.NextPage);
                Assert.Equal("6", shown());
                // Fewer pages than the page shown: the pager moves to the last page there is.
                UiThread.Do(() => host.Control.ControlsPerPage = 4);
                // At four per page the pages are 0-3 and 4-6, so the third page no longer exists
                // and the second one is shown.
                Assert.Equal("4,5,6", shown());
                UiThread.Do(host.Control.GoToFirstPage);
                Assert.Equal("0,1,2,3", shown());
            }
        }

        /// <summary>Moves the pointer as the user's mouse does, through xdotool.</summary>
        internal static void MovePointer(Point screen)
        {
            // Takes screen coordinates, so callers convert with PointToScreen first; the move is a
            // real pointer move, so the control gets genuine enter and leave events.
            MainWindowTests.Xdotool("mousemove " + screen.X + " " + screen.Y);
        }

        [Fact]
        public void HoverActivatedButtonFiresOnlyAfterThePointerStaysOverIt()
        {
            // The test's sleeps are set around the 600 given here: 900 ms outlasts it, while a 100
            // ms hover falls short of it.
            using (var host = new Host<HoverActivatedButton>(() => new HoverActivatedButton(600) { Size = new Size(100, 60), Location = new Point(50, 50) }))
            {
                int activations = 0;
                host.Control.ButtonHoverActivated += (s, e) => Interlocked.Increment(ref activations);
                Point inside = UiThread.Get(() => host.Control.PointToScreen(new Point(50, 30)));
                Point outside = UiThread.Get(() => host.Form.PointToScreen(new Point(300, 250)));

                // Starting outside makes the next move a real entry into the button.
                MovePointer(outside);
                MovePointer(inside);
                // Hover activation is still off, so even a 900 ms stay fires nothing.
                Thread.Sleep(900);
                Assert.Equal(0, activations);

                UiThread.Do(() => host.Control.HoveringActivated = true);
                MovePointer(outside);
                MovePointer(inside);
                Thread.Sleep(100);
                // Leaving after 100 ms must cancel the pending activation.
                MovePointer(outside);
                Thread.Sleep(900);
                Assert.Equal(0, activations);

                MovePointer(inside);
                // A stay fires exactly once: the count is checked again after a further 900 ms
                // inside.
                Wait.For(() => activations == 1);
                Thread.Sleep(900);
                Assert.Equal(1, activations);
            }
        }

        [Fact]
        public void HoverActivatedButtonShrinksItsFontUntilTheTextFits()
        {
            using (var host = new Host<HoverActivatedButton>(() => new HoverActivatedButton { Text = "Un testo piuttosto lungo", Size = new Size(400, 80) }))
            {
                // Read while the button is 400 wide, where the long text needs no shrinking.
                float before = UiThread.Get(() => host.Control.Font.Size);
                // The resize is what triggers the refit.
                UiThread.Do(() => host.Control.Size = new Size(120, 60));
                float narrow = UiThread.Get(() => host.Control.Font.Size);
                Assert.True(narrow < host.Control.PreferredFontSize, "font not shrunk: " + narrow);
                // The shrunk font must fit the text within 100 pixels of the 120-pixel-wide
                // button.
                Assert.True(UiThread.Get(() =>
                {
                    using (Graphics g = host.Control.CreateGraphics())
                        return g.MeasureString(host.Control.Text, host.Control.Font).Width < 100;
                }));
                Assert.NotEqual(before, narrow);
            }
        }

        [Fact]
        public void ToggleButtonFlipsOnClickAndDrawsItsKnobOnTheSideOfItsState()
        {
            using (var host = new Host<ToggleButton>(() => new ToggleButton { Size = new Size(80, 30) }))
            {
                var changes = new List<bool>();
                host.Control.ToggledChanged += (s, on) => changes.Add(on);
                // Before any click, the point (15, 15) on the left of the 80 x 30 button is
                // WhiteSmoke.
                Assert.True(Wait.SameColor(Color.WhiteSmoke, host.Drawn().GetPixel(15, 15)));

                // Clicks through ProgramSession rather than setting Toggled, so the click handling
                // and ToggledChanged are exercised as well.
                UiThread.Do(() => ProgramSession.RaiseClick(host.Control));
                Assert.True(UiThread.Get(() => host.Control.Toggled));
                Bitmap on = host.Drawn();
                // Once on, green shows at x 65 on the right and no longer at the left point.
                Assert.True(Wait.SameColor(Color.Green, on.GetPixel(65, 15)));
                Assert.False(Wait.SameColor(Color.Green, on.GetPixel(15, 15)));

                UiThread.Do(() => ProgramSession.RaiseClick(host.Control));
                // One event per click, each carrying the new state.
                Assert.Equal(new[] { true, false }, changes);
            }
        }

        [Fact]
        public void TextLineControlHasNoBorderKeepsWhatIsTypedAndIsUnderlined()
        {
            using (var host = new Host<TextLineControl>(() => new TextLineControl { Width = 200, Location = new Point(40, 20) }))
            {
                Assert.Equal(BorderStyle.None, UiThread.Get(() => host.Control.BorderStyle));
                // Focus by a real click, then typing through real key events, so the text arrives
                // as a user's would.
                MainWindowTests.ClickToFocus(host.Control);
                MainWindowTests.Type(host.Control, "riga");
                // Waited for, because typed keys reach the box after the call returns.
                Wait.For(() => UiThread.Get(() => host.Control.Text) == "riga");

                // The bottom row on the screen is black across the whole control.
                Rectangle bottom = UiThread.Get(() => host.Control.RectangleToScreen(
                    new Rectangle(0, host.Control.Height - 1, host.Control.Width, 1)));
                // Reads the screen rather than DrawToBitmap, so it sees what is really on display
                // after typing; retried for up to 3000 ms.
                Wait.For(() =>
                {
                    using (var shot = new Bitmap(bottom.Width, 1))
                    {
                        using (Graphics g = Graphics.FromImage(shot))
                            g.CopyFromScreen(bottom.Location, Point.Empty, bottom.Size);
                        return Enumerable.Range(0, bottom.Width).All(x => Wait.SameColor(Color.Black, shot.GetPixel(x, 0)));
                    }
                }, 3000);
            }
        }

        [Fact]
        public void DialogsShowTheMessageAndOnlyYesConfirms()
        {
            bool? answer = null;
            using (var host = new Host<Label>(() => new Label()))
            {
                // The message box is found among the open forms by its title.
                Func<bool> boxShown = () => Application.OpenForms.Cast<Form>().Any(f => f.Text == "Titolo");
                Func<Form> box = () => Application.OpenForms.Cast<Form>().Single(f => f.Text == "Titolo");
                // BeginInvoke posts the call to the host's UI thread without waiting, because the
                // modal box blocks until it is answered; answer is set only when the box returns.
                host.Form.BeginInvoke(new Action(() => answer = Dialogs.ShowYesNoConfirmation("Sicuro?", "Titolo")));
                Wait.For(boxShown);
                // A short pause so the box can take keys once it has appeared.
                Thread.Sleep(300);
                // Return presses the focused button, which must be Yes for answer to be true.
                MainWindowTests.Key(box(), "Return");
                Wait.For(() => answer != null);
                Assert.True(answer);

                answer = null;
                host.Form.BeginInvoke(new Action(() => answer = Dialogs.ShowYesNoConfirmation("Sicuro?", "Titolo")));
                Wait.For(boxShown);
                Thread.Sleep(300);
                // Tab moves focus off Yes, so Return now gives false.
                MainWindowTests.Key(box(), "Tab");
                MainWindowTests.Key(box(), "Return");
                Wait.For(() => answer != null);
                Assert.False(answer);

                bool closed = false;
                // closed turns true only after ShowMessage returns, that is, after the box is
                // dismissed.
                host.Form.BeginInvoke(new Action(() => { Dialogs.ShowMessage("Fatto", "Titolo"); closed = true; }));
                Wait.For(boxShown);
                Thread.Sleep(300);
                MainWindowTests.Key(box(), "Return");
                Wait.For(() => closed);
            }
        }

        [Fact]
        public void FontIsLoadedFromAFontFile()
        {
            // The font file is read from the data folder beside the test binaries.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "Roboto.ttf");
            Font font = CalviTo.ui.fonts.Utils.GetFontFromFile(file, 14);
            Assert.Equal("Roboto", font.FontFamily.Name);
            Assert.Equal(14, font.Size);
            Assert.Equal(GraphicsUnit.Point, font.Unit);

            // The font still draws once the collector has run.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            using (var bitmap = new Bitmap(100, 30))
            using (Graphics g = Graphics.FromImage(bitmap))
                g.DrawString("Quaderno", font, Brushes.Black, 0, 0);
        }

        [Fact]
        public void CartesianGraphDrawsItsSeriesScaledToTheDataOrToTheAxes()
        {
            using (var host = new Host<Panel>(() => new Panel { Size = new Size(200, 100) }))
            {
                CartesianGraph graph = UiThread.Get(() => new CartesianGraph(host.Control));
                // 200 x 100 pixels less 10 of padding on each side: x 0..3 spans 10..190, y 0..3 spans 90..10.
                UiThread.Do(() => graph.AddSeries(new double[] { 0, 1, 2, 3 }));
                // The series y = x crosses the centre: x 1.5 maps to column 100 and y 1.5 to row
                // 50. Row 20 in that column is y 2.625, above the line, so it stays white.
                Wait.For(() => Wait.SameColor(Color.Blue, host.Drawn().GetPixel(100, 50)));
                Assert.True(Wait.SameColor(Color.White, host.Drawn().GetPixel(100, 20)));

                UiThread.Do(() =>
                {
                    graph.YAxis.MinValue = 0;
                    graph.YAxis.MaxValue = 6;
                    // A flat line at y 3 from x 0 to 3, with the y axis now 0..6: row 90 - 3 * 80
                    // / 6 = 50, drawn in the second colour.
                    graph.AddSeries2D(new[] { new KeyValuePair<double, double>(0, 3), new KeyValuePair<double, double>(3, 3) });
                });
                // The red line at row 50 shows that the second series has been drawn.
                Wait.For(() => Wait.SameColor(Color.Red, host.Drawn().GetPixel(60, 50)));
                Bitmap drawn = host.Drawn();
                // Rescaled to 0..6, the blue series at x 1.5 drops to row 90 - 1.5 * 80 / 6 = 70.
                Assert.True(Wait.SameColor(Color.Blue, drawn.GetPixel(100, 70)));
                // Row 90 is y 0, where the black axis lies.
                Assert.True(Wait.SameColor(Color.Black, drawn.GetPixel(100, 90)));

                // A changed axis, or a new one, redraws the chart: y 0..12 puts the red line at 70.
                UiThread.Do(() => graph.YAxis.MaxValue = 12);
                Wait.For(() => Wait.SameColor(Color.Red, host.Drawn().GetPixel(150, 70)));
                // An x axis of 0..6 halves the horizontal scale, so the red line ends at column 10
                // + 3 * 180 / 6 = 100 and (150, 70) turns white.
                UiThread.Do(() => graph.XAxis = new Axis { MaxValue = 6 });
                Wait.For(() => Wait.SameColor(Color.White, host.Drawn().GetPixel(150, 70)));
                // Changing the new axis in place redraws too: back to 0..3, the line reaches
                // column 190 again.
                UiThread.Do(() => graph.XAxis.MaxValue = 3);
                Wait.For(() => Wait.SameColor(Color.Red, host.Drawn().GetPixel(150, 70)));

                // Resized to 400 x 200, the chart is drawn again: the red line lies at y 145.
                UiThread.Do(() => host.Control.Size = new Size(400, 200));
                // Height 200 less padding maps y 0..12 to rows 190..10, so y 3 falls at 190 - 3 *
                // 160 / 12 = 150 - 5 = 145.
                Wait.For(() => Wait.SameColor(Color.Red, host.Drawn().GetPixel(300, 145)));
            }
        }
    }
}

namespace QuadernoElettronico.Tests
{
    public class InteractionTests
    {
        [Fact]
        public void KeyboardHookRaisesKeyDownAndKeyUpForHookedKeysOnly()
        {
            using (var host = new Host<TextBox>(() => new TextBox { Width = 200 }))
            {
                var seen = new List<string>();
                UiThread.Do(() =>
                {
                    var hook = new GlobalKeyboardHook();
                    hook.HookedKeys.Add(Keys.F9);
                    hook.KeyDown += (s, e) => seen.Add("down " + e.KeyCode);
                    hook.KeyUp += (s, e) => seen.Add("up " + e.KeyCode);
                });
                MainWindowTests.ClickToFocus(host.Control);

                // F8 is not a hooked key, so it must add nothing; F9 adds one entry for its press
                // and one for its release.
                MainWindowTests.Key(host.Control, "F8");
                MainWindowTests.Key(host.Control, "F9");
                Wait.For(() => UiThread.Get(() => seen.Count) == 2);
                // The press is reported before the release.
                Assert.Equal(new[] { "down F9", "up F9" }, UiThread.Get(() => seen.ToArray()));
            }
        }

        [Fact]
        public void MouseHookMovesThePointerAndReadsItBack()
        {
            var mouse = new GlobalMouseHook();
            // Moves the real pointer; reading it back must give the same screen point.
            mouse.SetMousePosition(123, 45);
            GlobalMouseHook.point position = mouse.GetMousePosition();
            Assert.Equal(123, position.x);
            Assert.Equal(45, position.y);
        }

        /// <summary>
        /// Its starting values are what the bound controls must show as soon as they are bound.
        /// </summary>
        public class Settings
        {
            public string Name { get; set; } = "Anna";
            public int Level { get; set; } = 3;
            public string Voice { get; set; } = "b";
        }

        [Fact]
        public void DataBindingStartsFromThePropertiesAndCarriesUserChangesIntoThem()
        {
            var settings = new Settings();
            TextBox text = null;
            TrackBar track = null;
            ComboBox combo = null;
            using (var host = new Host<FlowLayoutPanel>(() =>
            {
                var panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
                panel.Controls.Add(text = new TextBox());
                panel.Controls.Add(track = new TrackBar { Minimum = 0, Maximum = 10 });
                panel.Controls.Add(combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
                // The items are strings, so the selected item is compared with Voice by its string
                // value.
                combo.Items.AddRange(new object[] { "a", "b", "c" });
                return panel;
            }))
            {
                UiThread.Do(() =>
                {
                    DataBinding.BindText(text, settings, nameof(Settings.Name));
                    DataBinding.BindValue(track, settings, nameof(Settings.Level));
                    DataBinding.BindComboBox(combo, settings, nameof(Settings.Voice));
                });
                // Binding copies the property values into the controls straight away.
                Assert.Equal("Anna", UiThread.Get(() => text.Text));
                Assert.Equal(3, UiThread.Get(() => track.Value));
                Assert.Equal("b", UiThread.Get(() => combo.SelectedItem));

                UiThread.Do(() =>
                {
                    text.Text = "Bea";
                    track.Value = 7;
                    // Index 2 is "c", which must reach Voice.
                    combo.SelectedIndex = 2;
                });
                Assert.Equal("Bea", settings.Name);
                Assert.Equal(7, settings.Level);
                Assert.Equal("c", settings.Voice);
            }
        }

        [Fact]
        public void SafeUICrossThreadActionRunsOnTheControlsThread()
        {
            using (var host = new Host<Label>(() => new Label()))
            {
                int uiThread = UiThread.Get(() => Thread.CurrentThread.ManagedThreadId);
                int ranOn = 0;
                // Called from the test thread, so the action has to be marshalled; the assertion
                // right after needs the call to wait until the action has run.
                CalviTo.ui.Utils.SafeUICrossThreadAction(() => ranOn = Thread.CurrentThread.ManagedThreadId, host.Control);
                Assert.Equal(uiThread, ranOn);

                // Called on the UI thread itself, the action runs inline: ran is already true when
                // the call returns.
                bool inline = UiThread.Get(() =>
                {
                    bool ran = false;
                    CalviTo.ui.Utils.SafeUICrossThreadAction(() => ran = true, host.Control);
                    return ran;
                });
                Assert.True(inline);
            }
        }

        [Fact]
        public void SplashScreenShowsTheNextFormAndTheApplicationEndsWhenItCloses()
        {
            Form next = null;
            SplashScreen splash = null;
            // A separate thread with its own message loop, so the test can see Application.Run end
            // when the forms close.
            var thread = new Thread(() =>
            {
                next = new Form { Text = "Prossima" };
                splash = new SplashScreen(new Bitmap(60, 40), next);
                Application.Run(splash);
            });
            // STA, as WinForms needs for a thread that runs forms.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Invoke runs each Visible read on the splash's own thread.
            Wait.For(() => splash != null && splash.IsHandleCreated && (bool)splash.Invoke(new Func<bool>(() => splash.Visible)));
            // While the splash shows, the next form is still hidden.
            Assert.False((bool)splash.Invoke(new Func<bool>(() => next.Visible)));

            // Later the next form appears and the splash is hidden.
            Wait.For(() => (bool)splash.Invoke(new Func<bool>(() => next.Visible)));
            Assert.False((bool)splash.Invoke(new Func<bool>(() => splash.Visible)));
            // Closing the next form must end the message loop, so the thread finishes within 10 s.
            next.Invoke(new Action(next.Close));
            Assert.True(thread.Join(10000));
        }
    }

    public class TTSTextBoxTests
    {
        [Fact]
        public void EachReadingModeSpeaksWhatItShouldAsTheTextChanges()
        {
            string dir = Temp.NewDir();
            // Saved so that the finally block can restore the variable for other tests.
            string saved = Environment.GetEnvironmentVariable("QE_SPEECH_OUT_DIR");
            // From here each utterance lands in dir as a numbered text file, which spoken() reads
            // back.
            Environment.SetEnvironmentVariable("QE_SPEECH_OUT_DIR", dir);
            try
            {
                using (var host = new Host<TextBox>(() => new TextBox { Multiline = true }))
                {
                    var tts = UiThread.Get(() => new TTSTextBox(host.Control, new System.Speech.Synthesis.SpeechSynthesizer()));
                    // File names are zero-padded counters, so sorting them by name gives the order
                    // of speech.
                    Func<string[]> spoken = () => Directory.GetFiles(dir, "*.txt").OrderBy(f => f).Select(File.ReadAllText).ToArray();
                    Action<string> type = text => UiThread.Do(() => host.Control.AppendText(text));

                    // While inactive, typing speaks nothing within 300 ms.
                    type("ciao");
                    Thread.Sleep(300);
                    Assert.Empty(spoken());

                    tts.Active = true;
                    // After activation the newly typed word is spoken on its own, as "mondo".
                    type(" mondo");
                    Wait.For(() => spoken().Length == 1);
                    type(" ");
                    tts.ReadingMode = TTSReadingMode.LastChar;
                    // In LastChar mode only the typed character x is spoken.
                    type("x");
                    Wait.For(() => spoken().Length == 2);
                    tts.ReadingMode = TTSReadingMode.Everything;
                    // In Everything mode the whole text of the box, newline included, is spoken.
                    type("\nbello");
                    Wait.For(() => spoken().Length == 3);
                    Assert.Equal(new[] { "mondo", "x", "ciao mondo x\nbello" }, spoken());
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("QE_SPEECH_OUT_DIR", saved);
            }
        }
    }
}
