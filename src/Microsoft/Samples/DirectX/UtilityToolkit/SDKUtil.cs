/*
 * Records describing loaded Direct3D resources: one for textures and one for effects.
 */
using System;


using System.Security;

using System.Drawing.Design;
using System.Windows.Forms;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Effect = Microsoft.DirectX.Direct3D.Effect;

using Microsoft.Samples.DirectX.UtilityToolkit;

namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    /// <summary>
    /// A texture's source together with its size, depth, mip count, usage, format, pool and
    /// resource type.
    /// </summary>
    struct CachedTexture {
        public string Source;

        public int Width;
        public int Height;
        public int Depth;
        public int MipLevels;
        
        public Usage Usage;
        public Format Format;
        public Pool Pool;

        public ResourceType Type;
    }

    /// <summary>
    /// An effect's source together with the shader flags it was loaded with.
    /// </summary>
    struct CachedEffect {
        public string Source;
        public ShaderFlags Flags;
    }
}
