using System.Windows.Forms;

namespace CalviTo.interaction
{
    /// <summary>
    /// Reads and moves the mouse pointer in screen coordinates.
    /// </summary>
    public class GlobalMouseHook
    {
        public struct point
        {
            public int x;
            public int y;
        }

        public point GetMousePosition()
        {
            System.Drawing.Point position = Cursor.Position;
            return new point { x = position.X, y = position.Y };
        }

        public void SetMousePosition(int x, int y)
        {
            Cursor.Position = new System.Drawing.Point(x, y);
        }
    }
}
