/*
 * A contract for controls that set themselves up through one InitControl call.
 */
using System.Windows.Forms;

namespace QuadernoElettronico.ui;

internal interface IQEControl {

    void InitControl();
}
