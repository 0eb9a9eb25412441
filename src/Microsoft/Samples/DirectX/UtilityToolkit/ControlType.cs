/*
 * Kinds of control, from static text to scroll bar, numbered 0 to 8 in the order listed.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;


namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    public enum ControlType : int
    {
        StaticText,
        Button,
        CheckBox,
        RadioButton,
        ComboBox,
        Slider,
        ListBox,
        EditBox,
        Scrollbar,
    }
}
