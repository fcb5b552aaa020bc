// Stand-in for the TriLibCore model-loading library: the context of one texture being prepared for a material.
using TriLibCore.General;
using TriLibCore.Interfaces;

namespace TriLibCore
{
    public class TextureInstanceContext
    {
        public ProcessingTextureContext ProcessingTextureContext;
        public AssetLoaderContext Context;
        public MaterialRenderersContext MaterialRenderersContext;
        public ImageData ProcessedImageData;
        public TextureType TextureType;
    }

    public class ProcessingTextureContext
    {
        public ImageData ImageData;
    }

    public class MaterialRenderersContext
    {
        public VirtualMaterial VirtualMaterial;
        public IMaterial Material;
    }

    public class VirtualMaterial
    {
        public bool HasAlpha;
    }
}

namespace TriLibCore.Interfaces
{
    // The material a texture belongs to; it takes the processed picture.
    public interface IMaterial
    {
        void PostProcessImageData(TextureInstanceContext textureInstanceContext);
    }
}

namespace TriLibCore.General
{
    public enum TextureType
    {
        Diffuse,
        NormalMap
    }
}
