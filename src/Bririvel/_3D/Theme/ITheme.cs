/*
 * Operations a carousel theme exposes: initialise with the CD textures, step left, flip or unflip
 * the current case, and fetch cases by index.
 */
using System.Windows.Forms;

namespace Bririvel._3D.Theme
{
    public interface ITheme
    {
        void Init(CDTexture[] lesCDTexture);
        void Left();
        CDCase GetCurrentCDCase();
        void OnReverse();
        bool OnMouseDoubleclick(object sender, MouseEventArgs e);
        CDCase getCDCases(int i);
        void OnDereverse();
    }
}
