/*
 * States a control can be in; LastState comes after Pressed, so its value, 6, counts the states
 * before it.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using System.Security;


namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    public enum ControlState : int
    {
        Normal,
        Disabled,
        Hidden,
        Focus,
        MouseOver,
        Pressed,
        LastState,
    }
}
