// Stand-in for Managed DirectX (Microsoft.DirectX.Direct3D): meshes that keep real geometry in
// memory, so vertex locking and ray picking work; drawing does nothing.
using System;

namespace Microsoft.DirectX.Direct3D
{
    public sealed class CustomVertex
    {
        private CustomVertex()
        {
        }

        public struct PositionNormalTextured
        {
            public float X;
            public float Y;
            public float Z;
            public float Nx;
            public float Ny;
            public float Nz;
            public float Tu;
            public float Tv;
        }
    }

    public struct IntersectInformation
    {
        public int FaceIndex;
        // The hit point is rayPos + rayDir * Dist, with rayDir as given (not normalized).
        public float Dist;
    }

    public class MeshOptions
    {
        internal MeshOptions(MeshFlags value)
        {
            Value = value;
        }

        public MeshFlags Value { get; private set; }
    }

    public class VertexBuffer : IDisposable
    {
        private Array vertices;

        internal VertexBuffer(Array vertices)
        {
            this.vertices = vertices;
        }

        // Hands out the mesh's own vertex array, so changes made before Unlock stay in the mesh.
        public Array Lock(int offsetToLock, Type typeVertex, LockFlags flags, params int[] ranks)
        {
            return vertices;
        }

        public void Unlock()
        {
        }

        // Only this handle goes away; the mesh keeps its vertices.
        public void Dispose()
        {
        }
    }

    public class Mesh : IDisposable
    {
        private CustomVertex.PositionNormalTextured[] vertices;
        // Three indices per triangle.
        private int[] indices;

        private Mesh(Device device, MeshFlags options, CustomVertex.PositionNormalTextured[] vertices, int[] indices)
        {
            Device = device;
            Options = new MeshOptions(options);
            this.vertices = vertices;
            this.indices = indices;
        }

        public Device Device { get; private set; }

        public MeshOptions Options { get; private set; }

        public int NumberVertices
        {
            get { return vertices.Length; }
        }

        public VertexBuffer VertexBuffer
        {
            get { return new VertexBuffer(vertices); }
        }

        /// <summary>
        /// A box centred on the origin: four vertices and two triangles per face, 24 vertices and
        /// 12 triangles. Faces in order: -x, +y, +x, -y, +z (vertices 16..19, triangles 8 and 9),
        /// -z (vertices 20..23, triangles 10 and 11). On +z the corners run (-x,-y), (+x,-y),
        /// (+x,+y), (-x,+y); on -z they run (-x,+y), (-x,-y), (+x,-y), (+x,+y). Triangles wind
        /// clockwise seen from outside.
        /// </summary>
        public static Mesh Box(Device device, float width, float height, float depth)
        {
            float x = width / 2, y = height / 2, z = depth / 2;
            float[][] faces =
            {
                // normal, then four corners in turn
                new float[] { -1, 0, 0,  -x, y, -z,  -x, y, z,  -x, -y, z,  -x, -y, -z },
                new float[] { 0, 1, 0,  -x, y, -z,  x, y, -z,  x, y, z,  -x, y, z },
                new float[] { 1, 0, 0,  x, y, z,  x, y, -z,  x, -y, -z,  x, -y, z },
                new float[] { 0, -1, 0,  -x, -y, z,  x, -y, z,  x, -y, -z,  -x, -y, -z },
                new float[] { 0, 0, 1,  -x, -y, z,  x, -y, z,  x, y, z,  -x, y, z },
                new float[] { 0, 0, -1,  -x, y, -z,  -x, -y, -z,  x, -y, -z,  x, y, -z },
            };
            CustomVertex.PositionNormalTextured[] verts = new CustomVertex.PositionNormalTextured[24];
            int[] idx = new int[36];
            for (int f = 0; f < 6; f++)
            {
                float[] d = faces[f];
                for (int c = 0; c < 4; c++)
                {
                    int v = f * 4 + c;
                    verts[v].X = d[3 + c * 3];
                    verts[v].Y = d[4 + c * 3];
                    verts[v].Z = d[5 + c * 3];
                    verts[v].Nx = d[0];
                    verts[v].Ny = d[1];
                    verts[v].Nz = d[2];
                }
                int i = f * 4;
                Vector3 normal = new Vector3(d[0], d[1], d[2]);
                Vector3 p0 = Position(verts[i]);
                Vector3 turn = Vector3.Cross(Position(verts[i + 1]) - p0, Position(verts[i + 2]) - p0);
                // Clockwise from outside means the edge cross product points outward.
                bool clockwise = Vector3.Dot(turn, normal) > 0;
                int[] tris = clockwise
                    ? new int[] { i, i + 1, i + 2, i, i + 2, i + 3 }
                    : new int[] { i, i + 2, i + 1, i, i + 3, i + 2 };
                Array.Copy(tris, 0, idx, f * 6, 6);
            }
            return new Mesh(device, MeshFlags.Managed, verts, idx);
        }

        // Same geometry in a new vertex array; texture coordinates come along.
        public Mesh Clone(MeshFlags options, VertexFormats vertexFormat, Device device)
        {
            return new Mesh(device, options, (CustomVertex.PositionNormalTextured[])vertices.Clone(), (int[])indices.Clone());
        }

        public void DrawSubset(int attributeID)
        {
        }

        /// <summary>
        /// Tests the ray against every triangle, from either side, and reports the nearest hit in
        /// front of rayPos (Dist &gt;= 0).
        /// </summary>
        public bool Intersect(Vector3 rayPos, Vector3 rayDir, out IntersectInformation closestHit)
        {
            closestHit = new IntersectInformation();
            bool found = false;
            double best = double.MaxValue;
            for (int t = 0; t < indices.Length / 3; t++)
            {
                double dist;
                if (HitTriangle(rayPos, rayDir, Position(vertices[indices[t * 3]]), Position(vertices[indices[t * 3 + 1]]), Position(vertices[indices[t * 3 + 2]]), out dist)
                    && dist < best)
                {
                    best = dist;
                    found = true;
                    closestHit.FaceIndex = t;
                    closestHit.Dist = (float)dist;
                }
            }
            return found;
        }

        public void Dispose()
        {
        }

        private static Vector3 Position(CustomVertex.PositionNormalTextured v)
        {
            return new Vector3(v.X, v.Y, v.Z);
        }

        // Moller-Trumbore, in double precision.
        private static bool HitTriangle(Vector3 o, Vector3 d, Vector3 a, Vector3 b, Vector3 c, out double dist)
        {
            dist = 0;
            double e1x = b.X - a.X, e1y = b.Y - a.Y, e1z = b.Z - a.Z;
            double e2x = c.X - a.X, e2y = c.Y - a.Y, e2z = c.Z - a.Z;
            double px = d.Y * e2z - d.Z * e2y, py = d.Z * e2x - d.X * e2z, pz = d.X * e2y - d.Y * e2x;
            double det = e1x * px + e1y * py + e1z * pz;
            if (det == 0)
                return false;
            double inv = 1.0 / det;
            double tx = o.X - a.X, ty = o.Y - a.Y, tz = o.Z - a.Z;
            double u = (tx * px + ty * py + tz * pz) * inv;
            if (u < 0 || u > 1)
                return false;
            double qx = ty * e1z - tz * e1y, qy = tz * e1x - tx * e1z, qz = tx * e1y - ty * e1x;
            double v = (d.X * qx + d.Y * qy + d.Z * qz) * inv;
            if (v < 0 || u + v > 1)
                return false;
            dist = (e2x * qx + e2y * qy + e2z * qz) * inv;
            return dist >= 0;
        }
    }
}
