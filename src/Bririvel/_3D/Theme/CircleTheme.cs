/*
 * Arranges the NBR cases on a ring around a larger centre case, with reflections turned off.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Bririvel._3D.Theme
{
    public class CircleTheme : CoverFlowTheme
    {

        public CircleTheme()
        {
            
        }
        public override void Init(CDTexture[] lesCDTexture)
        {
            // Slots other than curPos get evenly spaced angles; subtracting 1 past curPos closes
            // the gap the centre slot leaves. With NBR = 11, the ten ring slots get step indices
            // 0–4 and 5–9 over 2π/9, with 3.14 standing in for π, so slot 10 lands near 2π, next
            // to slot 0. Translating by radius 2 and then scaling by 0.3 gives an effective radius
            // of 0.6. The sine goes into Y, so the ring is upright.
            curPos = NBR / 2;
            positions = new Matrix[NBR];
            showReflect = false;
            for (int i = 0; i < (NBR); i++)
            {
                float angle;
                if (i < curPos)
                {
                    angle = (float)i * 3.14f * 2.0f / (float)(NBR - 2);
                }
                else
                {
                    angle = (float)(i - 1) * 3.14f * 2.0f / (float)(NBR - 2);
                }

                float x = (float)Math.Cos(angle) * 2.0f;
                float z = (float)Math.Sin(angle) * 2.0f;
                positions[i] =  Matrix.Translation(x, z, -0.75f)*Matrix.Scaling(0.3f,0.3f,0.3f);
            }
            // Overwrites the ring value computed for curPos with a nearer, 0.7-scaled centre slot.
            positions[curPos] = Matrix.Translation(0, 0, -0.45f)*Matrix.Scaling(0.7f, 0.7f, 0.7f);
            revposition = Matrix.RotationY(3.14f) * Matrix.Translation(0, 0, -0.75f);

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
