/*
 * Abstract theme: an Objet implementing ITheme. Subclasses load CD textures through Init, move the
 * current CD case with Left and Right, and flip it with OnReverse and OnDereverse.
 */
using Bririvel.Core;

namespace Bririvel._3D.Theme
{
    public abstract class Theme : Objet, ITheme
    {
        public string name;

        public bool showReflect;

        public abstract void Init(CDTexture[] lesCDTexture);

        public abstract void Left();
        public abstract CDCase GetCurrentCDCase();
        public abstract void OnReverse();

        public abstract CDCase getCDCases(int i);

        public abstract void OnDereverse();
        public abstract void Right();
    }


}
