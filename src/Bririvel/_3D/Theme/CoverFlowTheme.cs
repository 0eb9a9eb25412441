/*
 * Lays out NBR album cases in a cover-flow arrangement: angled stacks on both sides and a
 * front-facing case in the middle slot. Init builds the slot matrices and one CDCase per texture.
 * Left and Right shift every case one slot with wrap-around, dispose the texture of the case that
 * wraps, and then find the case now in the centre. OnReverse and OnDereverse turn the centre case
 * to its back and return it, and double-clicks go to the centre case's album.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;



namespace Bririvel._3D.Theme
{
    public class CoverFlowTheme : Theme
    {
        /// <summary>
        /// Shared by all themes; curPos = NBR / 2 = 5 with the value 11.
        /// </summary>
        protected static int NBR = 11;
        protected Matrix[] positions;
        public CDCase[] lesCDCases;
        protected Matrix revposition;
        protected CDCase currentCDCase;
        protected int curPos;



        public CoverFlowTheme()
        {

        }

        public override void Init(CDTexture[] lesCDTexture)
        {
            showReflect = true;
            // Init needs at least NBR textures in the array.
            curPos = NBR / 2;
           
            positions = new Matrix[NBR];
            float posX = 0.22f;
  

            // Left slots are turned −0.628 rad. The X offset is −0.22 × (5 − i + 2): i = 0 gives
            // −1.54 and i = 4 gives −0.66, leaving space around the centre. The Z conditional
            // yields 0 either way.
            for (int i = 0; i < NBR / 2; i++)
            {
                positions[i] = Matrix.RotationY(-0.628f) *
                               Matrix.Translation(-posX * (NBR / 2 - i + 2), 0.0f, i == 0 ? 0.0f : 0.0f);
            }
            positions[curPos] = Matrix.RotationY(0.0f) * Matrix.Translation(0, 0, -0.75f);
            // The case turned half a turn about Y, at the centre slot's depth, used by OnReverse.
            revposition = Matrix.RotationY(3.14f) * Matrix.Translation(0, 0, -0.75f);
    
            // Mirror of the left side: i = 6 gives 0.66 and i = 10 gives 1.54.
            for (int i = NBR / 2 + 1; i < NBR; i++)
            {
                positions[i] = Matrix.RotationY(0.628f) *
                               Matrix.Translation(posX * (i - NBR / 2 + 2), 0.0f, i == NBR - 1 ? 0.0f : 0.0f);
            }
     
            lesCDCases = new CDCase[NBR];
            for (int i = 0; i < NBR; i++)
            {
                lesCDCases[i] = new CDCase(lesCDTexture[i]);
                // At setup, each case's current and previous placement are the same matrix.
                lesCDCases[i].SetPosition(positions[i], i, positions[i]);
                objets.Add(lesCDCases[i]);
            }

            currentCDCase = lesCDCases[curPos];
        }

 

        public override CDCase GetCurrentCDCase()
        {
            return currentCDCase;
        }

        public override void Left()
        {
            for (int i = 0; i < NBR; i++)
            {
                CDCase laCDCase = lesCDCases[i];

                // Each case moves up one slot with wrap-around, so slot 10 becomes 0. The case
                // arriving at slot 0 has its texture disposed.
                int pos = (laCDCase.id_position + 1) % NBR;
                if (pos == 0)
                {
                    laCDCase.laCDTexture.DisposeTexture();
                }
                // The third argument is evaluated before SetPosition runs, so it is the case's old
                // slot matrix.
                laCDCase.SetPosition(positions[pos], pos,positions[laCDCase.id_position]);
            }

            // A separate pass after all moves finds the case now holding the centre slot.
            for (int i = 0; i < NBR; i++)
            {
                CDCase laCDCase = lesCDCases[i];
                if (laCDCase.id_position == curPos)
                {
                    currentCDCase = laCDCase;
                }
            }
        }

        public override void Right()
        {
            for (int i = 0; i < NBR; i++)
            {
                CDCase laCDCase = lesCDCases[i];
                // Moves each case down one slot; slot 0 wraps to NBR − 1, and the case landing
                // there has its texture disposed.
                int pos = laCDCase.id_position - 1;
                if (pos < 0)
                {
                    pos = NBR - 1;
                }
                if (pos == NBR - 1)
                {
                    laCDCase.laCDTexture.DisposeTexture();
                }
                laCDCase.SetPosition(positions[pos], pos, positions[laCDCase.id_position]);
            }
            for (int i = 0; i < NBR; i++)
            {
                CDCase laCDCase = lesCDCases[i];
                if (laCDCase.id_position == curPos)
                {
                    currentCDCase = laCDCase;
                }
            }
        }


        public override bool OnMouseDoubleclick(object sender, MouseEventArgs e)
        {
            // Forwards the double-click to the album of the centre case only.
            return GetCurrentCDCase().laCDTexture.album.OnMouseDoubleclick(sender, e);
        }

        /// <summary>
        /// No bounds check; i must be in 0..NBR−1.
        /// </summary>
        public override CDCase getCDCases(int i)
        {
            return lesCDCases[i];
        }


        public override void OnReverse()
        {
            // The final flag is true when turning the case to revposition and false when returning
            // it to the centre slot.
            GetCurrentCDCase().ChangePosition2(revposition,GetCurrentCDCase().id_position,true);
        }

        public override void OnDereverse()
        {
            GetCurrentCDCase().ChangePosition2(positions[curPos], GetCurrentCDCase().id_position, false);
        }
    }
}
