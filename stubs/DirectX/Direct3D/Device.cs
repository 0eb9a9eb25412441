// Stand-in for Managed DirectX (Microsoft.DirectX.Direct3D): a device that draws nothing. It keeps
// the states it is given (transforms, material, sampler filters, render target) and reports the
// render window's client size as its back buffer, so picking and layout can read them.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
    public class Device : IDisposable
    {
        private Control renderWindow;
        private Size backBufferSize;
        // Null while the back buffer is the render target.
        private Surface renderTarget;

        public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags)
        {
            this.renderWindow = renderWindow;
            backBufferSize = renderWindow.ClientSize;
            RenderState = new RenderStates();
            Transform = new Transforms();
            SamplerState = new SamplerStates();
        }

        public RenderStates RenderState { get; private set; }

        public Transforms Transform { get; private set; }

        public SamplerStates SamplerState { get; private set; }

        public Material Material { get; set; }

        public void SetTexture(int stage, Texture texture)
        {
        }

        public Matrix GetTransform(TransformType state)
        {
            switch (state)
            {
                case TransformType.World:
                    return Transform.World;
                case TransformType.View:
                    return Transform.View;
                default:
                    return Transform.Projection;
            }
        }

        // The back buffer follows the window's client size; a minimized (empty) window keeps the
        // last real size.
        public Surface GetBackBuffer(int swapChain, int backBuffer, BackBufferType type)
        {
            Size s = renderWindow.ClientSize;
            if (s.Width > 0 && s.Height > 0)
                backBufferSize = s;
            return new Surface(backBufferSize.Width, backBufferSize.Height, true);
        }

        public Surface GetRenderTarget(int renderTargetIndex)
        {
            if (renderTarget != null)
                return renderTarget;
            return GetBackBuffer(0, 0, BackBufferType.Mono);
        }

        public void SetRenderTarget(int renderTargetIndex, Surface newRenderTarget)
        {
            renderTarget = newRenderTarget.IsBackBuffer ? null : newRenderTarget;
        }

        public void Clear(ClearFlags flags, Color color, float zdepth, int stencil)
        {
        }

        public void BeginScene()
        {
        }

        public void EndScene()
        {
        }

        public void Present()
        {
        }

        public void Dispose()
        {
        }
    }

    public class Transforms
    {
        public Transforms()
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public Matrix World { get; set; }

        public Matrix View { get; set; }

        public Matrix Projection { get; set; }
    }

    public class RenderStates
    {
        public Color Ambient { get; set; }
    }

    public class SamplerStates
    {
        // Direct3D 9 has 16 sampler stages.
        private Sampler[] samplers = new Sampler[16];

        public Sampler this[int index]
        {
            get
            {
                if (samplers[index] == null)
                    samplers[index] = new Sampler();
                return samplers[index];
            }
        }
    }

    public class Sampler
    {
        public TextureFilter MagFilter { get; set; }

        public TextureFilter MinFilter { get; set; }
    }

    public struct Material
    {
        public Color Ambient { get; set; }
    }

    // Only named through an alias by the sample framework.
    public class Effect
    {
    }
}
