using System;
using System.Drawing;

namespace AIWar
{
    /// <summary>
    /// A circle of Radius drawn as line segments: around a selected unit (near zoom, game coordinates) or its far zoom icon (screen).
    /// Rotation is the shared, animated angle of the rotating circles (and the minimap flares).
    /// </summary>
    public class Circle
    {
        private const int SEGMENTS = 48;
        private static float[] cosTable;
        private static float[] sinTable;
        public static FInt Rotation = Mat.Zero;

        public int Radius;

        public Circle(int Radius)
        {
            this.Radius = Radius;
        }

        /// <summary>
        /// Builds the unit circle the segments follow; nothing is drawn without a UI.
        /// </summary>
        public static void Initialize(bool IsUILess)
        {
            if (IsUILess)
            {
                return;
            }
            cosTable = new float[SEGMENTS + 1];
            sinTable = new float[SEGMENTS + 1];
            for (int i = 0; i <= SEGMENTS; i++)
            {
                double angle = 2 * Math.PI * i / SEGMENTS;
                cosTable[i] = (float)Math.Cos(angle);
                sinTable[i] = (float)Math.Sin(angle);
            }
        }

        public void Render(Direct3DRenderer R, Point Center, int Color, bool Rotates, bool IsGameCoordinates)
        {
            RenderSegments(R, Center, Color, Rotates ? Rotation.ToFloat() : 0, 1, IsGameCoordinates);
        }

        /// <summary>
        /// The dashed circle of a cloaked or force-field-protected unit.
        /// </summary>
        public void RenderStealth(Direct3DRenderer R, Point Center, int Color, bool IsGameCoordinates)
        {
            RenderSegments(R, Center, Color, 0, 2, IsGameCoordinates);
        }

        private void RenderSegments(Direct3DRenderer R, Point Center, int Color, float Angle, int Step, bool IsGameCoordinates)
        {
            if (cosTable == null)
            {
                return;
            }
            float cos = (float)Math.Cos(Angle);
            float sin = (float)Math.Sin(Angle);
            // a one-pixel line on screen, also under the zoom
            float halfThickness = IsGameCoordinates ? 0.5f / Direct3DWrapper.Zoom.ToFloat() : 0.5f;
            for (int i = 0; i < SEGMENTS; i += Step)
            {
                float x1 = (cosTable[i] * cos - sinTable[i] * sin) * Radius;
                float y1 = (sinTable[i] * cos + cosTable[i] * sin) * Radius;
                float x2 = (cosTable[i + 1] * cos - sinTable[i + 1] * sin) * Radius;
                float y2 = (sinTable[i + 1] * cos + cosTable[i + 1] * sin) * Radius;
                R.DrawLine(Center.X + x1, Center.Y + y1, Center.X + x2, Center.Y + y2, halfThickness, Color, IsGameCoordinates);
            }
        }
    }
}
