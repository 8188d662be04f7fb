/*
 * Shows one note as a row with an audio button, an editable text box and an erase button. A small
 * state machine in _audioButtonStatus decides what the left button does and which icons appear.
 * Load checks whether storage holds audio for the note, wires up the player and recorder, and
 * paints the buttons. From then on, clicks and audio events move the state and call _UpdateGUI.
 * Starting playback or recording broadcasts DisableNoteEditing through the message router, and
 * ending it broadcasts EnableNoteEditing, so receiving NoteControls switch their buttons off and
 * back on. Text edits are written to storage and announced as NoteModified.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using QuadernoElettronico.ui.messages;
using Message = QuadernoElettronico.ui.messages.Message;
using jalbeniaUi = CalviTo.ui;
using assistive = CalviTo.ui.assistive;

namespace QuadernoElettronico.ui
{
    public partial class NoteControl : UserControl, IMessageAware, IQEControl
    {
        /// <summary>
        /// Each state except Disabled names what the next left click does. Disabled means a
        /// DisableNoteEditing message has turned the buttons off.
        /// </summary>
        enum AudioButtonStatus
        {
            ReadyToRecord,
            ReadyToStopPlaying,
            ReadyToStopRecording,
            ReadyToPlay,
            Disabled
        }

        private AppGlobals _appGlobals;
        private storage.Note _note;
        private audio.Player _player;
        private audio.Recorder _recorder;
        private AudioButtonStatus _audioButtonStatus;
        /// <summary>
        /// Holds the state saved when DisableNoteEditing arrives, so that EnableNoteEditing can put
        /// it back.
        /// </summary>
        private AudioButtonStatus _lastStatus;
        private assistive.TTSTextBox _textBox;
        private Guid _guid;
        /// <summary>
        /// Built once and reused for every text change. Its Payload is this control, so receivers
        /// get the control whose note changed.
        /// </summary>
        private Message _noteChangedMessage;
        private AudioMeter _audioMeter;


        /// <summary>
        /// Raised once playback has ended and the state is back to ReadyToPlay. NoteListControl
        /// subscribes to it to chain the next note.
        /// </summary>
        public event EventHandler PlaybackEnded;

        public NoteControl(storage.Note note, AppGlobals appGlobals)
        {
            InitializeComponent();            
            _appGlobals = appGlobals;
            _note = note;
            // A new Guid is made on every construction, so two controls for the same note still
            // return different values from GetGuid.
            _guid = Guid.NewGuid();
            // Registration happens before Load, so a message can arrive before _InitLogic has run.
            // The state is then the enum default, ReadyToRecord.
            _appGlobals.MessageRouter.RegisterReceiver(this);
            _noteChangedMessage = new Message();
            _noteChangedMessage.MessageType = MessageType.NoteModified;
            _noteChangedMessage.Payload = this;
        }

        public void ProcessMessage(Message m, IMessageAware sender)
        {
            switch (m.MessageType)
            {
                case MessageType.DisableNoteEditing:
                    // If a second DisableNoteEditing arrives before an Enable, Disabled itself is
                    // stored here, and the following Enable restores Disabled.
                    _lastStatus = _audioButtonStatus;
                    _audioButtonStatus = AudioButtonStatus.Disabled;
                    break;
                case MessageType.EnableNoteEditing:
                    _audioButtonStatus = _lastStatus;
                    break;
            }

            // Runs for every message type, NoteModified included, and repaints from the current
            // state.
            _UpdateGUI();
        }

        public Guid GetGuid()
        {
            return _guid;
        }


        public storage.Note Note { get => _note; }


        internal void PlaceCursorAtEnd()
        {
            textBox1.Select();
            // Puts the caret after the last character. A null Text counts as length 0.
            textBox1.SelectionStart = textBox1.Text == null ? 0 : textBox1.Text.Length;
            textBox1.SelectionLength = 0;

            // Focus is requested again after 100 ms. The ContinueWith continuation runs on a pool
            // thread, so MainForm.Invoke moves the Focus call back to the UI thread.
            System.Threading.Tasks.Task.Delay(100).ContinueWith((_) =>
            {
                _appGlobals.MainForm.Invoke(new Action(() =>
                {
                    textBox1.Focus();
                }));
            });
        }

        

        internal void PlayNote()
        {
            // Does nothing unless a recording exists and the row is not Disabled or busy, so
            // NoteListControl can call it on any row.
            if (_audioButtonStatus == AudioButtonStatus.ReadyToPlay)
            {
                _StartPlaying();
                _UpdateGUI();
            }
        }

        internal void StopNote()
        {
            // Only acts while this row is the one playing. The return to ReadyToPlay comes later,
            // in _OnPlaybackStopped.
            if (_audioButtonStatus == AudioButtonStatus.ReadyToStopPlaying)
            {
                _StopPlaying();
                _UpdateGUI();
            }
        }

        internal bool CanPlay()
        {
            return _audioButtonStatus == AudioButtonStatus.ReadyToPlay;
        }

        private void _OnAmplitudeAvailable(object sender, float e)
        {
            Action audioMeterUpdate = new Action(() =>
            {
                // _audioMeter is created in _InitGUI, which runs after _InitAudio, so any
                // amplitude that arrives before the meter exists is dropped.
                _audioMeter?.UpdateValue(e);
            });

            jalbeniaUi.Utils.SafeUICrossThreadAction(audioMeterUpdate, this);
        }

        private void _OnRecordingStopped(object sender, EventArgs e)
        {
            // The state is set to ReadyToPlay before _StopRecording, so the final _UpdateGUI shows
            // the headphones and eraser icons.
            _audioButtonStatus = AudioButtonStatus.ReadyToPlay;
            _StopRecording();
            _BroadcastEnableNoteEditing();
            _UpdateGUI();
        }

        /// <summary>
        /// Raises PlaybackEnded after re-enabling other notes and showing the play icon again, so a
        /// page-wide run can start the next note with editing already enabled.
        /// </summary>
        private void _OnPlaybackStopped(object sender, EventArgs e)
        {
            _audioButtonStatus = AudioButtonStatus.ReadyToPlay;
            _BroadcastEnableNoteEditing();
            _UpdateGUI();
            PlaybackEnded?.Invoke(this, null);
        }

        private void NoteControl_Load(object sender, EventArgs e)
        {
            // The order matters. _InitLogic picks the starting state, _InitAudio subscribes to
            // player and recorder events, and _InitGUI creates the meter and ends with _UpdateGUI,
            // which paints that state.
            _InitLogic();
            _InitAudio();
            _InitGUI();
        }

        private void leftButton_Click(object sender, EventArgs e)
        {
            // Trace for recording: ReadyToRecord goes through _StartRecording to
            // ReadyToStopRecording, and a second click calls _recorder.Stop, after which
            // _OnRecordingStopped moves on to ReadyToPlay. Trace for playback: ReadyToPlay goes
            // through _StartPlaying to ReadyToStopPlaying, and a second click stops the player.
            // Disabled has no case, so clicks then change nothing.
            switch (_audioButtonStatus)
            {
                case AudioButtonStatus.ReadyToRecord:
                    _StartRecording();
                    break;
                case AudioButtonStatus.ReadyToStopPlaying:
                    _StopPlaying();
                    break;
                case AudioButtonStatus.ReadyToStopRecording:
                    _recorder.Stop();
                    break;
                case AudioButtonStatus.ReadyToPlay:
                    _StartPlaying();
                    break;
            }

            _UpdateGUI();
        }

        private void rightButton_Click(object sender, EventArgs e)
        {
            // Only ReadyToPlay acts here, because that is the only state in which the eraser is
            // enabled and shown.
            switch (_audioButtonStatus)
            {
                case AudioButtonStatus.ReadyToRecord:
                    break;
                case AudioButtonStatus.ReadyToStopPlaying:
                    break;
                case AudioButtonStatus.ReadyToStopRecording:
                    break;
                case AudioButtonStatus.ReadyToPlay:
                    _DeleteRecording();
                    break;
                case AudioButtonStatus.Disabled:
                    break;
            }

            _UpdateGUI();
        }

        private void _OnTextChanged(object sender, EventArgs e)
        {
            // Every keystroke saves the whole note and broadcasts NoteModified. There is no
            // batching.
            _note.Text = textBox1.Text;
            _appGlobals.Storage.Update(_note);
            _BroadcastNoteChanged();
        }

        public void InitControl()
        {
            AutoSize = true;

            flowLayoutPanel1.AutoSize = true;

            // Both buttons take the headphones icon size, and the text box is three icons wide and
            // one icon high, so the row scales with the icon set.
            leftButton.Size = _appGlobals.AppIcons.Headphones.Size;
            rightButton.Size = _appGlobals.AppIcons.Headphones.Size;

            textBox1.Size = new Size(_appGlobals.AppIcons.Headphones.Width * 3, _appGlobals.AppIcons.Headphones.Height);

            // A null note text gets a grey placeholder in the box, while the note itself stays
            // null.
            if (_note.Text == null)
            {
                textBox1.SetTextInternally("Scrivi qui");
                textBox1.ForeColor = Color.DarkGray;
            }

            textBox1.GotFocus += (s, e) =>
             {
                 // The placeholder is cleared on focus only while the note text is still null, so
                 // typed text is never wiped.
                 if (_note.Text == null)
                 {
                     textBox1.SetTextInternally("");
                     textBox1.ForeColor = Color.Black;
                 }
             };

            textBox1.Click += (s, e) =>
            {
                if (textBox1.Text != null)
                {
                    _appGlobals.SpeechSynthesizer.SpeakAsync(textBox1.Text);
                }
            };

            // _audioMeter is only created in _InitGUI during Load, so this line needs Load to have
            // run before InitControl is called.
            _audioMeter.Size = textBox1.Size;
        }

        private void _DeleteRecording()
        {
            string message = "Vuoi eliminare la registrazione?";

            // Both answers go back to the note's page through GoToPageControl. Only Yes deletes
            // the stored audio first.
            Action onYesAction = new Action(() =>
            {
                _appGlobals.Storage.DeleteAudioFromNoteId(_note.Id);
                storage.Page p = _appGlobals.Storage.GetPageById(_note.PageId);
                _appGlobals.MainForm.GoToPageControl(p);
            });

            Action onNoAction = new Action(() =>
            {
                storage.Page p = _appGlobals.Storage.GetPageById(_note.PageId);
                _appGlobals.MainForm.GoToPageControl(p);
            }); ;

            _appGlobals.MainForm.GoToYesNoDialog(message, onYesAction, onNoAction);
        }

        private void _InitLogic()
        {
            // A note starts in ReadyToPlay when storage holds an audio file for it, and in
            // ReadyToRecord otherwise.
            storage.AudioFile audioFile = _appGlobals.Storage.GetAudioFileByNoteId(_note.Id);
            if (audioFile != null)
            {
                _audioButtonStatus = AudioButtonStatus.ReadyToPlay;
            }
            else
            {
                _audioButtonStatus = AudioButtonStatus.ReadyToRecord;
            }
        }

        private void _InitAudio()
        {
            _player = new audio.Player(_note, _appGlobals);
            _player.PlaybackStopped += _OnPlaybackStopped;

            _recorder = new audio.Recorder(_note, _appGlobals);
            _recorder.RecordingStopped += _OnRecordingStopped;
            _recorder.AmplitudeAvailable += _OnAmplitudeAvailable;
        }

        private void _InitGUI()
        {
            Utils.StyleButton(leftButton);
            Utils.StyleButton(rightButton);

            _textBox = new assistive.TTSTextBox(textBox1, _appGlobals.SpeechSynthesizer);
            // Text-to-speech stays off while the stored text is loaded, then follows
            // AppConfig.TTSActive.
            _textBox.Active = false;

            jalbeniaUi.Utils.SafeUICrossThreadAction(() => textBox1.Text = _note.Text, this);
            _textBox.Active = _appGlobals.AppConfig.TTSActive;

            // The handler is subscribed after the stored text is handed to the box, so that
            // assignment, when it runs at once, neither writes back to storage nor broadcasts
            // NoteModified.
            textBox1.TextChanged += _OnTextChanged;

            _audioMeter = new AudioMeter();

            _UpdateGUI();
        }

        private void _UpdateGUI()
        {
            Action uiAction = new Action(() =>  { } );

            switch (_audioButtonStatus)
            {
                case AudioButtonStatus.ReadyToRecord:

                    uiAction  = new Action(() =>
                    {
                        leftButton.Enabled = true;
                        leftButton.Image = _appGlobals.AppIcons.Microphone;

                        rightButton.Enabled = false;
                        rightButton.Visible = false;
                    });

                    break;
                case AudioButtonStatus.ReadyToStopPlaying:
                // Both stop states show the Stop icon and disable the eraser. They leave its
                // Visible flag as it was.
                case AudioButtonStatus.ReadyToStopRecording:

                    uiAction = new Action(() =>
                    {
                        leftButton.Enabled = true;
                        leftButton.Image = _appGlobals.AppIcons.Stop;

                        rightButton.Enabled = false;
                    });
                    break;
                case AudioButtonStatus.ReadyToPlay:

                    uiAction = new Action(() =>
                    {
                        leftButton.Enabled = true;
                        leftButton.Image = _appGlobals.AppIcons.Headphones;

                        rightButton.Enabled = true;
                        rightButton.Visible = true;
                        rightButton.Image = _appGlobals.AppIcons.Eraser;
                    });

                    break;

                case AudioButtonStatus.Disabled:
                    // Disabled only turns both buttons off and keeps the current icons, so
                    // restoring the saved state shows the same images again.
                    uiAction = new Action(() =>
                    {
                        leftButton.Enabled = false;
                        rightButton.Enabled = false;
                    });
                    break;
            }

            // The helper is used because _UpdateGUI is also reached from player and recorder event
            // handlers.
            jalbeniaUi.Utils.SafeUICrossThreadAction(uiAction, this);
        }

        private void _BroadcastDisableNoteEditing()
        {
            _appGlobals.MessageRouter.BroadcastMessage(_appGlobals.MessageRouter.DISABLE_NOTE_EDITING, this);
        }

        private void _BroadcastEnableNoteEditing()
        {
            _appGlobals.MessageRouter.BroadcastMessage(_appGlobals.MessageRouter.ENABLE_NOTE_EDITING, this);
        }

        private void _BroadcastNoteChanged()
        {
            _appGlobals.MessageRouter.BroadcastMessage(_noteChangedMessage, this);
        }

        private void _StartRecording()
        {                                              
            _appGlobals.MouseLocker.Lock(leftButton);
            _recorder.Record();
            _audioButtonStatus = AudioButtonStatus.ReadyToStopRecording;

            // The meter swap and the DisableNoteEditing broadcast happen only after recording has
            // been started and the state set.
            _ReplaceTextBoxWithAudioMeter();
            _BroadcastDisableNoteEditing();
        }

        private void _ReplaceTextBoxWithAudioMeter()
        {
            // rightButton is removed and re-added so it stays last in the flow after the meter
            // goes in. The text box leaves the row while recording.
            flowLayoutPanel1.Controls.Remove(rightButton);
            flowLayoutPanel1.Controls.Remove(textBox1);
            flowLayoutPanel1.Controls.Add(_audioMeter);
            flowLayoutPanel1.Controls.Add(rightButton);
        }

        private void _StopRecording()
        {
            // Unlocks the button locked in _StartRecording before the recorder is stopped.
            _appGlobals.MouseLocker.Unlock(leftButton);
            _recorder.Stop();

            _ReplaceAudioMeterWithTextBox();
            _BroadcastEnableNoteEditing();
        }

        private void _ReplaceAudioMeterWithTextBox()
        {
            // The same reordering in reverse puts the text box back between the two buttons.
            flowLayoutPanel1.Controls.Remove(rightButton);
            flowLayoutPanel1.Controls.Remove(_audioMeter);
            flowLayoutPanel1.Controls.Add(textBox1);
            flowLayoutPanel1.Controls.Add(rightButton);
        }

        private void _StartPlaying()
        {
            _player.Play();
            _audioButtonStatus = AudioButtonStatus.ReadyToStopPlaying;
            _BroadcastDisableNoteEditing();
        }

        private void _StopPlaying()
        {
            // The state stays ReadyToStopPlaying here until the player raises PlaybackStopped.
            _player.Stop();
            _BroadcastEnableNoteEditing();
        }
    }
}
