/*
 * Shows a small strip of three buttons for when the main form sits shrunk in a screen corner: one
 * runs the back action, one records an audio note into the current page, and one moves the window
 * to the next corner. InitControl builds the buttons and sizes the control to fit them.
 * PlaceWindow then moves the main form using that size, so InitControl has to run first. Recording
 * swaps the record button's click handler to the stop handler and disables the other buttons.
 * Stopping rebuilds the whole strip, which restores the first handler and checks the note limit
 * again.
 */
using CalviTo.ui;
using QuadernoElettronico.audio;
using QuadernoElettronico.storage;
using QuadernoElettronico.ui;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace QuadernoElettronico.ui
{
    public class MinimizedUIControl : UserControl, IQEControl
    {
        /// <summary>
        /// The declared order is NW, NE, SE, SW, which is clockwise, and _Move steps through the
        /// corners in that order.
        /// </summary>
        private enum Position { NW = 0, NE = 1, SE = 2, SW = 3 };


        private Button _record;
        private Button _maximize;
        private Button _move;
        private Recorder _recorder;
        private Action _backAction;
        private AppGlobals _appGlobals;
        private Position _position;
        /// <summary>
        /// The page that new notes are stored under and counted against for the licence limit.
        /// </summary>
        private long _pageId;

        #region Windows Forms Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        public MinimizedUIControl(Action backAction, AppGlobals appGlobals, long pageId)
        {
            InitializeComponent();
            _backAction = backAction;
            _appGlobals = appGlobals;
            _pageId = pageId;
            // The window starts bottom-left, so the first Move click goes to NW, because (3 + 1) %
            // 4 = 0.
            _position = Position.SW;
        }

        public void PlaceWindow()
        {
            Action positionAction = () => {  };
            // Offsets use this control's size, not the main form's: a 1920x1040 working area with
            // a 300x80 strip gives x = 1620 and y = 960.
            int x = Screen.PrimaryScreen.WorkingArea.Width - Size.Width;
            int y = Screen.PrimaryScreen.WorkingArea.Height - Size.Height;
            switch (_position)
            {
                case Position.NW:
                    positionAction = () => _appGlobals.MainForm.Location = new Point(0, 0);
                    break;
                case Position.NE:
                    positionAction = () => _appGlobals.MainForm.Location = new Point(x, 0);
                    break;
                case Position.SW:
                    positionAction = () => _appGlobals.MainForm.Location = new Point(0, y);
                    break;
                case Position.SE:
                    positionAction = () => _appGlobals.MainForm.Location = new Point(x, y);
                    break;
            }
            CalviTo.ui.Utils.SafeUICrossThreadAction(positionAction, _appGlobals.MainForm);
        }
        
        public void InitControl()
        {
            // Removes the buttons left from an earlier build, so calling this again after a
            // recording does not stack a second strip.
            Utils.ClearAndDisposeControls(Controls);
            

            FlowLayoutPanel flp = new FlowLayoutPanel();
            flp.AutoSize = true;
            flp.FlowDirection = FlowDirection.LeftToRight;

            _maximize = Utils.CreateStandardButton(_appGlobals.AppIcons.Study);
            _maximize.Click += (s, e) => _backAction();
            flp.Controls.Add(_maximize);

            _record = Utils.CreateStandardButton(_appGlobals.AppIcons.Microphone);
            _record.Click += _RecordNote;
            // The record button is disabled once the page already holds the licence's maximum
            // number of notes.
            _record.Enabled = _CanRecord();
            flp.Controls.Add(_record);

            _move = Utils.CreateStandardButton(_appGlobals.AppIcons.Move);
            _move.Click += _Move;
            flp.Controls.Add(_move);

            Controls.Add(flp);

            // Size is read only after all three buttons are added, so the auto-sized panel has its
            // final width.
            Size = flp.Size;
            
        }

        private void _RecordNote(object sender, EventArgs e)
        {
            Note note = _GetNewNote();
            _recorder = new Recorder(note, _appGlobals);
            _recorder.AmplitudeAvailable += _AmplitudeAvailable;
            _recorder.RecordingStopped += _RecordingStopped;

            // From here until the rebuild, a click on the same button stops the recording instead
            // of starting another.
            _record.Click -= _RecordNote;
            _record.Click += _RecordingStopped;

            CalviTo.ui.Utils.SafeUICrossThreadAction(() => {
                _record.Image = _appGlobals.AppIcons.Stop;
            }, _record);
            _appGlobals.MouseLocker.Lock(_record);
            
            // Leaving or moving the window is blocked while the recorder is running.
            _maximize.Enabled = false;
            _move.Enabled = false;
            
            _recorder.Record();
        }

        private Note _GetNewNote()
        {
            Note note = _appGlobals.Storage.GetNewNote();
            note.PageId = _pageId;
            // Takes the position of the last note as storage returns them and adds 1. An empty
            // page gives 0 + 1 = 1, so the first note gets position 1.
            note.Position = _GetLastNotePosition() + 1;
            _appGlobals.Storage.Update(note);
            return note;
        }
        
        private int _GetLastNotePosition()
        {
            int position = 0;
            List<Note> notes = _appGlobals.Storage.GetNotesByPageId(_pageId).ToList();
            if (notes.Count > 0)
            {
                position = notes.Last().Position;
            }
            return position;
        }

        private void _AmplitudeAvailable(object sender, float e)
        {

        }

        private void _RecordingStopped(object sender, EventArgs e)
        {
            _recorder.Stop();
            
            _appGlobals.MouseLocker.Unlock(_record);
            
            _maximize.Enabled = true;
            _move.Enabled = true;

            // Rebuilding makes a new record button wired to _RecordNote again and reruns the
            // note-limit check, so a page that just reached its limit can't record more.
            InitControl();

        }

        private void _Move(object sender, EventArgs e)
        {
            // Wraps around after SW: SW (3) becomes NW (0).
            _position = (Position)(((int)_position+1)%4);
            PlaceWindow();
        }

        private bool _CanRecord()
        {
            List<Note> notes = _appGlobals.Storage.GetNotesByPageId(_pageId).ToList();
            // For example, with a limit of 10, nine notes allow recording and ten do not.
            return notes.Count < _appGlobals.Licence.MaxNotesPerPage;
        }

        #region Windows Forms Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
