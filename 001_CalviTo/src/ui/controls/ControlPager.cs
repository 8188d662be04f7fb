/*
 * Shows a fixed number of child controls at a time in a docked flow panel and pages through the
 * rest. Every added control is kept in a list. Each page change, addition or ControlsPerPage
 * change goes through _UpdatePager, which recomputes the page count, clamps the current page and
 * refills the panel with that page's slice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CalviTo.ui.controls
{
    public partial class ControlPager : UserControl
    {
        private FlowLayoutPanel _panel;
        private List<Control> _controls;

        /// <summary>
        /// Must be at least 1, since it is the divisor in _UpdatePager.
        /// </summary>
        private int _controlsPerPage;
        private int _currentPage;
        private int _totalPages;
        
        public ControlPager()
        {
            InitializeComponent();
            _InitGUI();
            _InitVars();
        }

        public int ControlsPerPage
        {
            get { return _controlsPerPage; }
            set { _controlsPerPage = value;
                _UpdatePager();
            }
        }

        public FlowDirection ControlsFlowDirection
        {
            get { return _panel.FlowDirection; }
            set { _panel.FlowDirection = value; }
        }

        public Color PagerBackColor
        {
            get { return _panel.BackColor; }
            set { _panel.BackColor = value; }
        }

        public void AddControl(Control control)
        {
            _controls.Add(control);
            _UpdatePager();
        }

        public void NextPage()
        {
            if (_currentPage < _totalPages - 1)
            {
                _currentPage++;
                _UpdatePager();
            }
        }

        public void PreviousPage()
        {
            if (_currentPage > 0)
            {
                _currentPage--;
                _UpdatePager();
            }
        }

        public void GoToFirstPage()
        {
            _currentPage = 0;
            _UpdatePager();
        }

        public void GoToLastPage()
        {
            // _totalPages is at least 1, so this gives page 0 when the list is empty.
            _currentPage = _totalPages - 1;
            _UpdatePager();
        }

        private void _InitGUI()
        {
            _panel = new FlowLayoutPanel();
            _panel.Dock = DockStyle.Fill;
            _panel.FlowDirection = FlowDirection.LeftToRight;
            this.Controls.Add(_panel);
        }

        private void _InitVars()
        {
            _controls = new List<Control>();
            _controlsPerPage = 3;
            _currentPage = 0;
            _UpdatePager();
        }

        private void _UpdatePager()
        {
            // Ceiling division: 7 controls at 3 per page gives (7 + 2) / 3 = 3 pages, and an empty
            // list still counts as one page.
            _totalPages = Math.Max(1, (_controls.Count + _controlsPerPage - 1) / _controlsPerPage);
            // Clamping keeps the page valid when ControlsPerPage grows and the page count shrinks.
            _currentPage = Math.Min(_currentPage, _totalPages - 1);
            if (_controls.Count > 0)
            {
                int startIndex = _currentPage * _controlsPerPage;
                // On the last of those 3 pages, startIndex is 6 and endIndex is min(6, 8) = 6, so
                // one control is shown.
                int endIndex = Math.Min(_controls.Count - 1, startIndex + (_controlsPerPage - 1));
                _panel.Controls.Clear();
                for (int i = startIndex; i <= endIndex; i++)
                {
                    _panel.Controls.Add(_controls[i]);
                }                
            }            
        }
    }
}
