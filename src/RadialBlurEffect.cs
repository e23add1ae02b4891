/*
 * Camera post effect that applies a radial blur in two shader passes. Pass 0 renders the source
 * into a quarter-resolution temporary texture. Pass 1 composites the source with that texture,
 * tinted by color and mixed by lerp. A zero sampleDist or sampleStrenght, or an unsupported
 * shader, falls back to a plain copy.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("Image Effects/Blur/RadialBlur (Optimized)")]
public class RadialBlurEffect : UnityStandardAssets.ImageEffects.PostEffectsBase
{
    public float sampleDist;
    public float sampleStrenght;
    public Shader blurShader;
    private Material blurMaterial;

    [Range(0f, 1f)]
    public float lerp = 1f;
    public Color color = Color.white;

    public override bool CheckResources()
    {
        CheckSupport(false);

        // Creates the material on first use, or reuses the existing one while its shader still
        // matches.
        blurMaterial = CheckShaderAndCreateMaterial(blurShader, blurMaterial);

        if (!isSupported)
            ReportAutoDisable();
        return isSupported;
    }

    public void OnDisable()
    {
        // The material is destroyed on disable. CheckResources recreates it on the next render.
        if (blurMaterial)
            DestroyImmediate(blurMaterial);
    }

    public void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (sampleDist == 0 || sampleStrenght == 0 || !CheckResources())
        {
            Graphics.Blit(source, destination);
            return;
        }

        blurMaterial.SetFloat("_SampleDist", sampleDist);//径向模糊偏移范围

        // For example, a 1920×1080 source gives a 480×270 blur texture.
        int rtW = source.width / 4;
        int rtH = source.height / 4;
        RenderTexture blurTex = RenderTexture.GetTemporary(rtW, rtH, 0, RenderTextureFormat.Default);//设置临时的分辨率为屏幕分辨率的1/4
        //DiscardContents清除RT
        blurTex.DiscardContents();
        blurTex.filterMode = FilterMode.Bilinear;

        Graphics.Blit(source, blurTex, blurMaterial, 0);//使用径向模糊shader 根据屏幕像素混合  输出到临时RT blurTex中
        // _BlurTex has to be set before pass 1, because that pass reads it when compositing.
        blurMaterial.SetTexture("_BlurTex", blurTex);//将混合产生的blurTex 设置到blur材质纹理中

        blurMaterial.SetFloat("_SampleStrength", sampleStrenght);//径向模糊偏移位置强度

        blurMaterial.SetColor("_Color", color);//混合颜色
        blurMaterial.SetFloat("_Lerp", lerp);//混合度

        Graphics.Blit(source, destination, blurMaterial, 1);//进行径向模糊后处理 将效果应用到RenderTexture
        RenderTexture.ReleaseTemporary(blurTex);//释放临时RT，防止显存溢出
    }
}
