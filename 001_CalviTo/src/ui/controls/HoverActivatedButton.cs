/*
 * A button that raises ButtonHoverActivated once the pointer has rested on it for
 * ActivationTimeMillis, if HoveringActivated is true. Entering starts a one-shot DelayedAction
 * unless one is already pending, which _actionFiring tracks. Leaving starts a second DelayedAction
 * that, after StopTimerTimeMillis, cancels the first and clears the flag. Re-entering before then
 * cancels that stop timer, so the first countdown goes on. Resizing also shrinks the label font in
 * half-point steps until the text fits.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using CalviTo.timers;
using CalviTo.concurrent;

namespace CalviTo.ui.controls
{
    public class HoverActivatedButton : Button
    {
        /// <summary>
        /// Raised on the timer's worker thread, not the UI thread, with null event arguments, so
        /// handlers that touch controls must marshal back to the UI thread themselves.
        /// </summary>
        public event EventHandler ButtonHoverActivated;
        
        private int _activationTimeMillis = 1000;
        /// <summary>
        /// With the default of 0, leaving the button cancels a pending activation on the stop
        /// timer's first poll.
        /// </summary>
        private int _stopTimerTimeMillis = 0;

        private DelayedAction _delayedTask;
        private DelayedAction _stopTimerTask;

        /// <summary>
        /// Shared between the UI thread and the timer threads. It is true from the start of a
        /// countdown until the countdown fires or is cancelled.
        /// </summary>
        private AtomicBool _actionFiring;

        public HoverActivatedButton() : this(1000)
        {
        }

        public HoverActivatedButton(int activationTimeMillis) : this(activationTimeMillis, 0)
        {
        }

        public HoverActivatedButton(int activationTimeMillis, int stopTimerTimeMillis)
        {
            _activationTimeMillis = activationTimeMillis;
            _stopTimerTimeMillis = stopTimerTimeMillis;
            _Init();
        }

        public int ActivationTimeMillis
        {
            get { return _activationTimeMillis; }
            set
            {
                _activationTimeMillis = value;
                // Replaces the timer so the new delay takes effect, and stops any countdown
                // pending on the old timer.
                _ResetActivationTask();
            }
        }

        public int StopTimerTimeMillis
        {
            get { return _stopTimerTimeMillis; }
            set
            {
                _stopTimerTimeMillis = value;
                _ResetStopTimerTask();
            }
        }

        /// <summary>
        /// While this is false, entering and leaving the button start and stop nothing.
        /// </summary>
        public bool HoveringActivated { get; set; }

        public float PreferredFontSize { get; set; } = 12;
        /// <summary>
        /// When set, it maps a point size to the font used for the label. Otherwise the current
        /// font's name is used.
        /// </summary>
        public Func<float, Font> PreferredFontGenerator { get; set; } = null;

        private void _Init()
        {
            _actionFiring = new AtomicBool(false);
            this.MouseEnter += _MouseEntered;
            this.MouseLeave += _MouseExited;
            _ResetActivationTask();
            _ResetStopTimerTask();
            this.Resize += _Resize;
        }

        private void _MouseEntered(object sender, EventArgs e)
        {
            // The stop timer is cancelled first so that a quick exit and return does not cancel
            // the countdown already running.
            _StopStopTimerAction();
            _StartDelayedAction();
        }

        private void _MouseExited(object sender, EventArgs e)
        {
            _StartStopTimerAction();
        }

        private void _ResetActivationTask()
        {
            if (_delayedTask != null)
            {
                _delayedTask.Stop();
            }
            _delayedTask = new DelayedAction(_HoveringAction, _activationTimeMillis);
        }

        private void _ResetStopTimerTask()
        {
            if (_stopTimerTask != null)
            {
                _stopTimerTask.Stop();
            }
            _stopTimerTask = new DelayedAction(_StopDelayedAction, _stopTimerTimeMillis);
        }

        private void _HoveringAction()
        {
            ButtonHoverActivated?.Invoke(this, null);
            // Clearing the flag lets the next entry start a new countdown.
            _actionFiring.SetValue(false);
        }

        private void _StopDelayedAction()
        {
            if (_delayedTask != null)
            {
                if (HoveringActivated)
                {
                    _delayedTask.Stop();
                }
            }
            // The flag is cleared even when HoveringActivated is false, so turning hovering back
            // on can start afresh.
            _actionFiring.SetValue(false);
        }

        private void _StartDelayedAction()
        {
            if (_delayedTask != null)
            {
                // The flag check keeps a second entry from restarting a countdown that is already
                // running.
                if (HoveringActivated && !_actionFiring.GetValue())
                {
                    _delayedTask.Start();
                    _actionFiring.SetValue(true);
                }
            }
        }

        private void _StartStopTimerAction()
        {
            if (_stopTimerTask != null)
            {
                if (HoveringActivated)
                {
                    _stopTimerTask.Start();
                }
            }
        }

        private void _StopStopTimerAction()
        {
            if (_stopTimerTask != null)
            {
                if (HoveringActivated)
                {
                    _stopTimerTask.Stop();
                }
            }
        }

        private void _Resize(object sender, EventArgs a)
        {
            Graphics g = this.CreateGraphics();
            bool needsResize = _NeedsLabelResize(g);
            if (needsResize)
            {
                _ResizeLabel(g);
            }
            g.Dispose();
        }

        private void _ResizeLabel(Graphics g)
        {
            // Each resize starts from PreferredFontSize rather than from the current font.
            Font font = _CreateFont(PreferredFontSize);
            while (true)
            {
                bool sizeok = _SizeOk(g, font);
                if (sizeok)
                {
                    break;
                }
                else
                {
                    Font replaced = font;
                    // Shrinks by half a point per try, for example 12, 11.5, 11, until the text
                    // fits, and disposes each font it discards.
                    font = _CreateFont(font.Size - 0.5f);
                    replaced.Dispose();
                    // Gives up at 1 point or below, even if the text still does not fit.
                    if (font.Size <= 1.0f)
                    {
                        replaced = font;
                        font = _CreateFont(font.Size);
                        replaced.Dispose();
                        break;
                    }
                }
            }
            this.Font = font;
        }

        private bool _NeedsLabelResize(Graphics g)
        {
            bool needsResize = false;
            // Empty text never needs resizing, so the font is left as it is.
            if (this.Text != null && this.Text.Length > 0)
            {
                Font font = _CreateFont(PreferredFontSize);
                needsResize = !_SizeOk(g, font);
                font.Dispose();
            }
            return needsResize;
        }

        private bool _SizeOk(Graphics g, Font font)
        {
            bool sizeok = true;
            // The text must fit strictly inside the client size minus the padding and a further 20
            // pixels in each direction.
            int boxWidth = (this.Width - this.Padding.Horizontal) - 20;
            int boxHeight = (this.Height - this.Padding.Vertical) - 20;
            SizeF size = g.MeasureString(this.Text, font);
            sizeok = size.Width < boxWidth;
            sizeok = sizeok && size.Height < boxHeight;
            return sizeok;
        }

        private Font _CreateFont(float size)
        {
            Font font = null;
            if (PreferredFontGenerator != null)
            {
                font = PreferredFontGenerator(size);
            }
            else
            {
                font = new Font(this.Font.Name, size);
            }
            return font;
        }
    }
}
