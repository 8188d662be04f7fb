/*
 * Drives the notebook list and page screens of a running ProgramSession. The notebook tests cover
 * renaming, reading aloud and paging notebooks, adding one behind the admin password, a wrong
 * password, the exit question and saving options. The page tests cover title and text, moving
 * between pages within the licence, importing text and an image through the file dialog, volume
 * steps and the full-page text screen. The helpers open the first class, fill in
 * PasswordCheckControl and open the first notebook's page. CurrentPage reads back the page stored
 * as that notebook's LastPageId, so each check goes through storage rather than the screen. File
 * dialogs get real typing through MainWindowTests.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuadernoElettronico.storage;
using QuadernoElettronico.ui;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace QuadernoElettronico.Tests
{
    public class NotebookScreenTests
    {
        /// <summary>
        /// Clicks the CLASSE_PRIMA button and returns that class's row from storage.
        /// </summary>
        private static Class OpenFirstClass(ProgramSession session)
        {
            session.Click(session.All<Button>(b => b.Text == Common.Constants.CLASSE_PRIMA).Single());
            return session.Globals.Storage.GetClasses().First(c => c.Name == Common.Constants.CLASSE_PRIMA);
        }

        /// <summary>
        /// Expects the password screen, fills its only text box and confirms with Ok.
        /// </summary>
        private static void EnterPassword(ProgramSession session, string password)
        {
            Assert.IsType<PasswordCheckControl>(session.Screen);
            session.Do(() => session.All<TextBox>().Single().Text = password);
            session.Click(session.All<Button>(b => b.Text == "Ok").Single());
        }

        [Fact]
        public void NotebooksAreRenamedInPlaceReadAloudAndPaged()
        {
            using (var session = new ProgramSession(ProgramSession.NewLicence(maxNotebooks: 10)))
            {
                // Eight default notebooks and two more: two pages.
                foreach (string name in new[] { "Latino", "Greco" })
                {
                    // The two notebooks are written straight to storage in the first class before
                    // that class is opened.
                    Notebook extra = session.Globals.Storage.GetNewNotebook();
                    extra.Name = name;
                    extra.Icon = "1";
                    extra.ClassId = session.Globals.Storage.GetClasses().First(c => c.Name == Common.Constants.CLASSE_PRIMA).Id;
                    session.Globals.Storage.Update(extra);
                }
                Class klass = OpenFirstClass(session);
                var names = session.All<TextBox>();
                // The list shows eight name boxes at a time.
                Assert.Equal(8, names.Count);
                // Setting Text renames the notebook in storage at once, with no confirm step.
                session.Do(() => names[0].Text = "Diario");
                Assert.Contains(session.Globals.Storage.GetNotebooksFromClassId(klass.Id), n => n.Name == "Diario");

                // A click on the name box, raised through OnClick, reads the name aloud.
                session.ClickControl(names[0]);
                session.WaitFor(() => session.Spoken().Contains("Diario"));

                var pager = session.All<CalviTo.ui.controls.ControlPager>().Single();
                // Counts the NotebookPanels the pager has visible, on the UI thread; Left then
                // shows the remaining two and Right the first eight again.
                Func<int> shown = () => session.Get(() => ProgramSession.Descendants(pager).OfType<NotebookPanel>().Count(p => p.Visible));
                Assert.Equal(8, shown());
                session.Click(a => a.Left);
                Assert.Equal(2, shown());
                session.Click(a => a.Right);
                Assert.Equal(8, shown());
            }
        }

        [Fact]
        public void NotebookOpensAtItsLastPageAndANewOneIsAddedBehindThePassword()
        {
            // Nine notebooks allowed; after the one added here Plus is gone, so the class is at
            // the licence limit.
            using (var session = new ProgramSession(ProgramSession.NewLicence(maxNotebooks: 9)))
            {
                Class klass = OpenFirstClass(session);
                session.Click(a => a.Plus);
                EnterPassword(session, "quaderno");
                Assert.IsType<NotebookEditControl>(session.Screen);
                session.Do(() => session.All<TextBox>().Single().Text = "Latino");
                // Colour buttons carry their icon key in Tag; clicking the one tagged 3 selects it
                // and gives it NB_TO_COLOR["3"] as its back colour.
                session.Click(session.All<Button>(b => (string)b.Tag == "3").Single());
                Assert.Equal(Constants.NB_TO_COLOR["3"], session.Get(() => session.All<Button>(b => (string)b.Tag == "3").Single().BackColor));
                // Tick saves the notebook and goes back to the list.
                session.Click(a => a.Tick);

                Assert.IsType<NotebookListControl>(session.Screen);
                Notebook added = session.Globals.Storage.GetNotebooksFromClassId(klass.Id).Single(n => n.Name == "Latino");
                Assert.Equal("3", added.Icon);
                Assert.Empty(session.All<Button>(b => b.Image == session.Globals.AppIcons.Plus));

                // The first notebook opens at its LastPageId, which for a default notebook is page
                // 1.
                session.ClickControl(session.All<NotebookPanel>().First());
                Assert.IsType<PageControl>(session.Screen);
                Notebook first = session.Globals.Storage.GetNotebooksFromClassId(klass.Id).First();
                Assert.Equal(1, session.Globals.Storage.GetPageById(first.LastPageId).PageNumber);
            }
        }

        [Fact]
        public void WrongPasswordShowsTheMessageThenTheFailureAction()
        {
            using (var session = new ProgramSession(ProgramSession.NewLicence()))
            {
                OpenFirstClass(session);
                session.Click(a => a.Gear);
                // A wrong password shows WRONG_PASSWORD, and Tick then runs the failure action,
                // which returns to the notebook list.
                EnterPassword(session, "sbagliata");
                Assert.IsType<MessageControl>(session.Screen);
                Assert.Contains(session.All<Label>(), l => l.Text == Constants.WRONG_PASSWORD);
                session.Click(a => a.Tick);
                Assert.IsType<NotebookListControl>(session.Screen);
            }
        }

        [Fact]
        public void NotebookListExitAnsweredNoStaysAndTheBookcaseGoesBackToTheClasses()
        {
            using (var session = new ProgramSession(ProgramSession.NewLicence()))
            {
                OpenFirstClass(session);
                session.Click(a => a.Exit);
                Assert.IsType<YesNoDialog>(session.Screen);
                // No keeps the program open on the same list.
                session.Click(session.All<Button>(b => b.Text == "No").Single());
                Assert.IsType<NotebookListControl>(session.Screen);
                Assert.False(session.Closed);

                session.Click(a => a.BookcaseSmall);
                Assert.IsType<ClassListControl>(session.Screen);
            }
        }

        [Fact]
        public void OptionsAreSavedToTheRegisterAndCancelRestoresTheVoice()
        {
            // Salva writes the admin password and voice rate into the register row under
            // OPTIONS_KEY and applies the rate; Annulla puts back the rate the voice had before
            // the screen opened.
            using (var session = new ProgramSession(ProgramSession.NewLicence()))
            {
                OpenFirstClass(session);
                session.Click(a => a.Gear);
                EnterPassword(session, "quaderno");
                Assert.IsType<OptionsControl>(session.Screen);
                Assert.Contains(session.All<TextBox>(), t => t.Text == "Licenza presente");
                // The pause shows that opening the options screen does not speak the test phrase
                // by itself.
                System.Threading.Thread.Sleep(300);
                Assert.DoesNotContain("Test voce 1 2 3", session.Spoken());

                session.Do(() => session.All<TextBox>(t => t.Text == "quaderno").Single().Text = "nuova");
                // The voice-rate track bar is the one whose Minimum is -10.
                session.Do(() => session.All<TrackBar>(t => t.Minimum == -10).Single().Value = 4);
                session.Click(session.All<Button>(b => b.Text == "Salva").Single());

                Assert.IsType<NotebookListControl>(session.Screen);
                Register register = session.Globals.Storage.GetRegisterByKey(Constants.OPTIONS_KEY);
                Options saved = Options.Deserialize(register.Value);
                Assert.Equal("nuova", saved.AdminPassword);
                Assert.Equal(4, saved.VoiceRate);
                Assert.Equal(4, session.Globals.SpeechSynthesizer.Rate);

                session.Click(a => a.Gear);
                EnterPassword(session, "nuova");
                // Moving the track bar applies the rate at once and speaks the test phrase; with
                // the move to 4 earlier, that makes two such speech files.
                session.Do(() => session.All<TrackBar>(t => t.Minimum == -10).Single().Value = -3);
                Assert.Equal(-3, session.Globals.SpeechSynthesizer.Rate);
                session.WaitFor(() => session.Spoken().Count(t => t == "Test voce 1 2 3") == 2);
                // Annulla restores the saved rate of 4, not the -3 just tried.
                session.Click(session.All<Button>(b => b.Text == "Annulla").Single());
                Assert.Equal(4, session.Globals.SpeechSynthesizer.Rate);
            }
        }
    }
}

namespace QuadernoElettronico.Tests
{
    public class PageScreenTests
    {
        /// <summary>Opens the first notebook of the first class at its page.</summary>
        internal static PageControl OpenPage(ProgramSession session)
        {
            // Opens CLASSE_PRIMA, then the first notebook panel through a raised Click.
            session.Click(session.All<Button>(b => b.Text == Common.Constants.CLASSE_PRIMA).Single());
            session.ClickControl(session.All<NotebookPanel>().First());
            return Assert.IsType<PageControl>(session.Screen);
        }

        /// <summary>
        /// LastPageId follows the page shown, so this reads back whichever page navigation has
        /// reached.
        /// </summary>
        private static Page CurrentPage(ProgramSession session)
        {
            Notebook notebook = session.Globals.Storage.GetNotebooksFromClassId(
                session.Globals.Storage.GetClasses().First().Id).First();
            return session.Globals.Storage.GetPageById(notebook.LastPageId);
        }

        [Fact]
        public void TitleAndTextAreSavedAndANextPageNeedsContentAndRoomInTheLicence()
        {
            // Two pages allowed per notebook.
            using (var session = new ProgramSession(ProgramSession.NewLicence(maxPages: 2)))
            {
                OpenPage(session);
                // Left on the empty first page stays there and adds no page: a next page needs
                // content.
                session.Click(a => a.Left);
                Assert.Equal(1, CurrentPage(session).PageNumber);
                Assert.Single(session.Globals.Storage.GetOrderedPagesByNotebookId(CurrentPage(session).NotebookId));

                EmbeddedTTSControl text = session.All<EmbeddedTTSControl>().Single();
                // Text typed into the EmbeddedTTSControl box is saved at once and its last word
                // spoken.
                session.Do(() => ProgramSession.Descendants(text).OfType<TextBox>().Single().AppendText("C'era una volta"));
                Assert.Equal("C'era una volta", CurrentPage(session).Text);
                session.WaitFor(() => session.Spoken().Contains("volta"));
                // Headphones reads the whole page text aloud.
                session.Click(a => a.Headphones);
                session.WaitFor(() => session.Spoken().Contains("C'era una volta"));
                // The title box is the TextBox named pageTitle.
                session.Do(() => session.All<TextBox>(t => t.Name == "pageTitle").Single().Text = "Favola");
                Assert.Equal("Favola", CurrentPage(session).Name);

                // With text on the page, Left creates and moves to page 2.
                session.Click(a => a.Left);
                Assert.Equal(2, CurrentPage(session).PageNumber);
                session.Do(() => ProgramSession.Descendants(session.All<EmbeddedTTSControl>().Single()).OfType<TextBox>().Single().Text = "Fine");
                // A second Left from page 2 adds nothing, because the licence allows two pages.
                session.Click(a => a.Left);
                Assert.Equal(2, CurrentPage(session).PageNumber);
                Assert.Equal(2, session.Globals.Storage.GetOrderedPagesByNotebookId(CurrentPage(session).NotebookId).Count());

                // Right goes back to page 1 and speaks its title.
                session.Click(a => a.Right);
                Assert.Equal(1, CurrentPage(session).PageNumber);
                session.WaitFor(() => session.Spoken().Contains("Favola"));
                // End jumps to the last page, and BackpackSmall then returns to the notebook list.
                session.Click(a => a.End);
                Assert.Equal(2, CurrentPage(session).PageNumber);
                session.Click(a => a.BackpackSmall);
                Assert.IsType<NotebookListControl>(session.Screen);
            }
        }

        /// <summary>Clicks a button that opens a file dialog, and chooses the file in it as the user does.</summary>
        private static void ChooseFileThrough(ProgramSession session, Button button, string file)
        {
            // BeginInvoke and not Do: the click opens a modal dialog on the UI thread, so a
            // synchronous Invoke would not return while it is open.
            session.Form.BeginInvoke(new Action(button.PerformClick));
            // The dialog is the one open form that is not MainForm.
            session.WaitFor(() => Application.OpenForms.Cast<Form>().Any(f => !(f is MainForm)));
            Form dialog = Application.OpenForms.Cast<Form>().Single(f => !(f is MainForm));
            // The half-second pause gives the dialog time to be ready for typing.
            System.Threading.Thread.Sleep(500);
            // The path is typed into the dialog and Return accepts it.
            MainWindowTests.Type(dialog, file);
            MainWindowTests.Key(dialog, "Return");
        }

        [Fact]
        public void TextIsImportedFromTxtDocxAndPdfFilesChosenInTheDialog()
        {
            using (var session = new ProgramSession(ProgramSession.NewLicence()))
            {
                OpenPage(session);
                Button import = session.ButtonWith(a => a.GreenLink);
                string txt = Path.Combine(session.Dir, "compito.txt");
                File.WriteAllText(txt, "Testo importato");
                ChooseFileThrough(session, import, txt);
                // The import happens after the dialog closes, so the stored text is polled.
                session.WaitFor(() => CurrentPage(session).Text == "Testo importato");

                string docx = Path.Combine(session.Dir, "compito.docx");
                // A minimal Word document with one paragraph, built with the Open XML SDK.
                using (var doc = DocumentFormat.OpenXml.Packaging.WordprocessingDocument.Create(docx, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                {
                    doc.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("Documento")))));
                }
                ChooseFileThrough(session, import, docx);
                // Each import starts on a new line after the text already there.
                session.WaitFor(() => CurrentPage(session).Text == "Testo importato" + Environment.NewLine + "Documento");

                // A file of a kind the importer does not know brings no text and adds nothing.
                string rtf = Path.Combine(session.Dir, "appunti.rtf");
                File.WriteAllText(rtf, "{\\rtf1 Appunti}");
                ChooseFileThrough(session, import, rtf);

                // A file that another program keeps locked brings no text either, and the program goes on.
                string locked = Path.Combine(session.Dir, "bloccato.txt");
                File.WriteAllText(locked, "Bloccato");
                // FileShare.None keeps the file locked while it is chosen; the 1 s sleep lets the
                // import run while the lock is held.
                using (File.Open(locked, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    ChooseFileThrough(session, import, locked);
                    System.Threading.Thread.Sleep(1000);
                }

                string pdf = Path.Combine(session.Dir, "compito.pdf");
                // A one-page A4 PDF with one word in Helvetica, built with PdfPig.
                var builder = new UglyToad.PdfPig.Writer.PdfDocumentBuilder();
                var font = builder.AddStandard14Font(UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14Font.Helvetica);
                builder.AddPage(UglyToad.PdfPig.Content.PageSize.A4).AddText("Pagina", 12, new UglyToad.PdfPig.Core.PdfPoint(50, 700), font);
                File.WriteAllBytes(pdf, builder.Build());
                ChooseFileThrough(session, import, pdf);
                // Only the txt, docx and pdf files added text, each on its own line; the rtf and
                // the locked file added nothing.
                session.WaitFor(() => CurrentPage(session).Text == string.Join(Environment.NewLine, "Testo importato", "Documento", "Pagina"));
            }
        }

        [Fact]
        public void PageImageIsLoadedFromAFileAndShown()
        {
            using (var session = new ProgramSession(ProgramSession.NewLicence()))
            {
                OpenPage(session);
                string file = Path.Combine(session.Dir, "foto.png");
                // A blank 40 by 30 PNG written to the session folder.
                using (var bitmap = new System.Drawing.Bitmap(40, 30))
                    bitmap.Save(file, System.Drawing.Imaging.ImageFormat.Png);
                // An ImageControl for the current page is added to the screen by hand, initialised
                // and brought to the front, so its Camera button can be found and clicked.
                session.Do(() =>
                {
                    var image = new ImageControl(CurrentPage(session), session.Globals) { Size = new System.Drawing.Size(400, 300) };
                    session.Screen.Controls.Add(image);
                    image.InitControl();
                    image.BringToFront();
                });
                ChooseFileThrough(session, session.ButtonWith(a => a.Camera), file);
                session.WaitFor(() => CurrentPage(session).ImageData != null);
                // The file's bytes are stored unchanged, and the PictureBox shows an image 40
                // pixels wide.
                Assert.Equal(File.ReadAllBytes(file), CurrentPage(session).ImageData);
                Assert.Equal(40, session.Get(() => session.All<PictureBox>().Single().Image.Width));
            }
        }

        [Fact]
        public void VolumeButtonsStepTheMixer()
        {
            using (var session = new ProgramSession(ProgramSession.NewLicence()))
            {
                OpenPage(session);
                // One VolumeDown click lowers the mixer level by three kStep and one VolumeUp
                // click restores it; e.g. level 50 with kStep 2 goes to 44 and back to 50.
                int level = SystemMixer.Mixer.Level;
                session.Click(a => a.VolumeDown);
                Assert.Equal(level - 3 * SystemMixer.Mixer.kStep, SystemMixer.Mixer.Level);
                session.Click(a => a.VolumeUp);
                Assert.Equal(level, SystemMixer.Mixer.Level);
            }
        }

        [Fact]
        public void FullPageTextIsEditedAndReadAloud()
        {
            using (var session = new ProgramSession(ProgramSession.NewLicence()))
            {
                OpenPage(session);
                Page page = CurrentPage(session);
                // Sized to the screen, as a window manager maximizes it.
                session.Do(() => session.Form.Bounds = Screen.PrimaryScreen.Bounds);
                // The full-page text screen is opened directly through MainForm.
                session.Do(() => session.Globals.MainForm.GoToTextTTSControl(page));
                TextBox text = session.All<TextBox>().Single();
                // The box's right edge, in screen coordinates, must not pass the right edge of the
                // screen control's client area.
                Assert.True(session.Get(() => text.Parent.RectangleToScreen(text.Bounds).Right <= session.Screen.RectangleToScreen(session.Screen.ClientRectangle).Right));
                session.Do(() => text.Text = "Tutta la pagina");
                Assert.Equal("Tutta la pagina", CurrentPage(session).Text);
                session.Click(a => a.Headphones);
                session.WaitFor(() => session.Spoken().Contains("Tutta la pagina"));
                // Right leaves the full-page text and returns to the page screen.
                session.Click(a => a.Right);
                Assert.IsType<PageControl>(session.Screen);
            }
        }
    }
}
