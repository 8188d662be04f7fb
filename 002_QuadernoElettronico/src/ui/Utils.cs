/*
 * Small layout helpers shared by the UI controls: flat white button styling, factories for
 * standard buttons and picture boxes, and positioning of a control inside its parent's client
 * area. Each positioning method reads control.Parent, so the control must be added to a container
 * before it is placed.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;

namespace QuadernoElettronico.ui
{
    class Utils
    {
        internal static void StyleButton(Button button)
        {
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            button.BackColor = Color.White;
            button.ImageAlign = ContentAlignment.MiddleCenter;
        }

        // Center a control horizontally and vertically
        internal static void CenterControl(Control control)
        {
            Rectangle parentClientRect = control.Parent.ClientRectangle;
            Point center = new Point();
            // Integer division truncates: a 201-pixel control in an 800-pixel parent lands at X
            // 299, and a control wider than its parent gets a negative X.
            center.X = (parentClientRect.Width - control.Width) / 2;
            center.Y = (parentClientRect.Height - control.Height) / 2;
            control.Location = center;
        }

        internal static void CenterControlHorizontally(Control control, float yRel)
        {
            Rectangle parentClientRect = control.Parent.ClientRectangle;
            Point center = new Point();
            center.X = (parentClientRect.Width - control.Width) / 2;
            center.Y = (int)(parentClientRect.Height * yRel);
            control.Location = center;
        }

        internal static void PlaceControlAtRelativePosition(Control control, float xRel, float yRel)
        {
            Rectangle parentClientRect = control.Parent.ClientRectangle;
            Point pos = new Point();
            // Fractions are of the parent's size and are truncated: 0.05 of a 751-pixel width
            // gives 37.55, so the control is placed at 37.
            pos.X = (int)(parentClientRect.Width * xRel);
            pos.Y = (int)(parentClientRect.Height * yRel);
            control.Location = pos;
        }

        /// <summary>
        /// Detaches the controls of the collection, as Clear does, and disposes them.
        /// </summary>
        internal static void ClearAndDisposeControls(Control.ControlCollection controls)
        {
            // The list copy is taken first because Clear empties the collection; Clear only
            // detaches the controls, so they are disposed afterwards.
            var previous = controls.Cast<Control>().ToList();
            controls.Clear();
            previous.ForEach(c => c.Dispose());
        }

        internal static Button CreateStandardButton(Bitmap icon)
        {
            Button btn = new Button();            
            Utils.StyleButton(btn);
            btn.Image = icon;
            // The button takes exactly the icon's size, so the icon fills it with no margin.
            btn.Size = icon.Size;            
            return btn;
        }

        internal static PictureBox CreateStandardPictureBox(Bitmap image)
        {
            PictureBox pbox = new PictureBox();
            pbox.ClientSize = image.Size;
            pbox.Image = image;
            pbox.SizeMode = PictureBoxSizeMode.CenterImage;
            return pbox;
        }
    }
}
