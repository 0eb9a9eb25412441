/*
 * Cover-flow variant that shows a single cube. Init builds NBR cases on one shared transform with
 * curPos fixed at 5, and each frame only that case is drawn, using its own texture and world
 * matrix.
 */
namespace Bririvel._3D.Theme
{
    using System.Drawing;
    using Microsoft.DirectX;
    using Microsoft.DirectX.Direct3D;
    using Bririvel.Core;

    class CubeTheme : CoverFlowTheme
    {
        protected const float SPACING = 1.0f;   // distance between neighbouring cube positions
        override public void Init(CDTexture[] lesCDTexture)
        {
            showReflect = true;

            // curPos must stay below NBR; it picks currentCDCase and the case OnFrameRender draws.
            curPos = 5;
            positions = new Matrix[NBR];

            // Zero translation and a half-turn about Y; every case receives this same matrix, so
            // all occupy one spot.
            Matrix v = Matrix.RotationY(3.14f) * Matrix.Translation(0 * SPACING, 0 * SPACING, 0 * SPACING);

            lesCDCases = new CubeCDCase[NBR];

            for (int i = 0; i < NBR; i++)
            {
                // Needs at least NBR entries in lesCDTexture, one per case index.
                lesCDCases[i] = new CubeCDCase(lesCDTexture[i]);
                lesCDCases[i].SetPosition(v, i, v);

                objets.Add(lesCDCases[i]);
            }

            currentCDCase = lesCDCases[curPos];
        }

        override public void OnFrameRender()
        {
            Global.g_device.RenderState.Ambient = Color.FromArgb(16777215);

            Microsoft.DirectX.Direct3D.Texture monTexture = null;

            monTexture = Global.g_cover.GetTexture();

            monTexture = lesCDCases[curPos].laCDTexture.GetTexture();

            // Replaces the camera-derived World matrix set in OnFrameMove with the drawn case's
            // matrix.
            Global.g_device.Transform.World = lesCDCases[curPos].matrice;
            Global.g_device.SetTexture(0, monTexture);

            lesCDCases[curPos].OnFrameRender();
        }
    }
}
