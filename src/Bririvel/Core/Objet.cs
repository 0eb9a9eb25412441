using System;
using System.Collections;
using System.Windows.Forms;

namespace Bririvel.Core
{
    /// <summary>
    /// Base of every drawable and clickable object. Device calls reach every child; frame and
    /// mouse calls reach only the children that are Actif. A move reaches all of them, while down,
    /// up, double-click and wheel stop at the first child that handles them.
    /// </summary>
    public class Objet : IObjet
    {
        public ArrayList objets = new ArrayList();
        public bool Actif = true;

        // Handlers may add or remove children (a click that changes the cover's album), so each
        // call walks a copy of the list.
        private Objet[] Children()
        {
            return (Objet[])objets.ToArray(typeof(Objet));
        }

        public virtual void OnLostDevice()
        {
            foreach (Objet o in Children())
                o.OnLostDevice();
        }

        public virtual void OnResetDevice()
        {
            foreach (Objet o in Children())
                o.OnResetDevice();
        }

        public virtual void OnCreateDevice(Microsoft.DirectX.Direct3D.Device dev)
        {
            foreach (Objet o in Children())
                o.OnCreateDevice(dev);
        }

        public virtual void OnDestroyDevice()
        {
            foreach (Objet o in Children())
                o.OnDestroyDevice();
        }

        public virtual void OnFrameMove(float elapsedTime)
        {
            foreach (Objet o in Children())
                if (o.Actif)
                    o.OnFrameMove(elapsedTime);
        }

        public virtual void OnFrameRender()
        {
            foreach (Objet o in Children())
                if (o.Actif)
                    o.OnFrameRender();
        }

        public virtual bool OnMouseMove(object sender, MouseEventArgs e)
        {
            bool handled = false;
            foreach (Objet o in Children())
                if (o.Actif && o.OnMouseMove(sender, e))
                    handled = true;
            return handled;
        }

        public virtual bool OnMouseUp(object sender, EventArgs e)
        {
            foreach (Objet o in Children())
                if (o.Actif && o.OnMouseUp(sender, e))
                    return true;
            return false;
        }

        public virtual bool OnMouseDown(object sender, EventArgs e)
        {
            foreach (Objet o in Children())
                if (o.Actif && o.OnMouseDown(sender, e))
                    return true;
            return false;
        }

        public virtual bool OnMouseDoubleclick(object sender, MouseEventArgs e)
        {
            foreach (Objet o in Children())
                if (o.Actif && o.OnMouseDoubleclick(sender, e))
                    return true;
            return false;
        }

        public virtual bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            foreach (Objet o in Children())
                if (o.Actif && o.OnMouseWheel(sender, e))
                    return true;
            return false;
        }
    }
}
