/*
 * Contract for scene objects: Direct3D device create, lost, reset and destroy callbacks, a
 * per-frame update with elapsed time, a render call, and mouse handlers that return a bool.
 */
using System;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;

namespace Bririvel.Core
{
    interface IObjet
    {
        void OnLostDevice();
        void OnResetDevice();
        void OnCreateDevice(Microsoft.DirectX.Direct3D.Device dev);
        void OnDestroyDevice();
        void OnFrameMove(float elapsedTime);
        void OnFrameRender();
        bool OnMouseUp(object sender, EventArgs e);
        bool OnMouseDown(object sender, EventArgs e);
        bool OnMouseDoubleclick(object sender, MouseEventArgs e);
        bool OnMouseWheel(object sender, MouseEventArgs e);

    }
}
