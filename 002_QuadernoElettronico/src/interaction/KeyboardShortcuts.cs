using System;
using CalviTo.interaction;
using System.Windows.Forms;

namespace QuadernoElettronico.interaction;

/// <summary>
/// Clicks one registered button when Space or Return is pressed, through a global hook, so keys
/// fire even when the button lacks focus.
/// </summary>
public class KeyboardShortcuts {

    GlobalKeyboardHook _gkh;
    Button? _button;
    
    public KeyboardShortcuts() {
        _gkh = new GlobalKeyboardHook();
        _gkh.HookedKeys.Add( Keys.Space );
        _gkh.HookedKeys.Add( Keys.Return );
    }

    /// <summary>
    /// Only one button is kept; calling this again replaces the button, with one click per key press.
    /// </summary>
    public void EnableClickWithKeyboard( Button b ) {
        _button = b;
        _gkh.KeyDown -= _KeyDown;
        _gkh.KeyDown += _KeyDown;
    }

    public void DisableClickWithKeyboard( Button b ) {
        _gkh.KeyDown -= _KeyDown;
        _button = null;
    }

    void _KeyDown( Object? sender, KeyEventArgs e ) {

        if( e.KeyCode == Keys.Space || e.KeyCode == Keys.Return ) {
            if( _button != null ) {
                _button.PerformClick();
            }
        }

    }
}
