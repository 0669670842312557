using UnityEngine;

namespace BrilaRia
{
///
/// 2D Perlin noise texture generator
///

public static class PerlinNoiseGenerator
{
        ///
        /// Map Generator
        /// Texture generating with the 2D Perlin noise image.
        ///
    private static Texture2D mNoiseTex;
    private static TextureFormat mFormat = TextureFormat.Alpha8;
    private static float mXOffset = 1.2f;
    private static float mYOffset = 0.34f;

    private static float mScaleMin = 4f;
    private static float mScaleMax = 20f;
    private static float mScale = 5.1f;

    public static Texture2D GeneratePerlinNoiseTexture(int pWidth, int pHeight, TextureFormat pFormat)
    {
        // Each call picks a random scale between 4 and 20, so each map differs in feature size;
        // the offsets stay fixed.
        mScale = Mathf.Lerp(mScaleMin, mScaleMax, UnityEngine.Random.value);
        mFormat = pFormat;

        mNoiseTex = new Texture2D(pWidth, pHeight, pFormat, false);

        CalcNoise(mNoiseTex);
        mNoiseTex.Apply();
        return mNoiseTex;
    }

    // Calculate the noise space.
    private static void CalcNoise(Texture2D pTex)
    {
        Color[] colours = new Color[pTex.width * pTex.height];

        for (float y = 0f; y < pTex.height; y++)
        {
            for (float x = 0f; x < pTex.width; x++)
            {
                // Coordinates are normalised to 0..1 before scaling, so feature size does not
                // depend on texture resolution.
                float xCoord = mXOffset + x / (float)pTex.width * mScale;
                float yCoord = mYOffset + y / (float)pTex.height * mScale;
                float sample = Mathf.PerlinNoise(xCoord, yCoord);
                colours[(int)(y * pTex.width + x)] = ValueToColor(sample);
            }
        }

        // Apply is also called by the caller afterwards, which uploads the texture a second time.
        pTex.SetPixels(colours);
        pTex.Apply();
    }

    // Convert noise value into colour
    private static Color ValueToColor(float pValue)
    {
        float v = pValue;
        // the texture format of the terrain is set as Alpha8 and not Grayscale. 
        // Which requires the heights to be 1 or 0 unlike the standard grayscale colors from 0-1.
        if (mFormat == TextureFormat.Alpha8)
        {
            // Alpha8 output is thresholded to two levels: samples below 0.6 become 0 and the rest
            // become 1.
            if (v < 0.6f)   // Create world height.
                v = 0;      // Remove the shadows of the highlands
            if (v >= 0.6f)  // Set the highest point of the map
                v = 1;
            return new Color(0, 0, 0, v);
        }
        else
        {
            return new Color(v, v, v);
        }
    }
}
}
