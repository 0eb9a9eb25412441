/*
 * Describes one list box entry (its text, attached data, bounds and selection flag) and whether
 * the list allows single or multiple selection.
 */
using System.Drawing;

namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    public struct ListBoxItem
    {
        public string ItemText;
        public object ItemData;
        public Rectangle ItemRect;
        public bool IsItemSelected;
    }

    public enum ListBoxStyle : int
    {
        SingleSelection,
        Multiselection,
    }
}
