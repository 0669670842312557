/*
 * Tracks which parts of a surface have been analysed, using a mask texture. Start finds the child
 * renderer's material that uses the "MaskedTexture" shader, fills a 2048×2048 Perlin noise texture
 * and binds it as "_Mask". SectionAnalysis maps a UV hit point, such as the one from Rover's
 * downward raycast, to a square grid cell of that texture. It then counts the cell's pixels with
 * zero alpha. If Start finds no matching material it returns before creating the texture, so
 * SectionAnalysis has no texture to read.
 */
using UnityEngine;

namespace BrilaRia
{
	public class SurfaceBlender : MonoBehaviour
	{
        Texture2D mDistributionTexture;
        Material mMaterial;
        /// <summary>
        /// Requested number of cells per side. The cell size comes from integer division, so 2048 /
        /// 100 gives 20-pixel cells and 102 cells per side.
        /// </summary>
        int mGridSections = 100;

        private int mGridSpace;        

		// Use this for initialization
		void Start () {
            Renderer lRenderer = GetComponentInChildren<Renderer>();
            foreach (Material lMat in lRenderer.materials)
            {
                if (lMat.shader.name == "MaskedTexture")
                {
                    this.mMaterial = lMat;
                    break;
                }
            }
            if (mMaterial == null)
            {
                Debug.LogError("material not found");
                return;
            }
            InitializeDistributionTexture();

		}
        public void SectionAnalysis(Vector2 pUVCoordinates){
            //Umwandlung pUV --> Section
            Vector2 lSectionCoords = ToSectionCoords(pUVCoordinates);
            //Auslesen der pixel aus dem distribution
            Color[] lPixels = GetPixelsOfSection(lSectionCoords, mDistributionTexture);
            int lCount = 0;
            //hochzählen um 1 wenn pixel gesetzt
            for(int i=0; i < lPixels.Length; i++){
                // Pixels whose alpha is zero are counted and marked opaque in the returned array.
                // The log line reports the count out of 400 for a 20×20 cell.
                if(lPixels[i].a == 0){
                    lCount++;
                    lPixels[i].a = 1;
                }
            }
            Debug.Log(lCount + " von " + lPixels.Length);
        }

		private void InitializeDistributionTexture()
		{
            // Alpha8 stores only alpha, which is the channel SectionAnalysis tests.
            mDistributionTexture = PerlinNoiseGenerator.GeneratePerlinNoiseTexture(2048,2048, TextureFormat.Alpha8); 

            mGridSpace = Mathf.RoundToInt(mDistributionTexture.width / mGridSections);
            mMaterial.SetTexture("_Mask", mDistributionTexture);
		}

        private void SetPixelsOfSection(Vector2 pSection, Texture2D pRefTex, Color[] pPixels)
        {
            pRefTex.SetPixels((int)pSection.x * mGridSpace, 
                              (int)pSection.y * mGridSpace, 
                              mGridSpace,
                              mGridSpace, 
                              pPixels);
        }
        
        private Color[] GetPixelsOfSection(Vector2 pSection, Texture2D pRefTex)
        {
            return pRefTex.GetPixels((int)pSection.x * mGridSpace, 
                                    (int)pSection.y * mGridSpace, 
                                    mGridSpace,
                                    mGridSpace);
        }

        // umwandlung UV [x,y] Angabe in Section [x,y]
        private Vector2 ToSectionCoords(Vector2 pUVCoordinates){
            //Umwandlung in Pixel
            Vector2 lPixel = new Vector2(); 
            lPixel.x = pUVCoordinates.x * mDistributionTexture.width;
            lPixel.y = pUVCoordinates.y * mDistributionTexture.height;
            //Berechnung der Section
            
            Vector2 lSection = new Vector2();
            // For example, UV (0.5, 0.25) gives pixel (1024, 512) and cell (51, 25). UV 1.0 would
            // give cell 102, so it is clamped to the last cell, 101.
            lSection.x = Mathf.Min(Mathf.FloorToInt(lPixel.x / mGridSpace), mDistributionTexture.width / mGridSpace - 1); 
            lSection.y = Mathf.Min(Mathf.FloorToInt(lPixel.y / mGridSpace), mDistributionTexture.height / mGridSpace - 1);            
            return lSection;
        }


        private int GreyScaleValue(Color pPixelColor)
        {
            // Weighted sum of the red, green and blue channels, scaled to an integer from 0 to
            // 255.
            return Mathf.FloorToInt(0.299f * pPixelColor.r * 255 + 0.587f * pPixelColor.g * 255 + 0.114f * pPixelColor.b * 255);
        }
	}
}
