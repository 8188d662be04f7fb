/*
 * Turns one button into a play/stop toggle for reading all notes of a NoteListControl. _playing
 * holds the state: a click starts or stops playback and flips it, and the note list's
 * AllNotesPlayed event clears it when playback ends by itself. The icon is refreshed after each
 * change and shows Stop while playing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using CalviTo.concurrent;

using QuadernoElettronico.ui;
using QuadernoElettronico.utils;

namespace QuadernoElettronico.ui
{
    class PlaybackAllButtonWrapper
    {
        // Fields
        private NoteListControl _noteListControl;
        private AppGlobals _appGlobals;
        private AtomicBool _playing;

        public PlaybackAllButtonWrapper(NoteListControl noteListControl,
            AppGlobals appGlobals)
        {
            _noteListControl = noteListControl;
            _appGlobals = appGlobals;
            Button = Utils.CreateStandardButton(_appGlobals.AppIcons.FourHeadphones);
            _playing = new AtomicBool(false);
            Button.Click += _ButtonClicked;
            _noteListControl.AllNotesPlayed += _AllNotesPlayed;
            _SetButtonIcon();
        }

        private void _AllNotesPlayed(object sender, EventArgs e)
        {
            if (_playing.GetValue())
            {
                _playing.SetValue(false);
                _SetButtonIcon();
            }
        }

        private void _ButtonClicked(object sender, EventArgs e)
        {
            // Clicks are ignored when the list has no playable notes, so the state never turns on
            // with nothing to play.
            if (_noteListControl.GetPlayableNotes() > 0)
            {
                if (_playing.GetValue())
                {
                    _playing.SetValue(false);
                    _noteListControl.StopPlayingAllNotes();
                }
                else
                {
                    _playing.SetValue(true);
                    _noteListControl.PlayAllNotes();
                }
                _SetButtonIcon();
            }
            
        }

        // Properties
        public Button Button { get; private set; }

        // Helper methods
        private void _SetButtonIcon()
        {
            if (_playing.GetValue())
            {
                Button.Image = _appGlobals.AppIcons.Stop;
            }
            else
            {
                Button.Image = _appGlobals.AppIcons.FourHeadphones;
            }
        }
    }
}
