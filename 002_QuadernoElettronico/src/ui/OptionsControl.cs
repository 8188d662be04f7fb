/*
 * Edits application options on a working copy. The constructor clones AppOptions, InitControl
 * rebuilds the screen, and each input is bound to a property of that copy. Moving a voice slider
 * or picking a voice pushes the copy into the live globals and speaks a test phrase, so the user
 * hears the change before saving. Save makes the copy the current options and persists them.
 * Cancel reapplies the stored options to undo any preview. Both then run the back action.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using QuadernoElettronico.utils;

using CalviTo.ui;

namespace QuadernoElettronico.ui
{
    public class OptionsControl : UserControl, IQEControl
    {
        /// <summary>
        /// Relative horizontal position shared by the left-column controls. The licence block and
        /// the cancel button use their own x values.
        /// </summary>
        private const float X = 0.03f;

        private AppGlobals _appGlobals;
        /// <summary>
        /// Run by both Save and Cancel once they finish, to leave this screen.
        /// </summary>
        private Action _backAction;
        /// <summary>
        /// Working copy edited by the bound controls. AppOptions stays untouched until Save, so
        /// Cancel can restore the previous settings from it.
        /// </summary>
        private Options _temporaryOptions;

        private Button _saveButton;
        private Button _cancelButton;

        private IContainer components = null;

        public OptionsControl(AppGlobals appGlobals, Action backAction)
        {
            InitializeComponent();
            _appGlobals = appGlobals;
            _backAction = backAction;
            // Copied here rather than in InitControl, so rebuilding the controls keeps the edits
            // already made in this instance.
            _temporaryOptions = _appGlobals.AppOptions.CopyOptions();
        }

        public void InitControl()
        {
            // Clears first so that calling InitControl again replaces the controls rather than
            // stacking duplicates on top of them.
            this.Controls.Clear();
            _PlacePassword();
            _PlaceVoiceRate();
            _PlaceVoiceVolume();
            _PlaceVoiceSelection();
            _PlaceButtons();
            _PlaceLicence();
        }

        private void _TestVoice()
        {
            // Pushes the unsaved copy into the globals so the synthesizer uses the rate, volume
            // and voice being previewed. Cancel later undoes this by reapplying AppOptions.
            _appGlobals.ApplyOptions(_temporaryOptions);
            // Drops any test phrase still queued, so dragging a slider through several steps plays
            // only the latest setting instead of a backlog.
            _appGlobals.SpeechSynthesizer.SpeakAsyncCancelAll();
            _appGlobals.SpeechSynthesizer.SpeakAsync("Test voce 1 2 3");
        }

        private void _PlacePassword()
        {
            Label passwordLabel = new Label();
            passwordLabel.Text = "Password amministratore";
            passwordLabel.Font = _appGlobals.RobotoLabelFont;
            passwordLabel.AutoSize = true;
            this.Controls.Add(passwordLabel);
            Utils.PlaceControlAtRelativePosition(passwordLabel, X, 0.05f);


            TextBox passwordInput = new TextBox();
            passwordInput.Font = _appGlobals.RobotoLabelFont;
            passwordInput.Width = (int)(_appGlobals.MainControlSize.Width * 0.5);
            // Bound to the working copy, so typing changes AdminPassword only there. It reaches
            // the stored options only through Save.
            DataBinding.BindText(passwordInput, _temporaryOptions, "AdminPassword");
            this.Controls.Add(passwordInput);
            Utils.PlaceControlAtRelativePosition(passwordInput, X, 0.12f);
        }

        private void _PlaceVoiceRate()
        {
            Label voiceRateLabel = new Label();
            voiceRateLabel.Text = "Velocità voce sintetica";
            voiceRateLabel.Font = _appGlobals.RobotoLabelFont;
            voiceRateLabel.AutoSize = true;
            this.Controls.Add(voiceRateLabel);
            Utils.PlaceControlAtRelativePosition(voiceRateLabel, X, 0.25f);


            TrackBar voiceRateBar = new TrackBar();
            // -10..10 is the Rate range of the System.Speech SpeechSynthesizer, moved one step per
            // click or key press.
            voiceRateBar.Maximum = 10;
            voiceRateBar.Minimum = -10;
            voiceRateBar.LargeChange = 1;
            voiceRateBar.SmallChange = 1;
            voiceRateBar.Width = (int)(_appGlobals.MainControlSize.Width * 0.5);
            // Hooked after the binding, so the test phrase is heard with the new value and the
            // initial value set by binding plays none.
            DataBinding.BindValue(voiceRateBar, _temporaryOptions, "VoiceRate");
            voiceRateBar.ValueChanged += (s, e) => _TestVoice();
            this.Controls.Add(voiceRateBar);
            Utils.PlaceControlAtRelativePosition(voiceRateBar, X, 0.32f);
        }

        private void _PlaceVoiceVolume()
        {
            Label voiceVolumeLabel = new Label();
            voiceVolumeLabel.Text = "Volume voce sintetica";
            voiceVolumeLabel.Font = _appGlobals.RobotoLabelFont;
            voiceVolumeLabel.AutoSize = true;
            this.Controls.Add(voiceVolumeLabel);
            Utils.PlaceControlAtRelativePosition(voiceVolumeLabel, X, 0.45f);


            TrackBar voiceVolumeBar = new TrackBar();
            // 0..100 is the Volume range of SpeechSynthesizer.
            voiceVolumeBar.Maximum = 100;
            voiceVolumeBar.Minimum = 0;
            voiceVolumeBar.LargeChange = 1;
            voiceVolumeBar.SmallChange = 1;
            voiceVolumeBar.Width = (int)(_appGlobals.MainControlSize.Width * 0.5);
            DataBinding.BindValue(voiceVolumeBar, _temporaryOptions, "VoiceVolume");
            voiceVolumeBar.ValueChanged += (s, e) => _TestVoice();
            this.Controls.Add(voiceVolumeBar);
            Utils.PlaceControlAtRelativePosition(voiceVolumeBar, X, 0.52f);
        }

        private void _PlaceVoiceSelection()
        {
            Label voiceVoiceSelectionLabel = new Label();
            voiceVoiceSelectionLabel.Text = "Selezione voce sintetica";
            voiceVoiceSelectionLabel.Font = _appGlobals.RobotoLabelFont;
            voiceVoiceSelectionLabel.AutoSize = true;
            this.Controls.Add(voiceVoiceSelectionLabel);
            Utils.PlaceControlAtRelativePosition(voiceVoiceSelectionLabel, X, 0.63f);

            
            ComboBox voices = new ComboBox();
            voices.Font = _appGlobals.RobotoTextFont;
            voices.Width = (int)(_appGlobals.MainControlSize.Width * 0.5);
            // SelectionChangeCommitted fires only for user choices, not when the binding sets the
            // selection, so the initial value plays no test phrase. The copy is set here directly
            // before the test, so the preview already uses the new voice.
            voices.SelectionChangeCommitted += (s, e) =>
            {
                _temporaryOptions.SelectedVoice = (string)voices.SelectedItem;
                _TestVoice();
            };
            List<System.Speech.Synthesis.InstalledVoice> enVoices =
                utils.Utils.GetEnabledVoices();
            // Items are the names of the voices returned by GetEnabledVoices, stored as strings,
            // which is why SelectedItem is cast to string above.
            voices.Items.AddRange(enVoices.Select((x) => x.VoiceInfo.Name).ToArray());
            DataBinding.BindComboBox(voices, _temporaryOptions, "SelectedVoice");
            this.Controls.Add(voices);
            Utils.PlaceControlAtRelativePosition(voices, X, 0.68f);
        }

        private void _PlaceButtons()
        {
            // The steps run in this order: ApplyOptions pushes the copy into the live globals, the
            // copy then replaces AppOptions, and SaveOptions is called before leaving the screen.
            Action okAction = () =>
            {
                _appGlobals.ApplyOptions(_temporaryOptions);
                _appGlobals.AppOptions = _temporaryOptions;
                _appGlobals.SaveOptions();
                _backAction.Invoke();
            };
            _saveButton = _CreateButton("Salva", okAction);
            this.Controls.Add(_saveButton);
            Utils.PlaceControlAtRelativePosition(_saveButton, X, 0.8f);


            // Nothing is stored. Reapplying the untouched AppOptions undoes any rate, volume or
            // voice previewed by _TestVoice.
            Action cancelAction = () =>
            {
                _appGlobals.ApplyOptions(_appGlobals.AppOptions);
                _backAction.Invoke();
            };
            _cancelButton = _CreateButton("Annulla", cancelAction);
            this.Controls.Add(_cancelButton);
            Utils.PlaceControlAtRelativePosition(_cancelButton, 0.7f, 0.8f);
        }

        private void _PlaceLicence()
        {
            Label licenceLabel = new Label();
            licenceLabel.AutoSize = true;
            licenceLabel.Font = _appGlobals.RobotoLabelFont;
            licenceLabel.Text = "Licenza";
            this.Controls.Add(licenceLabel);
            Utils.PlaceControlAtRelativePosition(licenceLabel, 0.6f, 0.05f);

            TextBox licenceTextBox = new TextBox();
            licenceTextBox.ReadOnly = true;
            licenceTextBox.ScrollBars = ScrollBars.Vertical;
            licenceTextBox.Multiline = true;
            // Only whether a licence object exists is shown, by a null check on Licence, and none
            // of its contents.
            licenceTextBox.Text = _appGlobals.Licence != null ? "Licenza presente" :
                "Licenza assente";
            licenceTextBox.Width = (int)(_appGlobals.MainControlSize.Width * 0.3);
            licenceTextBox.Height = (int)(_appGlobals.MainControlSize.Height * 0.15);
            this.Controls.Add(licenceTextBox);
            Utils.PlaceControlAtRelativePosition(licenceTextBox, 0.6f, 0.12f);
        }

        /// <summary>
        /// Builds a styled button that runs cont on click. Its size is set to 23% of the main
        /// form's width and 15% of its height. With AutoSize on, a Button in the default GrowOnly
        /// mode can grow past this to fit its text but not shrink below it.
        /// </summary>
        private Button _CreateButton(string label, Action cont)
        {
            Button b = new Button();
            Utils.StyleButton(b);
            b.FlatAppearance.BorderSize = 1;
            b.Text = label;
            b.Font = _appGlobals.RobotoTextLarge;
            b.Click += (s, e) => cont.Invoke();
            b.Size = new Size((int)(_appGlobals.MainForm.Width * 0.23),
                (int)(_appGlobals.MainForm.Height * 0.15));
            b.AutoSize = true;
            return b;
        }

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
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(12F, 25F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "OptionsControl";
            this.Size = new Size(1635, 1267);
            this.ResumeLayout(false);
        }
    }
}
