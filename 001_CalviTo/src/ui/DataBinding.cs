using System;
using System.Reflection;
using System.Windows.Forms;

namespace CalviTo.ui
{
    /// <summary>
    /// Binds a control to a named property of an object: the control starts from the property's
    /// value, and every change the user makes in the control is written back to the property.
    /// </summary>
    public static class DataBinding
    {
        public static void BindText(TextBox textBox, object source, string propertyName)
        {
            PropertyInfo property = _GetProperty(source, propertyName);
            textBox.Text = (string)property.GetValue(source);
            textBox.TextChanged += (s, e) => property.SetValue(source, textBox.Text);
        }

        public static void BindValue(TrackBar trackBar, object source, string propertyName)
        {
            PropertyInfo property = _GetProperty(source, propertyName);
            trackBar.Value = (int)property.GetValue(source);
            trackBar.ValueChanged += (s, e) => property.SetValue(source, trackBar.Value);
        }

        /// <summary>
        /// Selects the item equal to the property's value (none when no item is equal).
        /// </summary>
        public static void BindComboBox(ComboBox comboBox, object source, string propertyName)
        {
            PropertyInfo property = _GetProperty(source, propertyName);
            comboBox.SelectedIndex = comboBox.Items.IndexOf(property.GetValue(source));
            comboBox.SelectedIndexChanged += (s, e) =>
            {
                if (comboBox.SelectedIndex >= 0)
                    property.SetValue(source, comboBox.SelectedItem);
            };
        }

        private static PropertyInfo _GetProperty(object source, string propertyName)
        {
            PropertyInfo property = source.GetType().GetProperty(propertyName);
            if (property == null)
                throw new ArgumentException("No property " + propertyName + " on " + source.GetType().Name);
            return property;
        }
    }
}
