/*
 * Wraps a Direct3D texture that is rebuilt after every device reset and released when the device
 * is lost. A texture built from a file is loaded from it, and its size is read back from mip level
 * 0. A texture built from dimensions becomes a render target of that size.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using Bririvel.Core;
using Bririvel.Properties;

namespace Bririvel._3D
{
    public class OTexture : Bririvel.Core.Objet
    {

        public Microsoft.DirectX.Direct3D.Texture texture;

        string file;

        public int SX;

        public int SY;

        public OTexture(string file)
        {
            this.file = file;
        }


        public OTexture(int x, int y)
        {

            SX = x;
            SY = y;


        }


        public override void OnResetDevice()
        {

            if (file != null)
            {
                texture = TextureLoader.FromFile(Global.g_device, file);
                SX = texture.GetLevelDescription(0).Width;
                SY = texture.GetLevelDescription(0).Height;
            }
            else
            {

                // A Default-pool render target has to be released in OnLostDevice and created
                // again here after each reset.
                texture = new Texture(Global.g_device, SX, SY, 1, Usage.RenderTarget, Format.A8R8G8B8, Pool.Default);
                    
             
            

            }

        }



        public override void OnLostDevice()
        {
            if (texture != null)
            {
                texture.Dispose();
                // Setting the field to null stops a second loss from disposing the texture twice.
                texture = null;
            }
        }



    }
}
