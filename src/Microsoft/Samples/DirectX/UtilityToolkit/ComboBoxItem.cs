/*
 * One combo box entry: its text, attached data, bounds and whether it is visible.
 */
using System.Drawing;

namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    public struct ComboBoxItem
    {
        public string ItemText;
        public object ItemData;
        public Rectangle ItemRect;
        public bool IsItemVisible;
    }
}
