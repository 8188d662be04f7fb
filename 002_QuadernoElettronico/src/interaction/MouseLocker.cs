/*
 * Keeps the cursor inside a control: Lock remembers where the cursor is, and whenever it leaves
 * the control it is moved back to that point.
 */
using System;
using CalviTo.interaction;
using System.Windows.Forms;

namespace QuadernoElettronico.interaction;

public class MouseLocker {

    GlobalMouseHook _mouseHook;
    GlobalMouseHook.point _lastPosition;

    public MouseLocker() {
        _mouseHook = new GlobalMouseHook();
        _lastPosition = new GlobalMouseHook.point();
    }

    public void Lock( Control? control ) {
        _lastPosition = _mouseHook.GetMousePosition();
        if( control != null ) {
            // Each Lock adds a handler, so each needs a matching Unlock.
            control.MouseLeave += _MouseLeft;
        }
    }

    public void Unlock( Control? control ) {
        if( control != null ) {
            control.MouseLeave -= _MouseLeft;
        }        
    }

    void _MouseLeft( Object? sender, EventArgs e ) {
        _mouseHook.SetMousePosition( _lastPosition.x, _lastPosition.y );
    }
}
