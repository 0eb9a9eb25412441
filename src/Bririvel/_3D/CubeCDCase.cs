/*
 * A CD case drawn as a textured unit cube that turns a further quarter turn about Y each time
 * SetPosition is called. The two box meshes are static, built once on the first device creation
 * and shared by every instance. OnFrameMove eases cur_rotation toward dest_rotation and writes the
 * result into dest_matrice.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Bririvel._3D
{
    class CubeCDCase : CDCase
    {
        private int rotation = 0;
        public static Mesh mesh = null;
        public static Mesh mesh2 = null;
        public CubeCDCase(CDTexture laCDTexture)
            : base(laCDTexture)
        {
        }

        float dest_rotation;
        float cur_rotation = 0.0f;
        float f_vitesse;

        public override void OnCreateDevice(Device dev)
        {
            base.OnCreateDevice(dev);
            // The null checks mean only the first instance builds the shared meshes.
            if (mesh == null)
                mesh = TextureBox(Mesh.Box(Core.Global.g_device, 1, 1, 1));
            if (mesh2 == null)
                mesh2 = TextureBox2(Mesh.Box(Core.Global.g_device, 1, 1, 1));
            matrice = Matrix.Translation(0.0f, 0.0f, 0.0f);

        }
 
        public override void OnFrameRender()
        {
            // Only mesh, subset 0, is drawn.
            mesh.DrawSubset(0);
        }

        public override void OnFrameMove(float elapsedTime)
        {
            base.OnFrameMove(elapsedTime);
            // rotate

            if (dest_rotation != cur_rotation)
            {
                // The rate is 16.8 per second: each frame closes 16.8 × elapsed of the remaining
                // angle.
                float ft = 42.0f / 2.5f;
                f_vitesse = (dest_rotation - cur_rotation) * ft;
                cur_rotation += f_vitesse * elapsedTime;
                dest_matrice = Matrix.RotationY(cur_rotation);
                
            }
        }

        internal override void SetPosition(Matrix matrix, int fid, Matrix orig)
        {
            this.reverse = false;
            // 1.57 is close to a quarter turn. The counter starts at 0, so successive calls target
            // 0, 1.57, 3.14 and so on. Of the arguments, only fid is used.
            this.dest_rotation = this.rotation * 1.57f;
            this.rotation++;
            this.id_position = fid;
        }
    }

}
