/*
 * A cover-flow layout with the current album at slot 5 and placed in front, and the others shrunk
 * to 0.3 and set in a row below it. Init builds NBR positions, creates a CDCase for each texture
 * at its slot, and registers each case in objets. lesCDTexture must hold at least NBR entries.
 */
using Microsoft.DirectX;

namespace Bririvel._3D.Theme
{
    public class DockTheme : CoverFlowTheme
    {
        public DockTheme():
            base()
        {
        }
        public override void Init(CDTexture[] lesCDTexture)
        {
            this.showReflect = true;
            curPos = 5;
            positions = new Matrix[NBR];
            for (int i = 0; i < NBR; i++)
                positions[i] = Matrix.Translation((i - curPos) * 1.2f + (i > curPos ? 1f : -1f), -1f, -0.75f) * Matrix.Scaling(0.3f, 0.3f, 0.3f);
            // Overwrites the centre slot, so the current album is full size and nearer the viewer.
            positions[curPos] = Matrix.Translation(0.0f, 0.0f, -0.45f);
            revposition = Matrix.RotationY(3.14f) * Matrix.Translation(0.0f, 0.0f, -0.75f);

            lesCDCases = new CDCase[NBR];
            for (int i = 0; i < NBR; i++)
            {
                lesCDCases[i] = new CDCase(lesCDTexture[i]);
                lesCDCases[i].SetPosition(positions[i], i, positions[i]);
                objets.Add(lesCDCases[i]);
            }
            currentCDCase = lesCDCases[curPos];
        }

    }
}
