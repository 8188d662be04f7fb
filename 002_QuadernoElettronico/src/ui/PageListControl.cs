/*
 * An empty user control that holds only the designer-created component container and font
 * autoscaling, with no child controls or behaviour of its own.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuadernoElettronico.ui
{
    public class PageListControl : UserControl
    {
        private IContainer components = null;

        public PageListControl()
        {
            InitializeComponent();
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
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
