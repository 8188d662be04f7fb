/*
 * Shows a level as a progress bar; UpdateValue scales a 0–1 value to the bar's 0–100 range.
 */
using System.Windows.Forms;

namespace QuadernoElettronico.ui
{
    public partial class AudioMeter : UserControl
    {
        public AudioMeter()
        {
            InitializeComponent();
        }

        public void UpdateValue(float value)
        {
            progressBar1.Value = (int) (100 * value);
        }
    }
}
