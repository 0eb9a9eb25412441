/*
 * A layout that stacks covers on a diagonal, each turned −0.25 radians about Y, with the current
 * album at slot 9. Init builds NBR positions, creates a CDCase per texture at its slot, and
 * registers each case in objets.
 */
using Microsoft.DirectX;

namespace Bririvel._3D.Theme
{
    public class WindowsSwitcherTheme : CoverFlowTheme
    {
        public WindowsSwitcherTheme()
            : base()
        {
        }
        public override void Init(CDTexture[] lesCDTexture)
        {
            this.showReflect = true;
            curPos = 9;
            positions = new Matrix[NBR];
            for (int i = 0; i < NBR; i++)
                positions[i] = Matrix.RotationY(-(0.25f)) * Matrix.Translation(i * 0.38f - 3, -i * 0.2f + 1.7f, 6 - i * i * 0.08f);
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
