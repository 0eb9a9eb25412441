using System;

using Microsoft.DirectX;

namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    /// <summary>
    /// A camera whose eye orbits the look-at point at a radius, looking at it. SetViewParameters
    /// gives the look-at point and the direction the eye looks in; the eye then sits Radius back
    /// from the look-at point along that direction. The mouse wheel zooms (changes the radius)
    /// and a left-button drag turns the world (WorldMatrix) about the origin.
    /// </summary>
    public class ModelViewerCamera
    {
        // The orbit radius before any zoom. The distance between the eye and the look-at point
        // given to SetViewParameters is not used, only their direction.
        private const float DefaultRadius = 5.0f;
        private const float MinRadius = 1.0f;
        // One wheel notch (120) moves the eye by a tenth of the radius.
        private const float WheelStep = 0.1f / 120;
        // A drag across the whole window turns the world by half a turn.
        private const float DragTurn = (float)Math.PI;

        private Vector3 lookAt;
        private Vector3 ahead = new Vector3(0, 0, 1);
        private float radius = DefaultRadius;
        private int windowWidth = 1;
        private int windowHeight = 1;

        private bool dragging;
        private int lastX;
        private int lastY;
        // Input gathered by HandleMessages and applied by FrameMove.
        private int wheelDelta;
        private int dragX;
        private int dragY;

        private Matrix projection = Matrix.Identity;
        private Matrix view = Matrix.Identity;
        private Matrix world = Matrix.Identity;

        public Matrix ProjectionMatrix
        {
            get { return projection; }
        }

        public Matrix ViewMatrix
        {
            get { return view; }
        }

        public Matrix WorldMatrix
        {
            get { return world; }
        }

        public void SetProjectionParameters(float fieldOfView, float aspectRatio, float nearPlane, float farPlane)
        {
            projection = Matrix.PerspectiveFovLH(fieldOfView, aspectRatio, nearPlane, farPlane);
        }

        public void SetViewParameters(Vector3 eye, Vector3 lookAtPoint)
        {
            lookAt = lookAtPoint;
            ahead = Vector3.Normalize(lookAtPoint - eye);
            UpdateView();
        }

        public void SetWindow(int width, int height)
        {
            windowWidth = Math.Max(1, width);
            windowHeight = Math.Max(1, height);
        }

        public void FrameMove(float elapsedTime)
        {
            if (wheelDelta != 0)
            {
                radius = Math.Max(MinRadius, radius - wheelDelta * WheelStep * radius);
                wheelDelta = 0;
            }
            if (dragX != 0 || dragY != 0)
            {
                // Dragging right turns the front toward the right, dragging down tips it down.
                float yaw = -DragTurn * dragX / windowWidth;
                float pitch = -DragTurn * dragY / windowHeight;
                world = world * Matrix.RotationY(yaw) * Matrix.RotationX(pitch);
                dragX = 0;
                dragY = 0;
            }
            UpdateView();
        }

        /// <summary>
        /// Reads the Win32 mouse messages; returns true when the camera used the message.
        /// </summary>
        public bool HandleMessages(IntPtr hWnd, NativeMethods.WindowMessage msg, IntPtr wParam, IntPtr lParam)
        {
            long lp = lParam.ToInt64();
            // Client coordinates are signed 16-bit halves of lParam.
            int x = (short)(lp & 0xFFFF);
            int y = (short)((lp >> 16) & 0xFFFF);
            switch (msg)
            {
                case NativeMethods.WindowMessage.LeftButtonDown:
                    dragging = true;
                    lastX = x;
                    lastY = y;
                    return true;
                case NativeMethods.WindowMessage.MouseMove:
                    // MK_LBUTTON (1) in wParam: a move without the button ends the drag.
                    if (!dragging || (wParam.ToInt64() & 1) == 0)
                    {
                        dragging = false;
                        return false;
                    }
                    dragX += x - lastX;
                    dragY += y - lastY;
                    lastX = x;
                    lastY = y;
                    return true;
                case NativeMethods.WindowMessage.LeftButtonUp:
                    dragging = false;
                    return true;
                case NativeMethods.WindowMessage.MouseWheel:
                    // The wheel delta is the signed high word of wParam, 120 per notch.
                    wheelDelta += (short)((wParam.ToInt64() >> 16) & 0xFFFF);
                    return true;
            }
            return false;
        }

        private void UpdateView()
        {
            Vector3 eye = lookAt - ahead * radius;
            view = Matrix.LookAtLH(eye, lookAt, new Vector3(0, 1, 0));
        }
    }
}
