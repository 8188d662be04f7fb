/*
 * Drives the running program through ProgramSession to check page notes: adding them up to the
 * licence's note count, typing into them, recording, playing back and deleting their audio,
 * stopping a recording at the licence's seconds, playing every note in order, the minimized mode
 * and the space-key click. Each test builds a fresh session with its own licence and opens the
 * first notebook's page through PageScreenTests.OpenPage. It then clicks buttons found by their
 * AppIcons image and checks storage, button images and the spoken-text files. Recording and
 * playback end asynchronously, so the tests poll with session.WaitFor instead of asserting at
 * once.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuadernoElettronico.storage;
using QuadernoElettronico.ui;
using Xunit;

namespace QuadernoElettronico.Tests
{
    public class NoteTests
    {
        /// <summary>
        /// Opens the page screen and returns the stored Page for it: the first notebook of the
        /// first class, at the page held in its LastPageId, which is the page the notebook opens
        /// at.
        /// </summary>
        private static Page OpenPage(ProgramSession session)
        {
            PageScreenTests.OpenPage(session);
            Notebook notebook = session.Globals.Storage.GetNotebooksFromClassId(session.Globals.Storage.GetClasses().First().Id).First();
            return session.Globals.Storage.GetPageById(notebook.LastPageId);
        }

        [Fact]
        public void NotesAreAddedUpToTheLicenceRecordedPlayedAndDeleted()
        {
            // The licence allows two notes per page and one second of recording, so two Plus
            // clicks reach the note limit and the recording length stays bounded.
            using (var session = new ProgramSession(ProgramSession.NewLicence(maxNotes: 2, maxSecs: 1)))
            {
                Page page = OpenPage(session);
                session.Click(a => a.Plus);
                session.Click(a => a.Plus);
                Assert.Equal(2, session.Globals.Storage.GetNotesByPageId(page.Id).Count());
                // Once the page holds the licence's two notes, no button on screen shows the Plus
                // image.
                Assert.Empty(session.All<Button>(b => b.Image == session.Globals.AppIcons.Plus));

                var notes = session.All<NoteControl>();
                TextBox noteText = session.Get(() => ProgramSession.Descendants(notes[0]).OfType<TextBox>().Single());
                session.Do(() => noteText.Focus());
                Assert.Equal("", session.Get(() => noteText.Text));
                session.Do(() => noteText.AppendText("Un appunto"));
                // Text changes reach storage at once, with no save step, so the note read back
                // right after the append already holds the text.
                Assert.Equal("Un appunto", session.Globals.Storage.GetNotesByPageId(page.Id).First().Text);
                // Spoken returns one string per speech file, and Contains compares whole strings,
                // so this waits for a file holding exactly the word appunto.
                session.WaitFor(() => session.Spoken().Contains("appunto"));

                // The record/play button is the first Button among each note's descendants, found
                // by control order and not by image.
                Button record = LeftButton(session, notes[0]);
                Button other = LeftButton(session, notes[1]);
                MainWindowTests.PointAt(record);
                // The pointer position over the record button is kept so the check after moving
                // the pointer away can compare against it.
                System.Drawing.Point onRecord = System.Windows.Forms.Cursor.Position;
                session.Click(record);
                // While one note records, its button shows Stop and the other note's button is
                // disabled.
                Assert.Equal(session.Globals.AppIcons.Stop, session.Get(() => record.Image));
                Assert.False(session.Get(() => other.Enabled));
                // The mouse locker pulls the pointer back onto the stop button.
                MainWindowTests.PointAt(other);
                session.WaitFor(() => System.Windows.Forms.Cursor.Position == onRecord, 3000);
                // The pause gives the recording some length before the second click stops it; at
                // 16000 bytes a second, the 1000 to 8000 byte range below is about 0.06 to 0.5 s.
                System.Threading.Thread.Sleep(300);
                session.Click(record);
                // Stopping saves the audio and turns the button to Headphones; the other note is
                // enabled again.
                session.WaitFor(() => session.Get(() => record.Image) == session.Globals.AppIcons.Headphones);
                Assert.True(session.Get(() => other.Enabled));
                AudioFile audio = session.Globals.Storage.GetAudioFileByNoteId(notes[0].Note.Id);
                Assert.InRange(audio.AudioData.Length, 1000, 8000);

                // On a note that has audio, the same button now plays it, showing Stop until
                // playback ends.
                session.Click(record);
                Assert.Equal(session.Globals.AppIcons.Stop, session.Get(() => record.Image));
                session.WaitFor(() => session.Get(() => record.Image) == session.Globals.AppIcons.Headphones);
                // The bytes written for the speaker must equal the stored recording exactly.
                Assert.Equal(audio.AudioData, Played(session));

                // The eraser button of the first note asks a yes/no question before anything is
                // removed.
                session.Click(session.Get(() => ProgramSession.Descendants(notes[0]).OfType<Button>().Single(b => b.Image == session.Globals.AppIcons.Eraser)));
                Assert.IsType<YesNoDialog>(session.Screen);
                session.Click(session.All<Button>(b => b.Text == "Sì").Single());
                Assert.IsType<PageControl>(session.Screen);
                // Answering Sì returns to the page and leaves no audio stored for the note.
                Assert.Null(session.Globals.Storage.GetAudioFileByNoteId(notes[0].Note.Id));
            }
        }

        [Fact]
        public void RecordingsStopAtTheLicenceSecondsAndPlayAllPlaysThemInOrder()
        {
            // Same two-note, one-second licence; each recording is started once and left to run
            // until the program stops it.
            using (var session = new ProgramSession(ProgramSession.NewLicence(maxNotes: 2, maxSecs: 1)))
            {
                OpenPage(session);
                session.Click(a => a.Plus);
                session.Click(a => a.Plus);
                var notes = session.All<NoteControl>();
                foreach (NoteControl note in notes)
                {
                    Button record = LeftButton(session, note);
                    session.Click(record);
                    // No second click: the wait ends only when the licence's time limit stops the
                    // recording and the button turns to Headphones.
                    session.WaitFor(() => session.Get(() => record.Image) == session.Globals.AppIcons.Headphones);
                    // 8000 samples of 16 bits a second: the recorder stops after the first buffer past one second.
                    Assert.InRange(session.Globals.Storage.GetAudioFileByNoteId(note.Note.Id).AudioData.Length, 16000, 18000);
                }

                // FourHeadphones plays the page's notes one after another.
                session.Click(a => a.FourHeadphones);
                Button first = LeftButton(session, notes[0]), second = LeftButton(session, notes[1]);
                // At first only the first note plays; the second still waits with Headphones.
                Assert.Equal(session.Globals.AppIcons.Stop, session.Get(() => first.Image));
                Assert.Equal(session.Globals.AppIcons.Headphones, session.Get(() => second.Image));
                // When the second note starts, the first has finished but stays disabled while the
                // set plays.
                session.WaitFor(() => session.Get(() => second.Image) == session.Globals.AppIcons.Stop);
                Assert.False(session.Get(() => first.Enabled));
                Assert.Equal(session.Globals.AppIcons.Headphones, session.Get(() => first.Image));
                // During the set that button shows another image; the wait ends when exactly one
                // button shows FourHeadphones again.
                session.WaitFor(() => session.All<Button>(b => b.Image == session.Globals.AppIcons.FourHeadphones).Count == 1);
                Assert.Equal(session.Globals.AppIcons.Headphones, session.Get(() => second.Image));
                // Each playback writes the speaker file anew, so what it holds last is the second
                // note's audio.
                Assert.Equal(session.Globals.Storage.GetAudioFileByNoteId(notes[1].Note.Id).AudioData, Played(session));
            }
        }

        [Fact]
        public void RecordingOrPlayingAgainReplacesTheRecordingOrPlaybackThatRuns()
        {
            // Uses Recorder and Player directly, with two seconds allowed, to check that a second
            // Record or Play replaces the one running.
            using (var session = new ProgramSession(ProgramSession.NewLicence(maxNotes: 1, maxSecs: 2)))
            {
                OpenPage(session);
                session.Click(a => a.Plus);
                Note note = session.All<NoteControl>().Single().Note;
                int stops = 0;
                // Built through session.Get so the recorder is created on the UI thread, like the
                // program's own objects.
                var recorder = session.Get(() => new QuadernoElettronico.audio.Recorder(note, session.Globals));
                recorder.RecordingStopped += (s, e) => stops++;
                // Record, Record again after 300 ms, then Stop 800 ms later.
                session.Do(recorder.Record);
                System.Threading.Thread.Sleep(300);
                session.Do(recorder.Record);
                System.Threading.Thread.Sleep(800);
                session.Do(recorder.Stop);
                session.WaitFor(() => stops > 0);
                System.Threading.Thread.Sleep(300);
                // After a further 300 ms the count is still one, so the replaced recording raised
                // no RecordingStopped of its own.
                Assert.Equal(1, stops);
                // The second recording is kept whole: about 0.8 s of 16000 bytes a second.
                Assert.InRange(session.Globals.Storage.GetAudioFileByNoteId(note.Id).AudioData.Length, 9000, 20000);

                // The variable NewWorkingDir set to the speaker.wav path is cleared before the
                // Player is built, so the timing below is measured with it unset.
                Environment.SetEnvironmentVariable("QE_SPEAKER_WAV", null);
                var player = session.Get(() => new QuadernoElettronico.audio.Player(note, session.Globals));
                var clock = System.Diagnostics.Stopwatch.StartNew();
                long endedAt = 0;
                // stops carries on from the recording's 1, so the first PlaybackStopped makes it
                // 2.
                player.PlaybackStopped += (s, e) => { stops++; endedAt = clock.ElapsedMilliseconds; };
                session.Do(player.Play);
                session.Do(player.Play);
                session.WaitFor(() => stops > 1);
                System.Threading.Thread.Sleep(300);
                // Two back-to-back Play calls gave one stop, so the first playback ended without
                // raising its own event.
                Assert.Equal(2, stops);
                // The second playback runs to the end of the recording.
                Assert.InRange(endedAt, 700, 3000);
            }
        }

        /// <summary>
        /// Runs on the UI thread and returns the first Button under the note control, which is its
        /// record/play button.
        /// </summary>
        private static Button LeftButton(ProgramSession session, NoteControl note)
        {
            return session.Get(() => ProgramSession.Descendants(note).OfType<Button>().First());
        }

        /// <summary>What the speaker stand-in played last.</summary>
        private static byte[] Played(ProgramSession session)
        {
            // Reads speaker.wav in the session folder, the path NewWorkingDir puts in
            // QE_SPEAKER_WAV; WaveFileReader.Length counts only the data chunk, so the array holds
            // sample bytes without the header.
            using (var reader = new NAudio.Wave.WaveFileReader(Path.Combine(session.Dir, "speaker.wav")))
            {
                byte[] data = new byte[reader.Length];
                reader.Read(data, 0, data.Length);
                return data;
            }
        }

        [Fact]
        public void MinimizedModeRecordsANewNoteMovesAndGoesBack()
        {
            using (var session = new ProgramSession(ProgramSession.NewLicence(maxNotes: 2, maxSecs: 1)))
            {
                Page page = OpenPage(session);
                // Bounds of the working area, compared before and after minimized mode to check
                // the page screen comes back at the same size and place.
                Func<System.Drawing.Rectangle> area = () => session.Get(() => session.Form.Controls[0].Controls[0].Bounds);
                System.Drawing.Rectangle atStart = area();
                session.Click(a => a.Analytics);
                Assert.IsType<MinimizedUIControl>(session.Screen);
                // Form location in minimized mode, compared after Move.
                System.Drawing.Point corner = session.Get(() => session.Form.Location);

                // Microphone adds a note to the current page and records it; Move stays disabled
                // until Stop.
                session.Click(a => a.Microphone);
                Assert.Single(session.Globals.Storage.GetNotesByPageId(page.Id));
                Assert.False(session.Get(() => session.ButtonWith(a => a.Move).Enabled));
                session.Click(a => a.Stop);
                Assert.True(session.Get(() => session.ButtonWith(a => a.Move).Enabled));
                session.Click(a => a.Move);
                // Move places the minimized window somewhere else.
                Assert.NotEqual(corner, session.Get(() => session.Form.Location));

                session.Click(a => a.Study);
                Assert.IsType<PageControl>(session.Screen);
                Assert.Equal(atStart, area());
                // Back on the page, the note recorded in minimized mode is shown.
                Assert.Single(session.All<NoteControl>());
            }
        }

        [Fact]
        public void SpaceClicksTheRegisteredButton()
        {
            // Default licence; the class list is on screen, so the CLASSE_PRIMA button is there to
            // register.
            using (var session = new ProgramSession(ProgramSession.NewLicence()))
            {
                int clicks = 0;
                Button button = session.All<Button>(b => b.Text == Common.Constants.CLASSE_PRIMA).Single();
                // Handler, registration and activation all run on the UI thread, and the form is
                // activated so it can take the key.
                session.Do(() =>
                {
                    button.Click += (s, e) => clicks++;
                    session.Globals.KeyboardShortcuts.EnableClickWithKeyboard(button);
                    session.Form.Activate();
                });
                // A real space press through xdotool, with the pointer over the form.
                MainWindowTests.Key(session.Form, "space");
                session.WaitFor(() => session.Get(() => clicks) > 0);

                // Registered a second time, one key press still clicks once.
                session.Do(() => session.Globals.KeyboardShortcuts.EnableClickWithKeyboard(button));
                MainWindowTests.Key(session.Form, "space");
                session.WaitFor(() => session.Get(() => clicks) > 1);
                // The 300 ms sleep leaves time for a doubled click to arrive before the count is
                // checked.
                System.Threading.Thread.Sleep(300);
                Assert.Equal(2, session.Get(() => clicks));
                // The registration is removed before the session closes.
                session.Do(() => session.Globals.KeyboardShortcuts.DisableClickWithKeyboard(button));
            }
        }
    }
}
