/*
 * Draws one album case as a thin textured box in a Direct3D scene, eases it toward a target
 * transform every frame, and turns a mouse click on it into pixel coordinates on its texture. Two
 * meshes shared by every instance are built in OnCreateDevice while still null: one for the case
 * and one, with other texture coordinates, for a darkened reflection drawn below it. The
 * positioning methods set dest_matrice, id_position and reverse. OnFrameMove then moves matrice
 * toward dest_matrice, and OnFrameRender draws with matrice. GetTextureCoord casts its pick ray
 * through that same matrice and the global camera.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using Device=Microsoft.DirectX.Direct3D.Device;

using Bririvel.Core;
using Bririvel._3D;


using Bririvel.com.bririvel.ad;
using Bririvel.com.bririvel.music;
using System.Threading;

namespace Bririvel._3D 
{
	public class CDCase : Objet
	{

        //
        // Members
        //
        public Matrix matrice = Matrix.Identity;
        /// <summary>
        /// Return target for the three-argument ChangePosition, which snaps matrice elsewhere and
        /// lets the case animate back here; the identity unless set from outside.
        /// </summary>
        public Matrix orig_matrice = Matrix.Identity;
        /// <summary>
        /// Target that OnFrameMove eases matrice toward; it holds the default zero matrix until a
        /// positioning method assigns it.
        /// </summary>
        public Matrix dest_matrice;

        /// <summary>
        /// Slot index; OnFrameRender draws nothing while it is 0 or 10.
        /// </summary>
        public int id_position;
        public int album_index;
        public bool textureReady = false;
        public bool imageReady;
        public Thread myThread;


        public CDTexture laCDTexture = null;
        /// <summary>
        /// Shared by all instances and created only while null; GetTextureCoord also hit-tests
        /// against this mesh.
        /// </summary>
        public static Mesh mesh = null;
        /// <summary>
        /// Reflection mesh: same box geometry, but the two faces that receive coordinates get
        /// different ones.
        /// </summary>
        public static Mesh mesh2 = null;

        protected Bitmap bmp;

        protected Matrix vitesse = Matrix.Zero;
        public bool disposed = true;

        public bool reverse = false;
        

        public bool notexture = true;
        /// <summary>
        /// Instance counter: each constructor increments it and stores the new value in id, so the
        /// first case gets 1.
        /// </summary>
        private static int compt=0;
        private int id;

        public AdWebService aws = null;
        public MusicWebService mws = null;

        //
        // Constructeurs
        //
        public CDCase (CDTexture laCDTexture)
		{
            compt++;
            id = compt;
            this.laCDTexture = laCDTexture;

		}

        /// <summary>
        /// Both boxes are 1 by 1 by 0.01 and are built on Global.g_device rather than on dev.
        /// </summary>
        public override void OnCreateDevice(Device dev)
        {
            base.OnCreateDevice (dev);
            if (mesh == null)
                mesh = TextureBox(Mesh.Box (Global.g_device, 1.0f, 1.0f, 0.01f));
            if (mesh2== null)
                mesh2 = TextureBox2(Mesh.Box (Global.g_device, 1.0f, 1.0f, 0.01f)); 
            matrice = Matrix.Translation(0.0f, 0.0f, 0.0f);
        }

        public override void OnDestroyDevice()
        {
        }

        public override void OnResetDevice()
        {
        }

        public override void OnFrameMove(float elapsedTime)
        {
            base.OnFrameMove (elapsedTime);
            // Matrix inequality compares the elements exactly, so movement continues until the two
            // matrices match exactly.
            if (dest_matrice != matrice)
            {
                Matrix matriceVitesse = Matrix.Scaling (elapsedTime, elapsedTime, elapsedTime);
                float fvitesse = 16.8f;
                Matrix vit = Matrix.Scaling (fvitesse, fvitesse, fvitesse);
                // Multiplying by the scaling matrices scales the first three columns, translation
                // row included, by 16.8 and then by elapsedTime; for example at 0.02 s a
                // translation gap of 1.0 shrinks to 0.664 after one frame.
                vitesse = (dest_matrice - matrice) * vit;
                matrice = matrice + vitesse * matriceVitesse;            
            }
        }


        public override void OnFrameRender()
        {
            // Slots 0 and 10 are kept positioned but invisible.
            if ((id_position== 0) || (id_position== 10))
                return;
            // With a white ambient light and a white ambient material, the texture shows at full
            // brightness without any lights.
            Global.g_device.RenderState.Ambient = Color.FromArgb(0x00FFFFFF);

            Microsoft.DirectX.Direct3D.Material mat = new Microsoft.DirectX.Direct3D.Material();
            mat.Ambient = Color.White;
            Global.g_device.Material = mat;


            Global.g_device.Transform.World = matrice;

            
            Microsoft.DirectX.Direct3D.Texture tex = null; 
            // When reverse is set, the global cover texture replaces the case's own; if no cover
            // exists, tex stays null and the box is drawn untextured.
            if (reverse)
            {
                if (Global.g_cover != null)
                    tex = Global.g_cover.GetTexture();
            }
            else
            {
                tex = this.laCDTexture.GetTexture();
            }


            Global.g_device.SetTexture(0, tex);
            mesh.DrawSubset(0);








            if (Global.g_themeManager.leTheme.showReflect)
            {
                // The translation is applied before matrice, so the reflection sits one box height
                // below the case in its own rotated frame.
                Matrix matriceReflet = Matrix.Translation(0, -1.0f, 0.0f) * matrice;
                Global.g_device.Transform.World = matriceReflet;


                Microsoft.DirectX.Direct3D.Material mat2 = new Microsoft.DirectX.Direct3D.Material();
                // A dark ambient material dims the reflection; the texture set for the main draw
                // is still bound and is reused here.
                mat2.Ambient = Color.FromArgb(0x00333333);
                Global.g_device.Material = mat2;

                mesh2.DrawSubset(0);
            }
        }

        protected Mesh TextureBox(Mesh box)
        {
            // The clone adds a texture coordinate to each vertex; the source box is disposed, so
            // callers must not reuse the mesh they pass in.
            Mesh texturedBox = box.Clone(box.Options.Value, VertexFormats.PositionNormal | VertexFormats.Texture1, box.Device);
            box.Dispose();
            return SetTextureCoordinates(texturedBox);
        }


        protected Mesh TextureBox2(Mesh box)
        {
            Mesh texturedBox = box.Clone(box.Options.Value, VertexFormats.PositionNormal | VertexFormats.Texture1, box.Device);
            box.Dispose();
            return SetTextureCoordinates2(texturedBox);
        }    

        private Mesh SetTextureCoordinates(Mesh TexturedBox)
        {
            using (VertexBuffer vb = TexturedBox.VertexBuffer)
            {
                CustomVertex.PositionNormalTextured[] verts = (CustomVertex.PositionNormalTextured[])vb.Lock(0, typeof(CustomVertex.PositionNormalTextured), LockFlags.None, TexturedBox.NumberVertices);
                try
                {
                    int i;
                    // The loop steps one four-vertex face at a time, but only the faces starting
                    // at vertices 16 and 20 are given coordinates spanning 0 to 1.
                    for (i = 0; i < verts.Length; i += 4)
                    {

                        if (i == 20)
                        {
                            verts[i+1].Tu = 0;
                            verts[i+1].Tv = 0;
                            verts[i+2].Tu = 1;
                            verts[i+2].Tv = 0;
                            verts[i+3].Tu = 1;
                            verts[i+3].Tv = 1;
                            verts[i  ].Tu = 0;
                            verts[i  ].Tv = 1;
                        }
                        if (i == 16)
                        {
                            verts[i +2].Tu = 0;
                            verts[i +2].Tv = 0;
                            verts[i +3].Tu = 1;
                            verts[i +3].Tv = 0;
                            verts[i   ].Tu = 1;
                            verts[i   ].Tv = 1;
                            verts[i +1].Tu = 0;
                            verts[i +1].Tv = 1;

                        }

                    }
                }
                finally
                {
                    vb.Unlock();
                }
            }
            return TexturedBox;
        }

        private Mesh SetTextureCoordinates2(Mesh TexturedBox)
        {
            using (VertexBuffer vb = TexturedBox.VertexBuffer)
            {
                CustomVertex.PositionNormalTextured[] verts = (CustomVertex.PositionNormalTextured[])vb.Lock(0, typeof(CustomVertex.PositionNormalTextured), LockFlags.None, TexturedBox.NumberVertices);
                try
                {
                    int i;
                    // Same walk as SetTextureCoordinates, but here U runs from 0 to -1, so with
                    // wrapping the image is laid out in the opposite direction.
                    for (i = 0; i < verts.Length; i += 4)
                    {

                        if (i == 20)
                        {
                            verts[i+3].Tu = 0;
                            verts[i+3].Tv = 0;
                            verts[i+0].Tu = -1;
                            verts[i+0].Tv = 0;
                            verts[i+1].Tu = -1;
                            verts[i+1].Tv = 1;
                            verts[i+2].Tu = 0;
                            verts[i+2].Tv = 1;
                        }
                        if (i == 16)
                        {
                            verts[i +0].Tu = 0;
                            verts[i +0].Tv = 0;
                            verts[i +1].Tu = -1;
                            verts[i +1].Tv = 0;
                            verts[i +2].Tu = -1;
                            verts[i +2].Tv = 1;
                            verts[i +3].Tu = 0;
                            verts[i +3].Tv = 1;

                        }

                    }
                }
                finally
                {
                    vb.Unlock();
                }
            }
            return TexturedBox;
        }

        #region changer de position
        /// <summary>
        /// Snaps straight to matrix and animates back toward orig_matrice, with reverse cleared.
        /// </summary>
        internal void ChangePosition(Matrix matrix, int fid)
        {
            ChangePosition(matrix,fid,false);
        }
        /// <summary>
        /// Sets only the target, slot and face, so matrice keeps its value and OnFrameMove eases
        /// the case there.
        /// </summary>
        internal virtual void SetPosition(Matrix matrix, int fid, Matrix orig)
        {
            this.dest_matrice = matrix;
            this.id_position = fid;
            this.reverse = false;
        }

        /// <summary>
        /// Like SetPosition, but it keeps the caller's reverse flag, which decides in OnFrameRender
        /// whether the cover texture is shown.
        /// </summary>
        internal void ChangePosition2(Matrix matrix, int fid, bool reverse)
        {
            this.dest_matrice = matrix;
            this.id_position = fid;
            this.reverse = reverse;
        }
        /// <summary>
        /// id_position is left unchanged by this overload.
        /// </summary>
        internal void ChangePosition(Matrix matrix, int fid, bool reverse)
        {
            this.dest_matrice = orig_matrice;
            this.matrice = matrix;
            this.reverse = reverse;
        }
        #endregion

        #region Obtenir les coordonées de la texture où l'on a cliqué
        internal bool GetTextureCoord(object sender, EventArgs e2, out int x, out int y)
        {
            try
            {
                Global.g_device.GetTransform(TransformType.Projection);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            // Stay at -1 when the ray misses, or when it hits a face other than 8 to 11.
            x = -1;
            y = -1;
            Microsoft.DirectX.Vector3 v = new Vector3();
            // e2 must be a MouseEventArgs, or this cast throws.
            MouseEventArgs e = (MouseEventArgs)e2;
            using (Surface backBuffer = Global.g_device.GetBackBuffer(0, 0, BackBufferType.Mono))
            {
                SurfaceDescription sd = backBuffer.Description;

                // The mouse position is mapped to the range -1 to 1 across the back buffer and
                // divided by the projection scale, which gives a view-space direction at depth 1;
                // a click at the horizontal centre gives X = 0.
                v.X = (((2.0f * Global.g_mouseX) / sd.Width) - 1) / Global.g_camera.ProjectionMatrix.M11;
                v.Y = -(((2.0f * Global.g_mouseY) / sd.Height) - 1) / Global.g_camera.ProjectionMatrix.M22;


            }
            v.Z = 1.0f;

            // Transform the screen space pick ray into 3D space
            Global.g_device.Transform.World = this.matrice;
            Microsoft.DirectX.Matrix view = Global.g_camera.ViewMatrix;
            Microsoft.DirectX.Matrix m = Matrix.Multiply(this.matrice, view);
            // Inverting world times view brings the ray into the mesh's local space, so it can be
            // tested against the untransformed shared mesh.
            Microsoft.DirectX.Matrix inv = Matrix.Invert(m);


            Vector3 vPickRayDir;
            // Only the 3x3 part transforms the direction; the origin, taken from the inverse's
            // translation row, is the camera position in local space.
            vPickRayDir.X = v.X * inv.M11 + v.Y * inv.M21 + v.Z * inv.M31;
            vPickRayDir.Y = v.X * inv.M12 + v.Y * inv.M22 + v.Z * inv.M32;
            vPickRayDir.Z = v.X * inv.M13 + v.Y * inv.M23 + v.Z * inv.M33;

            Vector3 vPickRayOrig; vPickRayOrig.X = inv.M41; vPickRayOrig.Y = inv.M42; vPickRayOrig.Z = inv.M43;

            IntersectInformation info;
            if (mesh.Intersect(vPickRayOrig, vPickRayDir, out info))
            {
                Vector3 intersectPoint = vPickRayOrig + vPickRayDir * info.Dist;
                switch(info.FaceIndex)
                {
                    case 8:
                    case 9:
                        // The box spans -0.5 to 0.5, so local X 0.25 gives x = 256 - 128 = 128,
                        // and Y 0.25 gives y = 128; the range is 0 to 512 pixels.
                        x=(int)(256-(intersectPoint.X* 512));
                        y=(int)(-(intersectPoint.Y)*512+256);
                        break;
                    case 10:
                    case 11:
                        x=(int)(256+(intersectPoint.X* 512));
                        y=(int)(256+(intersectPoint.Y)*512);
                        break;
                }
                // Any hit returns true, even when the face matched no case and x and y stay at -1.
                return true;
            }
            return false;
        }
        #endregion



    }
}
