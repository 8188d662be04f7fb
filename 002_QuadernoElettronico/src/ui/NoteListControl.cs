/*
 * Lists a page's notes top to bottom as NoteControl rows, followed by a plus button while the page
 * is below the licence note limit. PlayAllNotes plays the first row that can play. Each row's
 * PlaybackEnded then returns to _PlaybackEnded, which moves _currentlyPlayingNoteIndex to the next
 * playable row. When no row is left, AllNotesPlayed is raised. The index and the
 * _currentlyPlayingAll flag are the shared state of a run, and clearing the flag ends the chain.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Linq;
using QuadernoElettronico.ui.messages;
using Message = QuadernoElettronico.ui.messages.Message;
using CalviTo.concurrent;

namespace QuadernoElettronico.ui
{
    public partial class NoteListControl : UserControl, IQEControl, IMessageAware
    {
        private storage.Page _page;
        private AppGlobals _appGlobals;
        private Guid _guid;
        private List<storage.Note> _notes;
        private List<NoteControl> _noteControls;
        /// <summary>
        /// Is -1 before a run starts its scan. Otherwise it is the row last started by PlayAllNotes
        /// or _PlaybackEnded.
        /// </summary>
        private AtomicInt _currentlyPlayingNoteIndex;
        private AtomicBool _currentlyPlayingAll;

        public event EventHandler AllNotesPlayed;

        public NoteListControl(storage.Page page, AppGlobals appGlobals)
        {
            InitializeComponent();

            _page = page;
            _appGlobals = appGlobals;
            _guid = Guid.NewGuid();
            _appGlobals.MessageRouter.RegisterReceiver(this);

            _notes = new List<storage.Note>();
            _noteControls = new List<NoteControl>();

            _currentlyPlayingAll = new AtomicBool(false);
            _currentlyPlayingNoteIndex = new AtomicInt(0);
        }

        public void PlayAllNotes()
        {
            // Starting from -1 makes the scan begin at row 0. Example with three rows where rows 1
            // and 2 can play: the run plays 1, then 2, then finds none and raises AllNotesPlayed.
            // If no row can play, the index stays -1 and nothing is raised.
            _currentlyPlayingNoteIndex.SetValue(-1);

            int? playableIndex = _GetNextPlayableIndex();
            if (playableIndex != null)
            {
                _currentlyPlayingNoteIndex.SetValue((int)playableIndex);
                _currentlyPlayingAll.SetValue(true);
                _PlayCurrentNote();
            }
        }

        public void StopPlayingAllNotes()
        {
            // The flag is cleared before stopping, so if the stopped row raises PlaybackEnded,
            // _PlaybackEnded returns without starting another row.
            _currentlyPlayingAll.SetValue(false);
            int currentPlayingIdx = _currentlyPlayingNoteIndex.GetValue();

            // The bounds check covers the -1 left behind by a run that found nothing to play.
            if (currentPlayingIdx >= 0 && currentPlayingIdx < _noteControls.Count)
            {
                _noteControls[currentPlayingIdx].StopNote();
            }
        }

        public bool IsEmpty()
        {
            bool empty = true;

            foreach (storage.Note n in _notes)
            {
                // Returns false at the first note with non-blank text or a stored audio file. An
                // empty page, or one with only blank, silent notes, gives true.
                if (n.Text != null && n.Text.Trim().Length > 0)
                {
                    empty = false;
                    break;
                }

                storage.AudioFile audio = _appGlobals.Storage.GetAudioFileByNoteId(n.Id);
                if (audio != null)
                {
                    empty = false;
                    break;
                }
            }

            return empty;
        }

        public int GetPlayableNotes()
        {
            int playable = 0;

            foreach (storage.Note n in _notes)
            {
                // Counts stored audio files rather than CanPlay, so notes whose buttons are
                // currently disabled still count.
                storage.AudioFile audio = _appGlobals.Storage.GetAudioFileByNoteId(n.Id);
                if (audio != null)
                {
                    playable++;
                }
            }

            return playable;
        }

        private void _PlaybackEnded(object sender, EventArgs e)
        {
            // A note played on its own, or a run already stopped, goes no further.
            if (!_currentlyPlayingAll.GetValue())
                return;
            int? playableIndex = _GetNextPlayableIndex();

            if (playableIndex != null)
            {
                _currentlyPlayingNoteIndex.SetValue((int)playableIndex);
                _PlayCurrentNote();
            }
            else
            {
                _currentlyPlayingAll.SetValue(false);
                AllNotesPlayed?.Invoke(this, null);
            }
        }

        public void InitControl()
        {
            // The old rows are disposed and the control list is cleared, so indexes line up with
            // the rows rebuilt below.
            Utils.ClearAndDisposeControls(flowLayoutPanel1.Controls);
            _noteControls.Clear();

            _notes = _appGlobals.Storage.GetNotesByPageId(_page.Id).ToList();

            foreach (storage.Note n in _notes)
            {
                var noteControl = new NoteControl(n, _appGlobals);
                flowLayoutPanel1.Controls.Add(noteControl);
                noteControl.InitControl();
                _noteControls.Add(noteControl);

                noteControl.PlaybackEnded += _PlaybackEnded;
            }

            // The plus button is added only while the page has fewer notes than MaxNotesPerPage.
            // At the limit it is left out.
            if (_notes.Count < _appGlobals.Licence.MaxNotesPerPage)
            {
                var addNoteButton = Utils.CreateStandardButton(_appGlobals.AppIcons.Plus);
                addNoteButton.Click += (s, e) => _CreateNewNote();
                flowLayoutPanel1.Controls.Add(addNoteButton);
            }
        }

        public Guid GetGuid()
        {
            return _guid;
        }

        public void ProcessMessage(Message m, IMessageAware sender)
        {
            switch (m.MessageType)
            {
                // No message type changes this control. Every case is empty.
                case MessageType.DisableNoteEditing:
                    break;
                case MessageType.EnableNoteEditing:
                    break;
                case MessageType.NoteModified:
                    break;
            }
        }

        private int? _GetNextPlayableIndex()
        {
            int? result = null;

            int currentlyPlayingIndex = _currentlyPlayingNoteIndex.GetValue();
            // Scans forward from the row after the current index and returns the first row that
            // CanPlay, or null when none remain.
            for (int i = currentlyPlayingIndex + 1; i < _noteControls.Count; i++)
            {
                if (_noteControls[i].CanPlay())
                {
                    result = i;
                    break;
                }                
            }

            return result;
        }

        private bool _EmptyLastNote(List<storage.Note> notes)
        {
            bool result = true;

            if (notes.Count > 0)
            {
                storage.Note lastNote = notes[notes.Count - 1];
                storage.AudioFile audioFile = _appGlobals.Storage.GetAudioFileByNoteId(lastNote.Id);

                result = _EmptyString(lastNote.Text) && audioFile == null;
            }

            return result;
        }

        private bool _EmptyString(string value)
        {
            bool result = true;

            if (value != null)
            {
                result = value.Trim().Length == 0;
            }

            return result;
        }

        private int _GetLastNoteNumber(List<storage.Note> notes)
        {
            int lastNoteNumber = 0;

            if (notes.Count > 0)
            {
                // Takes the Position of the last note in storage order, not the largest Position.
                // Example: positions 1, 2, 5 give 5, so the new note gets 6. An empty page gives
                // 0, so its first note gets 1.
                lastNoteNumber = notes.Last().Position;
            }

            return lastNoteNumber;
        }

        private NoteControl _GetControlForNoteById(long noteId)
        {
            NoteControl noteControl = null;

            foreach (var control in flowLayoutPanel1.Controls)
            {
                if (control is NoteControl)
                {
                    NoteControl foundNoteControl = control as NoteControl;
                    if (foundNoteControl.Note.Id == noteId)
                    {
                        noteControl = foundNoteControl;
                        break;
                    }
                }
            }

            return noteControl;
        }

        private void _PlayCurrentNote()
        {
            if (_currentlyPlayingAll.GetValue())
            {
                int currentIndex = _currentlyPlayingNoteIndex.GetValue();

                // The row is played only while the run flag is set and the index is in range.
                // PlayNote itself does nothing unless that row is ReadyToPlay.
                if (currentIndex < _noteControls.Count && currentIndex >= 0)
                {
                    _noteControls[currentIndex].PlayNote();
                }
            }
        }

        private void _CreateNewNote()
        {
            storage.Note note = _appGlobals.Storage.GetNewNote();
            // The new note gets the next Position and this page and is saved. The list is then
            // reloaded and rebuilt, which recomputes the rows and the plus-button limit.
            note.Position = _GetLastNoteNumber(_notes) + 1;
            note.PageId = _page.Id;
            _appGlobals.Storage.Update(note);

            _notes = _appGlobals.Storage.GetNotesByPageId(_page.Id).ToList();
            InitControl();
        }
    }
}
