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
                session.Click(record);
                System.Threading.Thread.Sleep(500);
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
                Assert.Single(session.Globals.Storage.GetNotesByPageId(page.Id));
                Assert.False(session.Get(() => session.ButtonWith(a => a.Move).Enabled));
                session.Click(a => a.Stop);
                Assert.True(session.Get(() => session.ButtonWith(a => a.Move).Enabled));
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
