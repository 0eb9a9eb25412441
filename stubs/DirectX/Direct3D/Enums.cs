// Stand-in for Managed DirectX (Microsoft.DirectX.Direct3D): the enumerations Bririvel names, with
// only the members it uses; values follow the Direct3D 9 / D3DX headers where a member has one.
using System;

namespace Microsoft.DirectX.Direct3D
{
    public enum Format
    {
        Unknown = 0,
        A8R8G8B8 = 21,
        X8R8G8B8 = 22,
    }

    [Flags]
    public enum Usage
    {
        None = 0,
        RenderTarget = 0x1,
        QueryPostPixelShaderBlending = 0x80000,
    }

    public enum Pool
    {
        Default = 0,
        Managed = 1,
    }

    [Flags]
    public enum ClearFlags
    {
        Target = 0x1,
        ZBuffer = 0x2,
    }

    [Flags]
    public enum SpriteFlags
    {
        None = 0,
        AlphaBlend = 0x10,
    }

    [Flags]
    public enum DrawTextFormat
    {
        None = 0,
        Center = 0x1,
    }

    public enum FontWeight
    {
        Normal = 400,
        Bold = 700,
    }

    public enum CharacterSet
    {
        Default = 1,
    }

    public enum Precision
    {
        Default = 0,
    }

    public enum FontQuality
    {
        Default = 0,
    }

    [Flags]
    public enum PitchAndFamily
    {
        DefaultPitch = 0,
    }

    public enum TextureFilter
    {
        None = 0,
        Anisotropic = 3,
    }

    public enum TransformType
    {
        View = 2,
        Projection = 3,
        World = 256,
    }

    public enum BackBufferType
    {
        Mono = 0,
    }

    [Flags]
    public enum LockFlags
    {
        None = 0,
    }

    [Flags]
    public enum VertexFormats
    {
        PositionNormal = 0x12,
        Texture1 = 0x100,
    }

    [Flags]
    public enum CreateFlags
    {
        PureDevice = 0x10,
        SoftwareVertexProcessing = 0x20,
        HardwareVertexProcessing = 0x40,
    }

    public enum DeviceType
    {
        Hardware = 1,
        Reference = 2,
    }

    public enum ResourceType
    {
        Textures = 3,
    }

    public enum MultiSampleType
    {
        None = 0,
    }

    // Only named as a field type by the sample framework.
    public enum DepthFormat
    {
        Unknown = 0,
    }

    // Only named as a field type by the sample framework.
    [Flags]
    public enum ShaderFlags
    {
        None = 0,
    }

    [Flags]
    public enum MeshFlags
    {
        Managed = 0x220,
    }
}
