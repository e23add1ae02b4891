// Stand-in for Unity Standard Assets' PostEffectsBase (image effect base; inert, no shaders run); own code written from RadialBlurEffect's calls.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class PostEffectsBase : MonoBehaviour
    {
        protected bool isSupported = true;

        public virtual bool CheckResources()
        {
            return isSupported;
        }

        protected bool CheckSupport(bool needDepth)
        {
            isSupported = true;
            return isSupported;
        }

        /// <summary>No shaders run here: hands back the given material, or a new one for the shader.</summary>
        protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
        {
            if (s == null)
            {
                return null;
            }
            if (m2Create != null)
            {
                return m2Create;
            }
            return new Material(s);
        }

        protected void ReportAutoDisable()
        {
        }
    }
}
