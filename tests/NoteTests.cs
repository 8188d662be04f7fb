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
        private static Page OpenPage(ProgramSession session)
        {
            PageScreenTests.OpenPage(session);
            Notebook notebook = session.Globals.Storage.GetNotebooksFromClassId(session.Globals.Storage.GetClasses().First().Id).First();
            return session.Globals.Storage.GetPageById(notebook.LastPageId);
        }

        [Fact]
        public void NotesAreAddedUpToTheLicenceRecordedPlayedAndDeleted()
        {
            using (var session = new ProgramSession(ProgramSession.NewLicence(maxNotes: 2, maxSecs: 1)))
            {
                Page page = OpenPage(session);
                session.Click(a => a.Plus);
                session.Click(a => a.Plus);
                Assert.Equal(2, session.Globals.Storage.GetNotesByPageId(page.Id).Count());
                Assert.Empty(session.All<Button>(b => b.Image == session.Globals.AppIcons.Plus));

                var notes = session.All<NoteControl>();
                session.Do(() => ProgramSession.Descendants(notes[0]).OfType<TextBox>().Single().Text = "Appunto");
                Assert.Equal("Appunto", session.Globals.Storage.GetNotesByPageId(page.Id).First().Text);

                Button record = session.Get(() => ProgramSession.Descendants(notes[0]).OfType<Button>().First());
                Button other = session.Get(() => ProgramSession.Descendants(notes[1]).OfType<Button>().First());
                session.Click(record);
                Assert.Equal(session.Globals.AppIcons.Stop, session.Get(() => record.Image));
                Assert.False(session.Get(() => other.Enabled));
                // The licence's seconds stop the recording.
                session.WaitFor(() => session.Globals.Storage.GetAudioFileByNoteId(notes[0].Note.Id)?.AudioData != null);
                AudioFile audio = session.Globals.Storage.GetAudioFileByNoteId(notes[0].Note.Id);
                Assert.True(audio.AudioData.Length > 8000);
                session.WaitFor(() => session.Get(() => other.Enabled));

                session.Click(record);
                session.WaitFor(() => File.Exists(Path.Combine(session.Dir, "speaker.wav")) && session.Get(() => record.Image == session.Globals.AppIcons.Headphones));

                Button play = session.All<Button>(b => b.Image == session.Globals.AppIcons.FourHeadphones).Single();
                session.Click(play);
                Assert.Equal(session.Globals.AppIcons.Stop, session.Get(() => play.Image));
                session.WaitFor(() => session.Get(() => play.Image == session.Globals.AppIcons.FourHeadphones));

                session.Click(session.Get(() => ProgramSession.Descendants(notes[0]).OfType<Button>().Last()));
                Assert.IsType<YesNoDialog>(session.Screen);
                session.Click(session.All<Button>(b => b.Text == "Sì").Single());
                Assert.IsType<PageControl>(session.Screen);
                Assert.Null(session.Globals.Storage.GetAudioFileByNoteId(notes[0].Note.Id));
            }
        }

        [Fact]
        public void MinimizedModeRecordsANewNoteMovesAndGoesBack()
        {
            using (var session = new ProgramSession(ProgramSession.NewLicence(maxNotes: 2, maxSecs: 1)))
            {
                Page page = OpenPage(session);
                session.Click(a => a.Analytics);
                Assert.IsType<MinimizedUIControl>(session.Screen);
                System.Drawing.Point corner = session.Get(() => session.Form.Location);

                session.Click(a => a.Microphone);
                session.WaitFor(() => session.Globals.Storage.GetNotesByPageId(page.Id)
                    .Any(n => session.Globals.Storage.GetAudioFileByNoteId(n.Id) != null));

                session.WaitFor(() => session.All<Button>(b => b.Image == session.Globals.AppIcons.Move && b.Enabled).Count == 1);
                session.Click(a => a.Move);
                Assert.NotEqual(corner, session.Get(() => session.Form.Location));

                session.Click(a => a.Study);
                Assert.IsType<PageControl>(session.Screen);
                Assert.Single(session.All<NoteControl>());
            }
        }

        [Fact]
        public void SpaceClicksTheRegisteredButton()
        {
            using (var session = new ProgramSession(ProgramSession.NewLicence()))
            {
                int clicks = 0;
                Button button = session.All<Button>(b => b.Text == Common.Constants.CLASSE_PRIMA).Single();
                session.Do(() =>
                {
                    button.Click += (s, e) => clicks++;
                    session.Globals.KeyboardShortcuts.EnableClickWithKeyboard(button);
                    session.Form.Activate();
                });
                MainWindowTests.Key("space");
                session.WaitFor(() => session.Get(() => clicks) > 0);
            }
        }
    }
}
